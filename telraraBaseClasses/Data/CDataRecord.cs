/*
 * A trend data record with settable fields; Clone gives a shallow memberwise copy, and all fields
 * are strings, a DateTime or doubles.
 */
using System;

namespace telrara.Data
{
    /// <summary>
    /// Запись данных тренда
    /// </summary>
    public class CDataRecord : IDataRecord
    {
        public string SourceID { get; set; } = string.Empty;

        public string Tag { get; set; } = string.Empty;

        public DateTime MeasureTime { get; set; }

        public string ParameterName { get; set; } = string.Empty;

        public double RelativeTime { get; set; }

        public double Value { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
