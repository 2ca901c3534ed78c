/*
 * Ordered list of key and path pairs, serialised as repeated
 * &quot;Key=...&quot;&quot;Value=...&quot; tokens. parse rebuilds it by pairing each Value token
 * with the Key token before it. setResourcePath appends a pair under a fresh GUID key, and the
 * getters return keys or paths in list order. The mutating helpers change the list in place, so
 * they bypass setValue and its notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace telrara.Objects
{
    /// <summary>
    /// Значением является список кортежей ключей и путей до изображений.
    /// </summary>
    public class CResourceListProperty : CProperty<List<KeyValuePair<string, string>>>
    {
        public CResourceListProperty()
        {
        }

        public CResourceListProperty(string name, IObject linkedObject, string fieldName) : 
            base(name, linkedObject, fieldName)
        {

        }

        public override string ToString()
        {
            synchronizeField();
            StringBuilder sb = new StringBuilder();
            // A null list gives ''. An empty list also yields '', because nothing is appended.
            if (_value == null)
                return string.Empty;
            for (var i = 0; i < _value.Count; i++)
            {
                var item = _value[i];
                sb.Append("&quot;Key=" + item.Key + "&quot;&quot;Value=" + item.Value + "&quot;");
            }
            return sb.ToString();
        }

        public override bool parse(string str)
        {
            var newValue = new List<KeyValuePair<string, string>>();
            if (!String.IsNullOrEmpty(str))
            {
                var strParts = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);

                string key = "";
                string val = "";
                foreach (string itemKey in strParts)
                {
                    // A Key token starts a new pair; the pair is added only when its Value token
                    // arrives.
                    if (itemKey.Substring(0, 4) == "Key=")
                    {
                        key = itemKey.Substring(4);
                        val = "";
                    }
                    else if (itemKey.Substring(0, 6) == "Value=")
                    {
                        val = itemKey.Substring(6);
                        // For example, the tokens Key=a, Value=p1, Value=p2 give (a,p1) and
                        // ('',p2), since the key is reset after each pair.
                        newValue.Add(new KeyValuePair<string, string>(key, val));
                        key = "";
                        val = "";
                    }
                }
            }
            return setValue(newValue);
        }

        public void setResourcePath(string path)
        {
            KeyValuePair<string, string> keyValItem;
            if (String.IsNullOrWhiteSpace(path))
            {
                // A blank path still appends an entry: the default pair, with a null key and a
                // null path.
                keyValItem = new KeyValuePair<string, string>();
            }
            else
            {
                // A fresh GUID key is made on each call, so adding the same path twice gives two
                // distinct entries.
                string key = Guid.NewGuid().ToString();
                keyValItem = new KeyValuePair<string, string>(key, path);
            }
            // Nothing is added when there is no list.
            _value?.Add(keyValItem);
        }

        public void removeAllResourcePaths()
        {
            _value?.Clear();
        }

        public string[] getResourceKeys()
        {
            List<string> keys = new List<string>();
            if (_value != null)
            {
                foreach (KeyValuePair<string, string> keyVal in _value)
                {
                    keys.Add(keyVal.Key);

                }
            }
            return keys.ToArray();
        }

        public string[] getResourcePaths()
        {
            List<string> resPath = new List<string>();
            if (_value != null)
            {
                foreach (KeyValuePair<string, string> keyVal in _value)
                {
                    resPath.Add(keyVal.Value);

                }
            }
            return resPath.ToArray();
        }
    }
}
