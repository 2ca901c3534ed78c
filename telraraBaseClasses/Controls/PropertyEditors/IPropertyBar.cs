using System.Windows;
using telrara.Data;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
    /// Интерфейс панели свойств
    /// </summary>
    public interface IPropertyBar
    {
        /// <summary>
        /// Добавить панель редактирования свойств пакета
        /// </summary>
        /// <param name="panel">Панель свойств</param>
        void addCategoryPanel(UIElement panel);

        /// <summary>
        /// Очистить панель свойств пакета
        /// </summary>
        void clear();
    }
}
