/*
 * Single key and path pair, in the same &quot;Key=...&quot;&quot;Value=...&quot; text form as
 * CResourceListProperty. setResourcePath makes a new GUID key for a non-blank path and writes
 * through setValue, so change notifications fire.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>
    /// Значением является кортеж ключа и пути до картинки.
    /// </summary>
    public class CResourceProperty : CProperty<KeyValuePair<string, string>>
    {
        public CResourceProperty()
        {
        }

        public CResourceProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {

        }

        public override string ToString()
        {
            synchronizeField();
            
            // Always emits both tokens. The default pair, with a null key and a null path, gives
            // 'Key=' and 'Value=' tokens with empty text, which parse turns into ('','').
            return "&quot;Key=" + _value.Key + "&quot;&quot;Value=" + _value.Value + "&quot;";
        }

        public override bool parse(string str)
        {
            string key = "";
            string val = "";
            KeyValuePair<string, string> newValue;

            if (String.IsNullOrEmpty(str))
                newValue = new KeyValuePair<string, string>();
            else
            {
                var strParts = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);
                // Later tokens override earlier ones, and a missing token leaves that part as ''.
                foreach (string itemKey in strParts)
                {
                    if (itemKey.Substring(0, 4) == "Key=")
                        key = itemKey.Substring(4);
                    else if (itemKey.Substring(0, 6) == "Value=")
                        val = itemKey.Substring(6);
                }
                newValue = new KeyValuePair<string, string>(key, val);
            }
            return setValue(newValue);
        }

        public void setResourcePath(string path)
        {
            KeyValuePair<string, string> keyValItem;
            if (String.IsNullOrWhiteSpace(path))
                keyValItem = new KeyValuePair<string, string>();
            else
            {
                string key = Guid.NewGuid().ToString();
                keyValItem = new KeyValuePair<string, string>(key, path);
            }
            // KeyValuePair compares by content, so setValue ignores a pair equal to the current
            // one.
            setValue(keyValItem);
        }

        public string getResourceKey()
        {
            // Reads the cached value without refreshing from the bound field.
            return _value.Key;
        }

        public string getResourcePath()
        {
            return _value.Value;
        }

        public string ClonePrototypeResourceKey { get; set; }
    }
}
