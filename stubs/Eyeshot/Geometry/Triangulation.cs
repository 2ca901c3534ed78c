// Stand-in for devDept Eyeshot (devDept.Geometry): triangulation.
// Polygons with holes are triangulated by ear clipping (holes bridged into the outer contour,
// with the usual fall-backs for degenerate input); scattered points by a Delaunay triangulation
// in the XY plane (incremental Bowyer-Watson). Triangles come out counter-clockwise in XY.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;

namespace devDept.Geometry
{
	public static class UtilityEx
	{
		/// <summary>
		/// Triangulates the outer contour with its holes (may be null). <paramref name="vertices"/> are the
		/// outer points followed by the hole points, as given; the triangles index them. The flag is
		/// accepted as callers pass it and changes nothing here.
		/// </summary>
		public static bool Triangulate(IList<Point2D> outer, IList<IList<Point2D>> holes, bool flag,
			out Point2D[] vertices, out IndexTriangle[] triangles)
		{
			var all = new List<Point2D>(outer);
			var rings = new List<(int start, int count)> { (0, outer.Count) };
			if (holes != null)
				foreach (var hole in holes)
				{
					rings.Add((all.Count, hole.Count));
					all.AddRange(hole);
				}
			vertices = all.Select(p => new Point2D(p.X, p.Y)).ToArray();
			var indices = EarClipping.Triangulate(vertices, rings);
			triangles = new IndexTriangle[indices.Count / 3];
			for (int i = 0; i < triangles.Length; i++)
				triangles[i] = new IndexTriangle(indices[3 * i], indices[3 * i + 1], indices[3 * i + 2]);
			return triangles.Length > 0;
		}

		/// <summary>
		/// Delaunay triangulation of the points in the XY plane; the vertices keep their Z (copies,
		/// coincident points in XY kept once). Null when the points span no triangle.
		/// </summary>
		public static Mesh Triangulate(IList<Point3D> points, Mesh.natureType nature)
		{
			var unique = UniqueXY(points);
			return MeshOf(unique, Delaunay.Triangulate(unique), nature);
		}

		/// <summary>
		/// Delaunay triangulation of the contour points, the hole points and the inner points, keeping
		/// the triangles inside the contour and outside the holes (centroid test). Null when none is left.
		/// </summary>
		public static Mesh Triangulate(IList<Point3D> outer, IList<IList<Point3D>> holes, IList<Point3D> points)
		{
			var all = new List<Point3D>(outer);
			if (holes != null) foreach (var hole in holes) all.AddRange(hole);
			if (points != null) all.AddRange(points);
			var unique = UniqueXY(all);
			var outerRing = outer.Cast<Point2D>().ToList();
			var holeRings = holes?.Select(h => h.Cast<Point2D>().ToList()).ToList() ?? new List<List<Point2D>>();
			var kept = Delaunay.Triangulate(unique).Where(t =>
			{
				double cx = (unique[t.V1].X + unique[t.V2].X + unique[t.V3].X) / 3;
				double cy = (unique[t.V1].Y + unique[t.V2].Y + unique[t.V3].Y) / 3;
				return Utility.IsInsideRing(cx, cy, outerRing) && !holeRings.Any(h => Utility.IsInsideRing(cx, cy, h));
			}).ToList();
			return MeshOf(unique, kept, Mesh.natureType.Smooth);
		}

		static Mesh MeshOf(List<Point3D> vertices, List<IndexTriangle> triangles, Mesh.natureType nature)
		{
			if (triangles.Count == 0) return null;
			return new Mesh(nature) { Vertices = vertices.ToArray(), Triangles = triangles.ToArray() };
		}

		static List<Point3D> UniqueXY(IEnumerable<Point3D> points)
		{
			var seen = new HashSet<(long, long)>();
			var result = new List<Point3D>();
			foreach (var p in points)
				if (seen.Add(((long)Math.Round(p.X * 1e9), (long)Math.Round(p.Y * 1e9))))
					result.Add(new Point3D(p.X, p.Y, p.Z));
			return result;
		}
	}

	/// <summary>Ear clipping of a counter-clockwise outer ring with clockwise holes bridged into it.</summary>
	internal static class EarClipping
	{
		sealed class Node
		{
			public int I;
			public double X, Y;
			public Node Prev, Next;
			public bool Steiner;
		}

		internal static List<int> Triangulate(IList<Point2D> points, IList<(int start, int count)> rings)
		{
			var result = new List<int>();
			var outer = Ring(points, rings[0].start, rings[0].count, true);
			if (outer == null || outer.Next == outer.Prev) return result;
			if (rings.Count > 1) outer = EliminateHoles(points, rings, outer);
			EarClip(outer, result, 0);
			return result;
		}

		// circular list of the ring, counter-clockwise when ccw, clockwise otherwise
		static Node Ring(IList<Point2D> points, int start, int count, bool ccw)
		{
			if (count < 1) return null;
			double area = 0;
			for (int i = 0; i < count; i++)
			{
				Point2D p = points[start + i], q = points[start + (i + 1) % count];
				area += p.X * q.Y - q.X * p.Y;
			}
			Node last = null;
			bool forward = (area > 0) == ccw;
			for (int k = 0; k < count; k++)
			{
				int i = start + (forward ? k : count - 1 - k);
				last = Insert(i, points[i].X, points[i].Y, last);
			}
			if (last != null && SameXY(last, last.Next))
			{
				Remove(last);
				last = last.Next;
			}
			return last;
		}

		static void EarClip(Node ear, List<int> result, int pass)
		{
			if (ear == null) return;
			var stop = ear;
			while (ear.Prev != ear.Next)
			{
				Node prev = ear.Prev, next = ear.Next;
				if (IsEar(ear))
				{
					result.Add(prev.I); result.Add(ear.I); result.Add(next.I);
					Remove(ear);
					ear = next.Next;
					stop = next.Next;
					continue;
				}
				ear = next;
				if (ear == stop)
				{
					if (pass == 0) EarClip(Filter(ear, null), result, 1);
					else if (pass == 1) EarClip(CureLocalIntersections(Filter(ear, null), result), result, 2);
					else SplitEarClip(ear, result);
					break;
				}
			}
		}

		static bool IsEar(Node ear)
		{
			Node a = ear.Prev, b = ear, c = ear.Next;
			if (Cross(a, b, c) <= 0) return false; // reflex or flat
			for (var p = c.Next; p != a; p = p.Next)
				if (!SameXY(p, a) && InTriangle(a, b, c, p.X, p.Y) && Cross(p.Prev, p, p.Next) <= 0)
					return false;
			return true;
		}

		// removes repeated and collinear points
		static Node Filter(Node start, Node end)
		{
			if (start == null) return null;
			end = end ?? start;
			var p = start;
			bool again;
			do
			{
				again = false;
				if (!p.Steiner && (SameXY(p, p.Next) || Cross(p.Prev, p, p.Next) == 0))
				{
					Remove(p);
					p = end = p.Prev;
					if (p == p.Next) break;
					again = true;
				}
				else p = p.Next;
			} while (again || p != end);
			return end;
		}

		static Node CureLocalIntersections(Node start, List<int> result)
		{
			var p = start;
			do
			{
				Node a = p.Prev, b = p.Next.Next;
				if (!SameXY(a, b) && Intersects(a, p, p.Next, b) && LocallyInside(a, b) && LocallyInside(b, a))
				{
					result.Add(a.I); result.Add(p.I); result.Add(b.I);
					Remove(p);
					Remove(p.Next);
					p = start = b;
				}
				p = p.Next;
			} while (p != start);
			return Filter(p, null);
		}

		static void SplitEarClip(Node start, List<int> result)
		{
			var a = start;
			do
			{
				var b = a.Next.Next;
				while (b != a.Prev)
				{
					if (a.I != b.I && IsValidDiagonal(a, b))
					{
						var c = Split(a, b);
						a = Filter(a, a.Next);
						c = Filter(c, c.Next);
						EarClip(a, result, 0);
						EarClip(c, result, 0);
						return;
					}
					b = b.Next;
				}
				a = a.Next;
			} while (a != start);
		}

		static Node EliminateHoles(IList<Point2D> points, IList<(int start, int count)> rings, Node outer)
		{
			var queue = new List<Node>();
			for (int r = 1; r < rings.Count; r++)
			{
				var list = Ring(points, rings[r].start, rings[r].count, false);
				if (list == null) continue;
				if (list == list.Next) list.Steiner = true;
				queue.Add(Leftmost(list));
			}
			foreach (var hole in queue.OrderBy(n => n.X).ThenBy(n => n.Y))
				outer = EliminateHole(hole, outer);
			return outer;
		}

		static Node EliminateHole(Node hole, Node outer)
		{
			var bridge = FindHoleBridge(hole, outer);
			if (bridge == null) return outer;
			var reverse = Split(bridge, hole);
			Filter(reverse, reverse.Next);
			return Filter(bridge, bridge.Next);
		}

		// a vertex of the outer ring visible from the hole's leftmost point (ray cast to the left)
		static Node FindHoleBridge(Node hole, Node outer)
		{
			var p = outer;
			double hx = hole.X, hy = hole.Y, qx = double.NegativeInfinity;
			Node m = null;
			if (SameXY(hole, p)) return p;
			do
			{
				if (SameXY(hole, p.Next)) return p.Next;
				if (hy <= p.Y && hy >= p.Next.Y && p.Next.Y != p.Y)
				{
					double x = p.X + (hy - p.Y) * (p.Next.X - p.X) / (p.Next.Y - p.Y);
					if (x <= hx && x > qx)
					{
						qx = x;
						m = p.X < p.Next.X ? p : p.Next;
						if (x == hx) return m;
					}
				}
				p = p.Next;
			} while (p != outer);
			if (m == null) return null;

			// among the points inside the triangle (hole point, ray hit, m) take the one closest in angle to the ray
			var stop = m;
			double mx = m.X, my = m.Y, tanMin = double.PositiveInfinity;
			p = m;
			do
			{
				if (hx >= p.X && p.X >= mx && hx != p.X &&
					InTriangle(hx, hy, qx, hy, mx, my, p.X, p.Y))
				{
					double tan = Math.Abs(hy - p.Y) / (hx - p.X);
					if (LocallyInside(p, hole) &&
						(tan < tanMin || (tan == tanMin && (p.X > m.X || (p.X == m.X && SectorContainsSector(m, p))))))
					{
						m = p;
						tanMin = tan;
					}
				}
				p = p.Next;
			} while (p != stop);
			return m;
		}

		static bool SectorContainsSector(Node m, Node p) => Cross(m.Prev, m, p.Prev) > 0 && Cross(p.Next, m, m.Next) > 0;

		static Node Leftmost(Node start)
		{
			Node p = start, leftmost = start;
			do
			{
				if (p.X < leftmost.X || (p.X == leftmost.X && p.Y < leftmost.Y)) leftmost = p;
				p = p.Next;
			} while (p != start);
			return leftmost;
		}

		static bool IsValidDiagonal(Node a, Node b) =>
			a.Next.I != b.I && a.Prev.I != b.I && !IntersectsPolygon(a, b) &&
			((LocallyInside(a, b) && LocallyInside(b, a) && MiddleInside(a, b) &&
			  (Cross(a.Prev, a, b.Prev) != 0 || Cross(a, b.Prev, b) != 0)) ||
			 (SameXY(a, b) && Cross(a.Prev, a, a.Next) < 0 && Cross(b.Prev, b, b.Next) < 0));

		static bool IntersectsPolygon(Node a, Node b)
		{
			var p = a;
			do
			{
				if (p.I != a.I && p.Next.I != a.I && p.I != b.I && p.Next.I != b.I && Intersects(p, p.Next, a, b)) return true;
				p = p.Next;
			} while (p != a);
			return false;
		}

		// whether the diagonal a-b starts into the polygon's inside at a
		static bool LocallyInside(Node a, Node b) =>
			Cross(a.Prev, a, a.Next) > 0
				? Cross(a, b, a.Next) <= 0 && Cross(a, a.Prev, b) <= 0
				: Cross(a, b, a.Prev) > 0 || Cross(a, a.Next, b) > 0;

		static bool MiddleInside(Node a, Node b)
		{
			var p = a;
			bool inside = false;
			double px = (a.X + b.X) / 2, py = (a.Y + b.Y) / 2;
			do
			{
				if ((p.Y > py) != (p.Next.Y > py) && p.Next.Y != p.Y &&
					px < (p.Next.X - p.X) * (py - p.Y) / (p.Next.Y - p.Y) + p.X)
					inside = !inside;
				p = p.Next;
			} while (p != a);
			return inside;
		}

		static bool Intersects(Node p1, Node q1, Node p2, Node q2)
		{
			int o1 = Sign(Cross(p1, q1, p2)), o2 = Sign(Cross(p1, q1, q2)), o3 = Sign(Cross(p2, q2, p1)), o4 = Sign(Cross(p2, q2, q1));
			if (o1 != o2 && o3 != o4) return true;
			return (o1 == 0 && OnSegment(p1, p2, q1)) || (o2 == 0 && OnSegment(p1, q2, q1)) ||
				   (o3 == 0 && OnSegment(p2, p1, q2)) || (o4 == 0 && OnSegment(p2, q1, q2));
		}

		static bool OnSegment(Node p, Node q, Node r) =>
			q.X <= Math.Max(p.X, r.X) && q.X >= Math.Min(p.X, r.X) && q.Y <= Math.Max(p.Y, r.Y) && q.Y >= Math.Min(p.Y, r.Y);

		// links b after a (new ring halves share the two split vertices)
		static Node Split(Node a, Node b)
		{
			var a2 = new Node { I = a.I, X = a.X, Y = a.Y };
			var b2 = new Node { I = b.I, X = b.X, Y = b.Y };
			Node an = a.Next, bp = b.Prev;
			a.Next = b; b.Prev = a;
			a2.Next = an; an.Prev = a2;
			b2.Next = a2; a2.Prev = b2;
			bp.Next = b2; b2.Prev = bp;
			return b2;
		}

		static Node Insert(int i, double x, double y, Node last)
		{
			var p = new Node { I = i, X = x, Y = y };
			if (last == null) { p.Prev = p; p.Next = p; }
			else
			{
				p.Next = last.Next; p.Prev = last;
				last.Next.Prev = p; last.Next = p;
			}
			return p;
		}

		static void Remove(Node p)
		{
			p.Next.Prev = p.Prev;
			p.Prev.Next = p.Next;
		}

		static bool SameXY(Node a, Node b) => a.X == b.X && a.Y == b.Y;

		static int Sign(double v) => v > 0 ? 1 : v < 0 ? -1 : 0;

		// > 0 when a, b, c turn counter-clockwise
		static double Cross(Node a, Node b, Node c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

		static bool InTriangle(Node a, Node b, Node c, double px, double py) => InTriangle(a.X, a.Y, b.X, b.Y, c.X, c.Y, px, py);

		// inside or on the edges, whatever the triangle's orientation
		static bool InTriangle(double ax, double ay, double bx, double by, double cx, double cy, double px, double py)
		{
			double d1 = (bx - ax) * (py - ay) - (by - ay) * (px - ax);
			double d2 = (cx - bx) * (py - by) - (cy - by) * (px - bx);
			double d3 = (ax - cx) * (py - cy) - (ay - cy) * (px - cx);
			return (d1 >= 0 && d2 >= 0 && d3 >= 0) || (d1 <= 0 && d2 <= 0 && d3 <= 0);
		}
	}

	/// <summary>
	/// Bowyer-Watson Delaunay triangulation in XY: points are inserted in a spatially coherent order,
	/// located by walking from the last new triangle, and their cavity (the triangles whose circumcircle
	/// holds them) is replaced by a fan around them.
	/// </summary>
	internal static class Delaunay
	{
		/// <summary>Triangles (counter-clockwise) over the points, which must be distinct in XY.</summary>
		internal static List<IndexTriangle> Triangulate(IList<Point3D> points)
		{
			int n = points.Count;
			var result = new List<IndexTriangle>();
			if (n < 3) return result;

			double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
			double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
			double d = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-9), midX = (minX + maxX) / 2, midY = (minY + maxY) / 2;
			var xs = new double[n + 3];
			var ys = new double[n + 3];
			for (int i = 0; i < n; i++) { xs[i] = points[i].X; ys[i] = points[i].Y; }
			// a triangle around everything
			xs[n] = midX - 1000 * d; ys[n] = midY - 1000 * d;
			xs[n + 1] = midX + 1000 * d; ys[n + 1] = midY - 1000 * d;
			xs[n + 2] = midX; ys[n + 2] = midY + 1000 * d;

			var mesh = new TriangleStore(xs, ys);
			mesh.Add(n, n + 1, n + 2);
			int last = 0;
			foreach (int i in InsertionOrder(xs, ys, n, minX, minY, d))
				last = mesh.Insert(i, last);

			for (int t = 0; t < mesh.Count; t++)
			{
				if (!mesh.Alive(t)) continue;
				int a = mesh.V[3 * t], b = mesh.V[3 * t + 1], c = mesh.V[3 * t + 2];
				if (a >= n || b >= n || c >= n || mesh.Orient(a, b, c) <= 0) continue;
				result.Add(new IndexTriangle(a, b, c));
			}
			return result;
		}

		// random rounds of doubling size (avoids long straight fronts on grids), each round in
		// rows of cells of about four points taken alternately left-right and right-left (short walks)
		static IEnumerable<int> InsertionOrder(double[] xs, double[] ys, int n, double minX, double minY, double d)
		{
			var random = new Random(12345);
			var order = Enumerable.Range(0, n).ToArray();
			for (int i = n - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				(order[i], order[j]) = (order[j], order[i]);
			}
			for (int start = 0, size = 1; start < n; start += size, size *= 2)
			{
				int count = Math.Min(size, n - start), k = Math.Max(1, (int)Math.Sqrt(count / 4.0));
				double cell = d / k * (1 + 1e-9);
				foreach (int i in order.Skip(start).Take(count).OrderBy(i =>
				{
					int row = (int)((ys[i] - minY) / cell), col = (int)((xs[i] - minX) / cell);
					return (long)row * (k + 1) + (row % 2 == 0 ? col : k - col);
				}))
					yield return i;
			}
		}

		/// <summary>Triangles as vertex triples with, per edge (v[i], v[i+1]), the neighbour across it (-1: none).</summary>
		sealed class TriangleStore
		{
			readonly double[] xs, ys;
			internal readonly List<int> V = new List<int>();
			readonly List<int> next = new List<int>();
			readonly List<bool> dead = new List<bool>();
			readonly List<int> stamp = new List<int>();
			int round;

			internal TriangleStore(double[] xs, double[] ys) { this.xs = xs; this.ys = ys; }

			internal int Count => dead.Count;
			internal bool Alive(int t) => !dead[t];

			internal int Add(int a, int b, int c)
			{
				V.Add(a); V.Add(b); V.Add(c);
				next.Add(-1); next.Add(-1); next.Add(-1);
				dead.Add(false);
				stamp.Add(0);
				return dead.Count - 1;
			}

			// > 0 when a, b, c turn counter-clockwise
			internal double Orient(int a, int b, int c) =>
				(xs[b] - xs[a]) * (ys[c] - ys[a]) - (ys[b] - ys[a]) * (xs[c] - xs[a]);

			double OrientP(int a, int b, double px, double py) =>
				(xs[b] - xs[a]) * (py - ys[a]) - (ys[b] - ys[a]) * (px - xs[a]);

			// > 0 when (px, py) is inside the circumcircle of the counter-clockwise triangle t
			double InCircle(int t, double px, double py)
			{
				int a = V[3 * t], b = V[3 * t + 1], c = V[3 * t + 2];
				double adx = xs[a] - px, ady = ys[a] - py, bdx = xs[b] - px, bdy = ys[b] - py, cdx = xs[c] - px, cdy = ys[c] - py;
				return (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
					 + (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy)
					 + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
			}

			int Locate(double px, double py, int start)
			{
				int t = start;
				for (int steps = 0; steps < 4 * Count + 10; steps++)
				{
					int across = -1;
					for (int i = 0; i < 3 && across < 0; i++)
						if (OrientP(V[3 * t + i], V[3 * t + (i + 1) % 3], px, py) < 0) across = next[3 * t + i];
					if (across < 0) return t;
					t = across;
				}
				// the walk did not settle (degenerate input): look at every triangle
				for (t = 0; t < Count; t++)
				{
					if (dead[t]) continue;
					bool inside = true;
					for (int i = 0; i < 3; i++)
						if (OrientP(V[3 * t + i], V[3 * t + (i + 1) % 3], px, py) < 0) inside = false;
					if (inside) return t;
				}
				return start;
			}

			/// <summary>Inserts the point; returns a new triangle to start the next walk from.</summary>
			internal int Insert(int p, int start)
			{
				double px = xs[p], py = ys[p];
				int first = Locate(px, py, start);
				round++;
				var cavity = new List<int> { first };
				stamp[first] = round;
				var boundary = new List<(int a, int b, int outside)>();
				for (int k = 0; k < cavity.Count; k++)
				{
					int t = cavity[k];
					for (int i = 0; i < 3; i++)
					{
						int nb = next[3 * t + i];
						if (nb >= 0 && stamp[nb] == round) continue;
						if (nb >= 0 && stamp[nb] != -round && InCircle(nb, px, py) > 0)
						{
							stamp[nb] = round;
							cavity.Add(nb);
							continue;
						}
						if (nb >= 0) stamp[nb] = -round;
						boundary.Add((V[3 * t + i], V[3 * t + (i + 1) % 3], nb));
					}
				}
				foreach (int t in cavity) dead[t] = true;

				// the fan around p: (a, b, p) for every boundary edge a -> b
				var byA = new Dictionary<int, int>();
				var byB = new Dictionary<int, int>();
				int made = -1;
				foreach (var (a, b, outside) in boundary)
				{
					int t = Add(a, b, p);
					made = t;
					next[3 * t] = outside;
					if (outside >= 0)
						for (int j = 0; j < 3; j++)
							if (V[3 * outside + j] == b && V[3 * outside + (j + 1) % 3] == a) next[3 * outside + j] = t;
					byA[a] = t;
					byB[b] = t;
				}
				foreach (var t in byA.Values)
				{
					int a = V[3 * t], b = V[3 * t + 1];
					if (byA.TryGetValue(b, out int after)) next[3 * t + 1] = after; // edge b -> p
					if (byB.TryGetValue(a, out int before)) next[3 * t + 2] = before; // edge p -> a
				}
				return made;
			}
		}
	}
}
