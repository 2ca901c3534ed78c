/*
 * A polyline object with an image that exposes a width and a settable length and color.
 */
using System.Drawing;

namespace welravo.BaseClasses
{
    /// <summary>
    /// Дорога
    /// </summary>
    public interface IRoad : IPolylineObject, IImagedObject
    {
        double Width { get; }
        double Length { get; set; }
        Color Color { get; set; }
    }
}
