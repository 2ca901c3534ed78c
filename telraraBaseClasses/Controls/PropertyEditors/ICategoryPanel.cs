using System.Windows;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
    /// Интерфейс панели категории
    /// </summary>
    public interface ICategoryPanel
    {
        /// <summary>
        /// Добавить элемент редактирования
        /// </summary>
        /// <param name="propertyEditor">Элемент редактирования</param>
        void addPropertyEditor(UIElement propertyEditor);

        /// <summary>
        /// Очистить панель категории
        /// </summary>
        void clear();
    }
}
