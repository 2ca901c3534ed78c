using System.Windows.Media;

namespace telrara.Data
{
    /// <summary>
    /// Диапазон легенды: цвет значений до MaxLevel включительно
    /// </summary>
    public class LegendRange
    {
        /// <summary>
        /// Holds only the upper bound, inclusive. There is no lower bound in the range itself.
        /// </summary>
        public LegendRange(Color color, double maxLevel)
        {
            Color = color;
            MaxLevel = maxLevel;
        }

        /// <summary>
        /// Цвет диапазона
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Верхняя граница диапазона (у последнего диапазона - верх шкалы)
        /// </summary>
        public double MaxLevel { get; set; }
    }
}
