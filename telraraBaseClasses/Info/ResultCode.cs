namespace telrara.Info
{
    /// <summary>
	/// Код результата: значение, передаваемое в параметр Result
	/// </summary>
	public enum ResultCode
    {
        /// <summary>
        ///Неизвестный результат
        /// </summary>
        RESULT_UNKNOWN = 0,

        /// <summary>
        ///Запрос выполнен успешно
        /// </summary>
        RESULT_SUCCESS = 1,

        /// <summary>
        ///Ошибка: сообщение об ошибке передаётся исполнителю запроса
        /// </summary>
        RESULT_FAILURE = 2,
    }
}
