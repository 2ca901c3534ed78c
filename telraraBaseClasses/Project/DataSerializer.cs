using telrara.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace telrara.Project
{
    /// <summary>
    /// Сериализатор данных проекта. Данные содержат таблицу ключ - значение. Ключ - имя раздела, значение - список записей раздела.
    /// </summary>
    public abstract class DataSerializer
    {
        /// <summary>
        /// Сериализует данные и записывает их в поток
        /// </summary>
        /// <param name="data">Данные</param>
        /// <param name="stream">Поток</param>
        public abstract void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream);
        /// <summary>
        /// Progress is passed as an int. An implementation may ignore the callback; the XML
        /// serializer forwards to the plain overload without calling it.
        /// </summary>
        public abstract void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback);
        /// <summary>
        /// Десериализует данные из потока и добавляет их в набор данных
        /// </summary>
        /// <param name="stream">Поток</param>
        public abstract void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream);
        /// <summary>
        /// Fills the dictionary the caller passes in rather than returning a new one, so the caller
        /// must create it first.
        /// </summary>
        public abstract void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback);
    }
}
