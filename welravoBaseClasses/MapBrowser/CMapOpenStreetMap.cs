/*
 * Reads zoom, latitude and longitude from an OpenStreetMap map address; control removal does
 * nothing, and its script is an empty object literal.
 */
using System;
using System.Globalization;
using System.Web;
using System.Windows.Controls;
using mshtml;

namespace welravo.MapBrowser
    {
    public class CMapOpenStreetMap : IMapBrowser
        {
        public bool ParseCoords(Uri uri, out double latitude, out double longitude, out double z)
            {
            var fragment = HttpUtility.UrlDecode(uri.Fragment);
            return ParseCoords(fragment, out latitude, out longitude, out z);
            }

        /// <summary>
        /// Splits on '=' and '/' and takes the three parts after "#map" as zoom, latitude and
        /// longitude. For example, "#map=5/10.5/20.25" gives z 5, latitude 10.5 and longitude
        /// 20.25. A non-integer zoom, a bad number or too few parts throws, and the catch turns
        /// that into false.
        /// </summary>
        public bool ParseCoords(string url, out double latitude, out double longitude, out double z)
            {
            latitude = longitude = 0;
            z = 0;
            
            var parts = url.Split(new[] {'=', '/'});

            var index = Array.FindIndex(parts, s => s.Equals("#map"));

            if (index >= 0)
                {
                try
                    {
                    var invariant = CultureInfo.InvariantCulture;
                    z = int.Parse(parts[index + 1]);
                    latitude = double.Parse(parts[index + 2], invariant);
                    longitude = double.Parse(parts[index + 3], invariant);
                    }
                catch (Exception e)
                    {
                    return false;
                    }
                return true;
                }

            return false;
            }

        public void RemoveControls(WebBrowser webBrowser)
            {
            }

        public string GetRemovalControlsScript()
            {
            return "{}";
            }
        }
    }
