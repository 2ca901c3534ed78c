/*
 * A list of ColorInfo stored in configuration as JSON through ColorSerialization. ToString skips
 * null entries and writes DisplayColorName only when it was set explicitly. Parse skips null or
 * unnamed items and restores the display name only when one is present, so after a round trip it
 * still falls back to ColorName.
 */
using System.Collections.Generic;
using System.Linq;

namespace telrara.Data
{
    /// <summary>
    /// Список цветов классов объектов (параметр конфигурации "ObjectColors").
    /// В конфигурации хранится строкой ToString(), читается через Parse(string)
    /// </summary>
    public class CObjectColorList : List<ColorInfo>
    {
        public CObjectColorList()
        {
        }

        public CObjectColorList(IEnumerable<ColorInfo> colors) : base(colors)
        {
        }

        /// <summary>
        /// Разобрать строку, полученную из ToString()
        /// </summary>
        public static CObjectColorList Parse(string str)
        {
            var list = new CObjectColorList();
            foreach (var item in ColorSerialization.FromJson<ColorSerialization.ColorInfoItem>(str))
            {
                if (item == null || string.IsNullOrEmpty(item.ColorName))
                    continue;

                // StringToColor throws FormatException for a bad colour, so a single bad entry
                // fails the whole parse.
                var colorInfo = new ColorInfo(item.ColorName, ColorSerialization.StringToColor(item.Color));
                if (item.DisplayColorName != null)
                    colorInfo.DisplayColorName = item.DisplayColorName;
                list.Add(colorInfo);
            }
            return list;
        }

        /// <summary>
        /// Строка JSON вида [{"ColorName":"CBuilding","Color":"#FFFFE4B5"},...]
        /// </summary>
        public override string ToString()
        {
            return ColorSerialization.ToJson(this.Where(c => c != null).Select(c => new ColorSerialization.ColorInfoItem
            {
                ColorName = c.ColorName,
                Color = ColorSerialization.ColorToString(c.Color),
                DisplayColorName = c.HasDisplayColorName ? c.DisplayColorName : null
            }).ToList());
        }
    }
}
