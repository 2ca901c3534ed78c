using System;
using System.Collections.Generic;
using System.Globalization;
using telrara.Objects;

namespace telrara.Common
{
    /// <summary>
    /// Общие вспомогательные функции
    /// </summary>
    public static class CCommonFunctions
    {
        /// <summary>
        /// Преобразовать строку в число. Разделителем дробной части может быть как ',', так и '.'
        /// </summary>
        /// <param name="str">Строка</param>
        /// <param name="value">Полученное число (0, если преобразование не удалось)</param>
        /// <returns>Признак успешного преобразования</returns>
        public static bool TryStrToDouble(string str, out double value)
        {
            value = 0;
            // The value stays 0 on failure.
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }

            // A Unicode minus becomes '-' and a comma becomes a dot, so "−1,5" parses as -1.5
            // under the invariant culture.
            string s = str.Trim().Replace('\u2212', '-').Replace(',', '.');
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }

            //Символы NaN и бесконечности текущей культуры
            return double.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// Строковое представление числа для полей ввода (текущая культура, без лишних знаков)
        /// </summary>
        public static string ToDoubleString(double value)
        {
            // G15 keeps at most 15 significant digits, so 0.1 + 0.2 is shown as 0.3 and not as
            // 0.30000000000000004.
            return value.ToString("G15", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Сравнение упорядоченных объектов: сначала по порядку (IOrderedObject.Order),
        /// неупорядоченные (Order = -1 или не IOrderedObject) - после упорядоченных, затем по имени
        /// </summary>
        public class DefaultOrderedObjectsComparer<T> : IComparer<T>
        {
            private readonly AlphanumericStringComparer _nameComparer = new AlphanumericStringComparer();

            public int Compare(T x, T y)
            {
                // Boxing lets the null checks and type tests work for any T, including value
                // types.
                object ox = x, oy = y;
                if (ReferenceEquals(ox, oy))
                    return 0;
                if (ox == null)
                    return -1;
                if (oy == null)
                    return 1;

                bool xOrdered = TryGetOrder(ox, out int xOrder);
                bool yOrdered = TryGetOrder(oy, out int yOrder);

                if (xOrdered && !yOrdered)
                    return -1;
                if (!xOrdered && yOrdered)
                    return 1;
                if (xOrdered && xOrder != yOrder)
                    return xOrder.CompareTo(yOrder);

                // Objects that are not IObject pass a null name, and a null name sorts first.
                return _nameComparer.Compare((ox as IObject)?.getName(), (oy as IObject)?.getName());
            }

            private static bool TryGetOrder(object o, out int order)
            {
                order = -1;
                if (o is IOrderedObject ordered)
                {
                    order = ordered.Order;
                }
                // Order -1 means "unordered", so an IOrderedObject with Order -1 is ranked like a
                // non-ordered object.
                return order != -1;
            }
        }
    }
}
