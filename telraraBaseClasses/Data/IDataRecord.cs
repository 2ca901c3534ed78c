using System;
using System.Data;

namespace telrara.Data
{
    /// <summary>
    /// Интерфейс записи данных тренда
    /// </summary>
    public interface IDataRecord : ICloneable
    {
        /// <summary>
        /// Идентификатор источника данных
        /// </summary>
        string SourceID { get; set; }

        /// <summary>
        /// Идентификатор параметра
        /// </summary>
        string Tag { get; set; }

        /// <summary>
        /// Время измерения
        /// </summary>
        DateTime MeasureTime { get; set; }

        /// <summary>
        /// Название параметра
        /// </summary>
        string ParameterName { get; set; }
        
        /// <summary>
        /// Относительное время
        /// </summary>
        double RelativeTime { get; set; }

        /// <summary>
        /// Значение параметра
        /// </summary>
        double Value { get; set; }
    }
   
    /// <summary>
    /// Интерфейс источника данных для ПК "ОПМ"
    /// </summary>
    public interface IDataSource : Objects.IObject
    {
        /// <summary>
        /// Идентификатор источника данных
        /// </summary>
        string DataSourceId { get; set; }
    }
}
