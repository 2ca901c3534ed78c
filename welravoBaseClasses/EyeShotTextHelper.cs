/*
 * Labels each segment of a polyline in an Eyeshot model with its length, to two decimals, at the
 * segment's screen midpoint. It draws one label per consecutive vertex pair, so fewer than two
 * vertices draw nothing.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using System.Collections.Generic;
using System.Drawing;

namespace welravo
{
    public static class EyeShotTextHelper
    {
        public static void MarkLines(devDept.Eyeshot.Model model, List<Point3D> vertices)
        {
            Font font = new Font(SystemFonts.CaptionFont.Name, 16, FontStyle.Regular);
            for (int i = 1; i < vertices.Count; i++)
            {
                Vector3D distance = new Vector3D(vertices[i - 1], vertices[i]);
                double value = distance.Length;
                string text = $"{value:F2}";
                Point3D middle = vertices[i - 1] + distance * 0.5;
                Point3D middleOnScreen = model.WorldToScreen(middle);
                // Screen coordinates are truncated to int for the text call.
                int hx = (int)middleOnScreen.X, hy = (int)middleOnScreen.Y;
                model.DrawTextOutlined(hx, hy, text, font, Color.Black, Color.White, 1, ContentAlignment.MiddleCenter);
            }
            font.Dispose();
        }
    }
}
