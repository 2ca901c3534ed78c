// Stand-in for netDxf (Vector2, Vector3): plain coordinate values for the DXF writer of this folder.
namespace netDxf
{
	/// <summary>A 2D point or direction.</summary>
	public struct Vector2
	{
		public Vector2(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }

		public static Vector2 Zero => new Vector2(0.0, 0.0);

		public override string ToString() => $"{X}, {Y}";
	}

	/// <summary>A 3D point.</summary>
	public struct Vector3
	{
		public Vector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		public override string ToString() => $"{X}, {Y}, {Z}";
	}
}
