/*
 * Graphic object placed at one settable Point3D, with a settable double Orientation.
 */
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace welravo.BaseClasses
{
    public interface IPointObject : IGraphicObject, ISelectedEntityObject
    {
        Point3D Location { get; set; }
        double Orientation { get; set; }
    }
}
