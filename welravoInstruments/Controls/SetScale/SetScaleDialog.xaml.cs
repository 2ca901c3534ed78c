/*
 * Asks for the real length in meters of a segment marked on the map and returns it in Scale once
 * OK is pressed. The OK button is enabled only while the text parses to a positive finite number,
 * and the click handler checks again before it closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Common;

namespace welravo.Controls.SetScale
{
    /// <summary>
    /// Ввод действительной длины (в метрах) отрезка, указанного на карте
    /// </summary>
    public partial class SetScaleDialog : Window
    {
        /// <summary>
        /// Действительная длина отрезка, м
        /// </summary>
        public double Scale { get; private set; }

        public SetScaleDialog(Window owner)
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Without an explicit owner the main window from the parameter bus is used; if that is
            // also missing, Owner stays null.
            Owner = owner ?? ParameterBus.getParameter<Window>("MainWindow", null);

            Resources["UIScale"] = ConfigBus.UIScale;
        }

        private bool TryGetScale(out double scale)
        {
            // Rejects zero, negative and infinite values; NaN also fails, because NaN > 0 is
            // false.
            return CCommonFunctions.TryStrToDouble(tbScale.Text, out scale) && scale > 0 && !double.IsInfinity(scale);
        }

        private void TbScale_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnOk.IsEnabled = TryGetScale(out _);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Checked again, so Scale is only ever set from a valid entry.
            if (!TryGetScale(out double scale))
                return;

            Scale = scale;
            DialogResult = true;
            Close();
        }
    }
}
