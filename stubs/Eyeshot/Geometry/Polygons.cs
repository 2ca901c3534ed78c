// Stand-in for devDept Eyeshot (devDept.Geometry): 2D polygons, polygon regions and areas.
// Point-in-polygon tests and areas are computed here; union, intersection and offsets hand on to
// Clipper2 (Clipper2Lib), whose output is grouped into regions of one outer contour and its holes.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace devDept.Geometry
{
	public class Polygon2D
	{
		/// <summary>Keeps copies of the X and Y of the given points.</summary>
		public Polygon2D(IList<Point2D> points)
		{
			Points = points.Select(p => new Point2D(p.X, p.Y)).ToArray();
			UpdateBoundingRect();
		}

		public Point2D[] Points { get; }
		public Point2D Min { get; private set; }
		public Point2D Max { get; private set; }

		public void UpdateBoundingRect()
		{
			if (Points.Length == 0) { Min = Max = null; return; }
			Min = new Point2D(Points.Min(p => p.X), Points.Min(p => p.Y));
			Max = new Point2D(Points.Max(p => p.X), Points.Max(p => p.Y));
		}

		/// <summary>OnBoundary within <paramref name="tolerance"/> of an edge, else Inside or Outside (even-odd rule).</summary>
		public pointStatusType IsPointInside(Point2D p, double tolerance)
		{
			int n = Points.Length;
			if (n == 0) return pointStatusType.Outside;
			double t2 = tolerance * tolerance;
			for (int i = 0; i < n; i++)
			{
				Point2D a = Points[i], b = Points[(i + 1) % n];
				double dx = b.X - a.X, dy = b.Y - a.Y, l2 = dx * dx + dy * dy;
				double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / l2));
				double ex = a.X + dx * t - p.X, ey = a.Y + dy * t - p.Y;
				if (ex * ex + ey * ey <= t2) return pointStatusType.OnBoundary;
			}
			return Utility.IsInsideRing(p.X, p.Y, Points) ? pointStatusType.Inside : pointStatusType.Outside;
		}
	}

	/// <summary>One outer contour and its holes.</summary>
	public class PolyRegion2D
	{
		public PolyRegion2D(IList<Polygon2D> contours) { ContourList = new List<Polygon2D>(contours); }

		public List<Polygon2D> ContourList { get; }

		/// <summary>The union, one region per outer contour (Clipper2).</summary>
		public static PolyRegion2D[] Union(PolyRegion2D a, PolyRegion2D b) =>
			ToRegions(ClipperBridge.BooleanOp(ClipType.Union, ClipperBridge.ToPaths(a), ClipperBridge.ToPaths(b)));

		/// <summary>The intersection, one region per outer contour (Clipper2); empty when they do not meet.</summary>
		public static PolyRegion2D[] Intersection(PolyRegion2D a, PolyRegion2D b) =>
			ToRegions(ClipperBridge.BooleanOp(ClipType.Intersection, ClipperBridge.ToPaths(a), ClipperBridge.ToPaths(b)));

		static PolyRegion2D[] ToRegions(List<List<PathD>> groups) =>
			groups
				.Select(g => new PolyRegion2D(g.Select(path => new Polygon2D(path.Select(p => new Point2D(p.x, p.y)).ToList())).ToList()))
				.ToArray();
	}

	public static class Utility
	{
		/// <summary>The area enclosed by the polygon in the XY plane (absolute value).</summary>
		public static double PolygonArea(IList<Point2D> points) => Math.Abs(SignedArea(points.Select(p => (p.X, p.Y)).ToList()));

		/// <summary>The area enclosed by the polygon in the XY plane (absolute value).</summary>
		public static double PolygonArea(IList<Point3D> points) => Math.Abs(SignedArea(points.Select(p => (p.X, p.Y)).ToList()));

		public static double RadToDeg(double radians) => radians * 180.0 / Math.PI;

		/// <summary>Shoelace area, positive for a counter-clockwise ring.</summary>
		internal static double SignedArea(IList<(double x, double y)> ring)
		{
			double a = 0;
			for (int i = 0, n = ring.Count; i < n; i++)
			{
				var p = ring[i];
				var q = ring[(i + 1) % n];
				a += p.x * q.y - q.x * p.y;
			}
			return a / 2;
		}

		/// <summary>Even-odd ray test.</summary>
		internal static bool IsInsideRing(double x, double y, IList<Point2D> ring)
		{
			bool inside = false;
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
			{
				Point2D a = ring[i], b = ring[j];
				if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}
	}

	/// <summary>Conversions to and from Clipper2's double paths.</summary>
	internal static class ClipperBridge
	{
		/// <summary>Decimal places Clipper2 keeps.</summary>
		internal const int Precision = 6;

		internal static PathD ToPath(IEnumerable<Point2D> points)
		{
			var path = new PathD();
			foreach (var p in points)
			{
				var q = new PointD(p.X, p.Y);
				if (path.Count == 0 || path[path.Count - 1].x != q.x || path[path.Count - 1].y != q.y) path.Add(q);
			}
			if (path.Count > 1 && path[0].x == path[path.Count - 1].x && path[0].y == path[path.Count - 1].y)
				path.RemoveAt(path.Count - 1);
			return path;
		}

		internal static PathsD ToPaths(PolyRegion2D region)
		{
			var paths = new PathsD();
			foreach (var contour in region.ContourList) paths.Add(ToPath(contour.Points));
			return paths;
		}

		/// <summary>A union or intersection, as lists of one outer contour followed by its holes.</summary>
		internal static List<List<PathD>> BooleanOp(ClipType op, PathsD subject, PathsD clip)
		{
			var tree = new PolyTreeD();
			Clipper.BooleanOp(op, subject, clip, tree, FillRule.EvenOdd, Precision);
			var result = new List<List<PathD>>();
			Collect(tree, result);
			return result;
		}

		static void Collect(PolyPathD node, List<List<PathD>> result)
		{
			for (int i = 0; i < node.Count; i++)
			{
				var outer = (PolyPathD)node[i];
				var group = new List<PathD> { outer.Polygon };
				for (int j = 0; j < outer.Count; j++)
				{
					var hole = (PolyPathD)outer[j];
					group.Add(hole.Polygon);
					Collect(hole, result); // islands inside the hole
				}
				result.Add(group);
			}
		}
	}
}
