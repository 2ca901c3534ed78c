/*
 * List property serialised as each element's ToString wrapped in &quot; markers. parse rebuilds
 * each element by constructing it from its text piece.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>
    /// Значением является список "строго" типизированных объектов. 
    /// </summary>
    public class CListProperty<T> : CProperty<List<T>>
    {
        public CListProperty()
        {
            _value = new List<T>();
        }

        public CListProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
            // Starts empty but does not touch the bound field, so the next synchronizeField
            // replaces this list with the field's value.
            _value = new List<T>();
        }
        
        public override string ToString()
        {
            synchronizeField();

            if (_value == null)
                return string.Empty;

            string val = "";
            foreach (var item in _value)
            {
                val += "&quot;" + item.ToString() + "&quot;";
            }
            return val;
        }

        public override bool parse(string str)
        {
            var newValue = new List<T>();
            var strParts = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);
            Type paramType = typeof(T);
            foreach (string valSrt in strParts)
            {              
                if (String.IsNullOrEmpty(valSrt)) continue;
                // T needs a public constructor that takes one string. Empty pieces are dropped, so
                // an element whose text is empty does not survive a round trip.
                newValue.Add((T)Activator.CreateInstance(paramType, valSrt));
            }
            setValue(newValue);
            // Reports success whatever setValue returns.
            return true;
        }
    }
}
