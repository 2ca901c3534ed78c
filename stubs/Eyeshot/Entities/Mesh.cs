// Stand-in for devDept Eyeshot (devDept.Eyeshot.Entities): meshes, regions and the other entities.
// Meshes hold and build real vertices and triangles (closed cones, cylinders and spheres with shared
// vertices, outward counter-clockwise triangles). A region keeps its contours, tessellates them by
// ear clipping and offsets or unites them through Clipper2. Point clouds, pictures, quads and block
// references hold their points; block references resolve their block when added to a Model.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Clipper2Lib;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
	public class Mesh : Entity
	{
		public enum natureType { Smooth, ColorSmooth, MulticolorSmooth, RichSmooth }

		public enum edgeStyleType { None, Smooth }

		/// <summary>An empty mesh (the nature only matters for rendering).</summary>
		public Mesh(natureType nature)
		{
			Vertices = new Point3D[0];
			Triangles = new IndexTriangle[0];
		}

		/// <summary>A copy with its own vertices and triangles.</summary>
		public Mesh(Mesh another) : base(another)
		{
			Vertices = CopyOf(another.Vertices);
			Triangles = another.Triangles.Select(t => new IndexTriangle(t.V1, t.V2, t.V3)).ToArray();
			EdgeStyle = another.EdgeStyle;
			LightWeight = another.LightWeight;
			TextureCoords = another.TextureCoords?.ToArray();
		}

		/// <summary>A mesh of copies of the vertices and the given triangles.</summary>
		public Mesh(IList<Point3D> vertices, IList<IndexTriangle> triangles)
		{
			Vertices = CopyOf(vertices);
			Triangles = triangles.ToArray();
		}

		public Point3D[] Vertices { get; set; }
		public IndexTriangle[] Triangles { get; set; }
		public edgeStyleType EdgeStyle { get; set; }
		public bool LightWeight { get; set; }
		public PointF[] TextureCoords { get; set; }

		internal override IEnumerable<Point3D> Points => Vertices;

		internal override void CopyPoints() => Vertices = CopyOf(Vertices);

		/// <summary>
		/// A closed cone (a frustum when <paramref name="topRadius"/> &gt; 0): base circle at z = 0, axis +Z.
		/// Side vertices are shared between triangles; a zero top radius gives a single apex vertex.
		/// </summary>
		public static Mesh CreateCone(double baseRadius, double topRadius, double height, int slices)
		{
			var vertices = new List<Point3D>();
			var triangles = new List<IndexTriangle>();
			for (int i = 0; i < slices; i++)
			{
				double a = 2 * Math.PI * i / slices;
				vertices.Add(new Point3D(baseRadius * Math.Cos(a), baseRadius * Math.Sin(a), 0));
			}
			bool apex = topRadius <= 0;
			if (apex) vertices.Add(new Point3D(0, 0, height));
			else
				for (int i = 0; i < slices; i++)
				{
					double a = 2 * Math.PI * i / slices;
					vertices.Add(new Point3D(topRadius * Math.Cos(a), topRadius * Math.Sin(a), height));
				}
			int baseCenter = vertices.Count;
			vertices.Add(new Point3D(0, 0, 0));
			int topCenter = vertices.Count;
			if (!apex) vertices.Add(new Point3D(0, 0, height));

			for (int i = 0; i < slices; i++)
			{
				int j = (i + 1) % slices;
				if (apex) triangles.Add(new IndexTriangle(i, j, slices));
				else
				{
					triangles.Add(new IndexTriangle(i, j, slices + j));
					triangles.Add(new IndexTriangle(i, slices + j, slices + i));
					triangles.Add(new IndexTriangle(topCenter, slices + i, slices + j));
				}
				triangles.Add(new IndexTriangle(baseCenter, j, i));
			}
			return new Mesh(natureType.Smooth) { Vertices = vertices.ToArray(), Triangles = triangles.ToArray() };
		}

		/// <summary>A closed cylinder: base circle at z = 0, axis +Z.</summary>
		public static Mesh CreateCylinder(double radius, double height, int slices) => CreateCone(radius, radius, height, slices);

		/// <summary>A closed UV sphere centred at the origin, poles on the Z axis.</summary>
		public static Mesh CreateSphere(double radius, int slices, int stacks, natureType nature)
		{
			var vertices = new List<Point3D> { new Point3D(0, 0, radius), new Point3D(0, 0, -radius) };
			for (int k = 1; k < stacks; k++)
			{
				double phi = Math.PI * k / stacks;
				for (int i = 0; i < slices; i++)
				{
					double a = 2 * Math.PI * i / slices;
					vertices.Add(new Point3D(radius * Math.Sin(phi) * Math.Cos(a), radius * Math.Sin(phi) * Math.Sin(a), radius * Math.Cos(phi)));
				}
			}
			int Ring(int k, int i) => 2 + (k - 1) * slices + (i % slices);
			var triangles = new List<IndexTriangle>();
			for (int i = 0; i < slices; i++)
			{
				triangles.Add(new IndexTriangle(0, Ring(1, i), Ring(1, i + 1)));
				for (int k = 1; k < stacks - 1; k++)
				{
					triangles.Add(new IndexTriangle(Ring(k, i), Ring(k + 1, i), Ring(k + 1, i + 1)));
					triangles.Add(new IndexTriangle(Ring(k, i), Ring(k + 1, i + 1), Ring(k, i + 1)));
				}
				triangles.Add(new IndexTriangle(1, Ring(stacks - 1, i + 1), Ring(stacks - 1, i)));
			}
			return new Mesh(nature) { Vertices = vertices.ToArray(), Triangles = triangles.ToArray() };
		}
	}

	/// <summary>A planar region: the first contour is the outline, the others are holes.</summary>
	public class Region : Entity
	{
		List<Point3D[]> contours;
		Point3D[] vertices;
		IndexTriangle[] triangles;

		/// <summary>A region bounded by closed curves: the outline first, then the holes.</summary>
		public Region(params ICurve[] curves) : this(curves.Select(ContourOf)) { }

		Region(IEnumerable<Point3D[]> rings) { contours = rings.ToList(); }

		/// <summary>A polygonal region; its Vertices are these points, in this order.</summary>
		public static Region CreatePolygon(params Point2D[] points) =>
			new Region(new[] { points.Select(p => p is Point3D q ? (Point3D)q.Clone() : new Point3D(p.X, p.Y, 0)).ToArray() });

		/// <summary>The tessellation's vertices: the contour points, outline first.</summary>
		public Point3D[] Vertices { get { Tessellate(); return vertices; } }

		/// <summary>The tessellation's triangles (ear clipping in XY).</summary>
		public IndexTriangle[] Triangles { get { Tessellate(); return triangles; } }

		internal override IEnumerable<Point3D> Points => contours.SelectMany(c => c);

		internal override void CopyPoints()
		{
			contours = contours.Select(c => CopyOf(c)).ToList();
			vertices = null;
		}

		public override void TransformBy(Transformation transformation)
		{
			base.TransformBy(transformation);
			vertices = null;
		}

		public override void Regen(RegenParams data) => Tessellate();

		void Tessellate()
		{
			if (vertices != null) return;
			var outer = contours.Count > 0 ? contours[0] : new Point3D[0];
			var holes = contours.Skip(1).Select(c => (IList<Point2D>)c).ToList();
			UtilityEx.Triangulate(outer, holes, false, out _, out triangles);
			vertices = contours.SelectMany(c => c).ToArray();
		}

		/// <summary>
		/// The contours offset by <paramref name="amount"/> (outwards when positive) as closed polylines,
		/// by Clipper2: round corners or extended (mitred) ones; <paramref name="tolerance"/> bounds the
		/// arcs' deviation.
		/// </summary>
		public ICurve[] QuickOffset(double amount, cornerType corner, double tolerance)
		{
			var paths = new PathsD();
			for (int i = 0; i < contours.Count; i++)
			{
				var path = ClipperBridge.ToPath(contours[i]);
				if (path.Count < 3) continue;
				if (Clipper.IsPositive(path) != (i == 0)) path.Reverse(); // outline counter-clockwise, holes clockwise
				paths.Add(path);
			}
			if (paths.Count == 0) return new ICurve[0];
			var result = Clipper.InflatePaths(paths, amount, corner == cornerType.Round ? JoinType.Round : JoinType.Miter,
				EndType.Polygon, 4, ClipperBridge.Precision, tolerance);
			double z = contours[0].Length > 0 ? contours[0][0].Z : 0;
			return result.Select(path => (ICurve)new LinearPath(ToRing(path, z))).ToArray();
		}

		/// <summary>The union, one region per outline (Clipper2).</summary>
		public static Region[] Union(Region a, Region b)
		{
			PathsD Paths(Region r) => new PathsD(r.contours.Select(c => ClipperBridge.ToPath(c)));
			double z = a.contours.Count > 0 && a.contours[0].Length > 0 ? a.contours[0][0].Z : 0;
			return ClipperBridge.BooleanOp(ClipType.Union, Paths(a), Paths(b))
				.Select(g => new Region(g.Select(path => ToRing(path, z).Take(path.Count).ToArray())))
				.ToArray();
		}

		// a closed ring: the first point repeated at the end
		static Point3D[] ToRing(PathD path, double z) =>
			path.Concat(path.Take(1)).Select(p => new Point3D(p.x, p.y, z)).ToArray();

		// the curve's points without a repeated closing point
		static Point3D[] ContourOf(ICurve curve)
		{
			var points = curve is LinearPath path
				? path.Vertices.ToList()
				: curve.GetIndividualCurves().Select(c => c.StartPoint).Concat(new[] { curve.EndPoint }).ToList();
			if (points.Count > 1 && points[0].Equals(points[points.Count - 1])) points.RemoveAt(points.Count - 1);
			return CopyOf(points);
		}
	}

	public class PointCloud : Entity
	{
		/// <summary>A cloud of copies of the points (coloured points stay coloured); the size is for display.</summary>
		public PointCloud(IList<Point3D> points, float pointSize) { Vertices = CopyOf(points); }

		/// <summary>A copy whose points keep their runtime type (PointRGB).</summary>
		public PointCloud(PointCloud another) : base(another) { Vertices = CopyOf(another.Vertices); }

		public Point3D[] Vertices { get; set; }

		internal override IEnumerable<Point3D> Points => Vertices;

		internal override void CopyPoints() => Vertices = CopyOf(Vertices);
	}

	/// <summary>An image on a rectangle of the plane, from its origin along AxisX and AxisY.</summary>
	public class Picture : Entity
	{
		Point3D[] corners;

		/// <summary>The image is kept for display only; the flag is accepted as callers pass it.</summary>
		public Picture(Plane plane, double width, double height, Bitmap image, bool flag)
		{
			corners = new[] { new Point2D(0, 0), new Point2D(width, 0), new Point2D(width, height), new Point2D(0, height) }
				.Select(plane.PointAt).ToArray();
		}

		public bool DrawEdge { get; set; }
		public bool Lighted { get; set; }

		internal override IEnumerable<Point3D> Points => corners;

		internal override void CopyPoints() => corners = CopyOf(corners);
	}

	public class Quad : Entity
	{
		public Quad(Point3D p1, Point3D p2, Point3D p3, Point3D p4) { Vertices = CopyOf(new[] { p1, p2, p3, p4 }); }

		public Point3D[] Vertices { get; private set; }

		internal override IEnumerable<Point3D> Points => Vertices;

		internal override void CopyPoints() => Vertices = CopyOf(Vertices);
	}

	/// <summary>An instance of a named block, placed by its own transformation.</summary>
	public class BlockReference : Entity
	{
		Transformation placement = new Transformation();

		public BlockReference(string blockName) { BlockName = blockName; }

		public string BlockName { get; }

		/// <summary>The blocks of the Model this reference was added to (for its box).</summary>
		internal BlockKeyedCollection Blocks { get; set; }

		internal override IEnumerable<Point3D> Points => Enumerable.Empty<Point3D>();

		internal override void CopyPoints() => placement = placement * new Transformation();

		public override void TransformBy(Transformation transformation) => placement = transformation * placement;

		/// <summary>The block's entities as placed: themselves when not moved, else moved copies.</summary>
		public Entity[] GetEntities(BlockKeyedCollection blocks)
		{
			if (blocks == null || !blocks.TryGetValue(BlockName, out var block)) return new Entity[0];
			if (placement.IsIdentity) return block.Entities.ToArray();
			return block.Entities.Select(e =>
			{
				var copy = e.Copy();
				copy.TransformBy(placement);
				return copy;
			}).ToArray();
		}

		public override Point3D BoxMin => PlacedBox(true);
		public override Point3D BoxMax => PlacedBox(false);

		Point3D PlacedBox(bool min)
		{
			var corners = GetEntities(Blocks).Select(e => min ? e.BoxMin : e.BoxMax).Where(p => p != null).ToList();
			if (corners.Count == 0) return null;
			return min
				? new Point3D(corners.Min(p => p.X), corners.Min(p => p.Y), corners.Min(p => p.Z))
				: new Point3D(corners.Max(p => p.X), corners.Max(p => p.Y), corners.Max(p => p.Z));
		}
	}
}
