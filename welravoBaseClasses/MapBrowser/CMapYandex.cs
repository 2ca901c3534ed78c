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
            var query = HttpUtility.UrlDecode(uri.Query);

            return ParseCoords(query, out latitude, out longitude, out z);
            }

        /// <summary>
        /// Takes the text after the first '?', or all of it when there is none, and splits on '=',
        /// ',' and '&amp;'. The two parts after "ll" are longitude then latitude, and the part
        /// after "z" is the zoom. Example: "?ll=20.25,10.5&amp;z=5" gives longitude 20.25, latitude
        /// 10.5 and z 5. Both keys must be present, and a bad number or missing value makes the
        /// result false.
        /// </summary>
        public bool ParseCoords(string url, out double latitude, out double longitude, out double z)
            {
            latitude = longitude = 0;
            z = 0;

            var parts = url.Substring(url.IndexOf('?') + 1).Split(new[] {'=', ',', '&'});

            var ll = Array.FindIndex(parts, s => s == "ll");

            if(ll < 0)
                {
                ll =  Array.FindIndex(parts, s => s == "?l");
                if (ll >= 0)
                    ll = Array.FindIndex(parts, ll, s => s == "ll");
            }
            var zIndex = Array.FindIndex(parts, s => s.Equals("z"));

            if (ll >= 0 && zIndex >= 0) {
                try
                    {
                    var invariant = CultureInfo.InvariantCulture;
                    longitude = double.Parse(parts[ll + 1], invariant);
                    latitude = double.Parse(parts[ll + 2], invariant);
                    z = double.Parse(parts[zIndex + 1], invariant);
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
            // Walks every div of the loaded HTML document and removes the node, children included,
            // when its class or id matches one of the blocks checked below.
            var doc = webBrowser.Document as HTMLDocument;

            var divs = doc.getElementsByTagName("div").OfType<HTMLDivElement>();

            foreach (var div in divs)
                {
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
            string text = string.Empty;

            var assembly = Assembly.GetExecutingAssembly();
            // Single throws unless exactly one resource name ends with the given name.
            string resourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith(name));
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                using (StreamReader reader = new StreamReader(stream))
                    {
                    text = reader.ReadToEnd();
                    }
                }

            return text;
            }
        }
    }
