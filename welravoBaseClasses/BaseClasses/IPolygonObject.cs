/*
 * Polyline graphic object that also exposes a Polygon2D and a read-only Square value.
 */
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace welravo.BaseClasses
{
    public interface IPolygonObject: IPolylineObject, IGraphicObject, ISelectedEntityObject
    {
        Polygon2D Polygon { get; }
        double Square { get; }
    }
}
