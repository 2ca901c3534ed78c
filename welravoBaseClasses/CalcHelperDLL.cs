/*
 * Declares entry points into the native CalcHelper.dll for numeric calculations and row
 * formatting. A managed AddRow overload sizes a text buffer from the column strings and hands it
 * to the native AddRow.
 */
using System.Runtime.InteropServices;
using System;
using System.Text;

namespace welravo
{
    public static class CalcHelperDLL
    {
        [DllImport("CalcHelper.dll")]
        public static extern double Calc(double a, double b);

        [DllImport("CalcHelper.dll")]
        public static extern double CalcM(double a, double b);

        [DllImport("CalcHelper.dll", CharSet = CharSet.Unicode)]
        public static extern int AddRow(
            string[] cols,
            int col_count,
            StringBuilder buffer,
            int length);

        [DllImport("CalcHelper.dll")]
        public static extern double Qd(double Pr);

        [DllImport("CalcHelper.dll")]
        public static extern double GetProtectRate(
        double distanceToTestPoint,
        double distanceToFlame,
        double shieldHeight,
        double flameHeight);

        [DllImport("CalcHelper.dll")]
        public static extern double Interpolate(
            double x,
            double x1,
            double x2,
            double y1,
            double y2);

        public static string AddRow(string[] cols)
        {
            int length = 0;
            Array.ForEach(cols, s => length += s.Length);
            var buffer = new StringBuilder(15 + 3 * cols.Length + length);
            // The native int result is ignored, and the buffer's capacity is passed as its length.
            AddRow(cols, cols.Length, buffer, buffer.Capacity);
            return buffer.ToString();
        }
    }
}
