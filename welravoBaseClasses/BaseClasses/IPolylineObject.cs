/*
 * Describes a selectable graphic object shaped by an editable ordered list of 3D vertices, plus a
 * read-only loop flag.
 */
using devDept.Geometry;
using System.Collections.Generic;
using telrara.Objects;

namespace welravo.BaseClasses
{
    public interface IPolylineObject : IGraphicObject, IObject, ISelectedEntityObject
    {
        List<Point3D> Vertices { get; set; }

        bool IsVertexLoop { get; }
    }
}
