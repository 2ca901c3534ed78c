using telrara.Objects;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using System.Collections.Generic;
using welravo.BaseClasses.Protection;

namespace welravo.BaseClasses
{
    public interface ISection : IGraphicObject, IImagedObject
    {
        Dictionary<ZoneType, (Block Block, BlockReference Instance)> Entities { get; }
        Dictionary<ZoneType, (Block Block, BlockReference Instance)> Contours { get; }
    }
}
