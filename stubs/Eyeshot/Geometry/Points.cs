// Stand-in for devDept Eyeshot (devDept.Geometry): points and vectors.
// Plain mutable value holders with value equality, distances, in-place transformation and the
// arithmetic operators the project uses. Vectors are points that ignore the translation part.
using System;

namespace devDept.Geometry
{
	public class Point2D : ICloneable
	{
		public Point2D(double x, double y) { X = x; Y = y; }

		public double X { get; set; }
		public double Y { get; set; }

		public static bool AreEqual(Point2D a, Point2D b, double tolerance) => Distance(a, b) <= tolerance;

		/// <summary>Distance in the XY plane (Point3D arguments are taken by their X and Y).</summary>
		public static double Distance(Point2D a, Point2D b)
		{
			double dx = a.X - b.X, dy = a.Y - b.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public double DistanceTo(Point2D other) => Distance(this, other);

		/// <summary>A copy of the same runtime type.</summary>
		public object Clone() => MemberwiseClone();

		/// <summary>Applies the transformation to (X, Y, 0) in place and keeps X and Y.</summary>
		public virtual void TransformBy(Transformation t)
		{
			t.Apply(X, Y, 0, true, out double x, out double y, out _);
			X = x; Y = y;
		}

		public override bool Equals(object obj) => obj is Point2D p && !(obj is Point3D) && X == p.X && Y == p.Y;

		public override int GetHashCode() => Hash(X) * 397 ^ Hash(Y);

		// 0.0 and -0.0 compare equal, so they must hash alike
		internal static int Hash(double v) => v == 0 ? 0 : v.GetHashCode();
	}

	public class Point3D : Point2D
	{
		public Point3D() : base(0, 0) { }
		public Point3D(double x, double y) : base(x, y) { }
		public Point3D(double x, double y, double z) : base(x, y) { Z = z; }

		public double Z { get; set; }

		/// <summary>A new point (0, 0, 0) on every call.</summary>
		public static Point3D Origin => new Point3D(0, 0, 0);

		/// <summary>A new point with every coordinate at double.MaxValue on every call.</summary>
		public static Point3D MaxValue => new Point3D(double.MaxValue, double.MaxValue, double.MaxValue);

		public static double Distance(Point3D a, Point3D b)
		{
			double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public double DistanceTo(Point3D other) => Distance(this, other);

		/// <summary>Distance to the closest point of the segment.</summary>
		public double DistanceTo(Segment3D segment)
		{
			double t = Math.Max(0, Math.Min(1, segment.Project(this)));
			return Distance(this, segment.PointAt(t));
		}

		public override void TransformBy(Transformation t)
		{
			t.Apply(X, Y, Z, true, out double x, out double y, out double z);
			X = x; Y = y; Z = z;
		}

		public override bool Equals(object obj) => obj is Point3D p && X == p.X && Y == p.Y && Z == p.Z;

		public override int GetHashCode() => (Hash(X) * 397 ^ Hash(Y)) * 397 ^ Hash(Z);

		public static Point3D operator +(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Point3D operator -(Point3D a, Vector3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Point3D operator *(Point3D p, double d) => new Point3D(p.X * d, p.Y * d, p.Z * d);
		public static Point3D operator /(Point3D p, double d) => new Point3D(p.X / d, p.Y / d, p.Z / d);
	}

	/// <summary>A point with a colour (point clouds).</summary>
	public class PointRGB : Point3D
	{
		public PointRGB(double x, double y, double z, System.Drawing.Color color) : base(x, y, z)
		{
			R = color.R; G = color.G; B = color.B;
		}

		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }
	}

	public class Vector2D : Point2D
	{
		public Vector2D(double x, double y) : base(x, y) { }

		/// <summary>The vector from <paramref name="from"/> to <paramref name="to"/>.</summary>
		public Vector2D(Point2D from, Point2D to) : base(to.X - from.X, to.Y - from.Y) { }

		public static Vector2D AxisY => new Vector2D(0, 1);

		/// <summary>Direction angle in radians (atan2).</summary>
		public double Angle => Math.Atan2(Y, X);

		public void Normalize()
		{
			double l = Math.Sqrt(X * X + Y * Y);
			if (l > 0) { X /= l; Y /= l; }
		}

		/// <summary>Signed angle in radians turning <paramref name="a"/> onto <paramref name="b"/>, counter-clockwise positive.</summary>
		public static double AngleBetween(Vector2D a, Vector2D b) =>
			Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
	}

	public class Vector3D : Point3D
	{
		public Vector3D() { }
		public Vector3D(double x, double y) : base(x, y, 0) { }
		public Vector3D(double x, double y, double z) : base(x, y, z) { }

		/// <summary>The vector from <paramref name="from"/> to <paramref name="to"/>.</summary>
		public Vector3D(Point3D from, Point3D to) : base(to.X - from.X, to.Y - from.Y, to.Z - from.Z) { }

		internal static Vector3D AxisX => new Vector3D(1, 0, 0);
		public static Vector3D AxisY => new Vector3D(0, 1, 0);
		public static Vector3D AxisZ => new Vector3D(0, 0, 1);

		public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

		/// <summary>Makes the vector unit length in place (a zero vector stays zero).</summary>
		public void Normalize()
		{
			double l = Length;
			if (l > 0) { X /= l; Y /= l; Z /= l; }
		}

		/// <summary>Unsigned angle in radians, 0..π.</summary>
		public static double AngleBetween(Vector3D a, Vector3D b)
		{
			double cross = Cross(a, b).Length, dot = Dot(a, b);
			return Math.Atan2(cross, dot);
		}

		public static Vector3D Subtract(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

		/// <summary>A vector ignores the translation of the transformation.</summary>
		public override void TransformBy(Transformation t)
		{
			t.Apply(X, Y, Z, false, out double x, out double y, out double z);
			X = x; Y = y; Z = z;
		}

		internal static double Dot(Point3D a, Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		internal static Vector3D Cross(Point3D a, Point3D b) =>
			new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

		internal Vector3D Unit()
		{
			var v = new Vector3D(X, Y, Z);
			v.Normalize();
			return v;
		}

		public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3D operator *(Vector3D v, double d) => new Vector3D(v.X * d, v.Y * d, v.Z * d);
		public static Vector3D operator *(double d, Vector3D v) => new Vector3D(v.X * d, v.Y * d, v.Z * d);
		public static Vector3D operator /(Vector3D v, double d) => new Vector3D(v.X / d, v.Y / d, v.Z / d);
	}

	/// <summary>Camera orientation as kept by the project (display only).</summary>
	public class Quaternion
	{
		public Quaternion(double x, double y, double z, double w) { X = x; Y = y; Z = z; W = w; }

		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		public double W { get; }
	}

	/// <summary>A parameter range (an arc's angular domain).</summary>
	public class Interval
	{
		public Interval(double min, double max) { Min = min; Max = max; }

		public double Min { get; }
		internal double Max { get; }
		public double Length => Max - Min;
	}
}
