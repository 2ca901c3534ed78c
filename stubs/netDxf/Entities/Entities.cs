// Stand-in for netDxf.Entities: the entities the DXF export creates (LINE, 3DFACE, LWPOLYLINE,
// 3D POLYLINE, polyface MESH and HATCH). They hold their data; DxfDocument.Save writes them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace netDxf.Entities
{
	/// <summary>A straight line (DXF LINE).</summary>
	public class Line : EntityObject
	{
		public Line(Vector3 startPoint, Vector3 endPoint)
		{
			StartPoint = startPoint;
			EndPoint = endPoint;
		}

		public Vector3 StartPoint { get; set; }
		public Vector3 EndPoint { get; set; }
	}

	/// <summary>A three- or four-sided face (DXF 3DFACE).</summary>
	public class Face3D : EntityObject
	{
		public Face3D(Vector3 firstVertex, Vector3 secondVertex, Vector3 thirdVertex, Vector3 fourthVertex)
		{
			FirstVertex = firstVertex;
			SecondVertex = secondVertex;
			ThirdVertex = thirdVertex;
			FourthVertex = fourthVertex;
		}

		public Vector3 FirstVertex { get; set; }
		public Vector3 SecondVertex { get; set; }
		public Vector3 ThirdVertex { get; set; }
		public Vector3 FourthVertex { get; set; }
	}

	/// <summary>A vertex of a 2D polyline; the bulge is tan(arc angle / 4) of the segment to the next vertex.</summary>
	public class Polyline2DVertex
	{
		public Polyline2DVertex(double x, double y)
			: this(x, y, 0.0)
		{
		}

		public Polyline2DVertex(double x, double y, double bulge)
		{
			Position = new Vector2(x, y);
			Bulge = bulge;
		}

		public Vector2 Position { get; set; }
		public double Bulge { get; set; }
	}

	/// <summary>A 2D polyline with bulges (DXF LWPOLYLINE).</summary>
	public class Polyline2D : EntityObject
	{
		public Polyline2D(IEnumerable<Polyline2DVertex> vertexes)
			: this(vertexes, false)
		{
		}

		public Polyline2D(IEnumerable<Polyline2DVertex> vertexes, bool isClosed)
		{
			if (vertexes == null)
				throw new ArgumentNullException(nameof(vertexes));
			Vertexes = vertexes.ToList();
			IsClosed = isClosed;
		}

		public List<Polyline2DVertex> Vertexes { get; }
		public bool IsClosed { get; set; }
	}

	/// <summary>A 3D polyline (DXF POLYLINE with VERTEX and SEQEND).</summary>
	public class Polyline3D : EntityObject
	{
		public Polyline3D(IEnumerable<Vector3> vertexes)
		{
			if (vertexes == null)
				throw new ArgumentNullException(nameof(vertexes));
			Vertexes = vertexes.ToList();
		}

		public List<Vector3> Vertexes { get; }
	}

	/// <summary>A face mesh: vertices and faces given as lists of 0-based vertex indices (written as polyface meshes).</summary>
	public class Mesh : EntityObject
	{
		public Mesh(IEnumerable<Vector3> vertexes, IEnumerable<int[]> faces)
		{
			if (vertexes == null)
				throw new ArgumentNullException(nameof(vertexes));
			if (faces == null)
				throw new ArgumentNullException(nameof(faces));
			Vertexes = vertexes.ToList();
			Faces = faces.ToList();
		}

		public List<Vector3> Vertexes { get; }
		public List<int[]> Faces { get; }
	}

	/// <summary>One line family of a hatch pattern (in pattern units, before the pattern's scale and angle).</summary>
	public class HatchPatternLineDefinition
	{
		/// <summary>Line angle, degrees.</summary>
		public double Angle { get; set; }
		/// <summary>A point of the first line.</summary>
		public Vector2 Origin { get; set; }
		/// <summary>Shift from one line to the next, along (X) and across (Y) the line.</summary>
		public Vector2 Delta { get; set; }
		/// <summary>Dash lengths (positive drawn, negative gap); empty for a continuous line.</summary>
		public List<double> DashPattern { get; } = new List<double>();
	}

	/// <summary>A hatch pattern: named line families, scaled and rotated as a whole.</summary>
	public class HatchPattern
	{
		public HatchPattern(string name, IEnumerable<HatchPatternLineDefinition> lineDefinitions, string description)
		{
			Name = string.IsNullOrEmpty(name) ? throw new ArgumentNullException(nameof(name)) : name;
			LineDefinitions = lineDefinitions?.ToList() ?? new List<HatchPatternLineDefinition>();
			Description = description ?? string.Empty;
		}

		public string Name { get; }
		public string Description { get; }
		public List<HatchPatternLineDefinition> LineDefinitions { get; }
		/// <summary>Pattern angle, degrees.</summary>
		public double Angle { get; set; }
		public double Scale { get; set; } = 1.0;
	}

	/// <summary>A boundary of a hatch: the closed outlines that make it (2D polylines or lines).</summary>
	public class HatchBoundaryPath
	{
		public HatchBoundaryPath(IEnumerable<EntityObject> edges)
		{
			if (edges == null)
				throw new ArgumentNullException(nameof(edges));
			Edges = edges.Where(e => e != null).ToList();
		}

		public List<EntityObject> Edges { get; }
	}

	/// <summary>A pattern-filled area (DXF HATCH).</summary>
	public class Hatch : EntityObject
	{
		public Hatch(HatchPattern pattern, IEnumerable<HatchBoundaryPath> paths, bool associative)
		{
			Pattern = pattern ?? throw new ArgumentNullException(nameof(pattern));
			BoundaryPaths = paths?.ToList() ?? new List<HatchBoundaryPath>();
			Associative = associative;
		}

		public HatchPattern Pattern { get; }
		public List<HatchBoundaryPath> BoundaryPaths { get; }
		public bool Associative { get; }
	}
}
