/*
 * A progress window whose size, size limits and UIScale resource follow the configured UI scale.
 */
using telrara.Buses;
using System.Windows;

namespace telrara.Controls.Dialogs.ParallelProgressDialog
{
    /// <summary>
    /// Interaction logic for ParallelProgressWindow.xaml
    /// </summary>
    public partial class ParallelProgressWindow : Window
    {
        public ParallelProgressWindow()
        {
            InitializeComponent();
            var scale = ConfigBus.UIScale;
            Width *= scale;
            Height *= scale;
            MinWidth *= scale;
            MinHeight *= scale;
            Resources["UIScale"] = scale;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only requests a close. The Closing handler added by ParallelProgressDialog may
            // refuse it and start the cancellation instead.
            Close();
        }
    }
}
