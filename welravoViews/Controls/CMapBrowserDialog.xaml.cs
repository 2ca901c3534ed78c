/*
 * Lets the user browse a web map in an embedded CefSharp browser and, on OK, captures the visible
 * map as a bitmap and reads its latitude, longitude and zoom from the page address. The
 * constructor, the two site buttons, the Go button and the Enter key all go through navigate,
 * which normalizes the address and keeps the text box in step. After each page load, the handler
 * updates the text box on the UI thread and runs a MapHelper script to strip the map's controls.
 * The caller reads the result properties once ShowDialog returns true.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CefSharp;
using welravo.MapBrowser;

namespace welravo.Controls
{
    /// <summary>
    /// Окно выбора подложки на веб-карте (Яндекс.Карты, OpenStreetMap): по OK снимок показанной карты,
    /// координаты и масштаб из адреса страницы
    /// </summary>
    public partial class CMapBrowserDialog : Window
    {
        private const string YANDEX_MAPS_ADDRESS = "https://yandex.ru/maps/";
        private const string OPEN_STREET_MAP_ADDRESS = "https://www.openstreetmap.org/";

        /// <summary>
        /// Размер тайла веб-карты в пикселях: на уровне масштаба z окружность Земли по долготе занимает TILE_SIZE * 2^z пикселей
        /// </summary>
        private const double TILE_SIZE = 256;

        /// <summary>
        /// The handler is attached before the first navigate so that the first page load is also
        /// handled. A null or blank address opens the first map site.
        /// </summary>
        public CMapBrowserDialog(string address)
        {
            InitializeComponent();
            Title = welravo.Properties.Resources.SelectBackground;

            browser.LoadingStateChanged += browser_LoadingStateChanged;
            navigate(string.IsNullOrWhiteSpace(address) ? YANDEX_MAPS_ADDRESS : address);
        }

        /// <summary>
        /// Set only on OK, together with MapBitmap. Latitude, Longitude, Zoom and MetersPerPixel
        /// keep their old values, zero by default, when the address carries no coordinates.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Each OK creates a new bitmap. The dialog never disposes it; the caller owns it.
        /// </summary>
        public System.Drawing.Bitmap MapBitmap { get; private set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public double Zoom { get; private set; }

        /// <summary>
        /// Ground length of one horizontal map pixel along the current parallel.
        /// </summary>
        public double MetersPerPixel { get; private set; }

        private void navigate(string address)
        {
            address = address.Trim();
            if (address.Length == 0)
                return;
            if (!address.Contains("://"))
                address = "https://" + address;

            txtAddress.Text = address;
            browser.Address = address;
        }

        /// <summary>
        /// Страница загружена: убрать элементы управления карты, показать адрес
        /// </summary>
        private void browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (e.IsLoading)
                return;

            // The event can arrive off the WPF thread, so access to the controls is marshalled to
            // the dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                string address = browser.Address ?? string.Empty;
                txtAddress.Text = address;
                // The script is chosen from the loaded address, so it matches the map site on
                // display.
                browser.ExecuteScriptAsync(MapHelper.GetRemovalControlsScript(address));
            }));
        }

        private void btnYandex_Click(object sender, RoutedEventArgs e)
        {
            navigate(YANDEX_MAPS_ADDRESS);
        }

        private void btnOpenStreetMap_Click(object sender, RoutedEventArgs e)
        {
            navigate(OPEN_STREET_MAP_ADDRESS);
        }

        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            navigate(txtAddress.Text);
        }

        private void txtAddress_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            // The key is marked handled so that Enter goes no further than this navigation.
            e.Handled = true;
            navigate(txtAddress.Text);
        }

        /// <summary>
        /// The window stays open when no page is loaded or the capture fails.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string address = browser.Address;
            if (string.IsNullOrWhiteSpace(address))
                return;

            System.Drawing.Bitmap bitmap = captureBrowser();
            if (bitmap == null)
                return;

            Url = address;
            MapBitmap = bitmap;
            if (Uri.TryCreate(address, UriKind.Absolute, out Uri uri)
                && MapHelper.ParseCoords(uri, out double latitude, out double longitude, out double zoom))
            {
                Latitude = latitude;
                Longitude = longitude;
                Zoom = zoom;
                MetersPerPixel = getMetersPerPixel(latitude, longitude, zoom);
            }
            // Setting DialogResult closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

        /// <summary>
        /// Метров в пикселе карты: длина по параллели одного пикселя (360 / (TILE_SIZE * 2^z) градусов долготы)
        /// </summary>
        private static double getMetersPerPixel(double latitude, double longitude, double zoom)
        {
            // For example, at zoom 10 a full turn of longitude spans 256 * 1024 = 262144 pixels,
            // so one pixel is 360 / 262144, about 0.00137 degrees.
            double pixelLongitude = 360.0 / (TILE_SIZE * Math.Pow(2, zoom));
            // The second point is stepped east unless that would pass 180 degrees; otherwise it is
            // stepped west. The longitude stays valid and the distance is the same either way.
            double otherLongitude = longitude + pixelLongitude <= 180 ? longitude + pixelLongitude : longitude - pixelLongitude;
            return MapHelper.DistanceMeters(longitude, latitude, otherLongitude, latitude);
        }

        /// <summary>
        /// Снимок показанной в браузере карты, пиксель - пиксель страницы
        /// </summary>
        private System.Drawing.Bitmap captureBrowser()
        {
            // WPF sizes are in device-independent units. Rendering at 96 dpi below makes one unit
            // one pixel.
            int width = (int)Math.Round(browser.ActualWidth);
            int height = (int)Math.Round(browser.ActualHeight);
            if (width <= 0 || height <= 0)
                return null;

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(browser), null, new Rect(0, 0, width, height));
            }
            RenderTargetBitmap image = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            image.Render(visual);

            // The PNG round trip converts the WPF bitmap into a System.Drawing bitmap.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream))
                {
                    // A System.Drawing bitmap loaded from a stream needs that stream to stay open.
                    // Copying it detaches the image, so the stream and the temporary bitmap can be
                    // disposed.
                    return new System.Drawing.Bitmap(bitmap);
                }
            }
        }
    }
}
