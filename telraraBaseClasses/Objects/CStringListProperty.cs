/*
 * String property carrying an Items list of strings, which is null after the parameterless
 * constructor; nothing here ties the value to the list.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    public class CStringListProperty : CProperty<String>
    {
        public CStringListProperty()
        {
            Items = null;
        }

        public CStringListProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }     

        public List<string> Items { get; set; }
    }
}
