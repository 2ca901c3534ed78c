/*
 * Legend whose colour ranges and smoothing flag are read from ConfigBus on every access, under
 * keys callers can change, with defaults looked up in LegendDefaultSettings by the same key.
 */
using telrara.Buses;
using telrara.Data;
using telrara.Helpers;
using devDept.Geometry;
using DotSpatial.Projections;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media;

namespace welravo.BaseClasses.Graphic
{
    public class WelraVoLegend
    {
        public string Title    = "Title";
        public string Subtitle = "Subtitle";
        public bool   Visible  = false;
        public string LegendRanges_key = "DangerLegendRanges";
        public string IsSmooth_key = "IsDangerLegendSmooth";
        public Func<double, string> LevelToStringConverter = (level) => level.ToString("0.#");
        public Func<double, double> ValueConverter;
        public LegendRangesList LegendRanges => ConfigBus.getParameter(LegendRanges_key, LegendDefaultSettings.GetLegendRangesByName(LegendRanges_key));
        public bool IsSmooth => ConfigBus.getParameter(IsSmooth_key, LegendDefaultSettings.GetLegendSmoothByName(IsSmooth_key));

        public System.Windows.Media.Color[] GetMediaColorTable()
        {
            // A smooth legend uses one colour per range; otherwise the table comes from
            // Utils.GetColorTable over the ranges.
            return IsSmooth ? LegendRanges.Select(r => r.Color).ToArray()
                            : Utils.GetColorTable(LegendRanges).ToArray();
        }
        /// <summary>
        /// Keeps each colour's RGB but replaces its alpha with the given value, which
        /// Color.FromArgb requires to be in 0–255.
        /// </summary>
        public System.Drawing.Color[] GetDrawingColorTable(int alpha) => GetMediaColorTable().Select(c => System.Drawing.Color.FromArgb(alpha, c.R, c.G, c.B)).ToArray();

        /// <summary>
        /// Formats the upper bound of the range at that index; with the default converter, 12.34
        /// gives "12.3" and 5 gives "5".
        /// </summary>
        public string GetFormattedLevelString(int ind) => LevelToStringConverter(LegendRanges[ind].MaxLevel);
    }
}
