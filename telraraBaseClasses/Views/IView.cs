using telrara.Model;
using telrara.Modules;

namespace telrara.Views
{
    /// <summary>
    /// Интерфейс представления - модуля, отображающего информацию модели
    /// в элементах управления главного окна, найденных по именам компонентов
    /// </summary>
    public interface IView : ITelraraModule
    {
        /// <summary>
        /// Установить связь с элементом управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        void linkWithControl(object control);

        /// <summary>
        /// Получить список компонентов представления
        /// </summary>
        /// <returns>Список компонентов представления</returns>
        string[] getComponentNames();

        /// <summary>
        /// Обновить
        /// </summary>
        void update();

        /// <summary>
        /// Модель
        /// </summary>
        IModel Model { get; set; }
    }
}
