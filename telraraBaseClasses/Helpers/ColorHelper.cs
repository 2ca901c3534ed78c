namespace telrara.Helpers
{
    /// <summary>
    /// Преобразования цвета между int (ARGB), System.Drawing.Color и System.Windows.Media.Color
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// ARGB -> System.Drawing.Color
        /// </summary>
        public static System.Drawing.Color ToColorSDC(this int argb)
        {
            return System.Drawing.Color.FromArgb(argb);
        }

        /// <summary>
        /// ARGB -> System.Windows.Media.Color
        /// </summary>
        public static System.Windows.Media.Color ToColorWMC(this int argb)
        {
            // Alpha is the top byte. Example: 0xFF336699 gives A=255, R=0x33, G=0x66, B=0x99. The
            // masks make negative ints work.
            return System.Windows.Media.Color.FromArgb(
                (byte)((argb >> 24) & 0xFF),
                (byte)((argb >> 16) & 0xFF),
                (byte)((argb >> 8) & 0xFF),
                (byte)(argb & 0xFF));
        }

        /// <summary>
        /// System.Windows.Media.Color -> ARGB (как System.Drawing.Color.ToArgb)
        /// </summary>
        public static int ToArgb(this System.Windows.Media.Color color)
        {
            // Bytes are promoted to int before shifting. Alpha of 128 or more gives a negative
            // result, the same as System.Drawing.
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
