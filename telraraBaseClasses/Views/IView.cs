using telrara.Model;
using telrara.Modules;

namespace telrara.Views
{
    /// <summary>
    /// Интерфейс многооконного представления - представления, использующего для отображения информации
    /// несколько окон объекта WPF telrara.Controls.AdvancedWindowsPresenter.AdvancedWindowsPresenter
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
