/*
 * Tests CMapLayer, which maps a pixel of a map image to longitude and latitude from one anchor
 * pixel and a zoom level, and its static MapSize and GroundResolution helpers. GetLonLat writes
 * its result over the array it is given, so each test reads back the same array.
 */
using welravo.GEO;
using Xunit;

namespace WelraVo.Tests.BaseClasses
{
    /// <summary>
    /// Привязка картинки карты к координатам (Web Mercator)
    /// </summary>
    public class MapLayerTests
    {
        [Fact]
        public void PixelsOfTheMapImageGiveLongitudeAndLatitude()
        {
            // точка привязки в центре картинки 512x512 на 15-м уровне
            var layer = new CMapLayer(new Rectangle(0, 0, 512, 512), new Mapping(256, 256, 37.6173, 55.7558), 15);

            double[] center = { 256, 256 };
            layer.GetLonLat(center);
            Assert.Equal(37.6173, center[0], 6);
            Assert.Equal(55.7558, center[1], 6);

            double[] corner = { 512, 256 };
            layer.GetLonLat(corner);
            // Moving 256 pixels right adds 256 of the MapSize(15) pixels that span 360 degrees,
            // because longitude is linear in x under Web Mercator.
            Assert.Equal(37.6173 + 256 * 360.0 / CMapLayer.MapSize(15), corner[0], 6);
        }

        [Fact]
        public void RowsOfTheImageCountFromTheTopDown()
        {
            // точка привязки выше центра картинки; строки пикселей идут сверху вниз
            var layer = new CMapLayer(new Rectangle(0, 0, 512, 512), new Mapping(256, 100, 37.6173, 55.7558), 15);

            double[] mapped = { 256, 100 };
            layer.GetLonLat(mapped);
            Assert.Equal(55.7558, mapped[1], 6);

            double[] top = { 256, 0 };
            layer.GetLonLat(top);
            // Row 0 is above anchor row 100, so its latitude must be larger: pixel rows grow
            // downward while latitude grows northward.
            Assert.True(top[1] > mapped[1]);
        }

        [Fact]
        public void GroundResolutionShrinksTowardsThePoles()
        {
            // At zoom 0 on the equator one pixel covers about 156543 m. Latitude 60 halves it
            // because cos 60° = 0.5. Latitude 89 must give the same value as the Mercator limit
            // 85.05112878.
            Assert.Equal(156543.03392, CMapLayer.GroundResolution(0, 0), 4);
            Assert.Equal(CMapLayer.GroundResolution(0, 10) / 2, CMapLayer.GroundResolution(60, 10), 6);
            Assert.Equal(CMapLayer.GroundResolution(85.05112878, 3), CMapLayer.GroundResolution(89, 3), 9);
        }
    }
}
