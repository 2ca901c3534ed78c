/*
 * Stores a single Point3D as a property and converts it to and from text, writing the three
 * coordinates space-separated between literal "&quot;" markers. ToString produces the format that
 * parse reads, and parse commits the point through the base setValue.
 */
using telrara.Common;
using telrara.Objects;
using devDept.Geometry;

namespace welravo.Objects.Properties
{
    /// <summary>
    /// Свойство-объект Point3D
    /// </summary>
    public class CPoint3DProperty : CProperty<Point3D>
    {
        public CPoint3DProperty() : base() { }

        public CPoint3DProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }

        public override string ToString()
        {
            // Refreshes _value before reading so the text reflects the current field.
            synchronizeField();
            string res = string.Empty;
            if (_value != null)
            {
                // A null point gives an empty string; for the point (1, 2, 3) the result is
                // "&quot;1 2 3&quot;".
                res = "&quot;" + _value.X.ToString() + " " + _value.Y.ToString() + " " + _value.Z.ToString() + "&quot;";
            }
            return res;
        }

        public override bool parse(string str)
        {
            // A null or empty string is rejected with false and nothing is set.
            if (!string.IsNullOrEmpty(str))
            {
                string[] elementsOfPoints = str.Split(new string[] { "&quot;" }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in elementsOfPoints)
                {
                    Point3D point = new Point3D();
                    string[] pointComponents = item.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    double val;
                    // Fewer than three space-separated parts, or any coordinate TryStrToDouble
                    // cannot read, rejects the input; parts after the third are ignored.
                    if (pointComponents.Length < 3) return false;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[0], out val)) return false;
                    point.X = val;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[1], out val)) return false;
                    point.Y = val;
                    if (!CCommonFunctions.TryStrToDouble(pointComponents[2], out val)) return false;
                    point.Z = val;
                    // Only the first quoted segment is read, because the loop returns here, so any
                    // further points in the string are ignored.
                    return setValue(point);
                }
            }

            return false;
        }
    }
}
