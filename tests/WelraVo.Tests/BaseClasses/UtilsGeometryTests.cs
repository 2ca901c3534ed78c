/*
 * Checks polygon helpers in welravo.Utils against closed-form areas. Square builds a
 * counter-clockwise square from its lower-left corner and side length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Xunit;
using Utils = welravo.Utils;

namespace WelraVo.Tests.BaseClasses
{
    /// <summary>
    /// Геометрические помощники Utils, на которых стоят расчёт и редактирование
    /// </summary>
    public class UtilsGeometryTests
    {
        private static Polygon2D Square(double x0, double y0, double side) =>
            new Polygon2D(new List<Point2D> { new Point2D(x0, y0), new Point2D(x0 + side, y0), new Point2D(x0 + side, y0 + side), new Point2D(x0, y0 + side) });

        [Fact]
        public void CircleUnitedWithAnOverlappingSquareIsOneOutline()
        {
            Polygon2D circle = Utils.GetCirclePolygon(new Point2D(10, 0), 5);
            // The circle is approximated by 28 vertices, all exactly on the radius, so its area is
            // that of an inscribed 28-gon rather than πr².
            Assert.Equal(28, circle.Points.Length);
            Assert.All(circle.Points, p => Assert.Equal(5, Point2D.Distance(p, new Point2D(10, 0)), 9));

            Polygon2D[] union = Utils.GetPolygonsUnion(Square(0, -5, 10), circle);
            double area = Math.Abs(Utility.PolygonArea(union[0].Points.ToList()));
            // The square covers x 0..10, so exactly half of the 28-gon centred at (10, 0) lies
            // outside it. That half is 14 triangles of ½·r²·sin(2π/28) with r² = 25, added to the
            // square's 100.
            double halfCircle = 0.5 * 28 * 0.5 * 25 * Math.Sin(2 * Math.PI / 28);
            Assert.Equal(100 + halfCircle, area, 6);

            // Disjoint polygons have no single outline, and the union is expected to throw
            // ArgumentException instead of returning two parts.
            Assert.Throws<ArgumentException>(() => Utils.GetPolygonsUnion(Square(0, 0, 1), Utils.GetCirclePolygon(new Point2D(50, 50), 1)));
        }

        [Fact]
        public void OutlineIsScaledToTheAskedArea()
        {
            var outline = new List<Point3D> { new Point3D(0, 0, 0), new Point3D(20, 0, 0), new Point3D(20, 20, 0), new Point3D(0, 20, 0) };

            // A 20×20 outline of area 400 scaled to area 100 shrinks by √(100/400) = 0.5. A mean X
            // of 10 after scaling shows the scaling is about the centre (10, 10); scaling about
            // the origin would give 5.
            List<Point3D> scaled = Utils.ScalePointsToSquare(outline, 100);

            Assert.Equal(100, Math.Abs(Utility.PolygonArea(scaled)), 0);
            Assert.Equal(10, scaled.Average(p => p.X), 6);
        }
    }
}
