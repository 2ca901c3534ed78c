using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Reflection;
using System.Linq;
using System.Web;
using mshtml;


namespace welravo.MapBrowser
    {
    public class CMapYandex : IMapBrowser
        {
        public bool ParseCoords(Uri uri, out double latitude, out double longitude, out double z)
            {
            //parameters
            var d = HttpUtility.UrlDecode(uri.Query);

            return ParseCoords(d, out latitude, out longitude, out z);
            }

        public bool ParseCoords(string url, out double latitude, out double longitude, out double z)
            {
            latitude = longitude = 0;
            z = 0;

            var p = url.Substring(url.IndexOf('?') + 1).Split(new[] {'=', ',', '&'});

            var ll = Array.FindIndex(p, s => s == "ll");

            if(ll < 0)
                {
                ll =  Array.FindIndex(p, s => s == "?l");
                if (ll >= 0)
                    ll = Array.FindIndex(p, ll, s => s == "ll");
            }
            var zz = Array.FindIndex(p, s => s.Equals("z"));

            if (ll >= 0 && zz >= 0) {
                try
                    {
                    var n = CultureInfo.InvariantCulture;
                    longitude = double.Parse(p[ll + 1], n);
                    latitude = double.Parse(p[ll + 2], n);
                    z = double.Parse(p[zz + 1], n);
                    }
                catch(Exception e)
                    {
                    return false;
                    }

                return true;
                }

            return false;
            }

        public void RemoveControls(WebBrowser webBrowser)
            {
            var doc = webBrowser.Document as HTMLDocument;

            var divs = doc.getElementsByTagName("div").OfType<HTMLDivElement>();

            foreach (var it in divs)
                {
                var div = it as HTMLDivElement;
                if (div != null)
                    {
                    if (div.className == "header")
                        {
                        div.removeNode(true);
                        }
                    else if (div.id == "sidebar-container")
                        {
                        div.removeNode(true);
                        }
                    else if (div.className == "map-controls-view")
                        {
                        div.removeNode(true);
                        }
                    else if (div.className != null &&  div.className.Contains("copyright"))
                        {
                        div.removeNode(true);
                        }
                    }
                }
            }

        public string GetRemovalControlsScript()
            {
            return ReadFromResource("y.js");
            }

        private string ReadFromResource(string name)
            {
            string r = string.Empty;

            var a = Assembly.GetExecutingAssembly();
            string resourceName = a.GetManifestResourceNames().Single(str => str.EndsWith(name));
            using (Stream s = a.GetManifestResourceStream(resourceName))
                {
                using (StreamReader sr = new StreamReader(s))
                    {
                    r = sr.ReadToEnd();
                    }
                }

            return r;
            }
        }
    }
