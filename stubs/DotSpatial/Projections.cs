// Stand-in for DotSpatial.Projections (coordinate systems and reprojection), which can't be had here.
// Only the two systems the map layer uses are known: geographic WGS 84 (longitude and latitude in degrees)
// and spherical Web Mercator (EPSG:3857, metres on a sphere of radius 6378137); Reproject converts
// between them for real.
using System;

namespace DotSpatial.Projections
{
	/// <summary>A coordinate system.</summary>
	public class ProjectionInfo
	{
		internal enum Kind
		{
			Wgs84LonLat,
			WebMercator,
		}

		internal ProjectionInfo(Kind kind, string name)
		{
			CoordinateSystem = kind;
			Name = name;
		}

		internal Kind CoordinateSystem { get; }

		/// <summary>Name of the coordinate system.</summary>
		public string Name { get; }

		public override string ToString() => Name;
	}

	/// <summary>The known coordinate systems: KnownCoordinateSystems.Geographic.World.WGS1984, .Projected.World.WebMercator.</summary>
	public static class KnownCoordinateSystems
	{
		public static GeographicCategories Geographic { get; } = new GeographicCategories();

		public static ProjectedCategories Projected { get; } = new ProjectedCategories();

		public class GeographicCategories
		{
			internal GeographicCategories() { }

			public GeographicWorld World { get; } = new GeographicWorld();
		}

		public class GeographicWorld
		{
			internal GeographicWorld() { }

			/// <summary>WGS 84 (EPSG:4326): X = longitude, Y = latitude, degrees.</summary>
			public ProjectionInfo WGS1984 { get; } = new ProjectionInfo(ProjectionInfo.Kind.Wgs84LonLat, "WGS 84");
		}

		public class ProjectedCategories
		{
			internal ProjectedCategories() { }

			public ProjectedWorld World { get; } = new ProjectedWorld();
		}

		public class ProjectedWorld
		{
			internal ProjectedWorld() { }

			/// <summary>WGS 84 / Pseudo-Mercator (EPSG:3857): metres on a sphere of radius 6378137.</summary>
			public ProjectionInfo WebMercator { get; } = new ProjectionInfo(ProjectionInfo.Kind.WebMercator, "WGS 84 / Pseudo-Mercator");
		}
	}

	/// <summary>Reprojection of point arrays.</summary>
	public static class Reproject
	{
		/// <summary>Sphere radius of Web Mercator, metres.</summary>
		public const double EarthRadius = 6378137.0;

		/// <summary>Latitude limit of Web Mercator (the square map), degrees; latitudes beyond it are clamped to it.</summary>
		public const double MaxLatitude = 85.0511287798066;

		/// <summary>
		/// Converts <paramref name="numPoints"/> points from <paramref name="startIndex"/> in place:
		/// <paramref name="xy"/> holds x, y pairs; <paramref name="z"/> (may be null) is left as it is,
		/// as both systems share the heights.
		/// </summary>
		public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
		{
			if (xy == null)
				throw new ArgumentNullException(nameof(xy));
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			if (dest == null)
				throw new ArgumentNullException(nameof(dest));
			if (startIndex < 0 || numPoints < 0 || (startIndex + numPoints) * 2 > xy.Length)
				throw new ArgumentOutOfRangeException(nameof(numPoints));
			if (source.CoordinateSystem == dest.CoordinateSystem)
				return;

			for (int i = startIndex; i < startIndex + numPoints; i++)
			{
				double x = xy[2 * i], y = xy[2 * i + 1];
				if (source.CoordinateSystem == ProjectionInfo.Kind.Wgs84LonLat && dest.CoordinateSystem == ProjectionInfo.Kind.WebMercator)
					LonLatToWebMercator(x, y, out x, out y);
				else if (source.CoordinateSystem == ProjectionInfo.Kind.WebMercator && dest.CoordinateSystem == ProjectionInfo.Kind.Wgs84LonLat)
					WebMercatorToLonLat(x, y, out x, out y);
				else
					throw new NotSupportedException($"Reprojection from {source} to {dest} is not supported.");
				xy[2 * i] = x;
				xy[2 * i + 1] = y;
			}
		}

		private static void LonLatToWebMercator(double lon, double lat, out double x, out double y)
		{
			lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, lat));
			x = EarthRadius * lon * Math.PI / 180.0;
			y = EarthRadius * Math.Log(Math.Tan(Math.PI / 4.0 + lat * Math.PI / 360.0));
		}

		private static void WebMercatorToLonLat(double x, double y, out double lon, out double lat)
		{
			lon = x / EarthRadius * 180.0 / Math.PI;
			lat = (2.0 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2.0) * 180.0 / Math.PI;
		}
	}
}
