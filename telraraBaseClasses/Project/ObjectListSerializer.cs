using telrara.Objects;
using System;
using System.Collections.Generic;

namespace telrara.Project
{
    /// <summary>
    /// Сериализатор списка объектов
    /// </summary>
    public abstract class ObjectListSerializer
    {
        /// <summary>
        /// Сериализует объекты, и записывает результат в поток
        /// </summary>
        /// <param name="objects">Объекты</param>
        /// <param name="stream">Поток</param>
        /// <param name="progressCallback">Колбэк для оповещения о прогрессе (0-100)</param>
        public abstract void serialize( List<IObject> objects, System.IO.Stream stream, Action<int> progressCallback);
        /// <summary>
        /// Десериализует объекты из потока
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="progressCallback">Колбэк для оповещения о прогрессе (0-100)</param>
        public abstract void deserialize(System.IO.Stream stream, Action<int> progressCallback);
    }
}
