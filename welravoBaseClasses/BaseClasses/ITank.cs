/*
 * Describes an object placed at a point that produces images and has one settable numeric
 * property.
 */
using telrara.Objects;

namespace welravo.BaseClasses
{
    public interface ITank : IObject, IPointObject, IImagedObject
    {
        double D { get; set; }
    }
}
