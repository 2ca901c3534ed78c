// Stand-in for devDept Eyeshot (devDept.Geometry): segments, planes, triangle indices and enums.
// Segments are parametric on [0, 1] (PointAt extrapolates outside it); a plane keeps an orthonormal
// frame (Origin, AxisX, AxisY, normal) in which Project and PointAt work; DistanceTo is signed.
using System;

namespace devDept.Geometry
{
	public enum segmentIntersectionType { NoIntersection, Intersection, Overlap }

	public enum cornerType { Round, Extended }

	/// <summary>Outside is the zero value: callers test "!= 0" for "not outside".</summary>
	public enum pointStatusType { Outside = 0, Inside, OnBoundary }

	public class Segment2D
	{
		public Segment2D(Point2D p0, Point2D p1) { P0 = p0; P1 = p1; }

		public Point2D P0 { get; }
		public Point2D P1 { get; }

		public double Length => Point2D.Distance(P0, P1);

		public Point2D MidPoint => PointAt(0.5);

		public Point2D PointAt(double t) => new Point2D(P0.X + (P1.X - P0.X) * t, P0.Y + (P1.Y - P0.Y) * t);

		/// <summary>The parameter (0..1) of the segment point closest to <paramref name="p"/>.</summary>
		public double ClosestPointTo(Point2D p)
		{
			double dx = P1.X - P0.X, dy = P1.Y - P0.Y, l2 = dx * dx + dy * dy;
			if (l2 == 0) return 0;
			double t = ((p.X - P0.X) * dx + (p.Y - P0.Y) * dy) / l2;
			return Math.Max(0, Math.Min(1, t));
		}

		/// <summary>
		/// Crossing point of two segments (both points the same), or the ends of the common part of two
		/// collinear overlapping ones; <paramref name="tolerance"/> is a distance.
		/// </summary>
		public static segmentIntersectionType Intersection(Segment2D a, Segment2D b, out Point2D first, out Point2D second, double tolerance)
		{
			first = second = null;
			double ax = a.P1.X - a.P0.X, ay = a.P1.Y - a.P0.Y, bx = b.P1.X - b.P0.X, by = b.P1.Y - b.P0.Y;
			double la = Math.Sqrt(ax * ax + ay * ay), lb = Math.Sqrt(bx * bx + by * by);
			double denom = ax * by - ay * bx;
			double wx = b.P0.X - a.P0.X, wy = b.P0.Y - a.P0.Y;
			if (la == 0 || lb == 0 || Math.Abs(denom) <= 1e-12 * la * lb)
			{
				// parallel: overlapping only when collinear within the tolerance
				if (la == 0 || Math.Abs(wx * ay - wy * ax) / la > tolerance) return segmentIntersectionType.NoIntersection;
				double t0 = (wx * ax + wy * ay) / (la * la);
				double t1 = ((b.P1.X - a.P0.X) * ax + (b.P1.Y - a.P0.Y) * ay) / (la * la);
				double lo = Math.Max(0, Math.Min(t0, t1)), hi = Math.Min(1, Math.Max(t0, t1));
				if ((hi - lo) * la < -tolerance) return segmentIntersectionType.NoIntersection;
				first = a.PointAt(lo);
				second = a.PointAt(Math.Max(lo, hi));
				return segmentIntersectionType.Overlap;
			}
			double s = (wx * by - wy * bx) / denom; // parameter on a
			double u = (wx * ay - wy * ax) / denom; // parameter on b
			double ta = tolerance / la, tb = tolerance / lb;
			if (s < -ta || s > 1 + ta || u < -tb || u > 1 + tb) return segmentIntersectionType.NoIntersection;
			first = a.PointAt(s);
			second = new Point2D(first.X, first.Y);
			return segmentIntersectionType.Intersection;
		}
	}

	public class Segment3D
	{
		public Segment3D(Point3D p0, Point3D p1) { P0 = p0; P1 = p1; }

		public Point3D P0 { get; }
		public Point3D P1 { get; }

		public double Length => Point3D.Distance(P0, P1);

		public Point3D MidPoint => PointAt(0.5);

		/// <summary>The point at parameter <paramref name="t"/> (0 = P0, 1 = P1; extrapolates outside).</summary>
		public Point3D PointAt(double t) =>
			new Point3D(P0.X + (P1.X - P0.X) * t, P0.Y + (P1.Y - P0.Y) * t, P0.Z + (P1.Z - P0.Z) * t);

		/// <summary>The parameter of the orthogonal projection of <paramref name="p"/> on the segment's line (not clamped).</summary>
		public double Project(Point3D p)
		{
			var d = Vector3D.Subtract(P1, P0);
			double l2 = Vector3D.Dot(d, d);
			return l2 == 0 ? 0 : Vector3D.Dot(Vector3D.Subtract(p, P0), d) / l2;
		}

		/// <summary>The crossing point with the plane, when it lies on the segment (a segment in the plane gives none).</summary>
		public bool IntersectWith(Plane plane, out Point3D point)
		{
			point = null;
			double d0 = plane.DistanceTo(P0), d1 = plane.DistanceTo(P1);
			if (d0 == d1) return false;
			double t = d0 / (d0 - d1);
			if (t < -1e-12 || t > 1 + 1e-12) return false;
			point = PointAt(Math.Max(0, Math.Min(1, t)));
			return true;
		}
	}

	public class Plane
	{
		/// <summary>The plane through three points: origin <paramref name="p1"/>, X axis towards <paramref name="p2"/>.</summary>
		public Plane(Point3D p1, Point3D p2, Point3D p3)
			: this(p1, Vector3D.Subtract(p2, p1), Vector3D.Subtract(p3, p1)) { }

		/// <summary>The plane through <paramref name="origin"/> with the given normal; the axes are chosen.</summary>
		public Plane(Point3D origin, Vector3D normal)
		{
			Origin = new Point3D(origin.X, origin.Y, origin.Z);
			Normal = normal.Unit();
			var helper = Math.Abs(Normal.Z) < 0.9 ? Vector3D.AxisZ : Vector3D.AxisX;
			AxisX = Vector3D.Cross(helper, Normal).Unit();
			AxisY = Vector3D.Cross(Normal, AxisX);
		}

		/// <summary>The plane through <paramref name="origin"/> spanned by the axes (Y is made orthogonal to X).</summary>
		public Plane(Point3D origin, Vector3D xAxis, Vector3D yAxis)
		{
			Origin = new Point3D(origin.X, origin.Y, origin.Z);
			AxisX = xAxis.Unit();
			Normal = Vector3D.Cross(xAxis, yAxis).Unit();
			AxisY = Vector3D.Cross(Normal, AxisX);
		}

		public Point3D Origin { get; }
		public Vector3D AxisX { get; }
		public Vector3D AxisY { get; }
		internal Vector3D Normal { get; }

		/// <summary>A new XY plane at the origin on every call.</summary>
		public static Plane XY => new Plane(Point3D.Origin, Vector3D.AxisX, Vector3D.AxisY);

		/// <summary>Signed distance, positive on the normal's side.</summary>
		public double DistanceTo(Point3D p) => Vector3D.Dot(Vector3D.Subtract(p, Origin), Normal);

		/// <summary>The same plane moved by <paramref name="distance"/> along its normal.</summary>
		public Plane Offset(double distance) =>
			new Plane(Origin + Normal * distance, AxisX, AxisY);

		public Point2D Project(Point3D p)
		{
			Project(p, out double x, out double y);
			return new Point2D(x, y);
		}

		/// <summary>Coordinates of the projection of <paramref name="p"/> in the (Origin, AxisX, AxisY) frame.</summary>
		public void Project(Point3D p, out double x, out double y)
		{
			var d = Vector3D.Subtract(p, Origin);
			x = Vector3D.Dot(d, AxisX);
			y = Vector3D.Dot(d, AxisY);
		}

		/// <summary>Origin + x·AxisX + y·AxisY.</summary>
		public Point3D PointAt(Point2D p) => new Point3D(
			Origin.X + AxisX.X * p.X + AxisY.X * p.Y,
			Origin.Y + AxisX.Y * p.X + AxisY.Y * p.Y,
			Origin.Z + AxisX.Z * p.X + AxisY.Z * p.Y);
	}

	public class IndexTriangle
	{
		public IndexTriangle(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }

		public int V1 { get; set; }
		public int V2 { get; set; }
		public int V3 { get; set; }

		public int[] ToArray() => new[] { V1, V2, V3 };
	}

	/// <summary>A triangle with extra per-corner indices for rendering; only the vertex indices are kept.</summary>
	public class RichTriangle : IndexTriangle
	{
		public RichTriangle(int v1, int v2, int v3, int n1, int n2, int n3) : base(v1, v2, v3) { }
	}
}
