/*
 * Double property with inherited limits, an optional display Format and "---" as the text for NaN.
 * Parsing handles plain numbers, text with trailing junk, and scientific text such as 1.5·10⁻³
 * with superscript exponents. ToFormattedString adds the measure unit after a narrow no-break
 * space.
 */
using System;
using System.Linq;
using telrara.Common;

namespace telrara.Objects
{
    public class CDoubleProperty : CLimitedProperty<double>
    {
        public CDoubleProperty() { }
        public CDoubleProperty(String name, IObject linkedObject, String fieldName) : base(name, linkedObject, fieldName) { }

        public String Format { get; set; } = string.Empty;

        public override double Value => getValue();

        public override Boolean parse(String str)
        {
            Double value;
            // Blank text or "---" stores NaN rather than failing.
            if (String.IsNullOrWhiteSpace(str) || str.Equals("---"))
            {
                value = double.NaN;
            }
            else if (Format.Contains('e') || str.IndexOf("·10") > 0 || str.IndexOf("*10") > 0)
            {
                if (!TryParseScientific(str, out value))
                    return false;
            }
            else
            {
                if (!TryParse(str, out value))
                    return false;
            }

            return setValue(value);
        }

        public override string ToFormattedString()
        {
            var str = ToString();
            if (!double.IsNaN(this._value) && !String.IsNullOrWhiteSpace(_measureUnit))
            {
                // U+202F is a narrow no-break space, which keeps number and unit together; NaN
                // shows "---" with no unit.
                str += "\u202F" + _measureUnit;
            }

            return str;
        }
         
        public override String ToString()
        {
            synchronizeField();

            if (double.IsNaN(this._value))
            {
                return "---";
            }

            if (String.IsNullOrWhiteSpace(Format))
            {
                return this._value.ToString();
            }

            return this._value.ToStringEx(Format);
        }

        protected Boolean TryParse(string str, out double value)
        {
            if (str.Equals("---"))
            {
                value = double.NaN;
                return true;
            }

            // When the whole string fails, prefixes are tried from longest to one character,
            // trimmed, and the first one TryStrToDouble accepts wins; for "12.5 mm" the prefix
            // "12.5 " trimmed to "12.5" gives 12.5.
            if (!CCommonFunctions.TryStrToDouble(str, out value))
            {
                for (int i = str.Length - 1; i > 0; i--)
                {
                    if (CCommonFunctions.TryStrToDouble(str.Substring(0, i).Trim(), out value))
                    {
                        return true;
                    }
                }
                return false;
            }

            return true;
        }

        protected Boolean TryParseScientific(string str, out double value)
        {
            // The middle-dot marker is looked for first, then "*10"; with neither, the text is
            // parsed plainly.
            var index10 = str.IndexOf("·10");
            if (index10 < 0)
                index10 = str.IndexOf("*10");

            if(index10 < 0)
            {
                return TryParse(str, out value);
            }

            value = double.NaN;
            var firstPartStr = str.Substring(0, index10);
            double firstPart;
            if (!TryParse(firstPartStr, out firstPart))
            {
                return false;
            }

            // The two arrays are parallel: index i of the superscript set maps to index i of the
            // plain set, so "⁻³" becomes "-3".
            var digits = new[] { '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            var digitsSuperScript = new[] { '⁻', '⁰', '¹', '²', '³', '⁴', '⁵', '⁶', '⁷', '⁸', '⁹' };
            char CharToNormalScript(char digit)
            {
                for (int i = 0; i < digits.Length; i++)
                {
                    if(digit.Equals(digitsSuperScript[i]))
                    {
                        return digits[i];
                    }
                }
                return digit;
            }

            string StrToNormalScript(string supscr)
            {
                string retVal = string.Empty;
                foreach (var item in supscr)
                {
                    retVal += CharToNormalScript(item).ToString();
                }
                return retVal;
            }

            // The offset of 3 skips the three-character marker. For "1.5·10⁻³" the mantissa is
            // 1.5, the exponent is -3 and the value is 0.0015.
            var secondPartStr = str.Substring(index10 + 3);
            double secondPart;
            
            // An exponent that fails to parse leaves the mantissa alone as the value and still
            // reports success; a fractional exponent is truncated by the Int32 cast, so 2.7 acts
            // as 2.
            if (!TryParse(StrToNormalScript(secondPartStr), out secondPart))
            {
                value = firstPart;
            }
            else
            {
                value = (firstPart * Math.Pow(10, (Int32)secondPart));
            }

            return true;
        }
    }
}
