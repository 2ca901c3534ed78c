// Stand-in for DotSpatial.Data.Extent, which can't be had here: an axis-aligned rectangle.
namespace DotSpatial.Data
{
	/// <summary>A rectangle given by its minimum and maximum X and Y.</summary>
	public class Extent
	{
		public Extent(double minX, double minY, double maxX, double maxY)
		{
			MinX = minX;
			MinY = minY;
			MaxX = maxX;
			MaxY = maxY;
		}

		public double MinX { get; set; }
		public double MinY { get; set; }
		public double MaxX { get; set; }
		public double MaxY { get; set; }

		public double Width => MaxX - MinX;
		public double Height => MaxY - MinY;

		public override string ToString() => $"{MinX}, {MinY}, {MaxX}, {MaxY}";
	}
}
