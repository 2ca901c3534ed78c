/*
 * Object that exposes the read-only name of its image.
 */
using telrara.Objects;

namespace welravo.BaseClasses
{
    public interface IImagedObject : IObject
    {
        string ImageName { get; }
    };
}
