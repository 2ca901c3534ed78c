/*
 * A point object with an image that also exposes a height, a color and a description.
 */
using System.Drawing;

namespace welravo.BaseClasses
{
    /// <summary>
    /// Столб
    /// </summary>
    public interface IPiller : IPointObject, IImagedObject
    {
        double Height { get; }
        Color Color { get; set; }
        string Description { get; set; }
    }
}
