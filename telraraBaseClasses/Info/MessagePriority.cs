namespace telrara.Info
{
    /// <summary>
    /// Приоритет сообщения Логбука
    /// </summary>
    public enum MessagePriority
    {
        /// <summary>
        /// Информация для пользователя
        /// </summary>
        MESSAGE_PRIORITY_INFO = 0,

        /// <summary>
        /// Предупреждение пользователю
        /// </summary>
        MESSAGE_PRIORITY_WARNING = 1,

        /// <summary>
        /// Сообщение пользователю о некритической ошибке
        /// </summary>
        MESSAGE_PRIORITY_NON_CRITICAL_ERROR= 2,

        /// <summary>
        /// Сообщение пользователю о критической ошибке
        /// </summary>
        MESSAGE_PRIORITY_CRITICAL_ERROR = 3
    }
}
