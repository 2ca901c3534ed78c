using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using telrara.Buses;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ManifoldNET;

namespace welravo.Objects.Protection
{

    /// <summary>
    /// Булевы операции над мешами зон защиты (объединение) и сечение мешей плоскостью.
    /// Объединение выполняется внешней библиотекой Manifold (ManifoldNET, папка 3rdparty).
    /// Если Manifold недоступен — булевой операции не будет: сообщение об ошибке пишется в лог,
    /// результат пустой.
    /// </summary>
	internal static class MeshBooleanHelper
	{
		/// <summary>
		/// Used both as the cell size of the vertex-merge grid and as the merge distance in
		/// ToManifold. For example, X = 0.0000014 gives grid key 1.
		/// </summary>
		private const double GeometryTolerance = 1e-6;

		#region Объединение ("склеить") мешей

		/// <summary>
		/// Объединяет меши зон защиты в ОДНУ закрытую поверхность внешней библиотекой Manifold.
		/// Возвращает null, если объединять нечего или Manifold недоступен (причина — в лог).
		/// </summary>
		public static Mesh UnionAll(List<Mesh> parts)
		{
			// A null or empty list returns null without a log entry. That is the only null result
			// here that is not logged.
			if (parts == null || parts.Count == 0)
			{
				return null;
			}
			// The availability probe runs once per process, and its result is cached. After a
			// failed probe, every later call logs again and returns null.
			if (!ManifoldIsAvailable)
			{
				LogBus.Logger.Error("Manifold недоступен: рядом с exe должна быть папка 3rdparty\\ManifoldNET с ManifoldNET.dll, " +
				                    "System.Runtime.CompilerServices.Unsafe.dll, manifoldc.dll и tbb12.dll. " +
				                    "Единая зона защиты не построена.");
				return null;
			}

			// Any exception from conversion or union is reduced to its message in the log. The
			// caller gets null, the same as when Manifold is unavailable.
			try
			{
				return UnionAllManifold(parts);
			}
			catch (Exception exc)
			{
				LogBus.Logger.Error("Ошибка объединения зон защиты (Manifold): " + exc.Message);
				return null;
			}
		}
		#endregion


		#region Примитивы сечения

		/// <summary>
		/// Сечение меша горизонтальной плоскостью на заданной высоте: список контуров
		/// (наружные — против часовой стрелки, отверстия — по часовой).
		/// </summary>
		public static List<List<Point3D>> SliceContours(List<Mesh> parts, double height)
		{
			// Horizontal plane at Z = height, through the general plane overload.
			return SliceContours(parts, Plane.XY.Offset(height));
		}
		#endregion


		#region SliceContours

		// Сечение произвольной плоскостью: контуры ориентируются по вложенности
		// (внешний — против часовой в 2D плоскости сечения, отверстия — по часовой).
		public static List<List<Point3D>> SliceContours(List<Mesh> parts, Plane plane)
		{
			try
			{
				var contours3d = new List<List<Point3D>>();
				// A null list is sliced as empty, so the result is an empty list, not null.
				foreach (var part in parts ?? new List<Mesh>())
				{
					contours3d.AddRange(SliceClosedMesh(part, plane));
				}

				// Each ring is projected to 2D once. List<T> keys compare by reference, so every
				// ring instance gets its own entry.
				var flat = contours3d.ToDictionary(ring => ring, ring => ToPlane(ring, plane));
				foreach (var ring in contours3d)
				{
					// Counts the other rings that contain this ring's first point. Even means
					// outer and odd means hole; one ring inside another gives 1, so it is a hole.
					// Nesting is judged by that single point.
					int parity = contours3d.Where(other => !ReferenceEquals(other, ring) && IsPointInsideRing(flat[ring][0], flat[other])).Count();
					List<Point2D> points2d = flat[ring];
					double area = SignedArea(points2d);

					// Outer rings must have positive signed area (counter-clockwise in the plane's
					// axes) and holes negative, otherwise the 3D ring is reversed in place. The
					// cached 2D copy stays unreversed, but containment tests do not depend on
					// vertex order.
					if ((parity % 2 == 0 && area < 0) || (parity % 2 == 1 && area > 0))
					{
						ring.Reverse();
					}
				}

				return contours3d;
			}
			catch (Exception exc)
			{
				// A failure returns null, which is distinct from an empty result.
				LogBus.Logger.Error("Ошибка сечения зоны защиты: " + exc.Message);
				return null;
			}
		}

		/// <summary>
		/// Coordinates are in the plane's own 2D axes, so orientation and area are relative to that
		/// frame.
		/// </summary>
		public static List<Point2D> ToPlane(IEnumerable<Point3D> points, Plane plane)
		{
			var points2d = new List<Point2D>();
			foreach (Point3D point in points)
			{
				plane.Project(point, out double X, out double Y);
				points2d.Add(new Point2D(X, Y));
			}
			return points2d;
		}

		/// <summary>
		/// Сечение замкнутой поверхности плоскостью: для каждого треугольника, пересекаемого плоскостью,
		/// находятся две точки пересечения рёбер; отрезки сцепляются через общие рёбра в контуры.
		/// Плоскость чуть сдвигается, пока ни одна вершина не лежит ровно в ней.
		/// </summary>
		private static List<List<Point3D>> SliceClosedMesh(Mesh mesh, Plane plane)
		{
			var contours = new List<List<Point3D>>();
			if (mesh == null) return contours;

			var vertices = mesh.Vertices;
			var triangles = mesh.Triangles;

			// Расстояния со знаком до смещённой плоскости: сдвигаем её, пока ни одна вершина не ляжет ровно в неё
			// (нет нулевых расстояний).
			double t = 0.0;
			// Finds an offset t with no vertex within 1e-9 of the shifted plane. Each step of
			// 1.7e-7 is far wider than the 2e-9 window, so a vertex can block at most one step.
			// The loop therefore ends after at most vertices.Length + 1 passes. Contours may lie a
			// few steps off the requested plane.
			while (true)
			{
				bool degenerate = false;
				for (int i = 0; i < vertices.Length; i++)
				{
					if (Math.Abs(plane.DistanceTo(vertices[i]) - t) < 1e-9) degenerate = true;
				}
				if (!degenerate) break;
				t += 1.7e-7;
			}
			var distances = new double[vertices.Length];
			for (int i = 0; i < vertices.Length; i++)
			{
				// No distance is within 1e-9 of zero, so every vertex has a definite side.
				distances[i] = plane.DistanceTo(vertices[i]) - t;
			}


			var points = new Dictionary<(int, int), Point3D>();           // ребро -> точка пересечения
			var segments = new Dictionary<int, ((int, int), (int, int))>(); // индекс треугольника -> два ребра
			var edgeTriangles = new Dictionary<(int, int), List<int>>();    // ребро -> треугольники, которым оно принадлежит
			for (int i = 0; i < triangles.Length; i++)
			{
				int a = triangles[i].V1, b = triangles[i].V2, c = triangles[i].V3;
				var edges = new List<(int, int)>(2);
				foreach (var (p, q) in new[] { (a, b), (b, c), (c, a) })
				{
					// With no zero distances, a triangle has exactly 0 or 2 edges whose endpoints
					// change sign.
					if (distances[p] > 0 != distances[q] > 0)
					{
						// The canonical key lets both triangles on an edge share one intersection
						// point.
						var key = EdgeKey(p, q);
						edges.Add(key);
						if (!points.ContainsKey(key))
						{
							var vp = vertices[key.Item1];
							var vq = vertices[key.Item2];
							// линейная интерполяция по расстояниям до плоскости
							double fp = distances[key.Item1] / (distances[key.Item1] - distances[key.Item2]);
							points.Add(key, new Point3D(vp.X + (vq.X - vp.X) * fp,
							                            vp.Y + (vq.Y - vp.Y) * fp,
							                            vp.Z + (vq.Z - vp.Z) * fp));
						}
						// On a closed, manifold mesh every crossed edge ends up with exactly two
						// owners.
						if (!edgeTriangles.TryGetValue(key, out var owners)) edgeTriangles.Add(key, owners = new List<int>(2));
						owners.Add(i);
					}
				}
				if (edges.Count == 2) segments.Add(i, (edges[0], edges[1]));
			}

			var visited = new HashSet<int>();
			// Each walk enters a triangle through one crossed edge, leaves through the other, and
			// steps to the triangle across it.
			foreach (var start in segments.Keys)
			{
				if (visited.Contains(start)) continue;
				var ring = new List<Point3D>();
				var current = start;
				var edge = segments[start].Item1;
				// Add returns false on revisiting a triangle, which closes the ring.
				while (visited.Add(current))
				{
					ring.Add(points[edge]);
					var seg = segments[current];
					// The exit edge is the one the walk did not enter through.
					edge = seg.Item1.Equals(edge) ? seg.Item2 : seg.Item1;
					var owners = edgeTriangles[edge];
					// An edge with one owner or more than two ends the walk. The points gathered
					// so far are kept as a ring if there are at least 3.
					int next = owners.Count == 2 ? (owners[0] == current ? owners[1] : owners[0]) : -1;
					if (next < 0) break;
					current = next;
				}
				if (ring.Count >= 3) contours.Add(ring);
			}
			return contours;
		}
		// Ключ ребра: пара индексов вершин в каноническом порядке (меньший первым) — рёбра соседних
		// треугольников совпадают при любом направлении обхода.
		internal static (int, int) EdgeKey(int a, int b) => a < b ? (a, b) : (b, a);


		/// <summary>
		/// Shoelace formula, positive for counter-clockwise. For example, the square
		/// (0,0),(1,0),(1,1),(0,1) gives 1; an empty ring gives 0.
		/// </summary>
		public static double SignedArea(List<Point2D> ring)
		{
			double area = 0;
			for (int i = 0; i < ring.Count; i++)
			{
				Point2D p0 = ring[i];
				Point2D p1 = ring[(i + 1) % ring.Count];
				area += p0.X * p1.Y - p1.X * p0.Y;
			}
			return area / 2;
		}

		// Лучевой метод (чётно-нечётный): горизонтальный луч направо, считаем пересечения с рёбрами
		public static bool IsPointInsideRing(Point2D point, List<Point2D> ring)
		{
			// The strict > test counts a vertex lying at point.Y on one side only. The condition
			// guarantees a.Y != b.Y before the division.
			bool inside = false;
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
			{
				Point2D a = ring[i];
				Point2D b = ring[j];

				if ((a.Y > point.Y) != (b.Y > point.Y))
				{
					double xCross = (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X;
					if (point.X < xCross)
						inside = !inside;
				}
			}
			return inside;
		}
		#endregion


		#region Объединение зон защиты через внешнюю библиотеку Manifold (ManifoldNET, 3rdparty)

		/// <summary>
		/// Доступность библиотеки: нативные библиотеки подгружаются из папки 3rdparty\ManifoldNET (или рядом со сборкой),
		/// затем проверяется работа ядра (построение куба). Проверка ленивая и кешируется.
		/// </summary>
		private static bool ManifoldIsAvailable => _manifoldAvailable.Value;

		/// <summary>
		/// Probe order: 3rdparty\ManifoldNET under the base directory, then the assembly directory,
		/// then the base directory. Any exception becomes false, so Lazy caches false rather than
		/// an exception.
		/// </summary>
		private static readonly Lazy<bool> _manifoldAvailable = new Lazy<bool>(() =>
		{
			try
			{
				foreach (var dir in new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "3rdparty", "ManifoldNET"),
				                            Path.GetDirectoryName(typeof(MeshBooleanHelper).Assembly.Location),
				                            AppDomain.CurrentDomain.BaseDirectory })
				{
					// Only the first directory containing manifoldc.dll is used. tbb12.dll is
					// loaded before it, and the LoadLibrary results are not checked.
					if (File.Exists(Path.Combine(dir, "manifoldc.dll")))
					{
						LoadLibrary(Path.Combine(dir, "tbb12.dll"));
						LoadLibrary(Path.Combine(dir, "manifoldc.dll"));
						break;
					}
				}
				return ProbeManifold();
			}
			catch
			{
				return false;
			}
		});

		/// <summary>
		/// Проверка нативного ядра, вынесенная в отдельный метод: сбой загрузки ManifoldNET
		/// перехватывается в вызывающем коде.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool ProbeManifold()
		{
			// Building a 1x1x1 cube exercises the native core. A non-empty result counts as
			// available.
			using (var test = Manifold.Cube(1f, 1f, 1f, false))
			{
				return !test.IsEmpty;
			}
		}

		/// <summary>
		/// Объединение зон защиты движком Manifold: меши переводятся в манифолд-объекты, объединение выполняется
		/// нативной библиотекой, результат возвращается мешем. Координаты X/Y смещаются к центру сцены,
		/// так как библиотека работает в float; совпадающие вершины сливаются с допуском <c>1e-6</c>.
		/// </summary>
		private static Mesh UnionAllManifold(List<Mesh> parts)
		{
			// One center is shared by all parts, and only X/Y are shifted. For X between 500000
			// and 500100 the center is 500050, so floats stay within ±50. At that size the float
			// step is about 4e-6 instead of about 0.03.
			GetSceneCenter(parts, out double sceneX, out double sceneY);
			// Every manifold created so far is disposed in finally, even if a later part fails to
			// convert.
			var manifolds = new List<Manifold>(parts.Count);
			try
			{
				foreach (var part in parts)
				{
					manifolds.Add(ToManifold(part, sceneX, sceneY));
				}
				using (var unitedManifold = Manifold.BatchBoolOperation(manifolds, BoolOperationType.Union))
				{
					// An error status or an empty union is thrown here, then logged as null by
					// UnionAll.
					if (unitedManifold.Status != ManifoldError.NoError || unitedManifold.IsEmpty)
					{
						throw new InvalidOperationException("Manifold union: " + unitedManifold.Status);
					}
					return FromManifold(unitedManifold, sceneX, sceneY);
				}
			}
			finally
			{
				foreach (var manifold in manifolds)
				{
					manifold.Dispose();
				}
			}
		}
		/// <summary>Центр сцены (середина габарита вершин по X/Y) — для перевода мешей в сценовые координаты библиотеки.</summary>
		private static void GetSceneCenter(List<Mesh> parts, out double x, out double y)
		{
			// Parts with no vertices leave the extremes untouched. If all parts are empty,
			// (MaxValue + MinValue) / 2 gives a center of 0.
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			foreach (var part in parts)
			{
				foreach (var vertex in part.Vertices)
				{
					if (vertex.X < minX) minX = vertex.X;
					if (vertex.Y < minY) minY = vertex.Y;
					if (vertex.X > maxX) maxX = vertex.X;
					if (vertex.Y > maxY) maxY = vertex.Y;
				}
			}
			x = (minX + maxX) / 2.0;
			y = (minY + maxY) / 2.0;
		}
		/// <summary>Меш зоны защиты в манифолд-объект библиотеки: совпадающие вершины сливаются с допуском, треугольники — по индексам.</summary>
		private static Manifold ToManifold(Mesh mesh, double sceneX, double sceneY)
		{
			var map = new Dictionary<(long, long, long), List<int>>(); // ячейка решётки точности -> канонические вершины
			var indices = new int[mesh.Vertices.Length];               // индекс исходной вершины -> индекс канонической
			var canonical = new List<Point3D>();                       // канонические вершины (сцена)
			// вершины, совпадающие в пределах допуска, сливаются: поиск по окрестности 3x3x3 ячеек решётки
			// с проверкой расстояния
			for (int i = 0; i < mesh.Vertices.Length; i++)
			{
				var v = mesh.Vertices[i];
				// Two vertices closer than the tolerance differ by at most 1 in each rounded key.
				// Searching the 3x3x3 neighbouring cells therefore finds matches across cell
				// boundaries.
				var key = ((long)Math.Round(v.X / GeometryTolerance), (long)Math.Round(v.Y / GeometryTolerance), (long)Math.Round(v.Z / GeometryTolerance));
				int found = -1;
				for (long dx = -1; dx <= 1 && found < 0; dx++)
				{
					for (long dy = -1; dy <= 1 && found < 0; dy++)
					{
						for (long dz = -1; dz <= 1 && found < 0; dz++)
						{
							if (!map.TryGetValue((key.Item1 + dx, key.Item2 + dy, key.Item3 + dz), out var cell)) continue;
							foreach (var index in cell)
							{
								// The first match wins and keeps its own position, so merged
								// vertices snap to the first one seen. Merging is not transitive.
								if (canonical[index].DistanceTo(v) < GeometryTolerance)
								{
									found = index;
									break;
								}
							}
						}
					}
				}
				// A new canonical vertex is registered only in its own cell.
				if (found < 0)
				{
					found = canonical.Count;
					canonical.Add(v);
					if (!map.TryGetValue(key, out var cell)) map.Add(key, cell = new List<int>());
					cell.Add(found);
				}
				indices[i] = found;
			}
			var vertexCoords = new float[canonical.Count * 3];
			for (int i = 0; i < canonical.Count; i++)
			{
				// The scene center is subtracted before narrowing to float. Z stays absolute.
				vertexCoords[i * 3]     = (float)(canonical[i].X - sceneX);
				vertexCoords[i * 3 + 1] = (float)(canonical[i].Y - sceneY);
				vertexCoords[i * 3 + 2] = (float)(canonical[i].Z);
			}
			var triangleVertices = new List<uint>(mesh.Triangles.Length * 3);
			foreach (var t in mesh.Triangles)
			{
				int v1 = indices[t.V1], v2 = indices[t.V2], v3 = indices[t.V3];
				// Triangles that lost a corner to merging would be degenerate in Manifold.
				if (v1 == v2 || v2 == v3 || v3 == v1) continue; // вырожденный треугольник — пропускается
				triangleVertices.Add((uint)v1);
				triangleVertices.Add((uint)v2);
				triangleVertices.Add((uint)v3);
			}
			using (var meshGL = new MeshGL(vertexCoords, triangleVertices.ToArray(), 3, null))
			{
				// A mesh that is not a closed manifold after merging gives an error status. The
				// object is disposed before the throw.
				var manifold = Manifold.Create(meshGL);
				if (manifold.Status != ManifoldError.NoError)
				{
					manifold.Dispose();
					throw new InvalidOperationException("Manifold.Create: " + manifold.Status);
				}

				return manifold;
			}
		}
		/// <summary>Результат библиотеки — обратно в меш (сценовые координаты + центр сцены = исходные мировые).</summary>
		private static Mesh FromManifold(Manifold manifold, double sceneX, double sceneY)
		{
			using (var meshGL = manifold.MeshGL)
			{
				var vertexCoords = meshGL.VerticesProperties;   // 3 float на вершину
				var triangleVertices = meshGL.TriangleVertices;
				var vertices = new Point3D[vertexCoords.Length / 3];
				for (int i = 0; i < vertices.Length; i++)
				{
					// Adds the scene center back to X/Y. Z was never shifted.
					vertices[i] = new Point3D(vertexCoords[i * 3] + sceneX, vertexCoords[i * 3 + 1] + sceneY, vertexCoords[i * 3 + 2]);
				}
				var triangles = new IndexTriangle[triangleVertices.Length / 3];
				for (int i = 0; i < triangles.Length; i++)
				{
					triangles[i] = new IndexTriangle(triangleVertices[i * 3], triangleVertices[i * 3 + 1], triangleVertices[i * 3 + 2]);
				}
				return new Mesh(Mesh.natureType.Smooth) { Vertices = vertices, Triangles = triangles };
			}
		}
		#endregion
        /// <summary>
        /// Win32 LoadLibrary, used only to preload the native DLLs, which ties this path to
        /// Windows.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr LoadLibrary(string path);
    }

}
