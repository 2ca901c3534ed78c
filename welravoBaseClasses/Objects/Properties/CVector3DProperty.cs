/*
 * Stores a Vector3D property as text. ToString writes X, Y and Z separated by spaces between two
 * "&quot;" tokens, and parse reads that form back.
 */
using System;
using System.Windows;
using telrara.Common;
using telrara.Objects;
using telrara.Objects.Properties;
using devDept.Geometry;

namespace welravo.Objects.Properties
{
    public class CVector3DProperty : CProperty<Vector3D>
    {
        public CVector3DProperty()
        {
        }

        public CVector3DProperty(string name, IObject linkedObject, string fieldName)
            : base(name, linkedObject, fieldName)
        {
        }

        #region IProperty implementation

        /// <summary>
        /// synchronizeField runs first so the text reflects the linked field. A null value gives an
        /// empty string, and the components use the current culture's number format.
        /// </summary>
        public override string ToString()
        {
            synchronizeField();

            string str = string.Empty;

            if (_value != null)
            {
                str = "&quot;" + _value.X.ToString() + " " + _value.Y.ToString() + " "+_value.Z.ToString() +"&quot;";
            }

            return str;
        }

        /// <summary>
        /// Only the first non-empty segment between "&amp;quot;" tokens is read. It needs at least
        /// three space-separated numbers, extra ones are ignored, and setValue's result is
        /// returned. Empty input or any bad number gives false.
        /// </summary>
        public override bool parse(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                string[] points = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string point in points)
                {
                    Vector3D value = new Vector3D();

                    string[] comps = point.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (comps.Length < 3)
                        return false;

                    double x;

                    if (!CCommonFunctions.TryStrToDouble(comps[0], out x))
                        return false;

                    value.X = x;

                    if (!CCommonFunctions.TryStrToDouble(comps[1], out  x))
                        return false;

                    value.Y = x;

                    if (!CCommonFunctions.TryStrToDouble(comps[2], out  x))
                        return false;

                    value.Z = x;

                    return setValue(value);
                }
            }
            return false;
        }

        #endregion
    }

}
