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
        /// 获取参数val验证的值的错误
        /// </summary>
        /// <returns>参数val验证中获取误差，返回错误的字符串。</returns>
        string GetErrorString();
    }
}
