// Stand-in for netDxf.AciColor: an AutoCAD Color Index colour. An RGB colour is mapped to the nearest
// index of the standard 256-colour ACI palette (generated below from its hue/value scheme).
using System;
using System.Drawing;

namespace netDxf
{
	/// <summary>An AutoCAD Color Index (ACI) colour: 1..255, 0 = by block, 256 = by layer.</summary>
	public class AciColor
	{
		private static readonly byte[][] Palette = BuildPalette();

		private AciColor(short index)
		{
			Index = index;
		}

		/// <summary>The nearest ACI colour to an RGB colour (black and white map to 7, which shows black on white and white on black).</summary>
		public AciColor(Color color)
		{
			Index = NearestIndex(color.R, color.G, color.B);
		}

		/// <summary>ACI index: 0 = ByBlock, 1..255 colours, 256 = ByLayer.</summary>
		public short Index { get; }

		internal static AciColor ByLayer => new AciColor(256);

		public override string ToString() => Index.ToString();

		internal static short NearestIndex(byte r, byte g, byte b)
		{
			if ((r == 0 && g == 0 && b == 0) || (r == 255 && g == 255 && b == 255))
				return 7;
			int best = 7;
			long bestDistance = long.MaxValue;
			for (int i = 1; i < 256; i++)
			{
				if (i == 7)
					continue;
				long dr = r - Palette[i][0], dg = g - Palette[i][1], db = b - Palette[i][2];
				long distance = dr * dr + dg * dg + db * db;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = i;
				}
			}
			return (short)best;
		}

		/// <summary>
		/// The ACI palette: 1..9 the standard colours; 10..249 24 hues in steps of 15 degrees, each in five
		/// values (255, 165, 127, 76, 38) as a pure (even index) and a pale (odd index, halfway to white) shade;
		/// 250..255 greys.
		/// </summary>
		private static byte[][] BuildPalette()
		{
			var palette = new byte[256][];
			palette[0] = new byte[] { 0, 0, 0 };
			palette[1] = new byte[] { 255, 0, 0 };
			palette[2] = new byte[] { 255, 255, 0 };
			palette[3] = new byte[] { 0, 255, 0 };
			palette[4] = new byte[] { 0, 255, 255 };
			palette[5] = new byte[] { 0, 0, 255 };
			palette[6] = new byte[] { 255, 0, 255 };
			palette[7] = new byte[] { 255, 255, 255 };
			palette[8] = new byte[] { 128, 128, 128 };
			palette[9] = new byte[] { 192, 192, 192 };
			double[] values = { 255, 165, 127, 76, 38 };
			for (int i = 10; i < 250; i++)
			{
				double hue = (i / 10 - 1) * 15.0;
				int shade = i % 10;
				HueToRgb(hue, out double r, out double g, out double b);
				if (shade % 2 == 1)
				{
					r += (1 - r) / 2;
					g += (1 - g) / 2;
					b += (1 - b) / 2;
				}
				double value = values[shade / 2];
				palette[i] = new[] { (byte)Math.Round(r * value), (byte)Math.Round(g * value), (byte)Math.Round(b * value) };
			}
			byte[] greys = { 51, 80, 105, 130, 190, 255 };
			for (int i = 0; i < greys.Length; i++)
				palette[250 + i] = new[] { greys[i], greys[i], greys[i] };
			return palette;
		}

		/// <summary>Fully saturated colour of a hue (degrees), channels in [0, 1].</summary>
		private static void HueToRgb(double hue, out double r, out double g, out double b)
		{
			double h = hue / 60.0;
			int sector = (int)Math.Floor(h) % 6;
			double f = h - Math.Floor(h);
			switch (sector)
			{
				case 0: r = 1; g = f; b = 0; break;
				case 1: r = 1 - f; g = 1; b = 0; break;
				case 2: r = 0; g = 1; b = f; break;
				case 3: r = 0; g = 1 - f; b = 1; break;
				case 4: r = f; g = 0; b = 1; break;
				default: r = 1; g = 0; b = 1 - f; break;
			}
		}
	}
}
