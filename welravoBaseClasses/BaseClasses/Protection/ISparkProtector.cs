/*
 * Describes a protector object by its height, its 3D segments and its display color.
 */
using devDept.Geometry;
using System.Drawing;
using telrara.Objects;

namespace welravo.BaseClasses.Protection
{
    public interface ISparkProtector : IObject
    {
        double Height { get; }
        Segment3D[] Segments { get; }
        Color Color { get; }
    }
}
