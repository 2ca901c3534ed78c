/*
 * Tests the rolling-sphere zone calculation. A Newton solver finds sphere centres where the
 * distance to a protector minus R is zero, and a grid of such points is closed into a solid.
 * Sphere reaches the private nested ZoneParameters by reflection for that distance function and a
 * start point. Level adds a second equation that fixes the centre height. Rod and Building set
 * protected fields directly to build protectors without a model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using devDept.Geometry;
using welravo.BaseClasses.Protection;
using welravo.Objects;
using welravo.Objects.Protection;
using Xunit;

namespace WelraVo.Tests.Objects
{
    /// <summary>
    /// Метод катящейся сферы: решатель Ньютона с функцией расстояния калькулятора и тело зоны из сетки
    /// </summary>
    public class CalculatorSphereTests
    {
        internal class Rod : CRod
        {
            /// <summary>
            /// The rod stands at (x, y) on the ground with its top at height h.
            /// </summary>
            public Rod(double x, double y, double h) { _Location = new Point3D(x, y, 0); _Height = h; }
        }

        // расстояние до молниезащиты минус R и начальная точка: закрытые члены CalculatorSphere.ZoneParameters
        private static (Newton.FuncToZero, (double, double, double)) Sphere(ZoneType zone, ISparkProtector protector)
        {
            // ZoneParameters is built from the zone type and a one-element protector list. Both of
            // its methods used here take that protector again as their only argument.
            var type = typeof(CalculatorSphere).GetNestedType("ZoneParameters", BindingFlags.NonPublic);
            var zp = Activator.CreateInstance(type, new object[] { zone, new List<ISparkProtector> { protector } });
            object Call(string name) => type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zp, new object[] { protector });
            return ((Newton.FuncToZero)Call("GetFuncToZero"), ((double, double, double))Call("GetInitPointForSingle"));
        }

        /// <summary>
        /// The plane z = z0 as a function to zero: its value is z − z0 and its gradient is (0, 0,
        /// 1).
        /// </summary>
        private static Newton.FuncToZero Level(double z0) =>
            (double x, double y, double z, out double gx, out double gy, out double gz) => { gx = gy = 0; gz = 1; return z - z0; };

        [Theory]
        [InlineData(ZoneType.r20, 20, 17.3205)] // √(20² − (20 − 10)²) = √300
        [InlineData(ZoneType.r30, 30, 22.3607)] // √(900 − 400)
        [InlineData(ZoneType.r45, 45, 28.2843)] // √(2025 − 1225)
        [InlineData(ZoneType.r60, 60, 33.1662)] // √(3600 − 2500)
        public void SphereOnGroundTouchingTenMetreRodRollsOnCircle(ZoneType zone, double R, double radius)
        {
            // With the centre held at z = R, a sphere touching the 10 m rod top has its centre
            // √(R² − (R − 10)²) away horizontally, for example 17.3205 for R = 20.
            var (f, init) = Sphere(zone, new Rod(5, -3, 10));

            // The condition z > R − 0.1 accepts only centres on the fixed level, and TrySolveMany
            // collects several of them along the circle.
            Assert.True(Newton.TrySolveMany(init, (x, y, z) => z > R - 0.1, CancellationToken.None, out var centres, f, Level(R)));
            Assert.All(centres, c =>
            {
                // решатель стоит при |f| ≤ 0,1 м: по радиусу до ~0,33 м при R = 60
                Assert.Equal(radius, Math.Sqrt((c.x - 5) * (c.x - 5) + (c.y + 3) * (c.y + 3)), 0.4);
                Assert.Equal(R, c.z, 0.1);
            });
            // Centres on opposite sides of the rod show that the solutions cover the circle and
            // not one spot.
            Assert.Contains(centres, c => c.x < 5 && c.y < -3); // обход круга дошёл до обеих сторон
            Assert.Contains(centres, c => c.x > 5 && c.y > -3);
        }

        [Fact]
        public void NewtonFailsWithoutAnAcceptedRoot()
        {
            var (f, init) = Sphere(ZoneType.r20, new Rod(0, 0, 10));
            // центр на высоте 50 м не бывает в 20 м от вершины 10-метрового стержня
            Assert.False(Newton.TrySolve(init, new[] { f, Level(50) }, (x, y, z) => true, out _));
            // корень есть, но условие его отвергает
            Assert.False(Newton.TrySolve(init, new[] { f, Level(20) }, (x, y, z) => z > 25, out var point));
            // Even when it fails, TrySolve returns the point it reached, here the rejected root at
            // z = 20.
            Assert.Equal(20, point.z, 0.1);
        }

        private class Building : CBuilding
        {
            /// <summary>
            /// The footprint is a side×side square at the origin. _Level is the base height and
            /// _Height is added to it for the roof.
            /// </summary>
            public Building(double level, double height, double side)
            {
                _Level = level;
                _Height = height;
                _Vertices = new List<Point3D> { new(0, 0, 0), new(side, 0, 0), new(side, side, 0), new(0, side, 0) };
                // afterLoad runs after the fields are set, because the roof polygon is built from
                // them.
                afterLoad(); // многоугольник крыши
            }
        }

        [Fact]
        public void SphereTouchesGridRoofOfRaisedBuildingWhereItIsDrawn()
        {
            // здание 10 м на отметке 5 м: крыша с сеткой на высоте 15 м
            var (f, _) = Sphere(ZoneType.r20, new Building(5, 10, 10));

            // Roof 15 plus R = 20 puts the centre at 35 over the roof. At (5, −20, 15) the centre
            // is 20 m from the roof edge y = 0 at roof height.
            Assert.Equal(0, f(5, 5, 35, out _, out _, out _), 9);    // шар лежит на крыше
            Assert.Equal(0, f(5, -20, 15, out _, out _, out _), 9);  // шар касается края крыши сбоку
        }

        [Fact]
        public void GridBecomesClosedSolidDownToGround()
        {
            var rod = new Rod(0, 0, 5);
            var grid = new CalculationMesh(5);
            // i / 3 and i % 3 fill a 3×3 grid at x, y = 0..2, with every point tied to the 5 m
            // rod.
            for (int i = 0; i < 9; i++)
                grid.AddPoint(i / 3, i % 3, rod);

            var solid = CalculatorSphere.BuildSolidMesh(grid);

            // Each triangle adds its three directed edges. In a closed, consistently oriented mesh
            // every edge appears reversed in a neighbouring triangle.
            var edges = new HashSet<(int, int)>(solid.Triangles.SelectMany(t => new[] { (t.V1, t.V2), (t.V2, t.V3), (t.V3, t.V1) }));
            Assert.All(edges, e => Assert.Contains((e.Item2, e.Item1), edges)); // замкнуто: у ребра две грани
            // The solid reaches down to −0.1, just below ground, and up to the grid height 5.
            Assert.Equal(-0.1, solid.Vertices.Min(v => v.Z), 9);
            Assert.Equal(5, solid.Vertices.Max(v => v.Z), 9);
            // A slice at z = 2 gives a single contour around the 2 × 2 m square that the grid
            // spans.
            var ring = Assert.Single(MeshBooleanHelper.SliceContours(new() { solid }, 2));
            Assert.Equal(4, MeshBooleanHelper.SignedArea(MeshBooleanHelper.ToPlane(ring, Plane.XY)), 6); // 2 × 2 м

            var single = new CalculationMesh(5);
            single.AddPoint(0, 0, rod);
            // A single grid point cannot span a surface, so no solid is built and null is
            // returned.
            Assert.Null(CalculatorSphere.BuildSolidMesh(single));
        }
    }
}
