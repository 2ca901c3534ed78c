using System.Collections.Generic;
using System.Linq;

namespace telrara.Data
{
    /// <summary>
    /// Список диапазонов легенды по возрастанию уровня.
    /// В конфигурации хранится строкой ToString(), читается статическим Parse(string)
    /// </summary>
    public class LegendRangesList : List<LegendRange>
    {
        public LegendRangesList()
        {
        }

        public LegendRangesList(IEnumerable<LegendRange> ranges) : base(ranges)
        {
        }

        /// <summary>
        /// Разобрать строку, полученную из ToString()
        /// </summary>
        public static LegendRangesList Parse(string str)
        {
            // Items keep their stored order. Parse does not sort, so ascending order depends on
            // the string. One bad color or number throws FormatException, and no list is returned.
            // A blank string gives an empty list.
            return new LegendRangesList(ColorSerialization.FromJson<ColorSerialization.LegendRangeItem>(str)
                .Where(item => item != null)
                .Select(item => new LegendRange(
                    ColorSerialization.StringToColor(item.Color),
                    ColorSerialization.StringToDouble(item.MaxLevel))));
        }

        /// <summary>
        /// Строка JSON вида [{"Color":"#FF0000FF","MaxLevel":"4"},...]
        /// </summary>
        public override string ToString()
        {
            return ColorSerialization.ToJson(this.Where(r => r != null).Select(r => new ColorSerialization.LegendRangeItem
            {
                Color = ColorSerialization.ColorToString(r.Color),
                MaxLevel = ColorSerialization.DoubleToString(r.MaxLevel)
            }).ToList());
        }
    }
}
