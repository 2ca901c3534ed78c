/*
 * Orders strings naturally by splitting both into runs of digits and runs of other characters and
 * comparing the runs in pairs: digit runs by numeric value, other runs by current culture ignoring
 * case. When all runs tie, the string that runs out first comes first, and a full
 * culture-sensitive compare breaks the last ties. A null string sorts before any other.
 */
using System;
using System.Collections.Generic;

namespace telrara.Common
{
    /// <summary>
    /// Сравнение строк в естественном порядке: числа внутри строк сравниваются по значению
    /// ("Молниеотвод 2" &lt; "Молниеотвод 10")
    /// </summary>
    public class AlphanumericStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            int ix = 0, iy = 0;
            // Each pass reads one run from each string. A digit run in one string and a text run
            // in the other are compared as text.
            while (ix < x.Length && iy < y.Length)
            {
                bool xDigit = IsDigit(x[ix]);
                bool yDigit = IsDigit(y[iy]);

                string chunkX = ReadChunk(x, ref ix, xDigit);
                string chunkY = ReadChunk(y, ref iy, yDigit);

                int result;
                if (xDigit && yDigit)
                    result = CompareNumbers(chunkX, chunkY);
                else
                    result = string.Compare(chunkX, chunkY, StringComparison.CurrentCultureIgnoreCase);

                if (result != 0)
                    return result;
            }

            // All compared runs were equal and one string ran out. For example, "a" against "a1"
            // returns -1.
            if (ix < x.Length)
                return 1;
            if (iy < y.Length)
                return -1;

            // Reached only when both strings match run by run, such as "abc" and "ABC", which
            // differ only in case.
            return string.Compare(x, y, StringComparison.CurrentCulture);
        }

        private static bool IsDigit(char c) => c >= '0' && c <= '9';

        /// <summary>
        /// Прочитать фрагмент строки из одних цифр или из одних нецифровых символов
        /// </summary>
        private static string ReadChunk(string s, ref int index, bool digits)
        {
            int start = index;
            while (index < s.Length && IsDigit(s[index]) == digits)
                index++;
            return s.Substring(start, index - start);
        }

        /// <summary>
        /// Сравнить числа, записанные цифрами (любой длины)
        /// </summary>
        private static int CompareNumbers(string a, string b)
        {
            string ta = a.TrimStart('0');
            string tb = b.TrimStart('0');

            // Without leading zeros, the longer number is the larger, so "10" beats "9" without
            // parsing, and runs of any length cannot overflow.
            if (ta.Length != tb.Length)
                return ta.Length.CompareTo(tb.Length);

            int result = string.CompareOrdinal(ta, tb);
            if (result != 0)
                return result;

            //"01" после "1"
            return a.Length.CompareTo(b.Length);
        }
    }
}
