using System.Collections.Generic;

namespace telrara.Data.Filters
{
    /// <summary>
    /// Интерфейс фильтра данных
    /// </summary>
    public interface IDataFilter
    {
        /// <summary>
        /// Выполнить фильтрацию
        /// </summary>
        /// <param name="records">Записи, подлежащие фильтрации</param>
        /// <returns>Отфильтрованные записи</returns>
        List<IDataRecord> filter(List<IDataRecord> records);
    }
}
