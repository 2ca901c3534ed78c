using NLog;

namespace telrara.Buses
{
    /// <summary>
    /// Класс, обеспечивающий функционирование шины журнала
    /// </summary>
    public static class LogBus
    {
        /// <summary>
        /// Журнал
        /// </summary>
        public static Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
