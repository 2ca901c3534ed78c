/*
 * Combines the polygon, polyline, graphic, ordering and image contracts and adds a read-only
 * height.
 */
using telrara.Objects;
using welravo.BaseClasses.Graphic;

namespace welravo.BaseClasses
{
    public interface IBuilding : IPolygonObject, IPolylineObject, IGraphicObject, ISelectedEntityObject, IOrderedObject, IImagedObject
    {
        double Height { get; }
    }
}
