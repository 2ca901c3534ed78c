// Stand-in for devDept Eyeshot (devDept.Eyeshot.Entities): the entity base and the curves.
// Entities really hold their points: Translate, Rotate and TransformBy move them, BoxMin and
// BoxMax come from them. Colours, weights and the rendering hooks are kept but draw nothing.
// Lines, polylines, circles and arcs work for real (lengths, even points, offsets, tangents).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
	public enum colorMethodType { byLayer, byEntity }

	/// <summary>A curve made of points: its ends, even points along it, its straight pieces.</summary>
	public interface ICurve
	{
		Point3D StartPoint { get; }
		Point3D EndPoint { get; }
		Point3D[] GetPointsByLength(double length);
		ICurve[] GetIndividualCurves();
	}

	public abstract class Entity : IDisposable
	{
		protected Entity() { }

		/// <summary>Copies the attributes (not the geometry) of <paramref name="another"/>.</summary>
		protected Entity(Entity another)
		{
			EntityData = another.EntityData;
			Color = another.Color;
			ColorMethod = another.ColorMethod;
			LineWeight = another.LineWeight;
			LineWeightMethod = another.LineWeightMethod;
			MaterialName = another.MaterialName;
			Selectable = another.Selectable;
			Visible = another.Visible;
		}

		/// <summary>The project's object this entity shows.</summary>
		public object EntityData { get; set; }

		public Color Color { get; set; } = Color.Black;
		public colorMethodType ColorMethod { get; set; }
		public float LineWeight { get; set; } = 1;
		public colorMethodType LineWeightMethod { get; set; }
		public string MaterialName { get; set; }
		public bool Selected { get; set; }
		public bool Selectable { get; set; } = true;
		public bool Visible { get; set; } = true;

		/// <summary>The geometry's points (each moved once by a transformation).</summary>
		internal abstract IEnumerable<Point3D> Points { get; }

		/// <summary>Replaces the geometry's points by copies (used when copying an entity).</summary>
		internal abstract void CopyPoints();

		/// <summary>Lower corner of the box around the points; null without points.</summary>
		public virtual Point3D BoxMin => Box(true);

		/// <summary>Upper corner of the box around the points; null without points.</summary>
		public virtual Point3D BoxMax => Box(false);

		Point3D Box(bool min)
		{
			var points = Points.Where(p => p != null).ToList();
			if (points.Count == 0) return null;
			return min
				? new Point3D(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z))
				: new Point3D(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z));
		}

		public void Translate(double dx, double dy, double dz)
		{
			var t = new Transformation();
			t.Translation(dx, dy, dz);
			TransformBy(t);
		}

		public void Translate(Vector3D delta) => Translate(delta.X, delta.Y, delta.Z);

		/// <summary>Rotates by <paramref name="angle"/> radians about the axis through the origin.</summary>
		public void Rotate(double angle, Vector3D axis) => TransformBy(new Rotation(angle, axis));

		/// <summary>Moves every point of the geometry (shared point objects once).</summary>
		public virtual void TransformBy(Transformation transformation)
		{
			var done = new HashSet<Point3D>(ReferenceComparer.Instance);
			foreach (var p in Points)
			{
				if (p == null || !done.Add(p)) continue;
				transformation.Apply(p.X, p.Y, p.Z, true, out double x, out double y, out double z);
				p.X = x; p.Y = y; p.Z = z;
			}
		}

		/// <summary>A copy with its own points.</summary>
		internal Entity Copy()
		{
			var copy = (Entity)MemberwiseClone();
			copy.CopyPoints();
			return copy;
		}

		/// <summary>
		/// In this stub Regen builds nothing, unlike Eyeshot, where it regenerates the entity's
		/// drawing data before it is drawn.
		/// </summary>
		public virtual void Regen(RegenParams data) { }

		/// <summary>
		/// In this stub Dispose frees nothing, unlike Eyeshot, where disposing an entity releases
		/// its graphics resources.
		/// </summary>
		public void Dispose() { }

		// rendering hooks: nothing is drawn
		public virtual void Compile(CompileParams data) { }
		protected virtual void SetShader(DrawParams data) { }
		protected virtual void Render(RenderParams data) { }

		internal static Point3D[] CopyOf(IEnumerable<Point3D> points) =>
			points.Select(p => p == null ? null : (Point3D)p.Clone()).ToArray();

		sealed class ReferenceComparer : IEqualityComparer<Point3D>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Point3D a, Point3D b) => ReferenceEquals(a, b);
			public int GetHashCode(Point3D p) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p);
		}
	}

	public class Line : Entity, ICurve
	{
		public Line(Point3D start, Point3D end)
		{
			StartPoint = (Point3D)start.Clone();
			EndPoint = (Point3D)end.Clone();
		}

		public Point3D StartPoint { get; set; }
		public Point3D EndPoint { get; set; }

		internal override IEnumerable<Point3D> Points => new[] { StartPoint, EndPoint };

		internal override void CopyPoints()
		{
			StartPoint = (Point3D)StartPoint.Clone();
			EndPoint = (Point3D)EndPoint.Clone();
		}

		public Point3D[] GetPointsByLength(double length) => LinearPath.EvenPoints(new[] { StartPoint, EndPoint }, length);

		public ICurve[] GetIndividualCurves() => new ICurve[] { this };
	}

	public class LinearPath : Entity, ICurve
	{
		public LinearPath(IList<Point3D> points) { Vertices = CopyOf(points); }

		public LinearPath(params Point3D[] points) { Vertices = CopyOf(points); }

		/// <summary>The 2D points placed on the plane.</summary>
		public LinearPath(Plane plane, params Point2D[] points) { Vertices = points.Select(plane.PointAt).ToArray(); }

		public Point3D[] Vertices { get; set; }

		public Point3D StartPoint => Vertices[0];
		public Point3D EndPoint => Vertices[Vertices.Length - 1];

		internal override IEnumerable<Point3D> Points => Vertices;

		internal override void CopyPoints() => Vertices = CopyOf(Vertices);

		public double Length()
		{
			double length = 0;
			for (int i = 1; i < Vertices.Length; i++) length += Point3D.Distance(Vertices[i - 1], Vertices[i]);
			return length;
		}

		/// <summary>Points at equal distances along the path, at most <paramref name="length"/> apart, both ends included.</summary>
		public Point3D[] GetPointsByLength(double length) => EvenPoints(Vertices, length);

		/// <summary>The straight pieces as lines.</summary>
		public ICurve[] GetIndividualCurves()
		{
			var pieces = new List<ICurve>();
			for (int i = 1; i < Vertices.Length; i++) pieces.Add(new Line(Vertices[i - 1], Vertices[i]));
			return pieces.ToArray();
		}

		/// <summary>
		/// The path moved sideways by <paramref name="amount"/>: to the left of its direction seen along
		/// <paramref name="planeNormal"/> (right when negative). Corners are mitred (the flag is taken as
		/// given); a corner too sharp for a mitre gets both offset points.
		/// </summary>
		public ICurve Offset(double amount, Vector3D planeNormal, double tolerance, bool sharp)
		{
			var points = new List<Point3D>();
			foreach (var v in Vertices)
				if (points.Count == 0 || Point3D.Distance(points[points.Count - 1], v) > 1e-12) points.Add(v);
			if (points.Count < 2) return new LinearPath(points);

			var normal = planeNormal.Unit();
			var dirs = new List<Vector3D>();
			var offs = new List<Vector3D>();
			for (int i = 1; i < points.Count; i++)
			{
				var d = Vector3D.Subtract(points[i], points[i - 1]).Unit();
				dirs.Add(d);
				offs.Add(Vector3D.Cross(normal, d) * amount);
			}

			var result = new List<Point3D> { points[0] + offs[0] };
			for (int k = 1; k < points.Count - 1; k++)
			{
				Point3D a = points[k] + offs[k - 1], b = points[k] + offs[k];
				var cross = Vector3D.Cross(dirs[k - 1], dirs[k]);
				double c2 = Vector3D.Dot(cross, cross);
				if (c2 < 1e-18)
				{
					result.Add(a);
					if (Vector3D.Dot(dirs[k - 1], dirs[k]) < 0) result.Add(b); // turning back
					continue;
				}
				// where the two offset lines meet
				double s = Vector3D.Dot(Vector3D.Cross(Vector3D.Subtract(b, a), dirs[k]), cross) / c2;
				var corner = a + dirs[k - 1] * s;
				if (Point3D.Distance(corner, points[k]) > 10 * Math.Abs(amount)) { result.Add(a); result.Add(b); }
				else result.Add(corner);
			}
			result.Add(points[points.Count - 1] + offs[offs.Count - 1]);
			return new LinearPath(result);
		}

		internal static Point3D[] EvenPoints(IList<Point3D> vertices, double step)
		{
			var lengths = new double[vertices.Count];
			for (int i = 1; i < vertices.Count; i++) lengths[i] = lengths[i - 1] + Point3D.Distance(vertices[i - 1], vertices[i]);
			double total = lengths[lengths.Length - 1];
			if (total <= 0 || step <= 0) return new[] { (Point3D)vertices[0].Clone() };
			int n = Math.Max(1, (int)Math.Ceiling(total / step - 1e-9));
			var result = new Point3D[n + 1];
			int seg = 1;
			for (int k = 0; k <= n; k++)
			{
				double at = total * k / n;
				while (seg < vertices.Count - 1 && lengths[seg] < at) seg++;
				double len = lengths[seg] - lengths[seg - 1];
				double t = len > 0 ? (at - lengths[seg - 1]) / len : 0;
				result[k] = new Segment3D(vertices[seg - 1], vertices[seg]).PointAt(Math.Max(0, Math.Min(1, t)));
			}
			return result;
		}
	}

	/// <summary>A circle parallel to the XY plane.</summary>
	public class Circle : Entity
	{
		public Circle(Point3D center, double radius)
		{
			Center = (Point3D)center.Clone();
			Radius = radius;
		}

		public Point3D Center { get; private set; }
		public double Radius { get; }

		/// <summary>
		/// A transformation moves only the centre here. A rotation that tips the circle out of the
		/// XY plane therefore leaves it flat in XY, unlike Eyeshot, whose circles carry their own
		/// plane and turn with it.
		/// </summary>
		internal override IEnumerable<Point3D> Points => new[] { Center };

		internal override void CopyPoints() => Center = (Point3D)Center.Clone();

		public override Point3D BoxMin => new Point3D(Center.X - Radius, Center.Y - Radius, Center.Z);
		public override Point3D BoxMax => new Point3D(Center.X + Radius, Center.Y + Radius, Center.Z);

		/// <summary>
		/// The two lines from <paramref name="point"/> to the tangent points (EndPoint on the circle, in the
		/// circle's plane); both null when the point is not outside the circle.
		/// </summary>
		public Line[] GetLinesTangentToCircleFromPoint(Point3D point)
		{
			double dx = point.X - Center.X, dy = point.Y - Center.Y, d = Math.Sqrt(dx * dx + dy * dy);
			if (d <= Radius) return new Line[2];
			double toPoint = Math.Atan2(dy, dx), half = Math.Acos(Radius / d);
			return new[] { toPoint + half, toPoint - half }
				.Select(a => new Line(point, new Point3D(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z)))
				.ToArray();
		}

		/// <summary>The two outer tangents (StartPoint on this circle, EndPoint on the other); none when one circle holds the other.</summary>
		public Line[] GetLinesTangentToTwoCircles(Circle other)
		{
			double dx = other.Center.X - Center.X, dy = other.Center.Y - Center.Y, d = Math.Sqrt(dx * dx + dy * dy);
			if (d <= Math.Abs(Radius - other.Radius) || d == 0) return new Line[0];
			double along = Math.Atan2(dy, dx), half = Math.Acos((Radius - other.Radius) / d);
			return new[] { along + half, along - half }
				.Select(a => new Line(
					new Point3D(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z),
					new Point3D(other.Center.X + other.Radius * Math.Cos(a), other.Center.Y + other.Radius * Math.Sin(a), other.Center.Z)))
				.ToArray();
		}
	}

	/// <summary>The circular arc through three points.</summary>
	public class Arc : Entity
	{
		Point3D middle;

		/// <summary>The flag is accepted as callers pass it and changes nothing here.</summary>
		public Arc(Point3D first, Point3D mid, Point3D last, bool flag)
		{
			StartPoint = (Point3D)first.Clone();
			middle = (Point3D)mid.Clone();
			EndPoint = (Point3D)last.Clone();
		}

		public Point3D StartPoint { get; private set; }
		public Point3D EndPoint { get; private set; }

		/// <summary>The angular domain; its Length is the angle the arc spans (radians).</summary>
		public Interval Domain => new Interval(0, Span());

		internal override IEnumerable<Point3D> Points => new[] { StartPoint, middle, EndPoint };

		internal override void CopyPoints()
		{
			StartPoint = (Point3D)StartPoint.Clone();
			middle = (Point3D)middle.Clone();
			EndPoint = (Point3D)EndPoint.Clone();
		}

		/// <summary>The point at angle <paramref name="t"/> of the domain, turned from StartPoint towards the middle point.</summary>
		public Point3D PointAt(double t)
		{
			var center = Center(out Vector3D n);
			return center == null ? (Point3D)StartPoint.Clone() : new Rotation(t, center, center + n) * StartPoint;
		}

		// circumcentre of the three points and the normal of their plane (start, middle, end counterclockwise about it); null when collinear
		Point3D Center(out Vector3D n)
		{
			var ab = Vector3D.Subtract(middle, StartPoint);
			var ac = Vector3D.Subtract(EndPoint, StartPoint);
			n = Vector3D.Cross(ab, ac);
			double n2 = Vector3D.Dot(n, n);
			if (n2 == 0) return null;
			var toCenter = (Vector3D.Cross(n, ab) * Vector3D.Dot(ac, ac) + Vector3D.Cross(ac, n) * Vector3D.Dot(ab, ab)) / (2 * n2);
			return StartPoint + toCenter;
		}

		double Span()
		{
			var center = Center(out _);
			if (center == null) return 0; // collinear: no arc
			Vector3D a = Vector3D.Subtract(StartPoint, center), m = Vector3D.Subtract(middle, center), c = Vector3D.Subtract(EndPoint, center);
			double ac0 = Vector3D.AngleBetween(a, c);
			return Math.Abs(Vector3D.AngleBetween(a, m) + Vector3D.AngleBetween(m, c) - ac0) < 1e-9 ? ac0 : 2 * Math.PI - ac0;
		}
	}
}
