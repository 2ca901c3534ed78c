/*
 * Describes a drawable section that also produces images and holds two maps keyed by protection
 * zone type. In one map each zone type has a block and its reference for entities; in the other, a
 * block and its reference for contours.
 */
using telrara.Objects;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using System.Collections.Generic;
using welravo.BaseClasses.Protection;

namespace welravo.BaseClasses
{
    public interface ISection : IGraphicObject, IImagedObject
    {
        Dictionary<ZoneType, (Block block, BlockReference blockReference)> Entities { get; }
        Dictionary<ZoneType, (Block block, BlockReference blockReference)> Contours { get; }
    }
}
