using telrara.Info;
using telrara.Model;

namespace telrara.Executors
{
    /// <summary>
    /// Интерфейс запроса исполнителям ПК "ОПМ"
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// Установить параметр запроса
        /// </summary>
        /// <param name="parameterName">Имя параметра запроса</param>
        /// <param name="value">Значение параметра запроса</param>
        void setParameter(string parameterName, object value);


        /// <summary>
        /// Получить параметры запроса
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра запроса</param>
        /// <returns>Значение параметра запроса</returns>
        T getParameter<T>(string parameterName);

        /// <summary>
        /// Получить параметры запроса
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="parameterName">Имя параметра запроса</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Значение параметра запроса</returns>
        T getParameter<T>(string parameterName, T defaultValue);

        /// <summary>
        /// Проверить существует ли параметр запроса с заданным именем
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns>Признак существования параметра запроса</returns>
        bool isParameterExists(string parameterName);

        /// <summary>
        /// Код запроса
        /// </summary>
        int OperationCode { get; set; }


        /// <summary>
        /// Модель
        /// </summary>
        IModel Model { get; set; }

        /// <summary>
        /// Результат выполнения запроса
        /// </summary>
        ResultCode ResultCode { get; set; }
    }
}
