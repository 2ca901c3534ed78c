/*
 * Generic dictionary property that starts with an empty CloneableDictionary and leaves text
 * conversion to subclasses. Here both ToString and parse throw NotImplementedException, and
 * doClone relies on ToString.
 */
using System;

namespace telrara.Objects
{
    public class CDictionaryProperty<TKey, TVal> : CProperty<CloneableDictionary<TKey, TVal>>
    {
        public CDictionaryProperty()
        {
            _value = new CloneableDictionary<TKey, TVal>();
        }

        public CDictionaryProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
            // This replaces what the base constructor read from the bound field; the field itself
            // is not written, so the next synchronizeField reloads it.
            _value = new CloneableDictionary<TKey, TVal>();
        }

        public override string ToString()
        {
            throw new NotImplementedException("Must be overrided.");
        }

        public override bool parse(string str)
        {
            throw new NotImplementedException("Must be overrided.");
        }
    }
}
