/*
 * Builds Eyeshot meshes for zones around rods and hawsers: a cone per support point, and between
 * two supports either flat tent quads or a curved link surface sampled along ridge lines and
 * horizontal section planes. Each public method returns display meshes and, when the caller passes
 * a non-null solids list, also appends closed meshes assembled through SolidMeshBuilder.
 * GetLinkZone is the shared core of both pair methods and reads the static SectionsHeights, which
 * must be set before any call reaches its curved branch. Pair methods tag only the returned
 * display meshes with a CGroupObject; the solids they append stay untagged.
 */
using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace welravo.Objects.Protection
{
    internal partial class ProtectionEntityBuilder
    {
        /// <summary>
        /// Slice count passed to Mesh.CreateCone for every cone built here; it is a mutable static
        /// shared by all callers.
        /// </summary>
        static private int CONE_SLICES_COUNT = 48;

        /// <summary>
        /// Heights of the horizontal section planes used by GetLinkZone's curved branch; if it is
        /// still null there, the LINQ Select call throws ArgumentNullException. Heights outside a
        /// ridge segment's range simply yield no intersection.
        /// </summary>
        public static double[] SectionsHeights;


        public static Mesh GetRodZone(CRod rod, double H0, double R0, List<Mesh> solids)
        {
            // Cone with base radius R0 at z = 0, narrowing to a point at height H0, built at the
            // origin and then moved under the rod's XY; the rod's own Z is ignored.
            Mesh cone = Mesh.CreateCone(R0, 0d, H0, CONE_SLICES_COUNT);
            cone.Translate(rod.Location.X, rod.Location.Y, 0d);
            cone.EntityData = rod;
            // The same Mesh instance is both returned and, when solids is given, stored as a
            // solid.
            solids?.Add(cone);
            return cone;
        }

        public static List<Mesh> GetRodsPairZone(CRod rod1, CRod rod2, double H01, double R01, double H02, double R02, double Hc, double Rc, List<Mesh> solids)
        {
            List<Mesh> result =
                GetLinkZone(H01, R01, H02, R02, 
                    new Segment3D(rod1.Location, rod2.Location), 
                    Hc, Rc, solids);
            // Only the display meshes get the group as EntityData; solids appended by GetLinkZone
            // keep none.
            var group = new CGroupObject(new CRod[] { rod1, rod2 });
            foreach (Mesh m in result) m.EntityData = group;
            return result;
        }

        static private List<Mesh> GetLinkZone(double H01, double R01, double H02, double R02, Segment3D link, double Hc, double Rc, List<Mesh> solids)
        {
            var result = new List<Mesh>();

            //Common base point
            Point3D mid = link.MidPoint;
            // Link midpoint lifted to Hc; both top ridges end here.
            Point3D baseCenter = new Point3D(mid.X, mid.Y, Hc);

            // Zone areas and their poles
            var areas = new (Circle circle, Point3D pole)[]
            {
                (new Circle(link.P0, R01), new Point3D(link.P0.X, link.P0.Y, H01)),
                (new Circle(link.P1, R02), new Point3D(link.P1.X, link.P1.Y, H02))
            };

            // Plain quad zone
            if (Hc == H01 && Hc == H02)
            {
                // When both poles sit at the central height the zone is flat, so the two tangent
                // quads from AddQuads suffice and Rc is not used.
                AddQuads(areas, ref result, solids);
                return result;
            }

            // Apex point off the link and the tangent lines
            Vector3D dirVec = new Vector3D(mid, link.P1);
            // dirVec first spans half the link, so scaling by 2·Rc/length makes it exactly Rc
            // long; e.g. link length 10, Rc 3: half-length 5 times 0.6 gives 3.
            dirVec *= Rc * 2 / link.Length;

            Rotation R = new Rotation(Math.PI / 2, mid,
                new Point3D(mid.X, mid.Y, 1));

            // A quarter turn about the vertical axis through mid makes the offset perpendicular to
            // the link in plan, so pointInLink lies Rc to one side of the midpoint.
            dirVec.TransformBy(R);

            Point3D pointInLink = mid + dirVec;

            // Only the larger circle is tested (the second one on a tie); a null tangent line
            // means pointInLink is not outside it, and the flat tent is used instead.
            var tangentLines = areas[0].circle.Radius > areas[1].circle.Radius
                ? areas[0].circle.GetLinesTangentToCircleFromPoint(pointInLink)
                : areas[1].circle.GetLinesTangentToCircleFromPoint(pointInLink);


            if (tangentLines.Any(x => x == null))
            {
                AddQuads(areas, ref result, solids);
                return result;
            }

            // Side mesh
            var planes = SectionsHeights.Select((double z) => Plane.XY.Offset(z)).ToList();
            // Reflection across the plane through mid with normal dirVec gives the matching point
            // on the other side of the link, so only one side is computed.
            var pairSymmetry = new Mirror(new Plane(mid, dirVec));



            // Builder and base edge list exist only when solids are requested; every later solid
            // step is guarded by sb != null.
            SolidMeshBuilder sb = solids == null ? null : new SolidMeshBuilder();
            List<(Point3D, Point3D)> baseQuads = solids == null ? null : new List<(Point3D, Point3D)>();


            foreach (var area in areas)
            {
                Circle circle = area.circle;
                Point3D pole = area.pole;


                // Of the tangents from pointInLink, the one whose touch point lies farthest from
                // the link is kept, giving the outer flank of this circle.
                var tangent = circle.GetLinesTangentToCircleFromPoint(pointInLink)
                                    .OrderByDescending((x) => x.EndPoint.DistanceTo(link))
                                    .First();

                Point3D tangentPoint = tangent.EndPoint;


                var ridgePoints = new List<Point3D>();



                // Two ridge lines
                Segment3D tangentRidge = new Segment3D(tangentPoint, pointInLink);
                Segment3D topRidge = new Segment3D(pole, baseCenter);

                // Ridge chains for the solid
                var leftChains = new List<List<Point3D>>();
                var rightChains = new List<List<Point3D>>();
                var stitchKeys = new List<Point3D>();
                var stitchKeys2 = new List<Point3D>();

                // 21 stations at fractions 0, 0.05 … 1.0 walk both ridges in step: a on the
                // tangent ridge, b on the top ridge; segment a–b is one generator of the surface.
                for (int i = 0; i <= 20; i++)
                {
                    Point3D a = tangentRidge.PointAt(i * 0.05d);
                    ridgePoints.Add(a);
                    Point3D aMirrored = a.Clone() as Point3D;
                    aMirrored.TransformBy(pairSymmetry);
                    ridgePoints.Add(aMirrored);

                    Point3D b = topRidge.PointAt(i * 0.05d);
                    ridgePoints.Add(b);

                    var leftSections = new List<Point3D>();
                    var rightSections = new List<Point3D>();
                    var segmentOnChain = new Segment3D(a, b);

                    foreach (var plane in planes)
                    {
                        Point3D p;
                        // Planes the generator does not reach are skipped, so a station may carry
                        // fewer section points than there are heights.
                        if (!segmentOnChain.IntersectWith(plane, out p)) continue;

                        ridgePoints.Add(p);

                        var p2 = p.Clone() as Point3D;
                        p2.TransformBy(pairSymmetry);
                        ridgePoints.Add(p2);

                        leftSections.Add(p);
                        rightSections.Add(p2);
                    }

                    // --- solid ridge chains (z growing from the base point to the apex)
                    if (sb != null)
                    {
                        stitchKeys.Add(a);
                        stitchKeys2.Add(aMirrored);

                        // Each chain runs a, then section points by Z, then b; the right chain
                        // mirrors a but shares b, which lies on the link and so on the mirror
                        // plane.
                        leftChains.Add(BuildChain(a, leftSections, b));
                        rightChains.Add(BuildChain(aMirrored, rightSections, b));
                    }
                }

                // --- solid base seam (vertices where planes cut the top segment)
                var topKeys = new List<Point3D>();
                foreach (var plane in planes)
                {
                    Point3D p;
                    if (!topRidge.IntersectWith(plane, out p)) continue;
                    ridgePoints.Add(p);
                    topKeys.Add(p);
                }

                // All sampled points of this end, both sides, are handed to UtilityEx.Triangulate
                // as one ColorSmooth display mesh per end circle.
                Mesh m = UtilityEx.Triangulate(ridgePoints, Mesh.natureType.ColorSmooth);
                result.Add(m);

                if (sb != null)
                {
                    // Top-ridge section points are binned into the 20 strips between consecutive
                    // stations and appended to chain i, so strip i also meets those seam vertices.
                    var seam = SplitRidgePoints(topKeys, topRidge, leftChains.Count);
                    for (int i = 0; i < leftChains.Count - 1; i++)
                    {
                        var left = new List<Point3D>(leftChains[i]);
                        left.AddRange(seam[i]);
                        // Stitching each chain to the next closes strip i; the right side repeats
                        // this with the mirrored chains and the same seam points.
                        sb.StitchChains(sb.AddChain(left), sb.AddChain(leftChains[i + 1]));

                        left = new List<Point3D>(rightChains[i]);
                        left.AddRange(seam[i]);
                        sb.StitchChains(sb.AddChain(left), sb.AddChain(rightChains[i + 1]));
                    }
                    // Join the first section
                    {
                        // Station 0 starts at the tangent point, so joining its left and right
                        // chains closes the surface across the mirror plane at that end.
                        sb.StitchChains(sb.AddChain(leftChains[0]), sb.AddChain(rightChains[0]));
                    }
                    for (int i = 0; i < stitchKeys.Count - 1; i++)
                    {
                        // Consecutive a points and their mirrors form base edges along the lower
                        // rim; the extra edge joins the tangent point to its mirror.
                        baseQuads.Add((stitchKeys[i], stitchKeys[i + 1]));
                        baseQuads.Add((stitchKeys2[i], stitchKeys2[i + 1]));
                    }
                    baseQuads.Add((stitchKeys[0], stitchKeys2[0]));
                }
            }


            // --- base quads → triangles; close with the Z=0 bottom point ---
            if (sb != null)
            {
                // Every base edge is fanned to one point under the midpoint at z = 0, closing the
                // bottom; both ends feed one builder, so one solid results.
                Point3D bottom = new Point3D(mid.X, mid.Y, 0d);
                foreach (var q in baseQuads)
                {
                    Point3D a = q.Item1, b = q.Item2;
                    
                    sb.AddTriangle(a, b, bottom);
                }

                solids.Add(sb.Build());
            }

            return result;
        }

        static private List<Point3D> BuildChain(Point3D bottom, List<Point3D> sections, Point3D top)
        {
            var chain = new List<Point3D> { bottom };
            // Section points within 1e-9 of either end are dropped so the ends are not repeated;
            // the rest are ordered by Z between bottom and top.
            chain.AddRange(sections.Where(p => p.DistanceTo(bottom) > 1e-9 && p.DistanceTo(top) > 1e-9).OrderBy(p => p.Z));
            chain.Add(top);
            return chain;
        }

        static private List<Point3D>[] SplitRidgePoints(
            List<Point3D> ridgePoints,
            Segment3D topSegment,
            int stationsCount)
        {
            // stationsCount stations bound stationsCount - 1 strips; strip i covers fractions from
            // 0.05·i up to 0.05·(i+1) of the top segment's height change, matching 21 stations.
            var groups = new List<Point3D>[stationsCount - 1];
            for (int i = 0; i < groups.Length; i++) groups[i] = new List<Point3D>();
            double z0 = topSegment.P0.Z, z1 = topSegment.P1.Z;
            // A level top segment has no height change to bin against, so every group stays empty.
            if (Math.Abs(z1 - z0) < 1e-9) return groups;

            foreach (var p in ridgePoints)
            {
                // e.g. z0 = 10, z1 = 5, p.Z = 7.3: fraction 0.54, divided by 0.05 gives 10.8, bin
                // 10; a point at z1 gives bin 20 and is dropped.
                int bin = (int)Math.Floor((p.Z - z0) / (z1 - z0) / 0.05);
                if (bin < 0 || bin >= groups.Length) continue;
                groups[bin].Add(p);
            }
            foreach (var g in groups)
                g.Sort((a, b) => ((a.Z - z0) / (z1 - z0)).CompareTo((b.Z - z0) / (z1 - z0)));

            return groups;
        }

        static private void AddQuads((Circle circle, Point3D pole)[] cones, ref List<Mesh> result, List<Mesh> solids)
        {
            // Lines tangent to both end circles become the lower edges of the two tent quads.
            Line[] lines = cones[0].circle.GetLinesTangentToTwoCircles(cones[1].circle);


            if (lines.Length != 0)
            {
                
                Line line = lines[0];
                // Each quad runs from a tangent line's start up to the first pole, across to the
                // second pole and down to the line's end.
                Mesh tentMesh1 = GetPlanarQuadMesh(line.StartPoint, cones[0].pole, cones[1].pole, line.EndPoint);
                result.Add(tentMesh1);

                line = lines[1];
                var tentMesh2 = GetPlanarQuadMesh(line.StartPoint, cones[0].pole, cones[1].pole, line.EndPoint);
                result.Add(tentMesh2);

                AddTentSolid(lines[0].StartPoint, lines[0].EndPoint,
                                 lines[1].StartPoint, lines[1].EndPoint,
                                 cones[0].pole, cones[1].pole, solids);
            }
        }

        static private void AddTentSolid(Point3D a, Point3D b, Point3D c, Point3D d,
                                 Point3D vertex1, Point3D vertex2, List<Mesh> solids)
        {
            // No solid is built without a solids list.
            if (solids == null) return;
            var sb = new SolidMeshBuilder();
            // Two roof quads split into triangles, two end triangles under the poles, then the
            // base quad a-b-d-c; winding is left to SolidMeshBuilder.Build.
            sb.AddTriangle(a, vertex1, vertex2);
            sb.AddTriangle(vertex2, b, a);
            sb.AddTriangle(c, vertex1, vertex2);
            sb.AddTriangle(vertex2, d, c);
            sb.AddTriangle(a, c, vertex1);
            sb.AddTriangle(b, d, vertex2);
            sb.AddTriangle(a, b, d); sb.AddTriangle(d, c, a);
            solids.Add(sb.Build());
        }

        // Walls dropped from the roof loop to z=0, plus a bottom fan.
        static private void AddWallsAndBottom(SolidMeshBuilder builder, Point3D[] roofLoop)
        {
            // Wall bottoms are the roof points dropped to z = 0, index-paired with the roof loop.
            var bottomLoop = roofLoop.Select(p => new Point3D(p.X, p.Y, 0d)).ToArray();
            // Fan centre is the plain average of the roof points' XY.
            Point3D centroid = new Point3D(
                roofLoop.Average(p => p.X),
                roofLoop.Average(p => p.Y), 0d);
            for (int i = 0; i < roofLoop.Length; i++)
            {
                // j wraps to 0 on the last step so the loop closes; each edge adds two wall
                // triangles and one bottom triangle.
                int j = (i + 1) % roofLoop.Length;
                builder.AddTriangle(roofLoop[i], roofLoop[j], bottomLoop[j]);
                builder.AddTriangle(bottomLoop[j], bottomLoop[i], roofLoop[i]);
                builder.AddTriangle(bottomLoop[i], bottomLoop[j], centroid);
            }
        }

        public static List<Mesh> GetHawserZone(CHawser hawser, double H0, double R0, List<Mesh> solids)
        {
            var result = new List<Mesh>();

            foreach (Point3D pt in hawser.Vertices)
            {
                // One cone per hawser vertex, each also stored as a solid.
                Mesh mesh = Mesh.CreateCone(R0, 0.0, H0, CONE_SLICES_COUNT);
                mesh.Translate(pt.X, pt.Y, 0.0);
                mesh.EntityData = hawser;
                result.Add(mesh);
                solids?.Add(mesh);
            }

            // Only the first two vertices get the tent, built from the tangents of two circles of
            // equal radius R0.
            var support1 = hawser.Vertices[0];
            var support2 = hawser.Vertices[1];
            var tangentLines = new Circle(support1, R0).GetLinesTangentToTwoCircles(new Circle(support2, R0));

            var tentMesh = GetPlanarQuadMesh(
                tangentLines[0].StartPoint,
                new Point3D(support1.X, support1.Y, H0),
                new Point3D(support2.X, support2.Y, H0),
                tangentLines[0].EndPoint);
            tentMesh.EntityData = hawser;

            result.Add(tentMesh);

            tentMesh = GetPlanarQuadMesh(
                tangentLines[1].StartPoint,
                new Point3D(support1.X, support1.Y, H0),
                new Point3D(support2.X, support2.Y, H0),
                tangentLines[1].EndPoint);
            tentMesh.EntityData = hawser;

            result.Add(tentMesh);

            AddTentSolid(tangentLines[0].StartPoint, tangentLines[0].EndPoint, tangentLines[1].StartPoint, tangentLines[1].EndPoint,
                         new Point3D(support1.X, support1.Y, H0),
                         new Point3D(support2.X, support2.Y, H0), solids);

            return result;
        }

        public static List<Mesh> GetHawsersPairZone(CHawser hawser1, CHawser hawser2, double H01, double R01, double H02, double R02, (Segment3D, double, double) link1, (Segment3D, double, double) link2, List<Mesh> solids)
        {
            var result = new List<Mesh>();

            // Each link tuple is segment, central height, central offset radius; tops are the
            // segment midpoints lifted by the height.
            Point3D top1 = link1.Item1.MidPoint + new Point3D(0d, 0d, link1.Item2);
            Point3D top2 = link2.Item1.MidPoint + new Point3D(0d, 0d, link2.Item2);
            Point3D startPole1 = link1.Item1.P0 + new Point3D(0d, 0d, H01);
            // Both start poles use H01 and both end poles H02, so each link's P0 is paired with
            // the other link's P0.
            Point3D startPole2 = link2.Item1.P0 + new Point3D(0d, 0d, H01);
            Point3D endPole1 = link1.Item1.P1 + new Point3D(0d, 0d, H02);
            Point3D endPole2 = link2.Item1.P1 + new Point3D(0d, 0d, H02);

            // Two quads bridge the links, one from the tops to the start poles and one from the
            // tops to the end poles.
            result.Add(GetPlanarQuadMesh(top1, startPole1, startPole2, top2));
            result.Add(GetPlanarQuadMesh(top1, endPole1, endPole2, top2));

            if (solids != null)
            {
                var sb = new SolidMeshBuilder();
                sb.AddTriangle(top1, startPole1, startPole2);
                sb.AddTriangle(startPole2, top2, top1);
                sb.AddTriangle(top1, endPole1, endPole2);
                sb.AddTriangle(endPole2, top2, top1);
                // The six-point loop follows the roof rim so walls drop from every side to z = 0.
                AddWallsAndBottom(sb, new Point3D[] { top1, startPole1, startPole2, top2, endPole2, endPole1 });
                solids.Add(sb.Build());
            }

            // Each link then gets its own zone, adding its solid to the same list.
            result.AddRange(GetLinkZone(H01, R01, H02, R02, link1.Item1, link1.Item2, link1.Item3, solids));
            result.AddRange(GetLinkZone(H01, R01, H02, R02, link2.Item1, link2.Item2, link2.Item3, solids));

            var group = new CGroupObject(new CHawser[] { hawser1, hawser2 });
            // Group tagging covers the bridge quads and both link zones' display meshes.
            foreach (Mesh m in result) m.EntityData = group;
            return result;
        }
    }
}
