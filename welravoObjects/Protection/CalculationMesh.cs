/*
 * Keeps one shared grid of integer-keyed 3D points, each created at the fixed initial height, and
 * for each object a dictionary of the grid cells that object registered. AddPoint creates a cell's
 * point only the first time that cell is seen, then stores that same Point3D instance in the
 * adding object's dictionary, so objects sharing a cell share one point. RemovePoint drops the
 * cell from the shared grid only; object dictionaries keep their entries.
 */
using telrara.Objects;
using devDept.Geometry;
using System.Collections.Generic;

namespace welravo.Objects.Protection
{
    class CalculationMesh
    {
        /// <summary>
        /// Shared empty result returned by GetObjectGrid for objects that never added a point, so
        /// callers get an empty dictionary rather than null.
        /// </summary>
        static readonly Dictionary<(int, int), Point3D> empty = [];
        readonly double INIT_LEVEL;
        readonly Dictionary<(int, int), Point3D> mesh = [];
        readonly Dictionary<IObject, Dictionary<(int, int), Point3D>> objectsPoints = [];
        public CalculationMesh(double initLevel)
        {
            INIT_LEVEL = initLevel;
        }
        public IReadOnlyDictionary<(int, int), Point3D> Grid => mesh;
        public double InitLevel => INIT_LEVEL;
        public void RemovePoint(int x, int y)
        {
            mesh.Remove((x, y));
        }

        public IReadOnlyDictionary<(int, int), Point3D> GetObjectGrid(IObject obj)
        {
            if (!objectsPoints.TryGetValue(obj, out var result))
            {
                return empty;
            }
            return result;
        }

        public void AddPoint(int x, int y, IObject obj)
        {
            if (!mesh.TryGetValue((x, y), out var p))
            {
                p = new Point3D(x, y, INIT_LEVEL);
                mesh.Add((x, y), p);
            }

            if (objectsPoints.TryGetValue(obj, out var item))
            {
                // The indexer overwrites an existing entry, so adding the same cell twice for one
                // object keeps a single entry.
                item[(x, y)] = p;
            }
            else
            {
                objectsPoints.Add(obj, new Dictionary<(int, int), Point3D>
                {
                    [(x, y)] = p
                });
            }
        }
    }
}
