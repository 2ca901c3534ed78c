/*
 * Converts configuration colour lists to and from JSON with DataContractJsonSerializer over small
 * contract classes. Colours are written as "#AARRGGBB" and numbers in invariant culture. Every
 * format problem surfaces as FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Media;
using telrara.Helpers;

namespace telrara.Data
{
    /// <summary>
    /// Запись списков цветов конфигурации (CObjectColorList, LegendRangesList) в строку JSON и чтение из неё.
    /// Цвет пишется как "#AARRGGBB", числа - в инвариантной культуре
    /// </summary>
    internal static class ColorSerialization
    {
        [DataContract]
        internal class ColorInfoItem
        {
            [DataMember(Order = 0)] public string ColorName;
            [DataMember(Order = 1)] public string Color;
            /// <summary>
            /// EmitDefaultValue = false omits a null display name from the JSON.
            /// </summary>
            [DataMember(Order = 2, EmitDefaultValue = false)] public string DisplayColorName;
        }

        [DataContract]
        internal class LegendRangeItem
        {
            [DataMember(Order = 0)] public string Color;
            [DataMember(Order = 1)] public string MaxLevel;
        }

        public static string ToJson<T>(List<T> items)
        {
            var serializer = new DataContractJsonSerializer(typeof(List<T>));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, items);
                // The serializer writes UTF-8, which is decoded back into a string.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Разобрать JSON; пустая строка - пустой список; ошибка формата - FormatException
        /// </summary>
        public static List<T> FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new List<T>();

            try
            {
                var serializer = new DataContractJsonSerializer(typeof(List<T>));
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    // JSON "null" deserializes to null and is returned as an empty list.
                    return (List<T>)serializer.ReadObject(stream) ?? new List<T>();
                }
            }
            catch (Exception ex) when (ex is SerializationException || ex is System.Xml.XmlException)
            {
                // Serializer and XML errors are rewrapped so callers need to handle only
                // FormatException.
                throw new FormatException(ex.Message, ex);
            }
        }

        public static string ColorToString(Color color)
        {
            return "#" + color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
        }

        public static Color StringToColor(string str)
        {
            int argb;
            string hex = (str ?? string.Empty).Trim().TrimStart('#');
            // Hex parsing into int maps values above 0x7FFFFFFF to negative numbers, so "FFFFFFFF"
            // gives -1; more than eight digits fails and throws.
            if (!int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                throw new FormatException("Invalid color: " + str);
            // Six or fewer digits get an opaque alpha: "FF8000" becomes 0xFFFF8000, while
            // "80FF8000" keeps alpha 0x80.
            if (hex.Length <= 6)
                argb |= unchecked((int)0xFF000000);
            return argb.ToColorWMC();
        }

        public static string DoubleToString(double value)
        {
            // The "R" format lets the text parse back to the same double.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static double StringToDouble(string str)
        {
            double value;
            // A string the helper cannot convert throws FormatException naming the input.
            if (!telrara.Common.CCommonFunctions.TryStrToDouble(str, out value))
                throw new FormatException("Invalid number: " + str);
            return value;
        }
    }
}
