using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
    /// Интерфейс редактирования свойства
    /// </summary>
    public interface IPropertyEditor
    {
        /// <summary>
        /// Редактируемое свойство
        /// </summary>
        IProperty LinkedProperty { get; set; }
    }
}
