using System;
using System.Text;

namespace telrara.Common
{
    /// <summary>
    /// Расширения для чисел с плавающей точкой
    /// </summary>
    public static class DoubleExtentions
    {
        private const string SuperscriptDigits = "⁰¹²³⁴⁵⁶⁷⁸⁹";

        /// <summary>
        /// Преобразовать число в строку по формату. Если формат экспоненциальный (содержит 'e' или 'E'),
        /// число выводится в виде "1,23·10⁻⁵": мантисса по части формата до 'e', порядок - верхними индексами.
        /// Такую строку разбирает CDoubleProperty.TryParseScientific
        /// </summary>
        /// <param name="value">Число</param>
        /// <param name="format">Формат, например "0.##" или "0.##e"</param>
        public static string ToStringEx(this double value, string format)
        {
            if (string.IsNullOrEmpty(format))
                return value.ToString();

            // NaN and infinity have no exponent, so they use default formatting.
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString();

            int indexE = format.IndexOfAny(new[] { 'e', 'E' });
            if (indexE < 0)
                return value.ToString(format);

            string mantissaFormat = format.Substring(0, indexE);
            if (string.IsNullOrWhiteSpace(mantissaFormat))
            {
                //Стандартный формат "E3": число знаков после запятой
                int digits;
                // With "E3" the mantissa gets 3 decimals ("0.000"). With no number after 'E' it
                // gets 6.
                if (!int.TryParse(format.Substring(indexE + 1), out digits))
                    digits = 6;
                mantissaFormat = digits > 0 ? "0." + new string('0', digits) : "0";
            }

            // Zero has no logarithm, so it is shown as a bare mantissa with no power of ten.
            if (value == 0)
                return value.ToString(mantissaFormat);

            // The exponent is the floor of log10. For example, 0.000123 gives -4 and a mantissa of
            // 1.23.
            int exponent = (int)Math.Floor(Math.Log10(Math.Abs(value)));
            string mantissa = (value / Math.Pow(10, exponent)).ToString(mantissaFormat);

            //После округления мантисса может стать равной 10
            double roundedMantissa;
            // Rounding can carry the mantissa up to 10. For example, 9.996 with "0.##" gives "10".
            // The exponent is then raised and the mantissa recomputed as "1".
            if (CCommonFunctions.TryStrToDouble(mantissa, out roundedMantissa) && Math.Abs(roundedMantissa) >= 10)
            {
                exponent++;
                mantissa = (value / Math.Pow(10, exponent)).ToString(mantissaFormat);
            }

            // An exponent of 0 is left out, so there is no "·10⁰".
            if (exponent == 0)
                return mantissa;

            return mantissa + "·10" + ToSuperscript(exponent);
        }

        private static string ToSuperscript(int number)
        {
            var sb = new StringBuilder();
            foreach (char c in number.ToString(System.Globalization.CultureInfo.InvariantCulture))
            {
                // An invariant integer string holds only '-' and digits, so c - '0' always indexes
                // 0..9.
                if (c == '-')
                    sb.Append('⁻');
                else
                    sb.Append(SuperscriptDigits[c - '0']);
            }
            return sb.ToString();
        }
    }
}
