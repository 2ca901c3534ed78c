/*
 * Multi-select property whose value maps each selected key to its item value, while Items holds
 * the available choices. The text form holds only the keys, each wrapped in the literal &quot;
 * marker. parse therefore rebuilds the keys with null values, and RestoreSelectedValuesByKeys
 * fills those values in from Items afterwards. The display form lists the keys in guillemets,
 * separated by '; '.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Objects
{
    public class CComboBoxMultiProperty : CProperty<Dictionary<string, object>>
    {
        public Dictionary<string, object> Items;


        public CComboBoxMultiProperty()
        {
        }


        public CComboBoxMultiProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }

        /// <summary>
        /// Переопределено, т.к. другой тип "Items".
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            synchronizeField();

            if (_value == null)
                return string.Empty;

            string val = "";
            // For example, keys a and b give '&quot;a&quot;&quot;b&quot;', and an empty selection
            // gives ''.
            foreach (var item in _value)
            {
                val += "&quot;" + item.Key + "&quot;";
            }
            return val;
        }

        public override string ToFormattedString()
        {
            synchronizeField();

            if (_value == null)
                return string.Empty;

            return string.Join("; ", _value.Select(kv => "«" + kv.Key + "»").ToArray());
        }


        /// <summary>
        /// Переопределено, т.к. другой тип "Items".
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public override bool parse(string str)
        {
            var newValue = new Dictionary<string, object>();
            // Empty pieces between adjacent markers are dropped; a repeated key makes
            // Dictionary.Add throw.
            var strParts = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string itemKey in strParts)
            {
                if (string.IsNullOrEmpty(itemKey)) continue;
                newValue.Add(itemKey, null);
            }

            // A newly built dictionary is never reference-equal to the current one, so this call
            // always writes the field and notifies.
            return setValue(newValue);
        }

        public Dictionary<string, object> SelectedItems { get { return _value; } }

        public void RestoreSelectedValuesByKeys()
        {
            // The keys are copied to a list first because the loop changes the dictionary; keys
            // that are absent from Items are removed from the selection.
            var keys = _value.Keys.ToList();
            foreach (var key in keys)
            {
                object val;
                if (Items.TryGetValue(key, out val))
                    _value[key] = val;
                else
                    _value.Remove(key);
            }
        }
    }
}
