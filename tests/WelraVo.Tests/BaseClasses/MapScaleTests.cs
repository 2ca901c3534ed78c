using devDept.Geometry;
using welravo.Maps;
using Xunit;

namespace WelraVo.Tests.BaseClasses
{
    /// <summary>
    /// Масштаб подложки карты (инструмент btnMapScale): картинка масштабируется вместе с объектами
    /// </summary>
    public class MapScaleTests
    {
        // перерисовка картинки идёт через Eyeshot (WPF): здесь только отмечается
        private class Map : CMapBitmap
        {
            /// <summary>
            /// Counts redraws so the test can check that ChangeScale asks for exactly one.
            /// </summary>
            public int Updates;
            public override void UpdateEntities() { Updates++; }
            public override string getDefaultName() { return "Map"; }
        }

        [Fact]
        public void ObjectsScaledAboutTheOriginKeepTheirPlaceOnThePicture()
        {
            var map = new Map { MetersPerPixel = 0.5, Translate = new Vector3D(100, 40, 0) };
            var location = new Point3D(130, 10, 0);
            // The pixel under the object before scaling: (130 − 100)/0.5 = 60 in x.
            Point3D pixel = (location - map.Translate) / map.MetersPerPixel;

            // 0.5·2.5 = 1.25 m per pixel. The pixel stays at 60 only if Translate is scaled as
            // well: (325 − 250)/1.25 = 60.
            map.ChangeScale(2.5);
            // GEOMETRY_CHANGE (IGraphicObjectExtentions.ChangeScale) масштабирует точки и вершины объектов от начала координат
            location *= 2.5;

            Assert.Equal(1.25, map.MetersPerPixel, 12);
            Assert.Equal(1, map.Updates);
            Point3D after = (location - map.Translate) / map.MetersPerPixel;
            Assert.Equal(pixel.X, after.X, 9);
            Assert.Equal(pixel.Y, after.Y, 9);
        }
    }
}
