/*
 * Selection of one named integer option out of Items, held as a key/value pair. Its text form is
 * two tokens, "Key=..." and "Value=...", each wrapped in the literal "&quot;" delimiter, which
 * parse splits apart again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Objects
{
    public class CComboBoxProperty : CProperty<KeyValuePair<String, int>>
    {
        public CComboBoxProperty() { }
        public CComboBoxProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public Dictionary<String, int> Items { get; set; } = new Dictionary<string, int>();

        public override String ToString()
        {
            synchronizeField();
            // An empty key is written as an empty string, which parse turns back into the default
            // pair with a null key and zero.
            if (string.IsNullOrEmpty(_value.Key))
                return string.Empty;

            // For key "Steel" and value 3 the text is &quot;Key=Steel&quot;&quot;Value=3&quot;;
            // splitting on the delimiter gives "Key=Steel" and "Value=3".
            return "&quot;Key=" + _value.Key + "&quot;" +
                   "&quot;Value=" + _value.Value.ToString() + "&quot;";
        }

        public override string ToFormattedString()
        {
            synchronizeField();
            if (!string.IsNullOrEmpty(_value.Key))
            {
                return _value.Key;
            }
            return string.Empty;
        }

        public override Boolean parse(String str)
        {
            String keyStr = null;
            String valueStr = null;
            var resultValue = new KeyValuePair<String, int>();

            if (!string.IsNullOrEmpty(str))
            {
                var arr = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < arr.Length; i++)
                {
                    var t = arr[i];
                    if (t.Substring(0, 4) == "Key=")
                        keyStr = t.Substring(4);
                    else if (t.Substring(0, 6) == "Value=")
                        valueStr = t.Substring(6);
                }

                // Without a Value token the default pair is stored; Convert.ToInt32 throws on
                // value text that is not an integer.
                if (valueStr != null)
                {
                    var value = Convert.ToInt32(valueStr);
                    resultValue = new KeyValuePair<string, int>(keyStr, value);

                    // A missing key or a key not in Items falls back to the first Items entry with
                    // the same integer value; if none has it, FirstOrDefault yields the default
                    // pair.
                    if (keyStr == null || !Items.ContainsKey(keyStr))
                    {
                        resultValue = Items.FirstOrDefault(x => x.Value == value);
                    }
                }
            }

            return setValue(resultValue);
        }
    }
}
