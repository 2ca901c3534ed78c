/*
 * Computes, for the zone types so9, so99 and so999, the values h0 and r0 for a single rod or
 * hawser of height h, and the values hc and rc for a pair of them spaced L apart. Every step is
 * written as a LaTeX paragraph into a StringBuilder report. The inherited zoneType picks the
 * branch in every method, and any other value throws ArgumentException. Most coefficients are
 * piecewise in h, with breaks at 30 and 100. The pair methods take h0 and r0 as inputs, which
 * GetRodH0R0 and GetHawserH0R0 produce for the same h and zone type. The pair methods return false
 * when L exceeds the computed Lmax.
 */
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.Properties;
using System;
using System.Text;
using LaTeX;
using TelraraResources = telrara.Properties.Resources;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Supplies the so-zone coefficient tables to CalculatorBase through four overrides. Each
    /// override formats its arithmetic as LaTeX as well as computing it, so the report always shows
    /// the same branch the numbers came from.
    /// </summary>
    class CalculatorSO : CalculatorBase
    {
        public CalculatorSO()
        {
            // Lists the zone types this calculator handles. The switch statements below match
            // exactly these three and throw for anything else.
            myZoneTypes = new ZoneType[]{ ZoneType.so9, ZoneType.so99, ZoneType.so999 };
        }

        /// <summary>
        /// Writes h0 and then r0 for a single rod into a fresh report. Branch limits here use h
        /// &lt;= 30 and h &lt;= 100, so h exactly 30 or 100 takes the lower branch. This differs
        /// from the pair methods, which use strict &lt;.
        /// </summary>
        protected override void GetRodH0R0(double h, out double H0, out double R0, out StringBuilder report)
        {
            report = new StringBuilder();
            // "0.##" keeps at most two decimals, so h = 50 prints as 50 and h = 12.345 prints with
            // two decimals.
            string h_Str = h.ToStringExToLatex("0.##");

            string H0_Str, R0_Str;
            switch (zoneType)
            {
                case ZoneType.so9:
                    // The report line for this case shows the formula 0.85 · h, while the value
                    // itself comes from CalcHelperDLL.CalcM.
                    H0 = CalcHelperDLL.CalcM(0.85, h);
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = "$h_0 = 0{,}85 \\cdot h = 0{,}85 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(H0_Str);

                    // For h = 50, r0 = 1.2 · 50 = 60. For h = 150, r0 = (1.2 − 0.001 · 50) · 150 =
                    // 1.15 · 150 = 172.5. Both pieces give 120 at h = 100.
                    R0 = h <= 100 ? 1.2 * h : (1.2 - 0.001 * (h - 100)) * h;
                    R0_Str = R0.ToStringExToLatex("0.##");
                    // The label is chosen with the same h <= 100 test as the value, so the printed
                    // formula matches the one applied.
                    R0_Str = h <= 100 ? "$r_0 = 1{,}2 \\cdot h = 1{,}2 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                                        "$r_0 = (1{,}2 - 10^{-3} \\cdot (h - 100)) \\cdot h = (1{,}2 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(R0_Str);
                    break;

                case ZoneType.so99:
                    // Both pieces agree at h = 100 (80). For h = 120: (0.8 − 0.02) · 120 = 93.6.
                    H0 = h <= 100 ? 0.8 * h : (0.8 - 0.001 * (h - 100)) * h;
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = h <= 100 ? "$h_0 = 0{,}8 \\cdot h = 0{,}8 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + "." :
                                        "$h_0 = (0{,}8 - 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}8 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(H0_Str);

                    // The three pieces are almost continuous. At h = 30 both give 24, while at h =
                    // 100 the middle piece gives (0.8 − 0.1001) · 100 = 69.99 against 70 from 0.7
                    // · h.
                    R0 = h <= 30 ? 0.8 * h : (h <= 100 ? (0.8 - 0.00143 * (h - 30)) * h : 0.7 * h);
                    R0_Str = R0.ToStringExToLatex("0.##");
                    R0_Str = h <= 30 ? "$r_0 = 0{,}8 \\cdot h = 0{,}8 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$r_0 = (0{,}8 - 1{,}43 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (0{,}8 - 1{,}43 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$r_0 = 0{,}7 \\cdot h = 0{,}7 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(R0_Str);
                    break;

                case ZoneType.so999:
                    // For h = 50 the middle piece applies: (0.7 − 0.000714 · 20) · 50 = 0.68572 ·
                    // 50 = 34.286, reported as 34.29.
                    H0 = h <= 30 ? 0.7 * h : (h <= 100 ? (0.7 - 0.000714 * (h - 30)) * h : (0.65 - 0.001 * (h - 100)) * h);
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = h <= 30 ? "$h_0 = 0{,}7 \\cdot h = 0{,}7 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$h_0 = (0{,}7 - 7{,}14 \\cdot 10^{-4} \\cdot (h - 30)) \\cdot h = (0{,}7 - 7{,}14 \\cdot 10^{-4} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$h_0 = (0{,}65 - 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}65 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(H0_Str);

                    // For h = 50: (0.6 − 0.00143 · 20) · 50 = 0.5714 · 50 = 28.57. Above 100 the
                    // slope doubles to 0.002 per unit of h.
                    R0 = h <= 30 ? 0.6 * h : (h <= 100 ? (0.6 - 0.00143 * (h - 30)) * h : (0.5 - 0.002 * (h - 100)) * h);
                    R0_Str = R0.ToStringExToLatex("0.##");
                    R0_Str = h <= 30 ? "$r_0 = 0{,}6 \\cdot h = 0{,}6 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$r_0 = (0{,}6 - 1{,}43 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (0{,}6 - 1{,}43 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$r_0 = (0{,}5 - 2 \\cdot 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}5 - 2 \\cdot 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(R0_Str);
                    break;
                default:
                    // This is reached for any zoneType other than the three listed in the
                    // constructor. In that case H0, R0 and the report are never assigned to the
                    // caller.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Computes hc and rc for two rods spaced L apart, given the single-rod h0 and r0. Lmax is
        /// the largest spacing that still yields a result, and Lc is the spacing up to which hc
        /// stays equal to h0. Between Lc and Lmax, hc falls linearly to zero.
        /// </summary>
        protected override bool TryHcRcForSingleRodsPair(double h, double h0, double r0, double L, out double hc, out double rc, out StringBuilder report)
        {
            // The outputs are set first so the early false return leaves hc = rc = 0 and an empty
            // report.
            hc = rc = 0;
            report = new StringBuilder();
            string h_Str = h.ToStringExToLatex("0.##");
            string h0_Str = h0.ToStringExToLatex("0.##");

            double Lmax, Lc;
            string Lmax_Str, Lc_Str;
            string Lmax_lbl, Lc_lbl;
            switch (zoneType)
            {
                case ZoneType.so9:
                    // Branches here test h < 30 and h < 100, so h = 30 already uses the middle
                    // piece, which gives the same 172.5 as 5.75 · 30.
                    Lmax = h < 30 ? 5.75 * h : (h < 100 ? (5.75 - 0.00357 * (h - 30)) * h : 5.5 * h);
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = h < 30 ? "$L_{max} = 5{,}75 \\cdot h = 5{,}75 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                               (h < 100 ? "$L_{max} = (5{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (5{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                                            "$L_{max} = 5{,}5 \\cdot h = 5{,}5 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".");
                    // For so9, Lc has no break points. For h = 20 it is 50.
                    Lc = 2.5 * h;
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = "$L_{c} = 2{,}5 \\cdot h = 2{,}5 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".";
                    break;
                case ZoneType.so99:
                    Lmax = h < 30 ? 4.75 * h : (h < 100 ? (4.75 - 0.00357 * (h - 30)) * h : 4.5 * h);
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = h < 30 ? "$L_{max} = 4{,}75 \\cdot h = 4{,}75 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                               (h < 100 ? "$L_{max} = (4{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (4{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                                          "$L_{max} = 4{,}5 \\cdot h = 4{,}5 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".");
                    // so99 and so999 share this Lc formula. At h = 30 it gives 67.5, and at h =
                    // 100 the middle piece gives (2.25 − 0.749) · 100 = 150.1, close to 1.5 · 100
                    // = 150.
                    Lc = h < 30 ? 2.25 * h : (h < 100 ? (2.25 - 0.0107 * (h - 30)) * h : 1.5 * h);
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = h < 30 ? "$L_c = 2{,}25 \\cdot h = 2{,}25 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                             (h < 100 ? "$L_c = (2{,}25 - 0{,}0107 \\cdot (h - 30)) \\cdot h = (2{,}25 - 0{,}0107 \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                                       "$L_c = 1{,}5 \\cdot h = 1{,}5 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".");
                    break;
                case ZoneType.so999:
                    // For h = 120 the last piece gives 4 · 120 = 480.
                    Lmax = h < 30 ? 4.25 * h : (h < 100 ? (4.25 - 0.00357 * (h - 30)) * h : 4 * h);
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = h < 30 ? "$L_{max} = 4{,}25 \\cdot h = 4{,}25 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                               (h < 100 ? "$L_{max} = (4{,}25 - 3{,}57 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (4{,}25 - 3{,}57 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                                          "$L_{max} = 4 \\cdot h = 4 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".");
                    Lc = h < 30 ? 2.25 * h : (h < 100 ? (2.25 - 0.0107 * (h - 30)) * h : 1.5 * h);
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = h < 30 ? "$L_c = 2{,}25 \\cdot h = 2{,}25 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                             (h < 100 ? "$L_c = (2{,}25 - 0{,}0107 \\cdot (h - 30)) \\cdot h = (2{,}25 - 0{,}0107 \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                                          "$L_c = 1{,}5 \\cdot h = 1{,}5 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".");
                    break;
                default:
                    throw new ArgumentException();
            }

            // Spacings beyond Lmax produce no result, and nothing is written to the report.
            if (L > Lmax)
                return false;

            // rc never depends on L. It always equals the r0 passed in.
            rc = r0;
            string rc_Str = r0.ToStringExToLatex("0.##");
            // The Lc derivation is always reported. The Lmax derivation is added only in the far
            // branch, where it is actually used.
            report.AddParagraph(Lc_lbl);
            // L equal to Lc still counts as near, so hc reaches h0 exactly at the boundary and the
            // interpolation below starts from h0 without a jump.
            if (L <= Lc)
            {
                hc = h0;
                string hc_Str = hc.ToStringExToLatex("0.##");
                report.AddParagraph(Resources.At + " $L \\leqslant L_c$:");
                report.AddParagraph("$h_c = h_0 = " + hc_Str + "$~" + TelraraResources.muMeter + ";");
            }
            else
            {
                // This branch runs only for Lc < L <= Lmax, so Lmax − Lc is positive and hc lies
                // between 0 and h0. Example (so9, h = 20): Lmax = 115, Lc = 50, L = 82.5 gives hc
                // = h0 · 32.5 / 65 = 0.5 · h0. At L = Lmax, hc is 0.
                hc = h0 * (Lmax - L) / (Lmax - Lc);
                string hc_Str = hc.ToStringExToLatex("0.##");
                report.AddParagraph(Lmax_lbl);
                report.AddParagraph(Resources.At + " $L_c < L \\leqslant L_{max}$:");
                string L_Str = L.ToStringExToLatex("0.##");
                // The fraction prints the already formatted Lmax, L, Lc and h0, so the rounded
                // figures shown may not reproduce hc to the last digit.
                report.AddParagraph("$h_c = \\frac{L_{max} - L}{L_{max} - L_c} h_0 = \\frac{" + Lmax_Str + " - " + L_Str + "}{" + Lmax_Str + " - " + Lc_Str + "} \\cdot " + h0_Str + " = " + hc_Str + "$~" + TelraraResources.muMeter + ";");
            }


            // The closing line always follows the hc lines, so the report order is Lc, optional
            // Lmax, hc, then rc.
            report.AddParagraph("$r_c = r_0 = " + rc_Str + "$~" + TelraraResources.muMeter + ".");

            return true;
        }

        /// <summary>
        /// Hawser counterpart of GetRodH0R0, writing h0 then r0 into a fresh report. In the so99
        /// and so999 cases the value uses h &lt; 30 and h &lt; 100, while the label uses &lt;= at
        /// the same limits.
        /// </summary>
        protected override void GetHawserH0R0(double h, out double H0, out double R0, out StringBuilder report)
        {
            report = new StringBuilder();
            string h_Str = h.ToStringExToLatex("0.##");
            string H0_Str, R0_Str;
            switch (zoneType)
            {
                case ZoneType.so9:
                    // In so9 both values are fixed multiples of h. For h = 10 they are 8.7 and 15.
                    H0 = 0.87 * h;
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = "$h_0 = 0{,}87 \\cdot h = 0{,}87 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(H0_Str);

                    R0 = 1.5 * h;
                    R0_Str = R0.ToStringExToLatex("0.##");
                    R0_Str = "$r_0 = 1{,}5 \\cdot h = 1{,}5 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(R0_Str);
                    break;

                case ZoneType.so99:
                    H0 = 0.8 * h;
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = "$h_0 = 0{,}8 \\cdot h = 0{,}8 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".";
                    report.AddParagraph(H0_Str);

                    // For h = 50: (0.95 − 0.000714 · 20) · 50 = 0.93572 · 50 = 46.786, reported as
                    // 46.79.
                    R0 = h < 30 ? 0.95 * h : (h < 100 ? (0.95 - 0.000714 * (h - 30)) * h : (0.9 - 0.001 * (h - 100)) * h);
                    R0_Str = R0.ToStringExToLatex("0.##");
                    R0_Str = h <= 30 ? "$r_0 = 0{,}95 \\cdot h = 0{,}95 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$r_0 = (0{,}95 - 7{,}14 \\cdot 10^{-4} \\cdot (h - 30)) \\cdot h = (0{,}95 - 7{,}14 \\cdot 10^{-4} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$r_0 = (0{,}9 - 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}9 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(R0_Str);
                    break;

                case ZoneType.so999:
                    // The label shows this slope as 4,28 · 10^-4. For h = 50: (0.75 − 0.00856) ·
                    // 50 = 37.072.
                    H0 = h < 30 ? 0.75 * h : (h < 100 ? (0.75 - 0.00042800000000000005 * (h - 30)) * h : (0.72 - 0.001 * (h - 100)) * h);
                    H0_Str = H0.ToStringExToLatex("0.##");
                    H0_Str = h <= 30 ? "$h_0 = 0{,}75 \\cdot h = 0{,}75 \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$h_0 = (0{,}75 - 4{,}28 \\cdot 10^{-4} \\cdot (h - 30)) \\cdot h = (0{,}75 - 4{,}28 \\cdot 10^{-4} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$h_0 = (0{,}72 - 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}72 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + H0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(H0_Str);

                    // For h = 150 the last piece gives (0.6 − 0.05) · 150 = 82.5.
                    R0 = h < 30 ? 0.7 * h : (h < 100 ? (0.7 - 0.00143 * (h - 30)) * h : (0.6 - 0.001 * (h - 100)) * h);
                    R0_Str = R0.ToStringExToLatex("0.##");
                    R0_Str = h <= 30 ? "$r_0 = 0{,}7 \\cdot h = 0{,}7 \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                             (h <= 100 ? "$r_0 = (0{,}7 - 1{,}43 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (0{,}7 - 1{,}43 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$r_0 = (0{,}6 - 10^{-3} \\cdot (h - 100)) \\cdot h = (0{,}6 - 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + R0_Str + "$~" + TelraraResources.muMeter + ".");
                    report.AddParagraph(R0_Str);
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Hawser counterpart of TryHcRcForSingleRodsPair. It uses the same Lmax/Lc rule, the same
        /// report order and the same false return when L exceeds Lmax, with only the coefficients
        /// differing.
        /// </summary>
        protected override bool TryHcRcForSingleHawsersPair(double h, double h0, double r0, double L, out double hc, out double rc, out StringBuilder report)
        {
            // The outputs are cleared before the switch so a false return hands back zeros and an
            // empty report.
            hc = rc = 0;
            report = new StringBuilder();
            string h_Str = h.ToStringExToLatex("0.##");
            string h0_Str = h0.ToStringExToLatex("0.##");

            double Lmax, Lc;
            string Lmax_Str, Lc_Str;
            string Lmax_lbl, Lc_lbl;
            switch (zoneType)
            {
                case ZoneType.so9:
                    // For so9 both limits are plain multiples of h, so Lmax − Lc = 3 · h. This is
                    // positive for any h > 0.
                    Lmax = 6 * h;
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = "$L_{max} = 6 \\cdot h = 6 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".";

                    Lc = 3 * h;
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = "$L_{c} = 3 \\cdot h = 3 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".";
                    break;
                case ZoneType.so99:
                    // Past h = 100, Lmax shrinks with h. For h = 120: (5 − 0.1) · 120 = 588.
                    Lmax = h < 100 ? 5 * h : (5 - 0.005 * (h - 100)) * h;
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = h < 100 ? "$L_{max} = 5 \\cdot h = 5 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                                         "$L_{max} = (5 - 5 \\cdot 10^{-3} \\cdot (h - 100)) \\cdot h = (5 - 5 \\cdot 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".";

                    // For h = 120: (2 − 0.1) · 120 = 228, giving Lmax − Lc = 360 with the line
                    // above.
                    Lc = h < 30 ? 2.5 * h : (h < 100 ? (2.5 - 0.00714 * (h - 30)) * h : (2 - 0.005 * (h - 100)) * h);
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = h < 30 ? "$L_c = 2{,}5 \\cdot h = 2{,}5 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                             (h < 100 ? "$L_c = (2{,}5 - 7{,}14 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (2{,}5 - 7{,}14 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                                        "$L_c = (2 - 5 \\cdot 10^{-3} \\cdot (h - 100)) \\cdot h = (2 - 5 \\cdot 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".");
                    break;
                case ZoneType.so999:
                    // At h = 30 the first two pieces both give 142.5. Above 100, Lmax follows (4.5
                    // − 0.005 · (h − 100)) · h.
                    Lmax = h < 30 ? 4.75 * h : (h < 100 ? (4.75 - 0.00357 * (h - 30)) * h : (4.5 - 0.005 * (h - 100)) * h);
                    Lmax_Str = Lmax.ToStringExToLatex("0.##");
                    Lmax_lbl = h < 30 ? "$L_{max} = 4{,}75 \\cdot h = 4{,}75 \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                               (h < 100 ? "$L_{max} = (4{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (4{,}75 - 3{,}57 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + "." :
                                          "$L_{max} = (4{,}5 - 5 \\cdot 10^{-3} \\cdot (h - 100)) \\cdot h = (4{,}5 - 5 \\cdot 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + Lmax_Str + "$~" + TelraraResources.muMeter + ".");

                    // The slope in the middle piece is 0.00357, half the so99 value of 0.00714.
                    // For h = 50: (2.25 − 0.0714) · 50 = 108.93.
                    Lc = h < 30 ? 2.25 * h : (h < 100 ? (2.25 - 0.00357 * (h - 30)) * h : (2 - 0.005 * (h - 100)) * h);
                    Lc_Str = Lc.ToStringExToLatex("0.##");
                    Lc_lbl = h < 30 ? "$L_c = 2{,}25 \\cdot h = 2{,}25 \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                             (h < 100 ? "$L_c = (2{,}25 - 3{,}57 \\cdot 10^{-3} \\cdot (h - 30)) \\cdot h = (2{,}25 - 3{,}57 \\cdot 10^{-3} \\cdot (" + h_Str + " - 30)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + "." :
                                        "$L_c = (2 - 5 \\cdot 10^{-3} \\cdot (h - 100)) \\cdot h = (2 - 5 \\cdot 10^{-3} \\cdot (" + h_Str + " - 100)) \\cdot " + h_Str + " = " + Lc_Str + "$~" + TelraraResources.muMeter + ".");
                    break;
                default:
                    throw new ArgumentException();
            }

            // Same cut-off as the rod method: a spacing above Lmax yields false, with hc, rc and
            // the report left as initialised.
            if (L > Lmax)
                return false;

            rc = r0;
            string rc_Str = r0.ToStringExToLatex("0.##");
            report.AddParagraph(Lc_lbl);
            // The inclusive test keeps hc continuous at L = Lc, where the formula below would also
            // give h0.
            if (L <= Lc)
            {
                hc = h0;
                string hc_Str = hc.ToStringExToLatex("0.##");
                report.AddParagraph(Resources.At + " $L \\leqslant L_c$:");
                report.AddParagraph("$h_c = h_0 = " + hc_Str + "$~" + TelraraResources.muMeter + ";");
            }
            else
            {
                // For so99, h = 120, with Lmax = 588 and Lc = 228, L = 408 gives hc = h0 · 180 /
                // 360 = 0.5 · h0.
                hc = h0 * (Lmax - L) / (Lmax - Lc);
                string hc_Str = hc.ToStringExToLatex("0.##");
                report.AddParagraph(Lmax_lbl);
                report.AddParagraph(Resources.At + " $L_c < L \\leqslant L_{max}$:");
                string L_Str = L.ToStringExToLatex("0.##");
                report.AddParagraph("$h_c = \\frac{L_{max} - L}{L_{max} - L_c} h_0 = \\frac{" + Lmax_Str + " - " + L_Str + "}{" + Lmax_Str + " - " + Lc_Str + "} \\cdot " + h0_Str + " = " + hc_Str + "$~" + TelraraResources.muMeter + ";");
            }


            // rc is reported last, equal to the r0 given, whichever branch produced hc.
            report.AddParagraph("$r_c = r_0 = " + rc_Str + "$~" + TelraraResources.muMeter + ".");

            return true;
        }
    }

}
