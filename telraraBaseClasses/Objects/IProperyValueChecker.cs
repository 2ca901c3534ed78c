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
        /// <param name="val">значение, введенное пользователем, проверяется на список замечаний для всех объектов</param>
        /// <returns>вовращает Ture если все значения попали в диапозон, иначе false</returns>
        bool IsCorrectValue(object val);

        /// <summary>
        /// Получить ошибку проверки значения
        /// </summary>
        /// <returns>Строка с ошибкой проверки значения</returns>
        string GetErrorString();
    }
}
