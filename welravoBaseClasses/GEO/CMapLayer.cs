using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using DotSpatial.Data;
using DotSpatial.Projections;

namespace welravo.GEO
    {
    public class Rectangle
        {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public Rectangle(double x, double y, double width, double height)
            {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            }
        }

    /// <summary>
    /// Ties a pixel position X,Y in the image to a longitude and latitude.
    /// </summary>
    public class Mapping
        {
        public double X;
        public double Y;
        public double Longitude;

        public double Latitude;

        public Mapping(double x, double y, double longitude, double latitude)
            {
            X = x;
            Y = y;
            Longitude = longitude;
            Latitude = latitude;
            }
        }

    public class CMapLayer
        {
        private Extent _extent;

        public const double EarthRadiusMeters = 6378137;

        public const double MinLongitude = -180.0, MinLatitude = -85.05112878,
                            MaxLongitude = 180.0, MaxLatitude = 85.05112878;

        public const double MaxWebMercX = 20037497.2108402;
        public const double MaxWebMercY = 20037508.3430388;

        public Rectangle ImageRectangle { get; }
        public Mapping MappingPoint { get; }

        public ProjectionInfo Projection { get; set; }

        /// <summary>
        /// Geographic WGS 1984. It is the source system for the mapping point and the target of
        /// GetLonLat.
        /// </summary>
        ProjectionInfo LonLat_Projection = KnownCoordinateSystems.Geographic.World.WGS1984;

        private double[] _z = new double[1];

        public static double Clamp(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        /// <summary>
        /// Gets Ground resolution in meters per pixel at a specified latitude and level of detail
        /// >>Description at https://msdn.microsoft.com/en-us/library/bb259689.aspx
        /// </summary>
        /// <param name="latitude" > Latitude ( in degrees) at which to measure theground resolution</param>
        /// <param name="levelOfDetail" >Level of detail, from 1 (lowest detail) to 23 (highest detail)</param>
        /// <returns > The ground resolution, in meters per pixel</returns>
        public static double GroundResolution(double latitude, double levelOfDetail)
        {
            latitude = Clamp(latitude, MinLatitude, MaxLatitude);
            // cos(lat)·2πR divided by the map size. At the equator, level 1 gives 40075016.7 / 512
            // ≈ 78271.5 m per pixel.
            return Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * EarthRadiusMeters / MapSize(levelOfDetail);
        }

        public static double WebMercResolution(double latitude, double levelOfDetail)
        {
            // Mercator units per pixel, the same at every latitude. Level 1 gives 2·MaxWebMercY /
            // 512 ≈ 78271.5.
            return (2 * MaxWebMercY) / MapSize(levelOfDetail);
        }

        /// <summary>
        /// Determines the map width and height (in pixels) at a specified level of detail.
        /// >>Description at https://msdn.microsoft.com/en-us/library/bb259689.aspx
        /// </summary>
        /// <param name="levelOfDetail" >Level of detail, from 1 (lowest detail) to 23 (highest detail)</param>
        /// <returns > The map width and height, in pixels</returns>
        public static double MapSize(double levelOfDetail)
        {
            // For example, level 1 gives 512 and level 10 gives 262144.
            return 256 * Math.Pow(2, levelOfDetail);
        }

        public ulong GetNumTiles(int zoom)
        {
            // Tiles per side are 2^zoom, and the total is that squared; zoom 3 gives 64. C# masks
            // int shift counts to five bits, so zoom 32 yields 1.
            ulong ret = (uint) (1 << zoom );
            ret *= ret;
            return ret;
        }

        public CMapLayer(Rectangle imageRectangle, Mapping mappingPoint, double zoom)
            {
            ImageRectangle = imageRectangle;
            MappingPoint = mappingPoint;

            Projection = KnownCoordinateSystems.Projected.World.WebMercator;

            CalcExtent(zoom);
            }

        /// <summary>
        /// Splits the image around the mapping pixel in proportion to its position. For example, in
        /// an image 1000 wide with mapping X at 250, a quarter of the width lies left of the point.
        /// yratio is measured from the bottom, because pixel Y grows downward.
        /// </summary>
        private void CalcExtent(double zoom)
        {
            var lonlat = new double[] {MappingPoint.Longitude, MappingPoint.Latitude};
            var z = new double[1];

            var xratio = MappingPoint.X/ImageRectangle.Width;
            var yratio = 1 - MappingPoint.Y/ImageRectangle.Height;

            //перепроецируем долготу и градусы в проекцию движка
            Reproject.ReprojectPoints(lonlat, z, LonLat_Projection, Projection, 0, 1);

            double res = WebMercResolution(MappingPoint.Latitude,zoom);

            double widthA = res * ImageRectangle.Width * xratio;
            double heightA = res * ImageRectangle.Height * yratio;

            double widthB = res * ImageRectangle.Width - widthA;
            double heightB = res * ImageRectangle.Height - heightA;

            _extent = new Extent(
                        lonlat[0] - widthA,
                        lonlat[1] - heightA,
                        lonlat[0] + widthB,
                        lonlat[1] + heightB);//новый метод разделения привязанного пикселя
                                        // пропорционально центру изображения
        }

        public void GetLonLat(double[] xy)
        {
            PixelToProj(xy);

            Reproject.ReprojectPoints(xy,_z, Projection, LonLat_Projection, 0, 1);
        }

        /// <summary>
        /// xy holds interleaved x,y pairs and is overwritten in place. Nothing changes while the
        /// extent is null.
        /// </summary>
        public void PixelToProj(double[] xy)
        {
            var extent = _extent;
            if(extent != null)
            {
            for (int i = 0; i < xy.Length; i += 2)
                {
                xy[i] = (xy[i] - ImageRectangle.X) * extent.Width / ImageRectangle.Width + extent.MinX;
                // Pixel Y grows downward, so it is measured down from MaxY.
                xy[i + 1] = extent.MaxY - (xy[i + 1] - ImageRectangle.Y) * extent.Height / ImageRectangle.Height;
            }
        }
        }
        }
    }
