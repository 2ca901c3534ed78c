/*
 * Adds two helpers to IGraphicObject: one gives a colour its transparency from configuration, and
 * one scales an object's geometry.
 */
using telrara.Buses;
using telrara.Objects;

namespace welravo.BaseClasses
{
    public static class IGraphicObjectExtentions
    {
        public static System.Drawing.Color TransparencyColor(this IGraphicObject me, System.Drawing.Color color)
        {
            // The object itself is ignored; alpha is 80 while "IsRiskVisible" is true, which is
            // the default, and 255 otherwise.
            return System.Drawing.Color.FromArgb(ConfigBus.getParameter<bool>("IsRiskVisible", true) ? 80 : 255, color);
        }

        /// <summary>
        /// Types other than point and polyline objects are left unchanged.
        /// </summary>
        public static void ChangeScale(this IGraphicObject me, double scale)
        {
            if (me is IPointObject)
                (me as IPointObject).Location *= scale;
            else if (me is IPolylineObject)
            {
                for (int i = 0; i < (me as IPolylineObject).Vertices.Count; i++)
                    (me as IPolylineObject).Vertices[i] *= scale;
                (me as IPolylineObject).OnGeometryChange();
            }
        }
    }
}
