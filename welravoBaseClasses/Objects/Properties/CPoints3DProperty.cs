/*
 * Stores a list of Point3D values as a property, writing each point as its coordinates between
 * "&quot;" markers and joining the points with no separator. parse rebuilds the whole list from
 * that text and commits it with setValue only when every point is valid. getCopyValueAsObject and
 * ToString first call synchronizeField so they read the current value.
 */
using telrara.Common;
using telrara.Objects;
using devDept.Geometry;
using System.Collections.Generic;

namespace welravo.Objects.Properties
{
    /// <summary>
    /// Свойство-объект Point3D
    /// </summary>
    public class CPoints3DProperty : CProperty<List<Point3D>>
    {
        public CPoints3DProperty() : base() { }

        public CPoints3DProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }

        public override object getCopyValueAsObject()
        {
            synchronizeField();
            // Returns the result of CloneListContent rather than handing out _value itself.
            return _value.CloneListContent();
        }

        public override string ToString()
        {
            synchronizeField();
            if (_value.Count == 0)
            {
                return string.Empty;
            }
            else
            {
                string resStrFromPoints = "";

                foreach (Point3D point in _value)
                {
                    string formattedPointStr = "&quot;" + point.X.ToString() + " " + point.Y.ToString() + " " + point.Z.ToString() + "&quot;";
                    // Points are joined back to back, so (1,2,3) and (4,5,6) give "&quot;1 2
                    // 3&quot;&quot;4 5 6&quot;", which parse splits again into two segments.
                    resStrFromPoints += formattedPointStr;
                }
                
                return resStrFromPoints;
            }
        }

        public override bool parse(string str)
        {
            List<Point3D> points = new List<Point3D>();
            if (!string.IsNullOrEmpty(str))
            {
                // Text between two points, even a single space, becomes its own segment and fails
                // the three-part check.
                string[] elementsOfPoints = str.Split(new string[] { "&quot;" }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in elementsOfPoints)
                {
                    Point3D point = new Point3D();

                    string[] pointComponents = item.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    double val;
                    // One malformed point returns false before setValue, so the previous list is
                    // kept.
                    if (pointComponents.Length < 3) return false;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[0], out val)) return false;
                    point.X = val;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[1], out val)) return false;
                    point.Y = val;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[2], out val)) return false;
                    point.Z = val;
                    points.Add(point);
                }
            }

            // A null or empty string sets an empty list instead of failing.
            return setValue(points);
        }

        public override bool IsVisibleForGroupObject { get => false; }
    }
}
