/*
 * Computes protection zones by fitting spheres of radius R (20, 30, 45 or 60, set by the zone
 * type) against rods, hawsers and grid-protected objects, and returns one closed solid mesh for
 * each selected zone type. The public Calculate runs one ZoneParameters per zone type in parallel.
 * Each one copies the protector list and builds an integer-keyed CalculationMesh around the
 * protectors. It then builds zero functions that vanish where a centre lies exactly R from one,
 * two or three protectors, and hands them to Newton.TrySolveMany. Every returned centre whose
 * sphere cuts no other protector lowers the mesh nodes under it to the sphere's lower surface.
 * Leftover nodes are removed, grid-object roofs are corrected, and BuildSolidMesh closes the
 * remaining height field into a solid.
 */
using telrara.Controls.Dialogs.ParallelProgressDialog;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses.Protection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace welravo.Objects.Protection
{
    /// <summary>
    /// Holds no state of its own. Everything mutable for a zone lives in a ZoneParameters instance,
    /// so several zone types can be computed at the same time without sharing meshes or caches.
    /// </summary>
    internal static class CalculatorSphere
    {
        /// <summary>
        /// Holds one zone's radius, its own copy of the protector list, the calculation mesh and
        /// the per-protector caches. Calculate is the only entry point, and its steps must run in
        /// the order it uses.
        /// </summary>
        private class ZoneParameters
        {
            /// <summary>
            /// Stays null until PrepareMesh assigns it. Every later step reads or edits this mesh,
            /// so PrepareMesh must run before any sphere processing.
            /// </summary>
            public CalculationMesh mesh;
            #region Constructors

            public ZoneParameters(ZoneType zoneType, List<ISparkProtector> protectors)
            {
                ZoneType = zoneType;
                Caption = zoneType.ZoneCaption();
                // Maps each zone type to its sphere radius. Any other value throws
                // ArgumentException, so no zone is ever created with an undefined R.
                switch (zoneType)
                {
                    case ZoneType.r20:
                        R = 20;
                        break;
                    case ZoneType.r30:
                        R = 30;
                        break;
                    case ZoneType.r45:
                        R = 45;
                        break;
                    case ZoneType.r60:
                        R = 60;
                        break;
                    default:
                        throw new ArgumentException();
                }
                // The list is copied because FilterObjectsWithoutFacetsProtection removes entries
                // from it. Those removals must not reach the caller's list or the other zones that
                // run concurrently.
                Protectors = new List<ISparkProtector>(protectors);
            }

            #endregion

            #region Properties

            public ZoneType ZoneType { get; }
            public string Caption { get; }
            public double R { get; }
            public List<ISparkProtector> Protectors { get; }

            #endregion

            #region Constants

            /// <summary>
            /// The largest plan distance, in grid units, by which a node may be moved when it is
            /// snapped onto a rod or hawser.
            /// </summary>
            private const double MAX_NODE_SHIFT = 0.5;

            #endregion

            #region Methods

            /// <summary>
            /// Returns null as soon as cancellation is seen. Otherwise it returns a list holding
            /// the solid mesh, or an empty list when BuildSolidMesh finds no faces. The progress
            /// total is booked before work starts.
            /// </summary>
            public async Task<List<Mesh>> Calculate(SingleProgress progress, CancellationToken cancellationToken)
            {
                progress.Caption = Caption + ": " + welravo.Properties.Resources.PreparingTheCalculationMesh;
                if (cancellationToken.IsCancellationRequested)
                    return null;

                // Runs before the counts below, so any removed tall objects are left out of both
                // the progress total and all later sphere searches.
                FilterObjectsWithoutFacetsProtection(cancellationToken);

                int protectorsCount = Protectors.Count;
                // Number of unordered pairs, which equals the increments made by
                // ProcessDoubleProtectors. For example, 4 protectors give 4·3/2 = 6.
                int protectorsDoubleCount = Protectors.Count * (Protectors.Count - 1) / 2;
                var rods = Protectors.OfType<CRod>().ToList();
                // Equals the number of (i, j) rod pairs that ProcessTripleRods iterates, each of
                // which adds one step. For example, 4 rods give 2·3/2 = 3.
                int tripleCount = (rods.Count - 2) * (rods.Count - 1) / 2;
                // Chunks: mesh preparation, single protectors, pairs, rod triples, and final mesh
                // building. With 4 protectors that are all rods, the total is 4 + 4 + 6 + 3 + 4 =
                // 21.
                int progressCount = protectorsCount + protectorsCount + protectorsDoubleCount + tripleCount + protectorsCount;
                progress.Count = progressCount;

                // Must come before every sphere step, because those steps only lower nodes that
                // already exist in the mesh.
                PrepareMesh();
                progress.Inc(protectorsCount);

                if (cancellationToken.IsCancellationRequested)
                    return null;

                progress.Caption = Caption + ": " + welravo.Properties.Resources.CalculationOfSingleLightningRods + "...";
                ProcessSingleProtectors(progress, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                    return null;

                progress.Caption = Caption + ": " + welravo.Properties.Resources.CalculationOfDoubleLightningRods + "...";
                ProcessDoubleProtectors(progress, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                    return null;

                progress.Caption = Caption + ": " + welravo.Properties.Resources.CalculationOfTripleLightningRods + "...";
                ProcessTripleRods(rods, progress, cancellationToken);

                if (cancellationToken.IsCancellationRequested)
                    return null;

                progress.Caption = Caption + ": " + welravo.Properties.Resources.BuildingProtectionZone + "...";
                // Removal runs first so that the roof correction afterwards only touches nodes
                // that survived.
                RemoveUnprotectedPoints();
                CorrectGridProtectorsZones();

                if (cancellationToken.IsCancellationRequested)
                    return null;

                var result = new List<Mesh>();
                // Builds from the mesh's current node heights, which are the minimum over all
                // pressed spheres.
                var mesh = BuildSolidMesh(this.mesh);
                if (mesh != null)
                {
                    mesh.EdgeStyle = Mesh.edgeStyleType.Smooth;
                    mesh.LightWeight = true;
                    mesh.LineWeight = Single.NaN;
                    result.Add(mesh);
                }

                // Books the last chunk of protectorsCount reserved in progressCount.
                progress.Inc(protectorsCount);
                return result;
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Handles protectors in parallel. The shared caches are concurrent dictionaries, and
            /// node heights are lowered under a per-node lock in Press, so iterations only ever
            /// push Z downwards.
            /// </summary>
            private void ProcessSingleProtectors(SingleProgress progress, CancellationToken cancellationToken)
            {
                Parallel.ForEach(Protectors, protector =>
                {
                    var init = GetInitPointForSingle(protector);
                    // zeroFunc is zero where the centre is exactly R from this protector.
                    var zeroFunc = GetFuncToZero(protector);
                    // Zero when the centre is at height R. Paired with zeroFunc, this describes
                    // spheres that touch the protector and also touch the ground plane z = 0.
                    Newton.FuncToZero heightFunc = (double x, double y, double z, out double gx, out double gy, out double gz) =>
                    {
                        gx = gy = 0;
                        gz = 1;
                        return z - R;
                    };
                    // Predicate given to TrySolveMany. It accepts only centres higher than R -
                    // 0.1.
                    bool c1(double x, double y, double z) => z > R - 0.1;
                    if (Newton.TrySolveMany(init,
                            c1,
                            cancellationToken,
                            out var centers,
                            zeroFunc, heightFunc))
                    {
                        foreach (var c in centers)
                        {
                            // The protector the sphere rests on is excluded, so only other
                            // protectors can reject the sphere. Touching at exactly R does not
                            // count as intersecting.
                            if (!IsSphereIntersectsWithAnyProtector(c.x, c.y, c.z, protector))
                            {
                                PressSphereOnProtectors(c, protector);
                            }
                        }
                    }
                    // A second starting guess is tried only for hawsers whose height and length
                    // are both at least 2R. For R = 30 that means at least 60 for each.
                    if (protector is CHawser hawser && hawser.Height >= 2 * R && hawser.Length >= 2 * R)
                    {
                        init = GetSecondInitPointForSingleHawser(hawser);
                        bool c2(double x, double y, double z) => z > R - 0.1;
                        if (Newton.TrySolveMany(init,
                                c2,
                                cancellationToken,
                                out centers,
                                zeroFunc, heightFunc))
                        {
                            foreach (var c in centers)
                            {
                                if (!IsSphereIntersectsWithAnyProtector(c.x, c.y, c.z, protector))
                                {
                                    PressSphereOnProtectors(c, protector);
                                }
                            }
                        }
                    }
                    // Counts one step per protector, matching the single-protector chunk of
                    // progressCount.
                    progress.Inc(1);
                    // Ends only this iteration's lambda. Other iterations check the token on their
                    // own.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                });
            }

            /// <summary>
            /// Builds one zero function per protector and no ground equation. Centres are therefore
            /// points exactly R from every listed protector and higher than R - 0.1.
            /// </summary>
            private void ProcessMultipleProtectors(
            CancellationToken cancellationToken,
            params ISparkProtector[] multiple)
            {
                var center = GetInitPointForMultiple(multiple);

                if (Newton.TrySolveMany(
                    center,
                    (x, y, z) => z > (R - 0.1),
                    cancellationToken,
                    out var centers,
                    multiple
                        .Select(p => GetFuncToZero(p))
                        .ToArray()))
                {
                    foreach (var c in centers)
                    {
                        // All participating protectors are excluded, because the sphere touches
                        // each of them at distance R by construction.
                        if (!IsSphereIntersectsWithAnyProtector(c.x, c.y, c.z, multiple))
                        {
                            PressSphereOnProtectors(c, multiple);
                        }
                    }
                }
            }

            /// <summary>
            /// Visits each unordered pair i &lt; j once, in parallel over i. Every pair adds one
            /// progress step, including skipped pairs, so the total matches protectorsDoubleCount.
            /// </summary>
            private void ProcessDoubleProtectors(SingleProgress progress, CancellationToken cancellationToken)
            {
                Parallel.For(0, Protectors.Count - 1, i =>
                {
                    ISparkProtector a = Protectors[i];

                    for (int j = i + 1; j < Protectors.Count; j++)
                    {
                        ISparkProtector b = Protectors[j];

                        // Rod–rod pairs are skipped here because GetInitPointForMultiple throws
                        // for two rods. Pairs whose bounding boxes are more than 2R apart are also
                        // skipped, since no sphere of radius R can touch both.
                        if (!((a is CRod) && (b is CRod)) && !IsFartherThan(a, b, 2 * R))
                        {
                            ProcessMultipleProtectors(cancellationToken, a, b);
                        }

                        progress.Inc(1);

                        // Leaves the rest of the j loop for this i. Other i values continue until
                        // they see the token.
                        if (cancellationToken.IsCancellationRequested)
                            return;
                    }
                });
            }

            /// <summary>
            /// Considers only rods, and only triples whose three plan distances are all at most 2R.
            /// For example, with R = 20, rods at (0,0), (30,0) and (15,30) are 30, 33.5 and 33.5
            /// apart, so they are processed.
            /// </summary>
            private void ProcessTripleRods(IList<CRod> rods, SingleProgress progress, CancellationToken cancellationToken)
            {
                Parallel.For(0, rods.Count - 2, i =>
                {
                    var a = rods[i];
                    for (int j = i + 1; j < rods.Count - 1; j++)
                    {
                        var b = rods[j];
                        // When a and b are too far apart, the whole k loop for that pair is
                        // skipped. The pair still counts one progress step below.
                        if (Point2D.Distance(a.Location, b.Location) <= 2 * R)
                        {
                            for (int k = j + 1; k < rods.Count; k++)
                            {
                                var c = rods[k];
                                if (Point2D.Distance(b.Location, c.Location) <= 2 * R &&
                                    Point2D.Distance(c.Location, a.Location) <= 2 * R)
                                {
                                    ProcessMultipleProtectors(cancellationToken, a, b, c);
                                }
                                if (cancellationToken.IsCancellationRequested)
                                    return;
                            }
                        }
                        // One step per (i, j) pair, whether or not any triple was processed, which
                        // keeps the total equal to tripleCount.
                        progress.Inc(1);
                    }
                });
            }

            /// <summary>
            /// Nodes over any grid object's polygon are always kept. Any other node is removed if
            /// its Z is still at or above mesh.InitLevel, or if a sphere centred above it at height
            /// R touches no protector.
            /// </summary>
            private void RemoveUnprotectedPoints()
            {
                var grids = Protectors.OfType<IObjectWithGridProtector>().ToList();
                // Keys are gathered first and removed afterwards, so mesh.Grid is not changed
                // while it is being enumerated.
                var removeList = new List<(int, int)>();
                foreach (var n in mesh.Grid)
                {
                    var p = n.Value;
                    // With tolerance 0.01, != Outside counts both points inside and points on the
                    // polygon's border as covered.
                    if (!grids.Any(owg => owg.Polygon.IsPointInside(p, 0.01) != pointStatusType.Outside))
                    {
                        // The third argument R binds to z and nothing is excluded, so this tests a
                        // ground-resting sphere centred over the node against every protector.
                        if (p.Z >= mesh.InitLevel || !IsSphereIntersectsWithAnyProtector(p.X, p.Y, R))
                        {
                            removeList.Add(n.Key);
                        }
                    }
                }
                foreach (var p in removeList)
                {
                    mesh.RemovePoint(p.Item1, p.Item2);
                }
            }

            /// <summary>
            /// For each grid object, finds nodes over its polygon where a sphere resting on the
            /// roof (centre at Height + R) touches no other protector. Those nodes are set just
            /// above the roof.
            /// </summary>
            private void CorrectGridProtectorsZones()
            {
                foreach (var owg in Protectors.OfType<IObjectWithGridProtector>())
                {
                    foreach (var p in mesh.GetObjectGrid(owg).Values)
                    {
                        if (
                            owg.Polygon.IsPointInside(p, 0.01) != pointStatusType.Outside &&
                            !IsSphereIntersectsWithAnyProtector(p.X, p.Y, owg.Height + R, owg))
                        {
                            // Places the surface 0.01 above the roof height rather than exactly on
                            // it.
                            p.Z = owg.Height + 0.01;
                        }
                    }
                }
            }

            /// <summary>
            /// Iterates a ToList snapshot, so removing from Protectors inside the loop is allowed.
            /// Taller objects come first, so once one is removed it no longer blocks spheres when
            /// shorter objects are checked.
            /// </summary>
            private void FilterObjectsWithoutFacetsProtection(CancellationToken cancellationToken)
            {
                foreach (var grid in Protectors.OfType<IObjectWithGridProtector>().OrderByDescending(x => x.Height).ToList())
                {
                    // A false result removes the object from this zone's protectors, and it takes
                    // no part in any later step.
                    if (!Check())
                        Protectors.Remove(grid);
                    bool Check()
                    {
                        // Objects no taller than R, or already marked as facet-protected, are
                        // always kept.
                        if (grid.Height <= R || grid.IsFacetsProtected) {
                            return true;
                        }
                        else {
                            // The functions below are zero for centres exactly R from the object
                            // at height Height - 1. If any such sphere touches no other protector,
                            // the object is removed. If the search returns nothing, the object is
                            // kept.
                            var init = GetInitPointForSingle(grid);
                            var zeroFunc = GetFuncToZero(grid);
                            Newton.FuncToZero heightFunc = (double x, double y, double z, out double gx, out double gy, out double gz) =>
                            {
                                gx = gy = 0;
                                gz = 1;
                                // Zero at z = Height - 1. For example, an object 50 high gives
                                // centres at z = 49.
                                return z - grid.Height + 1;
                            };
                            // Accepts centres at any height, unlike the single-protector search.
                            bool c1(double x, double y, double z) => true;
                            if (Newton.TrySolveMany(init,
                                    c1,
                                    cancellationToken,
                                    out var centers,
                                    zeroFunc, heightFunc))
                            {
                                foreach (var c in centers)
                                {
                                    if (!IsSphereIntersectsWithProtectors(c.x, c.y, c.z, out _, grid))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        return true;
                    }
                }
            }

            #endregion

            #region Distance calculation methods

            /// <summary>
            /// Starting guess for a sphere centre at height R beside a single protector. Any
            /// protector type not handled here throws NotImplementedException.
            /// </summary>
            private (double x, double y, double z) GetInitPointForSingle(ISparkProtector protector)
            {
                if (protector is CRod rod)
                {
                    return (CalcHelperDLL.Calc(rod.Location.X, R), rod.Location.Y, R);
                }
                else if (protector is CHawser hawser)
                {
                    // Uses the hawser's Segments[1]. Passing -R / Length to PointAt moves R beyond
                    // the segment's start along its line. For example, a length of 100 with R = 30
                    // gives parameter -0.3, which is 30 units back.
                    var seg = hawser.Segments[1];
                    var p = seg.PointAt(-(R / seg.Length));
                    return (p.X, p.Y, R);
                }
                else if (protector is IObjectWithGridProtector owg)
                {
                    // Starts R to the +X side of the polygon's maximum corner.
                    return (owg.Polygon.Max.X + R, owg.Polygon.Max.Y, R);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            /// <summary>
            /// Alternative guess R to the +X side of vertex 1, used for tall, long hawsers.
            /// </summary>
            private (double x, double y, double z) GetSecondInitPointForSingleHawser(CHawser hawser)
            {
                return (hawser.Vertices[1].X + R, hawser.Vertices[1].Y, R);
            }

            /// <summary>
            /// Starting guess for centres that touch several protectors. Three rods use the mean of
            /// their tops lifted by R. For example, heights 10, 20 and 30 with R = 20 give z = 40.
            /// </summary>
            private (double x, double y, double z) GetInitPointForMultiple(ISparkProtector[] multiple)
            {
                if (multiple.Length == 3)
                {
                    if (multiple.All(p => p is CRod))
                    {
                        var points = multiple.Cast<CRod>().Select(r => (x: r.Location.X, y: r.Location.Y, z: r.Height + R));
                        return (points.Average(i => i.x), points.Average(i => i.y), points.Average(i => i.z));
                    }
                }
                else if (multiple.Length == 2)
                {
                    if (multiple.All(p => p is CRod))
                    {
                        // Two rods are never passed here, because ProcessDoubleProtectors filters
                        // them out.
                        throw new NotImplementedException();
                    }
                    var first = multiple[0];
                    var second = multiple[1];
                    // From the end point P1 of each segment of the first protector, takes the
                    // shortest connector to every segment of the second. The next statement does
                    // the same in the other direction.
                    var toFirst = first.Segments.SelectMany(
                            segmentOfFirst => second.Segments.Select(
                                segmentOfSecond => GetShortestSegmentToSegment(segmentOfFirst.P1, segmentOfSecond)));
                    var toSecond = second.Segments.SelectMany(
                            segmentOfSecond => first.Segments.Select(
                                segmentOfFirst => GetShortestSegmentToSegment(segmentOfSecond.P1, segmentOfFirst)));

                    // Aggregate without a seed starts from the first connector and keeps the
                    // shorter one each time. It throws on an empty sequence, so both protectors
                    // need segments.
                    var minFirst = toFirst.Aggregate((Segment3D minDist, Segment3D x) => minDist == null || x.Length < minDist.Length ? x : minDist);
                    var minSecond = toSecond.Aggregate((Segment3D minDist, Segment3D x) => minDist == null || x.Length < minDist.Length ? x : minDist);

                    // The midpoint of the overall shortest connector gives the plan position.
                    // Height is the mean protector height plus R.
                    var centered = (minFirst.Length < minSecond.Length ? minFirst : minSecond).MidPoint;
                    return (centered.X, centered.Y, (first.Height + second.Height) / 2 + R);
                }
                // Reached for three protectors that are not all rods, and for any other count.
                throw new NotImplementedException();
            }

            /// <summary>
            /// Clamps the projection parameter to the segment. At t &lt;= 0 the nearest point is
            /// P0, at t &gt;= 1 it is P1, and otherwise it is the interior point at t.
            /// </summary>
            private static Segment3D GetShortestSegmentToSegment(Point3D point, Segment3D segm)
            {
                double t = segm.Project(point);
                if (t <= 0)
                {
                    return new Segment3D(point, segm.P0);
                }
                else if (t >= 1)
                {
                    return new Segment3D(point, segm.P1);
                }
                else
                {
                    return new Segment3D(point, segm.PointAt(t));
                }
            }

            // Cache of protector's bounding boxes: (xMin, yMin, zMin, xMax, yMax, zMax)
            private readonly ConcurrentDictionary<ISparkProtector, (double, double, double, double, double, double)> boundsCache
                = new ConcurrentDictionary<ISparkProtector, (double, double, double, double, double, double)>();

            /// <summary>
            /// Computed once per protector. Several parallel loops ask for bounds, so a concurrent
            /// dictionary is used.
            /// </summary>
            private (double xMin, double yMin, double zMin, double xMax, double yMax, double zMax) GetBounds(ISparkProtector protector)
            {
                return boundsCache.GetOrAdd(protector, p =>
                {
                    // Grid objects span their polygon in plan and 0 to Height vertically.
                    if (p is IObjectWithGridProtector owg)
                    {
                        return (owg.Polygon.Min.X, owg.Polygon.Min.Y, 0.0,
                                owg.Polygon.Max.X, owg.Polygon.Max.Y, owg.Height);
                    }
                    // With no segments the box stays inverted, which makes every box-distance test
                    // treat the protector as far away.
                    double xMin = double.MaxValue, yMin = double.MaxValue, zMin = double.MaxValue;
                    double xMax = double.MinValue, yMax = double.MinValue, zMax = double.MinValue;
                    foreach (var s in p.Segments)
                    {
                        foreach (var pt in new[] { s.P0, s.P1 })
                        {
                            if (pt.X < xMin) xMin = pt.X;
                            if (pt.Y < yMin) yMin = pt.Y;
                            if (pt.Z < zMin) zMin = pt.Z;
                            if (pt.X > xMax) xMax = pt.X;
                            if (pt.Y > yMax) yMax = pt.Y;
                            if (pt.Z > zMax) zMax = pt.Z;
                        }
                    }
                    return (xMin, yMin, zMin, xMax, yMax, zMax);
                });
            }

            /// <summary>
            /// Per axis, the gap between two boxes is 0 when they overlap. The squared gap sum is a
            /// lower bound on the true distance, so a pair that can really be within the limit is
            /// never rejected. For example, X ranges [0,10] and [50,60] give dx = 40, and against
            /// 2R = 40 the pair is not farther.
            /// </summary>
            private bool IsFartherThan(ISparkProtector a, ISparkProtector b, double distance)
            {
                var ba = GetBounds(a);
                var bb = GetBounds(b);
                double dx = Math.Max(0, Math.Max(ba.xMin - bb.xMax, bb.xMin - ba.xMax));
                double dy = Math.Max(0, Math.Max(ba.yMin - bb.yMax, bb.yMin - ba.yMax));
                double dz = Math.Max(0, Math.Max(ba.zMin - bb.zMax, bb.zMin - ba.zMax));
                return dx * dx + dy * dy + dz * dz > distance * distance;
            }

            // Cache of distance delegates per protector
            private readonly ConcurrentDictionary<ISparkProtector, DistanceFunc> distanceFuncs
                = new ConcurrentDictionary<ISparkProtector, DistanceFunc>();

            /// <summary>
            /// Each protector's distance delegate is built once per zone and then reused across all
            /// threads.
            /// </summary>
            private DistanceFunc GetDistanceFunc(ISparkProtector protector)
            {
                return distanceFuncs.GetOrAdd(protector, CreateDistanceFunc);
            }

            /// <summary>
            /// Finds the nearest point among all segments by squared distance, so only one square
            /// root is taken, inside DistanceAndGradient.
            /// </summary>
            private static double DistanceToSegments(SegmentData[] segments, double x, double y, double z,
                out double gx, out double gy, out double gz)
            {
                double best = double.MaxValue, bx = 0, by = 0, bz = 0;
                foreach (var seg in segments)
                {
                    seg.Closest(x, y, z, out var px, out var py, out var pz);
                    double dx = x - px, dy = y - py, dz = z - pz;
                    double d = dx * dx + dy * dy + dz * dz;
                    if (d < best) { best = d; bx = px; by = py; bz = pz; }
                }
                return DistanceAndGradient(x, y, z, bx, by, bz, out gx, out gy, out gz);
            }

            /// <summary>
            /// Returns a function giving the distance from a point to the protector, with the unit
            /// direction away from the nearest point. Protector types not handled here throw
            /// NotImplementedException.
            /// </summary>
            private DistanceFunc CreateDistanceFunc(ISparkProtector protector)
            {
                if (protector is CRod rod)
                {
                    // A rod is treated as its first segment only.
                    var seg = new SegmentData(rod.Segments[0]);
                    return (double x, double y, double z, out double gx, out double gy, out double gz) =>
                    {
                        seg.Closest(x, y, z, out var cx, out var cy, out var cz);
                        return DistanceAndGradient(x, y, z, cx, cy, cz, out gx, out gy, out gz);
                    };
                }
                else if (protector is CHawser hawser)
                {
                    var segments = hawser.Segments.Select(s => new SegmentData(s)).ToArray();
                    return (double x, double y, double z, out double gx, out double gy, out double gz) =>
                        DistanceToSegments(segments, x, y, z, out gx, out gy, out gz);
                }
                else if (protector is IObjectWithGridProtector grid)
                {
                    var height = grid.Height;
                    var polygon = grid.Polygon;
                    // Low grid objects (Height <= R): points above the roof and over the polygon
                    // measure straight down to the roof. All other points measure to the object's
                    // segments.
                    if (height <= R)
                    {
                        var gridSegments = grid.Segments.Select(s => new SegmentData(s)).ToArray();

                        return (double x, double y, double z, out double gx, out double gy, out double gz) =>
                        {
                            if (z >= height && polygon.IsPointInside(new Point3D(x, y, z), 0.01) != pointStatusType.Outside)
                            {
                                gx = gy = 0; gz = 1;
                                return z - height;
                            }
                            return DistanceToSegments(gridSegments, x, y, z, out gx, out gy, out gz);
                        };
                    }
                    // Wall segments of the polygon, precomputed: (x0, y0, ux, uy, len2)
                    var verts = grid.Vertices;
                    var walls = new List<(double x0, double y0, double ux, double uy, double len2)>(verts.Count);
                    // Starting with the last vertex makes the first wall the closing edge from the
                    // last vertex back to the first.
                    var prev = verts.Last();
                    foreach (var v in verts)
                    {
                        double ux = v.X - prev.X, uy = v.Y - prev.Y;
                        double len2 = ux * ux + uy * uy;
                        // Walls with near-zero plan length are dropped, so the division by len2
                        // below is never by zero.
                        if (len2 >= 1e-18)
                            walls.Add((prev.X, prev.Y, ux, uy, len2));
                        prev = v;
                    }
                    var wallArr = walls.ToArray();

                    return (double x, double y, double z, out double gx, out double gy, out double gz) =>
                    {
                        // Tall grid objects use the same roof rule. Otherwise distance is taken to
                        // the nearest point on the vertical wall faces.
                        if (z >= height && polygon.IsPointInside(new Point3D(x, y, z), 0.01) != pointStatusType.Outside)
                        {
                            gx = gy = 0; gz = 1;
                            return z - height;
                        }
                        // The wall point's height is the query height clamped to the range 0 to
                        // Height.
                        double cz = z < 0 ? 0 : (z > height ? height : z); // clamped height
                        double best = double.MaxValue, bx = 0, by = 0;
                        foreach (var w in wallArr)
                        {
                            // Projection parameter along the wall in plan, clamped on the next
                            // line to the wall's own span.
                            double t = ((x - w.x0) * w.ux + (y - w.y0) * w.uy) / w.len2;
                            t = t < 0 ? 0 : (t > 1 ? 1 : t);
                            double px = w.x0 + t * w.ux, py = w.y0 + t * w.uy;
                            double dx = x - px, dy = y - py, dd = dx * dx + dy * dy;
                            if (dd < best) { best = dd; bx = px; by = py; }
                        }
                        return DistanceAndGradient(x, y, z, bx, by, cz, out gx, out gy, out gz);
                    };
                }
                else
                {
                    throw new NotImplementedException();
                }
            }

            /// <summary>
            /// Shifts the distance by R, keeping the gradient. The result is zero exactly where a
            /// sphere centre is R from the protector.
            /// </summary>
            private Newton.FuncToZero GetFuncToZero(ISparkProtector protector)
            {
                var distanceFunc = GetDistanceFunc(protector);

                return (double x, double y, double z, out double gx, out double gy, out double gz) =>
                    distanceFunc(x, y, z, out gx, out gy, out gz) - R;
            }

            /// <summary>
            /// Box test before the exact distance. If the box is already at least R away, the
            /// sphere cannot reach the protector.
            /// </summary>
            private bool IsSphereFarFromProtector(double x, double y, double z, ISparkProtector protector)
            {
                var b = GetBounds(protector);
                double dx = Math.Max(0, Math.Max(b.xMin - x, x - b.xMax));
                double dy = Math.Max(0, Math.Max(b.yMin - y, y - b.yMax));
                double dz = Math.Max(0, Math.Max(b.zMin - z, z - b.zMax));
                return dx * dx + dy * dy + dz * dz >= R * R;
            }

            /// <summary>
            /// Returns at the first protector closer than R. Touching at exactly R is not an
            /// intersection.
            /// </summary>
            private bool IsSphereIntersectsWithAnyProtector(double x, double y, double z, params ISparkProtector[] excluding)
            {
                foreach (var protector in Protectors)
                {
                    if (Array.IndexOf(excluding, protector) >= 0) continue;
                    if (IsSphereFarFromProtector(x, y, z, protector)) continue;

                    double val = GetDistanceFunc(protector).Invoke(x, y, z, out _, out _, out _);

                    if (val < R)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Указанный шар (с центром в точке <paramref name="x"/>, <paramref name="y"/>, <paramref name="z"/>) пересекает объекты?
            /// </summary>
            /// <param name="intersectedProtectors">Защитные объекты, с которыми было пересечение</param>
            /// <param name="excluding">Не учитывать данные объекты</param>
            private bool IsSphereIntersectsWithProtectors(double x, double y, double z, out List<ISparkProtector> intersectedProtectors, params ISparkProtector[] excluding)
            {
                // Unlike IsSphereIntersectsWithAnyProtector, this checks every protector instead
                // of stopping at the first hit.
                intersectedProtectors = new List<ISparkProtector>();
                foreach (var protector in Protectors)
                {
                    if (Array.IndexOf(excluding, protector) >= 0) continue;
                    if (IsSphereFarFromProtector(x, y, z, protector)) continue;

                    double val = GetDistanceFunc(protector).Invoke(x, y, z, out _, out _, out _);

                    if (val < R)
                    {
                        intersectedProtectors.Add(protector);
                    }
                }
                return intersectedProtectors.Count > 0;
            }

            /// <summary>
            /// Lowers each affected node to the sphere's lower surface above that node. Heights
            /// only ever decrease, so the result is the minimum over all spheres, whatever order
            /// the parallel loops press them in.
            /// </summary>
            private void PressSphereOnProtectors((double x, double y, double z) center, params ISparkProtector[] protectors)
            {
                double R2 = R * R;

                void Press(Point3D p)
                {
                    // Nodes more than R from the centre in plan lie outside the sphere's shadow
                    // and are left alone.
                    double dx = p.X - center.x, dy = p.Y - center.y, dd = dx * dx + dy * dy;
                    if (dd > R2)
                        return;
                    // For example, centre (0,0,20) with R = 20 and a node at (12,0): dd = 144, so
                    // nz = 20 - 16 = 4.
                    double nz = center.z - Math.Sqrt(R2 - dd);
                    if (p.Z > nz) // accessing concurrently
                    {
                        // The check is repeated under the lock so that a lower value written by
                        // another thread is not overwritten by a higher one.
                        lock (p)
                        {
                            if (p.Z > nz)
                                p.Z = nz;
                        }
                    }
                }

                // Iterating grid points in the ball's bounding box via a hash lookup is O(box),
                // far faster than scanning the whole grid when the ball is small. For a large
                // ball where the box exceeds the grid, fall back to a full scan.
                int xmin = (int)Math.Floor(center.x - R) - 1;
                // The key box runs one unit beyond the sphere's plan extent on every side.
                int xmax = (int)Math.Ceiling(center.x + R) + 1;
                int ymin = (int)Math.Floor(center.y - R) - 1;
                int ymax = (int)Math.Ceiling(center.y + R) + 1;
                // The product is taken as long so that large radii cannot overflow int.
                long boxArea = (long)(xmax - xmin + 1) * (ymax - ymin + 1);
                foreach (var protector in protectors)
                {
                    // Only nodes registered to the protectors this sphere touches are pressed.
                    var objGrid = mesh.GetObjectGrid(protector);
                    if (boxArea < objGrid.Count)
                    {
                        for (int x = xmin; x <= xmax; x++)
                        for (int y = ymin; y <= ymax; y++)
                        {
                            if (objGrid.TryGetValue((x, y), out var p))
                                Press(p);
                        }
                    }
                    else
                    {
                        foreach (var p in objGrid.Values)
                        {
                            Press(p);
                        }
                    }
                }
            }

            #endregion

            // ---- Mesh filling -------------------------------

            private void PrepareMesh()
            {
                // Protectors.Max throws if every protector was filtered out.
                this.mesh = new CalculationMesh(Protectors.Max(p => p.Height) + 10);
                foreach (var protector in Protectors)
                {
                    double r = R;
                    // For a protector lower than R, r is the plan radius of a ground-resting
                    // sphere at the protector's height. For example, R = 30 and height 12 give H =
                    // 18 and r = sqrt(900 - 324) = 24.
                    if (protector.Height < R)
                    {
                        var H = R - protector.Height;
                        r = Math.Sqrt(R * R - H * H);
                    }
                    if (protector is CRod rod)
                    {
                        double xc = rod.Location.X, yc = rod.Location.Y;
                        int xmin = (int)Math.Floor(xc - r);
                        int xmax = (int)Math.Ceiling(xc + r);
                        int ymin = (int)Math.Floor(yc - r);
                        int ymax = (int)Math.Ceiling(yc + r);
                        // Adds every integer node inside the disc of radius r around the rod,
                        // tagged with the rod.
                        for (int x = xmin; x <= xmax; x++)
                        for (int y = ymin; y <= ymax; y++)
                        {
                            double dx = x - xc, dy = y - yc;
                            if (dx * dx + dy * dy <= r * r)
                                mesh.AddPoint(x, y, rod);
                        }
                    }
                    else if (protector is CHawser hawser)
                    {
                        int xmin = (int)Math.Round(hawser.Vertices.Min(v => v.X) - r);
                        int xmax = (int)Math.Round(hawser.Vertices.Max(v => v.X) + r);
                        int ymin = (int)Math.Round(hawser.Vertices.Min(v => v.Y) - r);
                        int ymax = (int)Math.Round(hawser.Vertices.Max(v => v.Y) + r);
                        var f = GetDistanceFunc(hawser);
                        for (int x = xmin; x <= xmax; x++)
                        for (int y = ymin; y <= ymax; y++)
                        {
                            // Adds nodes within r of the hawser, measured at the hawser's height.
                            if (f(x, y, hawser.Height, out _, out _, out _) <= r)
                                mesh.AddPoint(x, y, hawser);
                        }
                    }
                    else if (protector is IObjectWithGridProtector owg)
                    {
                        var min = owg.Polygon.Min;
                        var max = owg.Polygon.Max;
                        int xmin = (int)Math.Round(min.X - r);
                        int xmax = (int)Math.Round(max.X + r);
                        int ymin = (int)Math.Round(min.Y - r);
                        int ymax = (int)Math.Round(max.Y + r);
                        var f = GetDistanceFunc(owg);
                        for (int x = xmin; x <= xmax; x++)
                        for (int y = ymin; y <= ymax; y++)
                        {
                            // Adds nodes within r of the object, measured at its roof height.
                            if (f(x, y, owg.Height, out _, out _, out _) <= r)
                                mesh.AddPoint(x, y, owg);
                        }
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                // Runs only after every protector's nodes exist, so snapping can find them.
                WarpMeshToProtectors();
            }

            /// <summary>
            /// Warps the mesh so that its nodes lie exactly on the protector objects
            /// (the rod axis, the hawser segments), keeping nodes in place when this
            /// does not move them by more than <see cref="MAX_NODE_SHIFT"/> in plan.
            /// </summary>
            private void WarpMeshToProtectors()
            {
                // A node is moved at most once. Whichever protector reaches it first in list order
                // decides its position.
                var warped = new HashSet<Point3D>();

                // Projects the node nearest to the point onto it (if it is close enough)
                void WarpNodeTo(double x, double y)
                {
                    // Nearest integer key. Rounding means both offsets checked below are never
                    // more than 0.5 from that key.
                    var key = ((int)Math.Round(x), (int)Math.Round(y));
                    if (mesh.Grid.TryGetValue(key, out var node) && !warped.Contains(node) &&
                        Math.Abs(x - key.Item1) <= MAX_NODE_SHIFT && Math.Abs(y - key.Item2) <= MAX_NODE_SHIFT)
                    {
                        node.X = x;
                        node.Y = y;
                        warped.Add(node);
                    }
                }

                // Projects the grid nodes along the segment onto it; a node is projected
                // only when its distance to the segment is at most MAX_NODE_SHIFT
                void WarpNodesToSegment(double x0, double y0, double x1, double y1)
                {
                    double dx = x1 - x0, dy = y1 - y0, l2 = dx * dx + dy * dy;
                    // A segment of near-zero length is handled like a single point.
                    if (l2 < 1e-12)
                    {
                        WarpNodeTo(x0, y0);
                        return;
                    }
                    // Steps of at most one unit visit every cell along the line. For example,
                    // (0,0) to (3,4) has length 5, so the keys visited are (0,0), (1,1), (1,2),
                    // (2,2), (2,3), (3,4).
                    int steps = (int)Math.Ceiling(Math.Sqrt(l2));
                    for (int i = 0; i <= steps; i++)
                    {
                        double f = (double)i / steps;
                        var key = ((int)Math.Round(x0 + dx * f), (int)Math.Round(y0 + dy * f));
                        if (!mesh.Grid.TryGetValue(key, out var node) || warped.Contains(node))
                            continue;
                        // Projects the node's current position onto the segment, clamped to its
                        // end points.
                        double t = ((node.X - x0) * dx + (node.Y - y0) * dy) / l2;
                        t = t < 0 ? 0 : (t > 1 ? 1 : t);
                        double px = x0 + dx * t, py = y0 + dy * t;
                        // Skips the node when the projected point is more than MAX_NODE_SHIFT from
                        // the node's key on either axis.
                        if (Math.Abs(px - key.Item1) > MAX_NODE_SHIFT || Math.Abs(py - key.Item2) > MAX_NODE_SHIFT)
                            continue;
                        node.X = px;
                        node.Y = py;
                        warped.Add(node);
                    }
                }

                foreach (var protector in this.Protectors)
                {
                    if (protector is CRod rod)
                    {
                        WarpNodeTo(rod.Location.X, rod.Location.Y);
                    }
                    else if (protector is CHawser hawser)
                    {
                        // Nodes are snapped along the span between Vertices[0] and Vertices[1].
                        WarpNodesToSegment(
                            hawser.Vertices[0].X, hawser.Vertices[0].Y,
                            hawser.Vertices[1].X, hawser.Vertices[1].Y);
                    }
                }
            }
        }

        /// <summary>
        /// The solid's flat bottom sits 0.1 below the ground plane.
        /// </summary>
        private const double BOTTOM_Z = -0.1;

        /// <summary>
        /// Returns the distance from (x, y, z) to an object, with the unit direction from the
        /// nearest point to the query in gx, gy, gz.
        /// </summary>
        internal delegate double DistanceFunc(double x, double y, double z, out double gx, out double gy, out double gz);

        /// <summary>
        /// Stores the segment start, its direction vector and the squared length, so closest-point
        /// queries avoid rebuilding them.
        /// </summary>
        private readonly struct SegmentData
        {
            public readonly double X0, Y0, Z0, Ux, Uy, Uz, Len2;

            public SegmentData(Segment3D s)
            {
                X0 = s.P0.X; Y0 = s.P0.Y; Z0 = s.P0.Z;
                Ux = s.P1.X - s.P0.X;
                Uy = s.P1.Y - s.P0.Y;
                Uz = s.P1.Z - s.P0.Z;
                Len2 = Ux * Ux + Uy * Uy + Uz * Uz;
            }

            public void Closest(double x, double y, double z, out double cx, out double cy, out double cz)
            {
                // A segment shorter than about 1e-6 is treated as its start point. Otherwise the
                // projection parameter is clamped to 0..1.
                double t = Len2 < 1e-12 ? 0 : ((x - X0) * Ux + (y - Y0) * Uy + (z - Z0) * Uz) / Len2;
                t = t < 0 ? 0 : (t > 1 ? 1 : t);
                cx = X0 + t * Ux;
                cy = Y0 + t * Uy;
                cz = Z0 + t * Uz;
            }
        }

        private static double DistanceAndGradient(double x, double y, double z, double cx, double cy, double cz,
            out double gx, out double gy, out double gz)
        {
            double dx = x - cx, dy = y - cy, dz = z - cz;
            double d = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            // When the query point lies on the nearest point, the direction is undefined, so
            // (0,0,1) is used instead of dividing by zero.
            if (d < 1e-9)
            { gx = 0; gy = 0; gz = 1; return d; } // goes up from axis
            gx = dx / d; gy = dy / d; gz = dz / d;
            return d;
        }

        /// <summary>
        /// Turns the grid's height field into a closed mesh: top triangles at node heights, a
        /// mirrored bottom at BOTTOM_Z, and side walls along the boundary. Returns null when no
        /// triangle can be formed.
        /// </summary>
        internal static Mesh BuildSolidMesh(CalculationMesh calculationMesh)
        {
            var grid = calculationMesh.Grid;
            // Both collections are created only after faces are found. GetVertexIndex relies on
            // them, so it must not be called before that point.
            List<Point3D> vertices = null;
            Dictionary<(int, int, bool), int> indices = null;

            bool HasNode(int x, int y) => grid.ContainsKey((x, y));

            // Index of the top (grid) or bottom (BOTTOM_Z) vertex of the node, added on first use
            int GetVertexIndex((int, int) node, bool top)
            {
                // Each node gets at most one top vertex and one bottom vertex, shared by every
                // triangle that uses it.
                if (!indices.TryGetValue((node.Item1, node.Item2, top), out var index))
                {
                    index = vertices.Count;
                    var p = grid[node];
                    vertices.Add(top ? p : new Point3D(p.X, p.Y, BOTTOM_Z));
                    indices.Add((node.Item1, node.Item2, top), index);
                }
                return index;
            }

            // Cells that have at least one grid node in a corner
            var cells = new HashSet<(int, int)>();
            // Each node is a corner of four cells. Cell (x, y) has corners (x, y), (x+1, y), (x,
            // y+1) and (x+1, y+1).
            foreach (var key in grid.Keys)
            {
                int x = key.Item1, y = key.Item2;
                cells.Add((x, y));
                cells.Add((x - 1, y));
                cells.Add((x, y - 1));
                cells.Add((x - 1, y - 1));
            }

            var faces = new List<((int, int), (int, int), (int, int))>();
            foreach (var cell in cells)
            {
                int x = cell.Item1, y = cell.Item2;
                bool p00 = HasNode(x, y);
                bool p10 = HasNode(x + 1, y);
                bool p01 = HasNode(x, y + 1);
                bool p11 = HasNode(x + 1, y + 1);
                int count = (p00 ? 1 : 0) + (p10 ? 1 : 0) + (p01 ? 1 : 0) + (p11 ? 1 : 0);
                // A full cell is split into two triangles along its (x, y)–(x+1, y+1) diagonal.
                // Cells with fewer than three nodes add nothing.
                if (count == 4)
                {
                    faces.Add(((x, y), (x + 1, y), (x + 1, y + 1)));
                    faces.Add(((x + 1, y + 1), (x, y + 1), (x, y)));
                }
                else if (count == 3)
                {
                    // With three corners present, the triangle uses them in an order that goes
                    // anticlockwise when viewed from +Z. For example, if (x+1, y+1) is missing,
                    // the triangle is (x, y), (x+1, y), (x, y+1).
                    if (!p11)
                        faces.Add(((x, y), (x + 1, y), (x, y + 1)));
                    else if (!p01)
                        faces.Add(((x, y), (x + 1, y), (x + 1, y + 1)));
                    else if (!p10)
                        faces.Add(((x, y), (x + 1, y + 1), (x, y + 1)));
                    else
                        faces.Add(((x + 1, y), (x + 1, y + 1), (x, y + 1)));
                }
            }

            if (faces.Count == 0)
                return null;

            vertices = new List<Point3D>();
            indices = new Dictionary<(int, int, bool), int>();
            var triangles = new List<IndexTriangle>();
            var edges = new Dictionary<(int, int), ((int, int), (int, int))>();

            foreach (var face in faces)
            {
                int i0 = GetVertexIndex(face.Item1, true);
                int i1 = GetVertexIndex(face.Item2, true);
                int i2 = GetVertexIndex(face.Item3, true);
                triangles.Add(new IndexTriangle(i0, i1, i2));
                // The bottom copy reverses the winding, so it faces downward.
                triangles.Add(new IndexTriangle(
                    GetVertexIndex(face.Item3, false),
                    GetVertexIndex(face.Item2, false),
                    GetVertexIndex(face.Item1, false)));
                // Records each top edge as a directed pair of vertex indices, together with its
                // grid nodes, so the bottom vertices can be found later.
                edges.Add((i0, i1), (face.Item1, face.Item2));
                edges.Add((i1, i2), (face.Item2, face.Item3));
                edges.Add((i2, i0), (face.Item3, face.Item1));
            }

            // Boundary edges (without an opposite edge) get a side wall down to the bottom
            foreach (var edge in edges)
            {
                // An inner edge is shared by two triangles in opposite directions. An edge whose
                // reverse is missing lies on the boundary and gets a two-triangle wall.
                if (!edges.ContainsKey((edge.Key.Item2, edge.Key.Item1)))
                {
                    int top0 = edge.Key.Item1;
                    int top1 = edge.Key.Item2;
                    int bottom0 = GetVertexIndex(edge.Value.Item1, false);
                    int bottom1 = GetVertexIndex(edge.Value.Item2, false);
                    triangles.Add(new IndexTriangle(top1, top0, bottom0));
                    triangles.Add(new IndexTriangle(bottom0, bottom1, top1));
                }
            }

            var mesh = new Mesh(Mesh.natureType.RichSmooth);
            mesh.Vertices = vertices.ToArray();
            mesh.Triangles = triangles.ToArray();
            return mesh;
        }

        /// <summary>
        /// Each selected zone type runs in its own task with its own ZoneParameters, and all tasks
        /// are awaited together. Results are stored with TryAdd, so an entry already in the
        /// dictionary for that zone type is left as it is.
        /// </summary>
        public static async Task Calculate(List<ISparkProtector> allProtectors,
            ConcurrentDictionary<ZoneType, List<Mesh>> protectionZones,
            ConcurrentDictionary<ZoneType, Mesh> protectionSolidZones,
            SingleProgress parentProgress,
            CancellationToken cancellationToken, ICollection<ZoneType> selectedZoneTypes)
        {
            // The fixed array sets which zone types may run. Unknown selections are ignored, and
            // an empty selection returns at once.
            var zoneTypes = new[] { ZoneType.r20, ZoneType.r30, ZoneType.r45, ZoneType.r60 }
                .Where(selectedZoneTypes.Contains).ToArray();
            if (!zoneTypes.Any())
                return;
            await Task.WhenAll(zoneTypes.Select(zt => Task.Run(async () =>
            {
                // The progress item is disposed when the zone finishes. zone.Calculate replaces
                // its Count with the real step total.
                using (var progress = ParallelProgressDialog.NewProgress("", 1))
                {
                    ZoneParameters zone = new ZoneParameters(zt, allProtectors);
                    var meshes = await zone.Calculate(progress, cancellationToken);
                    // A cancelled zone stores nothing and does not advance parentProgress.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    // meshes is null after cancellation inside Calculate, and FirstOrDefault gives
                    // null for an empty list.
                    var solidZone = meshes?.FirstOrDefault();
                    if (solidZone != null)
                        protectionSolidZones.TryAdd(zone.ZoneType, solidZone);
                    // The zone's entry in protectionZones is always an empty list. The solid
                    // itself goes only into protectionSolidZones.
                    protectionZones.TryAdd(zone.ZoneType, new List<Mesh>());
                    progress.Inc(1);
                    // The parent advances once for each zone that finished without cancellation.
                    parentProgress.Inc(1);
                }
            })));
        }
    }
}
