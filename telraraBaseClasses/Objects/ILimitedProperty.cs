namespace telrara.Objects
{
    /// <summary>
    /// Свойство с ограниченным диапазоном значений
    /// </summary>
    public interface ILimitedProperty : IProperty
    {
        /// <summary>
        /// Минимальное значение
        /// </summary>
        double MinValue { get; set; }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        double MaxValue { get; set; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        double Value { get; }

        /// <summary>
        /// Установить значение без проверки ограничений
        /// </summary>
        /// <param name="value">Значение свойства</param>
        bool setValueWithoutCheck(object value);
    }
}
