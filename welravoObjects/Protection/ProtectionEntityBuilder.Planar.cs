using telrara.Objects;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;

namespace welravo.Objects.Protection
{
    internal partial class ProtectionEntityBuilder
    {
        /// <summary>
        /// Плоский четырехугольник a-b-c-d из двух треугольников (a, b, c) и (c, d, a):
        /// "палатка" между зонами от точек касания до вершин зон (так же его замыкает AddTentSolid).
        /// </summary>
        static private Mesh GetPlanarQuadMesh(Point3D a, Point3D b, Point3D c, Point3D d)
        {
            // Both triangles share the diagonal a-c and follow the a-b-c-d winding, so argument
            // order sets the face orientation. Non-coplanar points fold along a-c.
            return new Mesh(
                new Point3D[] { a, b, c, d },
                new IndexTriangle[] { new IndexTriangle(0, 1, 2), new IndexTriangle(2, 3, 0) });
        }

        /// <summary>
        /// Зона внутри треугольника трех молниеотводов, каждая пара которых дает зону:
        /// кровля от вершин зон молниеотводов (h0) к серединам пар на высотах hc -
        /// гребни зон пар (GetLinkZone: вершина - середина пары на высоте hc) замыкаются внутри треугольника.
        /// Тело зоны (кровля, стены до земли и дно) добавляется в solids.
        /// </summary>
        public static IEnumerable<Mesh> GetRodsTripleZone(CRod r1, CRod r2, CRod r3, double h01, double h02, double h03, double hc12, double hc23, double hc31, List<Mesh> solids)
        {
            var result = new List<Mesh>();

            Point3D p1 = r1.Location, p2 = r2.Location, p3 = r3.Location;

            // Молниеотводы на одной прямой треугольника не образуют
            double doubleArea = (p2.X - p1.X) * (p3.Y - p1.Y) - (p3.X - p1.X) * (p2.Y - p1.Y);
            // Twice the signed XY area of the rod triangle. Below 1e-6 the rods count as
            // collinear, for example (0,0),(1,0),(2,0) gives 0. In that case nothing is returned
            // and nothing is added to solids.
            if (Math.Abs(doubleArea) < 1e-6)
                return result;

            var pole1 = new Point3D(p1.X, p1.Y, h01);
            var pole2 = new Point3D(p2.X, p2.Y, h02);
            var pole3 = new Point3D(p3.X, p3.Y, h03);
            var top12 = new Point3D((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, hc12);
            var top23 = new Point3D((p2.X + p3.X) / 2, (p2.Y + p3.Y) / 2, hc23);
            var top31 = new Point3D((p3.X + p1.X) / 2, (p3.Y + p1.Y) / 2, hc31);

            // One corner triangle per pole with its two adjacent midpoints, plus the central
            // triangle of the midpoints.
            var roof = new Mesh(
                new Point3D[] { pole1, pole2, pole3, top12, top23, top31 },
                new IndexTriangle[]
                {
                    new IndexTriangle(0, 3, 5),
                    new IndexTriangle(1, 4, 3),
                    new IndexTriangle(2, 5, 4),
                    new IndexTriangle(3, 4, 5)
                });
            roof.EntityData = new CGroupObject(new CRod[] { r1, r2, r3 });
            result.Add(roof);

            if (solids != null)
            {
                var sb = new SolidMeshBuilder();
                sb.AddTriangle(pole1, top12, top31);
                sb.AddTriangle(pole2, top23, top12);
                sb.AddTriangle(pole3, top31, top23);
                sb.AddTriangle(top12, top23, top31);
                // The boundary loop alternates pole and midpoint around the triangle, so the walls
                // follow the roof edge.
                AddWallsAndBottom(sb, new Point3D[] { pole1, top12, pole2, top23, pole3, top31 });
                solids.Add(sb.Build());
            }

            return result;
        }
    }
}
