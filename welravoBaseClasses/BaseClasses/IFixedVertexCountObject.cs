/*
 * Polyline graphic object that exposes its vertex count as a read-only number.
 */
using telrara.Objects;

namespace welravo.BaseClasses
{
    public interface IFixedVertexCountObject: IPolylineObject, IGraphicObject, ISelectedEntityObject
    {
        int FixedVertexCount { get; }
    }
}
