/*
 * String property paired with an Items dictionary of string keys to objects; the class stores
 * Items but never checks the value against it.
 */
using System.Collections.Generic;

namespace telrara.Objects
{
    public class CListSelectProperty : CProperty<string>
    {
        public CListSelectProperty()
        {
            Items = null;
        }

        public CListSelectProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }

        public Dictionary<string, object> Items { get; set; }
    }
}
