/*
 * Computes protection zone sizes for two zone types, rdA and rdB, for single rods and hawsers from
 * a height h. Alongside the numbers it builds a LaTeX report that shows each formula with its
 * values substituted. The H0R0 methods give h0 and r0, which the TryHcRc methods then take as
 * inputs, together with the spacing L of a pair, to produce hc and rc. Each method branches on
 * zoneType, which is inherited, and throws ArgumentException for any other value. Each call also
 * returns a new StringBuilder report for the caller to use.
 */
#region Using directives
using System;
using System.Text;
using LaTeX;
using welravo.BaseClasses.Protection;
#endregion

#pragma warning disable

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Overrides the four CalculatorBase hooks with the rdA and rdB formula sets; every method is
    /// stateless apart from reading the inherited zoneType.
    /// </summary>
    internal class CalculatorRD : CalculatorBase
    {
        #region Constructors
        public CalculatorRD()
        {
            // Lists the two zone types this calculator handles; every switch below covers exactly
            // these two and throws for anything else.
            myZoneTypes = new ZoneType[]
            {
                ZoneType.rdA,
                ZoneType.rdB
            };
        }
        #endregion

        #region CalculatorBase
        /// <summary>
        /// Gives the single rod's h0 and r0 for height h and writes two report lines in metres,
        /// using comma decimals such as 0{,}85 inside the LaTeX.
        /// </summary>
        protected override void GetRodH0R0(double h, out double H0, out double R0, out StringBuilder report)
        {
            report = new StringBuilder();

            string hStr = h.ToStringExToLatex("0.##");

            switch (zoneType)
            {
                case ZoneType.rdA:
                    // For rdA the height goes through CalcHelperDLL.CalcM with 0.85, while the
                    // hawser variant multiplies 0.85 * h directly; the report line prints 0,85·h
                    // either way.
                    H0 = CalcHelperDLL.CalcM(0.85, h);
                    // The factor shrinks as h grows, e.g. h = 30 gives (1.1 - 0.06) * 30 = 31.2.
                    R0 = (1.1 - 0.002 * h) * h;

                    string h0Rod = H0.ToStringExToLatex("0.##");
                    string r0Rod = R0.ToStringExToLatex("0.##");

                    report.AddParagraph("$h_0 = 0{,}85 \\cdot h = 0{,}85 \\cdot " + hStr + " = " + h0Rod + "$~" + telrara.Properties.Resources.muMeter + ".");
                    report.AddParagraph("$r_0 = (1{,}1 - 0{,}002 \\cdot h) \\cdot h = (1{,}1 - 0{,}002 \\cdot " + hStr + ") \\cdot " + hStr + " = " + r0Rod + "$~" + telrara.Properties.Resources.muMeter + ".");

                    return;

                case ZoneType.rdB:
                    // For rdB both values are plain multiples, e.g. h = 20 gives H0 = 18.4 and R0
                    // = 30.
                    H0 = 0.92 * h;
                    R0 = 1.5 * h;

                    h0Rod = H0.ToStringExToLatex("0.##");
                    r0Rod = R0.ToStringExToLatex("0.##");

                    report.AddParagraph("$h_0 = 0{,}92 \\cdot h = 0{,}92 \\cdot " + hStr + " = " + h0Rod + "$~" + telrara.Properties.Resources.muMeter + ".");
                    report.AddParagraph("$r_0 = 1{,}5 \\cdot h = 1{,}5 \\cdot " + hStr + " = " + r0Rod + "$~" + telrara.Properties.Resources.muMeter + ".");

                    return;

                // Any zoneType other than rdA or rdB throws before an out value or report text is
                // produced.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Derives hc and rc for a pair of rods of height h at spacing L from the h0 and r0
        /// produced by GetRodH0R0, choosing a formula by the range L falls in and returning false
        /// past the last range.
        /// </summary>
        protected override bool TryHcRcForSingleRodsPair(double h, double h0, double r0,
            double L, out double hc, out double rc, out StringBuilder report)
        {
            // Outputs start at zero so a false result leaves hc = rc = 0 and an empty report.
            hc = rc = 0;
            report = new StringBuilder();

            string hStr = h.ToStringExToLatex("0.##");
            string h0Rod = h0.ToStringExToLatex("0.##");
            string r0Rod = r0.ToStringExToLatex("0.##");
            string LStr = L.ToStringExToLatex("0.##");

            switch (zoneType)
            {
                case ZoneType.rdA:
                    // At or below L = h the pair behaves like a single rod, so h0 and r0 pass
                    // through unchanged.
                    if (L <= h)
                    {
                        hc = h0;
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $L \\leqslant h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    if (L <= 2 * h)
                    {
                        // Height drops linearly with the excess spacing, e.g. h = 30, h0 = 25.5, L
                        // = 45 gives 25.5 - 0.179 * 15 = 22.815.
                        hc = h0 - (0.17 + 0.0003 * h) * (L - h);
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $h < L \\leqslant 2h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 - (0{,}17 + 3 \\cdot 10^{-4} \\cdot h) \\cdot (L - h) =  " + h0Rod + " - (0{,}17 + 3 \\cdot 10^{-4} \\cdot " + hStr + ") \\cdot (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    // The hc formula is the same as in the previous range, so hc stays continuous
                    // across L = 2h.
                    if (L <= 4 * h)
                    {
                        hc = h0 - (0.17 + 0.0003 * h) * (L - h);
                        // At L = 2h the factor is 1, matching the range above; it falls to 0.6 at
                        // L = 4h, e.g. h = 30, r0 = 31.2, L = 90 gives 31.2 * 0.8 = 24.96.
                        rc = r0 * (1 - 0.2 * (L - 2 * h) / h);

                        report.AddParagraph(welravo.Properties.Resources.At + " $2h < L \\leqslant 4h$:");

                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");

                        report.AddParagraph("$h_c = h_0 - (0{,}17 + 3 \\cdot 10^{-4} \\cdot h) \\cdot (L - h) =  " + h0Rod + " - (0{,}17 + 3 \\cdot 10^{-4} \\cdot " + hStr + ") \\cdot (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 \\cdot \\left[ 1 - \\frac{0{,}2 (L - 2h)}{h} \\right] = " + r0Rod + " \\cdot \\left[ 1 - \\frac{0{,}2 (" + LStr + " - 2 \\cdot " + hStr + ")}{" + hStr + "} \\right] = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    // Spacing above 4h is outside this zone's formulas; no report text is written.
                    // With h = 0 and L > 0 every test fails and this is reached, so the division
                    // by h above is never done with zero.
                    return false;


                case ZoneType.rdB:
                    // rdB uses two ranges rather than three, reaching out to 6h with r0 kept
                    // constant throughout.
                    if (L <= h)
                    {
                        hc = h0;
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $L \\leqslant h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    if (L <= 6 * h)
                    {
                        // Example: h = 20, h0 = 18.4, L = 60 gives 18.4 - 0.14 * 40 = 12.8.
                        hc = h0 - 0.14 * (L - h);
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $h < L \\leqslant 6h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 - 0{,}14 (L - h) =  " + h0Rod + " - 0{,}14 (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    // Above 6h the rdB pair has no formula, so the method returns false with
                    // zeroed outputs.
                    return false;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Gives the single hawser's h0 and r0 for height h in the same pattern as GetRodH0R0, but
        /// with larger r0 coefficients.
        /// </summary>
        protected override void GetHawserH0R0(double h, out double H0, out double R0, out StringBuilder report)
        {
            report = new StringBuilder();

            string hStr = h.ToStringExToLatex("0.##");

            switch (zoneType)
            {
                case ZoneType.rdA:
                    H0 = 0.85 * h;
                    // Example: h = 30 gives (1.35 - 0.075) * 30 = 38.25, compared with 31.2 for a
                    // rod of the same height.
                    R0 = (1.35 - 0.0025 * h) * h;

                    string h0Hawser = H0.ToStringExToLatex("0.##");
                    string r0Hawser = R0.ToStringExToLatex("0.##");

                    report.AddParagraph("$h_0 = 0{,}85 \\cdot h = 0{,}85 \\cdot " + hStr + " = " + h0Hawser + "$~" + telrara.Properties.Resources.muMeter + ".");
                    report.AddParagraph("$r_0 = (1{,}35 - 0{,}0025 \\cdot h) \\cdot h = (1{,}35 - 0{,}0025 \\cdot " + hStr + ") \\cdot " + hStr + " = " + r0Hawser + "$~" + telrara.Properties.Resources.muMeter + ".");

                    return;

                case ZoneType.rdB:
                    // Example: h = 20 gives H0 = 18.4 and R0 = 34.
                    H0 = 0.92 * h;
                    R0 = 1.7 * h;

                    h0Hawser = H0.ToStringExToLatex("0.##");
                    r0Hawser = R0.ToStringExToLatex("0.##");

                    report.AddParagraph("$h_0 = 0{,}92 \\cdot h = 0{,}92 \\cdot " + hStr + " = " + h0Hawser + "$~" + telrara.Properties.Resources.muMeter + ".");
                    report.AddParagraph("$r_0 = 1{,}7 \\cdot h = 1{,}7 \\cdot " + hStr + " = " + r0Hawser + "$~" + telrara.Properties.Resources.muMeter + ".");

                    return;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Hawser counterpart of TryHcRcForSingleRodsPair with the same L ranges and control flow
        /// but different slopes for hc; expects h0 and r0 from GetHawserH0R0.
        /// </summary>
        protected override bool TryHcRcForSingleHawsersPair(double h, double h0, double r0,
            double L, out double hc, out double rc, out StringBuilder report)
        {
            // Zeroed outputs are what the caller receives whenever the method returns false.
            hc = rc = 0;
            report = new StringBuilder();

            string hStr = h.ToStringExToLatex("0.##");
            string h0Hawser = h0.ToStringExToLatex("0.##");
            string r0Hawser = r0.ToStringExToLatex("0.##");
            string LStr = L.ToStringExToLatex("0.##");

            switch (zoneType)
            {
                case ZoneType.rdA:
                    if (L <= h)
                    {
                        hc = h0;
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $L \\leqslant h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    if (L <= 2 * h)
                    {
                        // The slope grows with h, 0.14 + 0.0005h; e.g. h = 30, h0 = 25.5, L = 45
                        // gives 25.5 - 0.155 * 15 = 23.175.
                        hc = h0 - (0.14 + 0.0005 * h) * (L - h);
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $h < L \\leqslant 2h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 - (0{,}14 + 5 \\cdot 10^{-4} \\cdot h) \\cdot (L - h) =  " + h0Hawser +
                            " - (0{,}14 + 5 \\cdot 10^{-4} \\cdot " + hStr + ") \\cdot (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    if (L <= 4 * h)
                    {
                        hc = h0 - (0.14 + 0.0005 * h) * (L - h);
                        // The rc reduction matches the rod formula, shrinking r0 from a factor of
                        // 1 at L = 2h to 0.6 at L = 4h.
                        rc = r0 * (1 - 0.2 * (L - 2 * h) / h);

                        report.AddParagraph(welravo.Properties.Resources.At + " $2h < L \\leqslant 4h$:");

                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");

                        report.AddParagraph("$h_c = h_0 - (0{,}14 + 5 \\cdot 10^{-4} \\cdot h) \\cdot (L - h) =  " + h0Hawser +
                            " - (0{,}14 + 5 \\cdot 10^{-4} \\cdot " + hStr + ") \\cdot (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 \\cdot \\left[ 1 - \\frac{0{,}2 (L - 2h)}{h} \\right] = " + r0Hawser + " \\cdot \\left[ 1 - \\frac{0{,}2 (" + LStr + " - 2 \\cdot " + hStr + ")}{" + hStr + "} \\right] = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    // Spacing above 4h in rdA yields false with no report text.
                    return false;

                case ZoneType.rdB:
                    if (L <= h)
                    {
                        hc = h0;
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $L \\leqslant h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    if (L <= 6 * h)
                    {
                        // Example: h = 20, h0 = 18.4, L = 60 gives 18.4 - 0.12 * 40 = 13.6.
                        hc = h0 - 0.12 * (L - h);
                        rc = r0;

                        report.AddParagraph(welravo.Properties.Resources.At + " $h < L \\leqslant 6h$:");
                        string hcStr = hc.ToStringExToLatex("0.##");
                        string rcStr = rc.ToStringExToLatex("0.##");
                        report.AddParagraph("$h_c = h_0 - 0{,}12 (L - h) =  " + h0Hawser + " - 0{,}12 (" + LStr + " - " + hStr + ") = " + hcStr + "$~" + telrara.Properties.Resources.muMeter + ".");
                        report.AddParagraph("$r_c = r_0 = " + rcStr + "$~" + telrara.Properties.Resources.muMeter + ".");

                        return true;
                    }

                    // Above 6h no rdB hawser formula applies, so false is returned.
                    return false;

                // Unsupported zone types fail loudly instead of returning false, so callers can
                // tell an unsupported zone apart from a spacing that is too wide.
                default:
                    throw new ArgumentException();
            }
        }
        #endregion
    }
}
