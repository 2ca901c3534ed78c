/*
 * Object exposing a single UpdateMapTerritoryZ operation, which takes no arguments and returns
 * nothing.
 */
using telrara.Objects;
using devDept.Eyeshot.Entities;

namespace welravo.BaseClasses
{
    public interface IMapTerritoryManager : IObject
    {
        void UpdateMapTerritoryZ();
    }
}
