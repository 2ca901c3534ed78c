/*
 * Lets an object be told to show or clear its selected state.
 */
using devDept.Eyeshot;
using devDept.Geometry;

namespace welravo.BaseClasses
{
    public interface ISelectedEntityObject {
        void SetSelectedEntity(bool selected);
    }
}
