/*
 * Routes map browser work to the Yandex or OpenStreetMap handler, chosen by a substring of the
 * address, with one shared instance of each. When neither matches, it falls back to an empty
 * script or to zeroed, unparsed coordinates. It also gives the distance in meters between two
 * longitude/latitude points.
 */
using System;
using telrara.Common;
using System.Windows.Controls;
using System.Device.Location;
using System.Linq;

namespace welravo.MapBrowser
    {
    public class MapHelper
        {
        static CMapYandex yandex = new CMapYandex();
        static CMapOpenStreetMap osm = new CMapOpenStreetMap();

        static GeoCoordinate _geo1 = new GeoCoordinate();
        static GeoCoordinate _geo2 = new GeoCoordinate();

        public static string GetRemovalControlsScript(string address)
            {
            string script = "{}";

            var map = GetMap(address);

            if (map != null)
                script = map.GetRemovalControlsScript();

            return script;
            }

        /// <summary>
        /// Yandex is checked first; an address matching neither yields null.
        /// </summary>
        static IMapBrowser GetMap(string address)
            {
            IMapBrowser map = null;

            if(address.Contains("yandex."))
                {
                map = yandex;
                }
            else if(address.Contains("openstreetmap.org"))
                {
                map = osm;
                }

            return map;
            }

        /// <summary>
        /// убирает элементы управления карты со страницы браузера
        /// </summary>
        /// <param name="webBrowser"></param>
        public static void RemoveControls(WebBrowser webBrowser)
            {
            // The handler is chosen from the browser's current Source address, so this needs a
            // loaded page.
            var map = GetMap(webBrowser.Source.ToString());

            if(map!=null)
            map.RemoveControls(webBrowser);
            }

        /// <summary>
        /// Поиск по ссылке параметров отображаемой карты в веб браузере
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="z"></param>
        public static bool ParseCoords(Uri uri, out double latitude, out double longitude, out double z)
            {
            bool isParsed = false;

            // Outputs are zeroed first so they hold 0 when no handler matches.
            var map = GetMap(uri.ToString());

            latitude = 0;
            longitude = 0;
            z = 0;

            if(map!=null)
            isParsed = map.ParseCoords(uri, out latitude, out longitude, out  z);

            return isParsed;
            }

        public static bool ParseCoords(string url, out double latitude, out double longitude, out double z)
            {
            bool isParsed = false;

            var map = GetMap(url);

            latitude = 0;
            longitude = 0;
            z = 0;

            if (map != null)
                isParsed = map.ParseCoords(url, out latitude, out longitude, out z);

            return isParsed;
            }

        /// <summary>
        /// Longitude comes before latitude in each pair. Two static GeoCoordinate objects are
        /// overwritten on every call, and GetDistanceTo gives the result in meters. GeoCoordinate
        /// throws on latitudes outside -90 to 90 and longitudes outside -180 to 180.
        /// </summary>
        public static double DistanceMeters(double LongitudeDeg1, double LatitudeDeg1, double LongitudeDeg2, double LatitudeDeg2)
            {
            _geo1.Longitude = LongitudeDeg1;
            _geo1.Latitude = LatitudeDeg1;
            _geo2.Longitude = LongitudeDeg2;
            _geo2.Latitude= LatitudeDeg2;
            return _geo1.GetDistanceTo(_geo2);
            }
        }
    }
