/*
 * Integer property with lenient parsing that accepts trailing text after the number. When bound,
 * its limits are set to the Int32 range, and its display string includes the measure unit.
 */
using System;
using System.Windows;

namespace telrara.Objects
{
    public class CIntProperty : CLimitedProperty<int>
    {
        public CIntProperty()
        {
        }

        public CIntProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
            MinValue = Int32.MinValue;
            MaxValue = Int32.MaxValue;
        }

        /// <summary>
        /// Returns the current int, refreshed from the bound field, as a double for
        /// ILimitedProperty users.
        /// </summary>
        public override double Value
        {
            get { return getValue(); }
        }

        public override string ToFormattedString()
        {
            synchronizeField();
            // For example, 5 with unit 'mm' shows '5 mm', while a blank unit shows just '5'.
            if (string.IsNullOrWhiteSpace(_measureUnit))
                return _value.ToString();

            return _value.ToString() + " " + _measureUnit;
        }

        public override bool parse(string str)
        {
            int valInt;
            var res = int.TryParse(str, out valInt);

            if (!res)
            {
                // Tries ever shorter prefixes: '42 mm' fails at '42 m', then '42 ' trims to '42'
                // and sets 42. The result still goes through the range check.
                for (int i = str.Length - 1; i > 0; i--)
                {
                    if (int.TryParse(str.Substring(0, i).Trim(), out valInt))
                    {
                        return setValue(valInt);
                    }
                }
                return false;
            }

            return setValue(valInt);
        }
    }
}
