namespace telrara.Utils
{
    /// <summary>
    /// Информация о прогрессе операции (сообщение SHOW_PROGRESS)
    /// </summary>
    public class CProgressInfo : IProgressInfo
    {
        /// <summary>
        /// Title and Message start as empty strings, so an unset value reaches the dialog as empty
        /// text rather than null.
        /// </summary>
        public string Title { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public int Procent { get; set; }

        /// <summary>
        /// Время показа в секундах; 0 и меньше - закрыть окно прогресса
        /// </summary>
        public int Timeout { get; set; }
    }
}
