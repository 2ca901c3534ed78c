/*
 * Boolean property bound to a field of its owning object; it reads "true"/"false" text and shows a
 * localized resource string for each state.
 */
using telrara.Common;
using telrara.Executors;
using System;

namespace telrara.Objects
{
    public class CBoolProperty : CProperty<Boolean>
    {
        public CBoolProperty()
        {
        }
        public CBoolProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public override Boolean parse(String str)
        {
            Boolean value;
            // Boolean.TryParse accepts only true or false, ignoring case and surrounding
            // whitespace; any other text leaves the value unchanged and returns false.
            if (!Boolean.TryParse(str, out value))
            {
                return false;
            }

            return setValue(value);
        }

        public override string ToFormattedString()
        {
            return _value ? telrara.Properties.Resources._true : telrara.Properties.Resources._false;
        }
    }
}
