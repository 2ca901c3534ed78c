/*
 * Describes a map's latitude and longitude, its translation and rotation, and a check for whether
 * a map exists.
 */
using devDept.Geometry;

namespace welravo.Maps
{
    public interface IMapInterface
    {
        double Latitude { get; set; }
        double Longitude { get; set; }

        Vector3D Translate { get; set; }
        double Rotation { get; set; }

        bool IsMapExist();
    }
}
