using telrara.Objects;
using welravo.Maps;

namespace welravo.BaseClasses
{
    /// <summary>
    /// Подложка карты (дочерний объект IMapTerritoryManager)
    /// </summary>
    public interface IMapTerritory : IOrderedObject, IImagedObject, IGraphicObject, IDeactivatableObject, IMapInterface
    {
    }
}
