using telrara.Model;
using telrara.Modules;

namespace telrara.Executors
{
    /// <summary>
    /// Интерфейс исполнителя ПК "ОПМ"
    /// </summary>
    public interface IExecutor : ITelraraModule
    {
        /// <summary>
        /// Обрабатываемые исполнителем запросы
        /// </summary>
        /// <returns>Обрабатываемые исполнителем запросы</returns>
        int[] getOperationCodes();

        /// <summary>
        /// Выполнить запрос
        /// </summary>
        /// <param name="query">Запрос</param>
        void execute(IQuery query);

        /// <summary>
        /// Модель
        /// </summary>
        IModel Model { get; set; }
    }
}
