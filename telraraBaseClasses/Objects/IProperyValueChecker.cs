namespace telrara.Objects
{
    /// <summary>
    /// Интерфейс проверки значения свойства
    /// </summary>
    public interface IProperyValueChecker
    {

        /// <summary>
        /// Проверить значения на соответствие всем ограничениям на значения свойств.
        /// </summary>
        /// <param name="val">значение, введённое пользователем</param>
        /// <returns>возвращает true, если значение допустимо, иначе false</returns>
        bool IsCorrectValue(object val);

        /// <summary>
        /// Получить ошибку проверки значения
        /// </summary>
        /// <returns>Строка с ошибкой проверки значения</returns>
        string GetErrorString();
    }
}
