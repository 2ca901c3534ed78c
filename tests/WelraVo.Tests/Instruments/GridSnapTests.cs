using devDept.Geometry;
using Xunit;

namespace WelraVo.Tests.Instruments
{
    /// <summary>
    /// Привязка к сетке, которой инструменты рисования, выбора и правки вершин подгоняют точку мыши
    /// </summary>
    public class GridSnapTests
    {
        /// <summary>
        /// Each axis goes to the nearest multiple of the step: −0.74 with step 0.5 goes to −0.5,
        /// which is nearer than −1.0.
        /// </summary>
        [Theory]
        [InlineData(1.2, 1.7, 1, 1, 2)]
        [InlineData(1.3, -0.74, 0.5, 1.5, -0.5)]
        [InlineData(12.4, 37.6, 5, 10, 40)]
        public void PointGoesToTheNearestGridNodeAndKeepsItsHeight(double x, double y, double step, double snappedX, double snappedY)
        {
            var point = new Point3D(x, y, 3.3);

            // The point is changed in place; Z is never snapped.
            welravo.Utils.SnapToGrid(point, step);

            Assert.Equal(snappedX, point.X, 9);
            Assert.Equal(snappedY, point.Y, 9);
            Assert.Equal(3.3, point.Z);
        }
    }
}
