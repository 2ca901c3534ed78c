/*
 * Tests DxfConverter, which turns Eyeshot scene entities into netDxf entities. Some tests check
 * the returned entity list directly. Others save a DxfDocument and search the text of the file.
 * The Save helper writes the document to a temporary file, reads it back as trimmed lines and
 * deletes the file, so assertions look up DXF entity names and group codes in a plain string
 * array. The tests share no state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using netDxf;
using welravo.BaseClasses;
using Xunit;

namespace WelraVo.Tests.BaseClasses
{
    /// <summary>
    /// Перевод сущностей сцены в DXF и запись файла
    /// </summary>
    public class DxfExportTests
    {
        private static string[] Save(DxfDocument document)
        {
            // A random temporary name keeps separate runs from writing to the same file.
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dxf");
            try
            {
                document.Save(fileName);
                // Trimming each line lets exact matches such as "LINE" or "11" work whatever
                // spacing surrounds the value on its line.
                return File.ReadAllLines(fileName).Select(l => l.Trim()).ToArray();
            }
            finally
            {
                // The finally block removes the file even when saving or reading throws.
                File.Delete(fileName);
            }
        }

        [Fact]
        public void EntitiesAreWrittenScaledInTheirGroup()
        {
            var entities = new List<Entity>
            {
                new Line(new Point3D(0, 0, 0), new Point3D(10, 0, 5)),
                new LinearPath(new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(1, 1, 0)),
                Mesh.CreateCone(2, 0, 3, 8),
                new Picture(Plane.XY, 1, 1, null, false),
            };

            var document = new DxfDocument();
            // Scale 1000 multiplies every coordinate, so the line end (10, 0, 5) is expected as
            // (10000, 0, 5000). The cone mesh and the picture are converted too, but only LINE,
            // POLYLINE and GROUP are checked.
            document.Groups.Add(DxfConverter.ToDxfGroup("Зоны", entities, 1000));
            string[] lines = Save(document);

            Assert.Contains("LINE", lines);
            Assert.Contains("POLYLINE", lines);
            Assert.Contains("GROUP", lines);
            // Group codes 11 and 31 are searched from the LINE position onward, so they are that
            // line's end-point X and Z. The value sits on the line after each code.
            int line = System.Array.IndexOf(lines, "LINE");
            int x2 = System.Array.IndexOf(lines, "11", line);
            Assert.Equal(10000, double.Parse(lines[x2 + 1], System.Globalization.CultureInfo.InvariantCulture));
            int z2 = System.Array.IndexOf(lines, "31", line);
            Assert.Equal(5000, double.Parse(lines[z2 + 1], System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ArcKeepsItsCurveInSpace()
        {
            // провис троса: дуга в вертикальной плоскости
            var arc = new Arc(new Point3D(0, 0, 10), new Point3D(5, 0, 9), new Point3D(10, 0, 10), false);

            // An arc is expected to become a single 3D polyline, not a DXF arc. Its first, middle
            // and last vertices must reproduce the three defining points, so the sag in the XZ
            // plane is kept.
            var polyline = Assert.IsType<netDxf.Entities.Polyline3D>(DxfConverter.ToDxf(new Entity[] { arc }).Single());

            Vector3 first = polyline.Vertexes.First(), middle = polyline.Vertexes[polyline.Vertexes.Count / 2], last = polyline.Vertexes.Last();
            Assert.Equal((0, 10), (first.X, first.Z));
            // Rounding to 9 places absorbs floating-point error from sampling the arc. Middle Y is
            // compared exactly because the whole arc lies in Y = 0.
            Assert.Equal((5, 0, 9), (System.Math.Round(middle.X, 9), middle.Y, System.Math.Round(middle.Z, 9)));
            Assert.Equal((10, 10), (System.Math.Round(last.X, 9), System.Math.Round(last.Z, 9)));
        }

        [Fact]
        public void PlanEntitiesBecomeFlatPolylines()
        {
            // With scale 1 and the flag true, both the circle and the line at height 3 must come
            // out as 2D polylines, one per input entity.
            List<netDxf.Entities.EntityObject> dxf = DxfConverter.ToDxf(new Entity[] { new Circle(new Point3D(5, 5, 0), 2), new Line(new Point3D(0, 0, 3), new Point3D(4, 0, 3)) }, 1, true);

            Assert.Equal(2, dxf.Count);
            Assert.All(dxf, e => Assert.IsType<netDxf.Entities.Polyline2D>(e));
        }
    }
}
