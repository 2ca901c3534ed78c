/*
 * Cuts the zone A body of a single rod with horizontal and vertical planes and checks the contours
 * against a cone of height h0 and base radius r0. Horizontal and Vertical are test subclasses that
 * expose the protected SectionPlane, and Horizontal also applies the section's ring adjustment
 * after slicing. The zone mesh comes from the protection entity builder for a rod at (10; 20) with
 * h0 = 25,5 and r0 = 31,2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.Objects.Protection;
using welravo.Objects.Results;
using Xunit;

namespace WelraVo.Tests.Objects
{
    /// <summary>
    /// Сечения тела зоны защиты горизонтальной и вертикальной плоскостью
    /// </summary>
    public class ZoneSectionTests
    {
        /// <summary>
        /// Cut repeats the section's slicing: contours of the single zone mesh in SectionPlane,
        /// then AdjustRings on them in place.
        /// </summary>
        private class Horizontal : CHorizontalSection
        {
            public List<List<Point3D>> Cut(Mesh zone)
            {
                var rings = MeshBooleanHelper.SliceContours(new() { zone }, SectionPlane);
                AdjustRings(rings);
                return rings;
            }
        }

        private class Vertical : CVerticalSection
        {
            /// <summary>
            /// Sets the vertex list directly, so no object tree is needed.
            /// </summary>
            public Vertical(params Point3D[] vertices) { _Vertices = vertices.ToList(); }
            public Plane Plane => SectionPlane;
        }

        // зона А стержня h = 30 м в точке (10; 20): h0 = 25,5 м, r0 = 31,2 м
        private static Mesh RodZoneA()
        {
            var solids = new List<Mesh>();
            // The builder appends bodies to solids; Assert.Single requires exactly one body for
            // one rod.
            ProtectionEntityBuilder.GetRodZone(new CalculatorSphereTests.Rod(10, 20, 30), 25.5, 31.2, solids);
            return Assert.Single(solids);
        }

        /// <summary>
        /// The radius shrinks linearly from r0 at the ground to zero at h0: at 12,75 it is
        /// 31,2·12,75/25,5 = 15,6.
        /// </summary>
        [Theory]
        [InlineData(12.75, 15.6)]   // rx = 31,2·(25,5 − 12,75)/25,5
        [InlineData(0, 31.187765)] // на уровне земли режется на 0,01 м: 31,2·25,49/25,5
        public void HorizontalSectionOfRodZoneIsCircleOfRx(double level, double rx)
        {
            var ring = Assert.Single(new Horizontal { Height = level }.Cut(RodZoneA()));

            Assert.All(ring, p =>
            {
                Assert.Equal(rx, Math.Sqrt((p.X - 10) * (p.X - 10) + (p.Y - 20) * (p.Y - 20)), 5);
                Assert.Equal(level, p.Z, 9);
            });
            // A positive signed area in the XY plane means counter-clockwise order, which the
            // outer ring must have.
            Assert.True(MeshBooleanHelper.SignedArea(MeshBooleanHelper.ToPlane(ring, Plane.XY)) > 0); // наружный — против часовой
        }

        [Fact]
        public void VerticalSectionThroughRodIsTriangleOfH0AndR0()
        {
            // The line runs along y = 20 through the rod at x = 10, which lies 50 m from the start
            // at x = −40, so flattened X is measured from that start.
            var section = new Vertical(new Point3D(-40, 20, 0), new Point3D(60, 20, 0));
            var ring = Assert.Single(MeshBooleanHelper.SliceContours(new() { RodZoneA() }, section.Plane));
            var flat = MeshBooleanHelper.ToPlane(ring, section.Plane);

            Assert.Equal(18.8, flat.Min(p => p.X), 4);  // 50 − 31,2 от начала сечения
            Assert.Equal(81.2, flat.Max(p => p.X), 4);  // 50 + 31,2
            Assert.Equal(25.5, flat.Max(p => p.Y), 4);
            // Triangle area ½·62,4·25,5 = 795,6; the sign follows the ring's direction, so only
            // the magnitude is checked.
            Assert.Equal(795.6, Math.Abs(MeshBooleanHelper.SignedArea(flat)), 3); // ½·62,4·25,5
        }

        [Fact]
        public void VerticalSectionOfCoincidentPointsHasNoPlane()
        {
            // A single point, or two points with the same X and Y, define no vertical plane, so
            // the plane is null.
            Assert.Null(new Vertical(new Point3D(1, 1, 0)).Plane);
            Assert.Null(new Vertical(new Point3D(1, 1, 0), new Point3D(1, 1, 5)).Plane);
        }
    }
}
