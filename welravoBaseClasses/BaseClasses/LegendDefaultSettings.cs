/*
 * Holds the default colour scales and smooth flags for each kind of legend, with lookups by name.
 */
using telrara.Data;
using System.Windows.Media;
using System.Linq;

namespace welravo.BaseClasses
{
    public static class LegendDefaultSettings
    {

        /// <summary>
        /// The name must equal a property name exactly, as produced by nameof; any other name,
        /// including null, returns DangerLegendRanges.
        /// </summary>
        public static LegendRangesList GetLegendRangesByName(string name)
        {
            switch (name)
            {
                case nameof(FireLegendRanges):
                    return FireLegendRanges;
                case nameof(ExplosionLegendRanges):
                    return ExplosionLegendRanges;
                case nameof(FlashLegendRanges):
                    return FlashLegendRanges;
                case nameof(DangerLegendRanges):
                    return DangerLegendRanges;
                case nameof(PotentialRiskLegendRanges):
                    return PotentialRiskLegendRanges;
                case nameof(PersonalRiskLegendRanges):
                    return PersonalRiskLegendRanges;
                default:
                    return DangerLegendRanges;
            }
        }
        /// <summary>
        /// Same naming rule as the range lookup, with unknown names returning IsDangerLegendSmooth.
        /// </summary>
        public static bool GetLegendSmoothByName(string name)
        {
            switch (name)
            {
                case nameof(IsFireLegendSmooth):
                    return IsFireLegendSmooth;
                case nameof(IsExplosionLegendSmooth):
                    return IsExplosionLegendSmooth;
                case nameof(IsFlashLegendSmooth):
                    return IsFlashLegendSmooth;
                case nameof(IsDangerLegendSmooth):
                    return IsDangerLegendSmooth;
                case nameof(IsPotentialRiskLegendSmooth):
                    return IsPotentialRiskLegendSmooth;
                case nameof(IsPersonalRiskLegendSmooth):
                    return IsPersonalRiskLegendSmooth;
                default:
                    return IsDangerLegendSmooth;
            }
        }

        /// <summary>
        /// These are System.Windows.Media colours, not System.Drawing ones. Each gradient runs from
        /// blue toward red, and the 10-colour one adds a violet first entry and a dark red last
        /// entry.
        /// </summary>
        public static Color[] Gradient_5_Colors { get; } = new[] { Color.FromRgb(0, 0, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(0, 255, 0), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 0, 0) };
        public static Color[] Gradient_6_Colors { get; } = new[] { Color.FromRgb(0, 0, 255), Color.FromRgb(0, 127, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(0, 255, 0), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 0, 0) };
        public static Color[] Gradient_7_Colors { get; } = new[] { Color.FromRgb(0, 0, 255), Color.FromRgb(0, 127, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(0, 255, 0), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 127, 0), Color.FromRgb(255, 0, 0) };
        public static Color[] Gradient_8_Colors { get; } = new[] { Color.FromRgb(0, 0, 255), Color.FromRgb(0, 127, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(0, 255, 150), Color.FromRgb(180, 255, 0), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 127, 0), Color.FromRgb(255, 0, 0) };
        public static Color[] Gradient_10_Colors { get; } = new[] { Color.FromRgb(100, 0, 225),Color.FromRgb(0, 0, 255), Color.FromRgb(0, 127, 255), Color.FromRgb(0, 255, 255), Color.FromRgb(0, 255, 150), 
                                                                      Color.FromRgb(180, 255, 0), Color.FromRgb(255, 255, 0), Color.FromRgb(255, 127, 0), Color.FromRgb(255, 0, 0),  Color.FromRgb(200, 0, 0) };


        /// <summary>
        /// Static initializers run in textual order, so each gradient and level array must stay
        /// above the range list that reads it, or Zip would get null.
        /// </summary>
        private static readonly double[] FireLegendLevels5 = new[] { 4.0, 7.0, 10.0, 13.9, 30.0 };

        /// <summary>
        /// Zip pairs colour i with level i and stops at the shorter sequence; the counts match here
        /// (five and five), so no colour or level is dropped.
        /// </summary>
        public static LegendRangesList FireLegendRanges { get; } = new LegendRangesList(Gradient_5_Colors.Zip(FireLegendLevels5, (c, l) => new LegendRange(c, l)));

        public static readonly bool IsFireLegendSmooth = false;

        private static readonly double[] ExplosionLegendLevels7 = new[] { 5.0, 12.0, 28.0, 53.0, 70.0, 100.0, 125.0 };

        public static LegendRangesList ExplosionLegendRanges { get; } = new LegendRangesList(Gradient_7_Colors.Zip(ExplosionLegendLevels7, (c, l) => new LegendRange(c, l)));

        public static readonly bool IsExplosionLegendSmooth = false;

        /// <summary>
        /// A single red range at level 1.0.
        /// </summary>
        public static LegendRangesList FlashLegendRanges { get; } = new LegendRangesList(new[] { new LegendRange(Colors.Red, 1.0) });

        public static readonly bool IsFlashLegendSmooth = false;

        /// <summary>
        /// Ten evenly spaced levels from 0.1 to 1.0, paired with the ten-colour gradient.
        /// </summary>
        private static readonly double[] DangerLegendLevels10 = new[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0 };

        public static LegendRangesList DangerLegendRanges { get; } = new LegendRangesList(Gradient_10_Colors.Zip(DangerLegendLevels10, (c, l) => new LegendRange(c, l)));

        public static readonly bool IsDangerLegendSmooth = true;

        /// <summary>
        /// The levels are negative, running from -12 up to -5.
        /// </summary>
        private static readonly double[] PotentialRiskLegendLevels8 = new[] { -12.0, -11.0, -10.0, -9.0, -8.0, -7.0, -6.0, -5.0 };

        public static LegendRangesList PotentialRiskLegendRanges { get; } = new LegendRangesList(Gradient_8_Colors.Zip(PotentialRiskLegendLevels8, (c, l) => new LegendRange(c, l)));

        public static readonly bool IsPotentialRiskLegendSmooth = false;

        /// <summary>
        /// Same levels as the potential-risk scale but a separate array, and this scale is smooth
        /// while that one is not.
        /// </summary>
        private static readonly double[] PersonalRiskLegendLevels8 = new[] { -12.0, -11.0, -10.0, -9.0, -8.0, -7.0, -6.0, -5.0 };

        public static LegendRangesList PersonalRiskLegendRanges { get; } = new LegendRangesList(Gradient_8_Colors.Zip(PersonalRiskLegendLevels8, (c, l) => new LegendRange(c, l)));

        public static readonly bool IsPersonalRiskLegendSmooth = true;
    }
}
