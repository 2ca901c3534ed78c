/*
 * A map property that adds nothing to CProperty<string> and only forwards its two constructors to
 * the base.
 */
using telrara.Objects;

namespace welravo.Objects.Properties
{
    /// <summary>
    /// Свойство карты
    /// </summary>
    public class CMapBrowserProperty : CProperty<string>
    {
        public CMapBrowserProperty() : base() { }

        public CMapBrowserProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }
    }
}
