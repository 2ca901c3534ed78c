/*
 * Collects triangles into one mesh: points are welded to shared indices through a spatial hash,
 * triangles collapsing onto a repeated index are dropped, and StitchChains zips two point chains
 * into a triangle strip. Build then makes windings consistent by walking shared edges and flips
 * everything if the signed volume is negative, so a closed result has positive volume. The lists
 * persist after Build, so later additions accumulate into the same data.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace welravo.Objects.Protection
{
internal class SolidMeshBuilder
    {
        /// <summary>
        /// Points closer than this share one vertex; it is also the grid cell size, so two points
        /// within it land in the same or an adjacent cell.
        /// </summary>
        private const double WELD_TOLERANCE = 1e-6;

        private readonly List<Point3D> _vertices = new List<Point3D>();
        /// <summary>
        /// Rounded cell coordinates map to the indices of vertices whose point fell there.
        /// </summary>
        private readonly Dictionary<(long, long, long), List<int>> _vertexGrid = new Dictionary<(long, long, long), List<int>>();
        private readonly List<int[]> _triangles = new List<int[]>();

        public int AddVertex(Point3D point)
        {
            // Searching the 27 cells around the point finds any earlier vertex within tolerance;
            // the first found is reused, not necessarily the nearest, so welding depends on
            // insertion order.
            var cell = GetCell(point);
            for (long dx = -1; dx <= 1; dx++)
                for (long dy = -1; dy <= 1; dy++)
                    for (long dz = -1; dz <= 1; dz++)
                    {
                        if (_vertexGrid.TryGetValue((cell.Item1 + dx, cell.Item2 + dy, cell.Item3 + dz), out var found))
                            foreach (int candidate in found)
                                if (_vertices[candidate].DistanceTo(point) < WELD_TOLERANCE) return candidate;
                    }

            int index = _vertices.Count;
            _vertices.Add(point);
            if (!_vertexGrid.TryGetValue(cell, out var bucket)) _vertexGrid.Add(cell, bucket = new List<int>());
            bucket.Add(index);
            return index;
        }

        static private (long, long, long) GetCell(Point3D p) =>
            ((long)Math.Round(p.X / WELD_TOLERANCE),
             (long)Math.Round(p.Y / WELD_TOLERANCE),
             (long)Math.Round(p.Z / WELD_TOLERANCE));

        public void AddTriangle(Point3D a, Point3D b, Point3D c)
            => AddTriangle(AddVertex(a), AddVertex(b), AddVertex(c));

        public void AddTriangle(int a, int b, int c)
        {
            // Triangles with a repeated index, e.g. after welding two close points, are silently
            // dropped.
            if (a == b || b == c || c == a) return;
            _triangles.Add(new[] { a, b, c });
        }

        public List<int> AddChain(IEnumerable<Point3D> points)
        {
            var chain = new List<int>();
            foreach (var p in points)
            {
                int v = AddVertex(p);
                // Consecutive points that weld to one vertex appear once, so a chain holds no
                // zero-length step.
                if (chain.Count == 0 || chain[chain.Count - 1] != v) chain.Add(v);
            }
            return chain;
        }

        public void StitchChains(List<int> left, List<int> right)
        {
            int i = 0, j = 0;
            // Zips the two chains: each step adds one triangle and advances one side, giving
            // (left.Count - 1) + (right.Count - 1) triangles.
            while (i < left.Count - 1 || j < right.Count - 1)
            {
                bool advanceLeft;
                if (i >= left.Count - 1) advanceLeft = false;
                else if (j >= right.Count - 1) advanceLeft = true;
                else advanceLeft = (long)(i + 1) * (right.Count - 1) <= (long)(j + 1) * (left.Count - 1);

                if (advanceLeft)
                {
                    AddTriangle(left[i], left[i + 1], right[j]);
                    i++;
                }
                else
                {
                    AddTriangle(left[i], right[j + 1], right[j]);
                    j++;
                }
            }
        }

        public Mesh Build()
        {
            // Windings are made consistent first so the volume sign reflects the whole surface.
            OrientConsistently();
            if (SignedVolume() < 0)
                foreach (var tri in _triangles) Flip(tri);

            var mesh = new Mesh(Mesh.natureType.Smooth);
            mesh.Vertices = _vertices.ToArray();
            mesh.Triangles = _triangles.ConvertAll(t => new IndexTriangle(t[0], t[1], t[2])).ToArray();
            return mesh;
        }

        static private void Flip(int[] triangle)
        {
            // Swapping the last two indices reverses the winding.
            int t = triangle[1]; triangle[1] = triangle[2]; triangle[2] = t;
        }

        // BFS across shared edges so every shared edge joins opposite-direction edges.
        private void OrientConsistently()
        {
            // Each undirected edge, smaller index first, maps to every triangle using it.
            var edgeAdjacency = new Dictionary<(int, int), List<int>>();
            for (int t = 0; t < _triangles.Count; t++)
            {
                foreach (var (a, b) in TriangleEdges(t))
                {
                    var key = a < b ? (a, b) : (b, a);
                    if (!edgeAdjacency.TryGetValue(key, out var list)) edgeAdjacency.Add(key, list = new List<int>());
                    list.Add(t);
                }
            }

            var visited = new bool[_triangles.Count];
            var queue = new Queue<int>();
            // Each disconnected component keeps its start triangle's winding; only the volume
            // check can flip them, and then all together.
            for (int start = 0; start < _triangles.Count; start++)
            {
                if (visited[start]) continue;
                visited[start] = true;
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    int current = queue.Dequeue();
                    foreach (var (a, b) in TriangleEdges(current))
                    {
                        var key = a < b ? (a, b) : (b, a);
                        foreach (int neighbor in edgeAdjacency[key])
                        {
                            if (neighbor == current || visited[neighbor]) continue;
                            // If the neighbor already contains this edge in the same direction,
                            // it is inconsistent; flip before visiting so future neighbors check the fixed orientation.
                            if (HasDirectedEdge(neighbor, a, b)) Flip(_triangles[neighbor]);
                            visited[neighbor] = true;
                            queue.Enqueue(neighbor);
                        }
                    }
                }
            }
        }

        private IEnumerable<(int, int)> TriangleEdges(int t)
        {
            var tri = _triangles[t];
            yield return (tri[0], tri[1]);
            yield return (tri[1], tri[2]);
            yield return (tri[2], tri[0]);
        }

        private bool HasDirectedEdge(int t, int a, int b)
        {
            var tri = _triangles[t];
            return (tri[0] == a && tri[1] == b) || (tri[1] == a && tri[2] == b) || (tri[2] == a && tri[0] == b);
        }

        private double SignedVolume()
        {
            double volume = 0;
            foreach (var tri in _triangles)
            {
                var p0 = _vertices[tri[0]]; var p1 = _vertices[tri[1]]; var p2 = _vertices[tri[2]];
                // p0·(p1×p2) is six times the signed volume of the tetrahedron with the origin;
                // summed over a closed surface it gives the enclosed volume, positive when
                // windings face outward.
                volume += p0.X * (p1.Y * p2.Z - p1.Z * p2.Y)
                        - p0.Y * (p1.X * p2.Z - p1.Z * p2.X)
                        + p0.Z * (p1.X * p2.Y - p1.Y * p2.X);
            }
            return volume / 6.0;
        }
    }
}
