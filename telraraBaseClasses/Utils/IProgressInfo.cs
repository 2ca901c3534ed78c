using System.Windows;

namespace telrara.Utils
{
    /// <summary>
    /// Интерфейс информации о прогрессе операции
    /// </summary>
    public interface IProgressInfo
    {
        /// <summary>
        /// Название панели
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Сообщение о ходе операции
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Процент выполнения
        /// </summary>
        int Procent { get; set; }

        /// <summary>
        /// Время показа в секундах; 0 и меньше - закрыть окно прогресса
        /// </summary>
        int Timeout { get; set; }
    }
}
