/*
 * Colours each point of a point cloud directly from the legend's colour table, using the same
 * value-to-fraction mapping as the mesh. The colours are recomputed in Compile only while
 * IsNeedUpdatePointColorsBeforeNextDraw is set.
 */
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using System.Linq;
using devDept.Geometry;
using telrara.Buses;

namespace welravo.BaseClasses.Graphic
{
    public class WelraVoColorRGBPointCloud : PointCloud
    {
        public bool IsNeedUpdatePointColorsBeforeNextDraw = false;
        public double[] Values { get; private set; }
        public WelraVoLegend Legend { get; private set; }

        public WelraVoColorRGBPointCloud(PointCloud pointCloud, WelraVoLegend legend, double[] values) :base(pointCloud)
        {          
            Legend=legend;
            Values = values;
            IsNeedUpdatePointColorsBeforeNextDraw = true;
        }

        public void UpdateLegend(WelraVoLegend legend)
        {
            Legend = legend;
        }

        void UpdatePointColors()
        {            
            var ranges = Legend.LegendRanges;
            var maxRangeLevel = ranges.Last().MaxLevel;
            var rangesCount = ranges.Count;
            var converter = Legend.ValueConverter ?? (v => v);
            var fractions = Values.Select(v=> 
            {
                double val = converter(v);
                double t = val >= 0D ? val / maxRangeLevel : 1D - (maxRangeLevel - val) / rangesCount;
                
                // Clamping to [0, 0.999] keeps (int)(t * colorTable.Length) from reaching the
                // table length. Example: 10 colours and t 0.999 give index 9.
                if (t < 0)
                    t = 0;
                else if (t >= 1.0)
                    t = 0.999d;

                return t;
            }).ToArray();

            // Alpha 255 means the point colours are fully opaque, unlike the mesh texture.
            var colorTable = Legend.GetDrawingColorTable(255);

            for (int i = 0; i < Vertices.Length; i++)
            {
                // The vertices are expected to be PointRGB, as CFieldPoints builds them, and to
                // line up by index with Values.
                var point = (Vertices[i] as PointRGB);
                var colorIndex = (int)(fractions[i] * colorTable.Length);
                var c = colorTable[colorIndex];

                point.R = c.R;
                point.G = c.G;
                point.B = c.B;
            }
        }

        public override void Compile(CompileParams data)
        {
            if (IsNeedUpdatePointColorsBeforeNextDraw)
            {
                UpdatePointColors();
                IsNeedUpdatePointColorsBeforeNextDraw = false;
            }

            base.Compile(data);
        }
    }
}
