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

        public bool ParseCoords(string url, out double latitude, out double longitude, out double z)
            {
            latitude = longitude = 0;
            z = 0;
            
            var p = url.Split(new[] {'=', '/'});

            var index = Array.FindIndex(p, s => s.Equals("#map"));

            if (index >= 0)
                {
                try
                    {
                    var n = CultureInfo.InvariantCulture;
                    z = int.Parse(p[index + 1]);
                    latitude = double.Parse(p[index + 2], n);
                    longitude = double.Parse(p[index + 3], n);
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
