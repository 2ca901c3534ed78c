/*
 * Converts Eyeshot scene entities into netDxf entities and multiplies every coordinate by a scale
 * factor. The dispatcher picks an overload for each type. Flat Polyline2D output drops Z and
 * encodes arcs and circles as bulges, while 3D output keeps Z as lines, polylines, faces and
 * meshes. The group helpers wrap the dispatcher's list in a named DXF group, and the hatch helper
 * builds an ANSI31 hatch bounded by linear paths, together with their outlines.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using netDxf;
using netDxf.Entities;
using netDxf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = devDept.Eyeshot.Entities.Entity;
using Region = devDept.Eyeshot.Entities.Region;
using Mesh = devDept.Eyeshot.Entities.Mesh;
using Line = devDept.Eyeshot.Entities.Line;
using Arc = devDept.Eyeshot.Entities.Arc;
using Circle = devDept.Eyeshot.Entities.Circle;
using Vector3 = netDxf.Vector3;

namespace welravo.BaseClasses
{
    /// <summary>
    /// To DXF converter
    /// </summary>
    public static class DxfConverter
    {
        /// <summary>
        /// To DXF entities
        /// </summary>
        /// <param name="entities">Entities</param>
        /// <param name="scale">Scale</param>
        /// <param name="is2D">is 2D flag</param>
        /// <returns>DXF entities</returns>
        public static List<EntityObject> ToDxf(IEnumerable<Entity> entities, double scale = 1.0, bool is2D = false)
        {
            var result = new List<EntityObject>();

            // Entities whose type has no case in the chosen branch add nothing and raise no error,
            // so the result can be shorter than the input.
            foreach (var entity in entities)
            {
                // In 2D mode only linear paths, arcs, circles and lines are converted; meshes,
                // quads and regions have no flat form here.
                if (is2D)
                {
                    switch (entity)
                    {
                        case LinearPath linearPath:
                            result.Add(ToDxf2D(linearPath, scale));
                            break;
                        
                        case Arc arc:
                            result.Add(ToDxf2D(arc, scale));
                            break;
                        
                        case Circle circle:
                            result.Add(ToDxf2D(circle, scale));
                            break;
                        
                        case Line line:
                            result.Add(ToDxf2D(line, scale));
                            break;
                    }
                }
                else
                {
                    switch (entity)
                    {

                        case Mesh mesh:
                            result.Add(ToDxf(mesh, scale));
                            break;
                        
                        case Quad quad:
                            result.Add(ToDxf(quad, scale));
                            break;
                        
                        case Region region:
                            result.Add(ToDxf(region, scale));
                            break;
                        
                        case LinearPath linearPath:
                            result.Add(ToDxf(linearPath, scale));
                            break;
                        
                        case Line line:
                            result.Add(ToDxf(line, scale));
                            break;
                        
                        case Arc arc:
                            result.Add(ToDxf(arc, scale));
                            break;
                        
                        // Pictures are skipped explicitly; like any other unmatched type, they add
                        // nothing to the result.
                        case Picture _:
                            continue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// To DXF group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="entities">Entities</param>
        /// <param name="scale">Scale</param>
        /// <param name="is2D">is 2D flag</param>
        /// <returns>DXF group</returns>
        public static Group ToDxfGroup(string groupName, IEnumerable<Entity> entities, double scale = 1.0, bool is2D = false)
        {
            return new Group(groupName, ToDxf(entities, scale, is2D));
        }

        /// <summary>
        ///  To DXF hatch group
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="contours">Contours</param>
        /// <param name="scale">Scale</param>
        /// <param name="patternAngle">Pattern angle</param>
        /// <returns>DXF group</returns>
        public static Group ToDxfHatchGroup(string groupName, IEnumerable<Entity> contours, double scale = 1.0, double patternAngle = 0.0)
        {
            // Only LinearPath contours take part and other entity types are ignored; with no
            // linear paths, an empty group is returned.
            var linearPaths = contours.OfType<LinearPath>().ToList();
            if (!linearPaths.Any())
                return new Group(groupName, new List<EntityObject>());

            // Each path becomes its own boundary path holding one flat polyline, converted through
            // ToDxf2D so that closed paths arrive as closed loops.
            var boundaryPaths = linearPaths.Select(lp => new HatchBoundaryPath(new[]{ToDxf2D(lp, scale)})).ToList();

            // The hatch takes the color of the first linear path only.
            var hatchColor = new AciColor(linearPaths[0].Color);
            // The hatch comes first in the group, followed by a second conversion of every path as
            // a visible outline; the false argument makes the hatch non-associative.
            var entities = new List<EntityObject>
            {
                new Hatch(CreateAnsi31Pattern(scale, patternAngle), boundaryPaths, false) {Color = hatchColor},
            };
            entities.AddRange(linearPaths.Select(lp => ToDxf2D(lp, scale)));

            return new Group(groupName, entities);
        }

        private static HatchPattern CreateAnsi31Pattern(double scale, double angle)
        {
            var patternLine = new HatchPatternLineDefinition
            {
                Angle = 45,
                Origin = Vector2.Zero,
                Delta = new Vector2(0.0, 0.125),
            };

            return new HatchPattern("ANSI31", new[] {patternLine}, "ANSI Iron, Brick, Stone masonry")
            {
                Scale = scale / 0.125,
                Angle = angle
            };
        }

        /// <summary>
        /// To DXF 2D
        /// </summary>
        /// <param name="linearPath">Linear path</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF 2D</returns>
        public static Polyline2D ToDxf2D(LinearPath linearPath, double scale = 1.0)
        {
            var vertices = linearPath.Vertices;
            int count = vertices.Length;
            // A path counts as closed when it has more than three vertices and its first and last
            // points match within 1e-9 in X and Y; Z is not compared. For a square given as five
            // points with the fifth equal to the first, count drops to 4 and the polyline is
            // flagged closed instead of repeating the start. With three or fewer vertices the path
            // stays open even if its ends coincide.
            bool isClosed = count > 3 && Math.Abs(vertices[0].X - vertices[count - 1].X) < 1e-9 && Math.Abs(vertices[0].Y - vertices[count - 1].Y) < 1e-9;
            if (isClosed)
                count -= 1;
            var polylineVertexes = new List<Polyline2DVertex>(count);
            for (int i = 0; i < count; i++)
                polylineVertexes.Add(new Polyline2DVertex(vertices[i].X * scale, vertices[i].Y * scale));
            var dxfLinearPath = new Polyline2D(polylineVertexes, isClosed)
            {
                Color = new AciColor(linearPath.Color),
            };

            return dxfLinearPath;
        }

        /// <summary>
        /// To DXF 2D
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF 2D</returns>
        public static Polyline2D ToDxf2D(Line line, double scale = 1.0)
        {
            // A line becomes an open two-vertex polyline with no bulge and loses its Z.
            var vertices = new[]
            {
                new Polyline2DVertex(line.StartPoint.X * scale, line.StartPoint.Y * scale),
                new Polyline2DVertex(line.EndPoint.X * scale, line.EndPoint.Y * scale),
            };
            var dxfLine = new Polyline2D(vertices)
            {
                Color = new AciColor(line.Color),
            };

            return dxfLine;
        }

        /// <summary>
        /// To DXF 2D
        /// </summary>
        /// <param name="circle">Circle</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF 2D</returns>
        public static Polyline2D ToDxf2D(Circle circle, double scale = 1.0)
        {
            var centerXScale = circle.Center.X * scale;
            var centerYScale = circle.Center.Y * scale;
            var circleRadiusScale = circle.Radius * scale;
            // The circle is written as two semicircles. The vertices sit at its leftmost and
            // rightmost points, each with bulge 1, which is tan(180°/4) and so a half-circle
            // segment; the closed flag adds the second half back to the start. Example: center (2,
            // 0), radius 1 and scale 1 give vertices (1, 0) and (3, 0).
            var vertices = new[]
            {
                new Polyline2DVertex(centerXScale - circleRadiusScale, centerYScale, 1.0),
                new Polyline2DVertex(centerXScale + circleRadiusScale, centerYScale, 1.0),
            };
            var circleLine = new Polyline2D(vertices, true)
            {
                Color = new AciColor(circle.Color),
            };

            return circleLine;
        }

        /// <summary>
        /// To DXF 2D
        /// </summary>
        /// <param name="arc">Arc</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF 2D</returns>
        public static Polyline2D ToDxf2D(Arc arc, double scale = 1.0)
        {
            // A segment's bulge is the tangent of a quarter of its included angle, and the domain
            // length is used as that angle in radians. A quarter arc with domain length π/2 gives
            // tan(π/8) ≈ 0.414, and a half arc gives 1. The bulge sits on the start vertex, and a
            // positive value bends the segment counterclockwise toward the end vertex.
            var angleTangent = Math.Tan(arc.Domain.Length / 4.0);
            var vertices = new[]
            {
                new Polyline2DVertex(arc.StartPoint.X * scale, arc.StartPoint.Y * scale, angleTangent),
                new Polyline2DVertex(arc.EndPoint.X * scale, arc.EndPoint.Y * scale),
            };
            var dxfArc = new Polyline2D(vertices)
            {
                Color = new AciColor(arc.Color),
            };

            return dxfArc;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="mesh">Mesh</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static netDxf.Entities.Mesh ToDxf(Mesh mesh, double scale = 1.0)
        {
            // Scaling changes only the vertex coordinates; each triangle becomes a face listing
            // its vertex indices, which still refer to the same vertex order.
            var vertices = mesh.Vertices.Select(x => new Vector3(x.X * scale, x.Y * scale, x.Z * scale));
            var faces = mesh.Triangles.Select(x => x.ToArray());
            var dxfMesh = new netDxf.Entities.Mesh(vertices, faces)
            {
                Color = new AciColor(mesh.Color),
            };

            return dxfMesh;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="quad">Quad</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static Face3D ToDxf(Quad quad, double scale = 1.0)
        {
            // The first four vertices become the face corners, so the quad must have at least
            // four.
            var vertices = quad.Vertices.Select(x => new Vector3(x.X * scale, x.Y * scale, x.Z * scale)).ToArray();
            var quadFace = new Face3D(vertices[0], vertices[1], vertices[2], vertices[3])
            {
                Color = new AciColor(quad.Color),
            };

            return quadFace;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="region">Region</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static netDxf.Entities.Mesh ToDxf(Region region, double scale = 1.0)
        {
            // A region is exported through its triangles as a DXF mesh, not as a boundary outline.
            var vertices = region.Vertices.Select(x => new Vector3(x.X * scale, x.Y * scale, x.Z * scale));
            var faces = region.Triangles.Select(x => x.ToArray());
            var dxfMesh = new netDxf.Entities.Mesh(vertices, faces)
            {
                Color = new AciColor(region.Color),
            };

            return dxfMesh;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="linearPath">Linear path</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static Polyline3D ToDxf(LinearPath linearPath, double scale = 1.0)
        {
            // Unlike ToDxf2D, this keeps every vertex with its Z and makes no closing check, so a
            // closed path repeats its start point as its last vertex.
            var vertices = linearPath.Vertices.Select(x => new Vector3(x.X * scale, x.Y * scale, x.Z * scale));
            var dxfLinearPath = new Polyline3D(vertices)
            {
                Color = new AciColor(linearPath.Color),
            };

            return dxfLinearPath;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static netDxf.Entities.Line ToDxf(Line line, double scale = 1.0)
        {
            var startPoint = new Vector3(line.StartPoint.X * scale, line.StartPoint.Y * scale, line.StartPoint.Z * scale);
            var endPoint = new Vector3(line.EndPoint.X * scale, line.EndPoint.Y * scale, line.EndPoint.Z * scale);
            var dxfLine = new netDxf.Entities.Line(startPoint, endPoint)
            {
                Color = new AciColor(line.Color),
            };

            return dxfLine;
        }

        /// <summary>
        /// To DXF
        /// </summary>
        /// <param name="arc">Arc</param>
        /// <param name="scale">Scale</param>
        /// <returns>DXF</returns>
        public static Polyline3D ToDxf(Arc arc, double scale = 1.0)
        {
            // дуга в пространстве - ломаная из 32 участков по её точкам
            var vertices = Enumerable.Range(0, 33).Select(i => arc.PointAt(arc.Domain.Min + arc.Domain.Length * i / 32))
                .Select(x => new Vector3(x.X * scale, x.Y * scale, x.Z * scale));
            // The 33 points run from Domain.Min to Domain.Max inclusive, in equal parameter steps.
            // Domain.Length * i is computed as a double before dividing by 32, so no integer
            // truncation occurs; for a domain of 0 to π each step is π/32.
            var dxfLine = new Polyline3D(vertices)
            {
                Color = new AciColor(arc.Color),
            };

            return dxfLine;
        }
    }
}
