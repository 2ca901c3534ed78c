/*
 * Shows a text property's current value in an editable box headed by the property's display name,
 * scaled to the UI scale and focused on load. Neither button writes the text back to the property.
 * OK only sets DialogResult to true, and Cancel closes without setting it.
 */
using telrara.Buses;
using telrara.Objects;
using System.Windows;
using System.Windows.Controls;

namespace telrara.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for TextPropertyDialog.xaml
    /// </summary>
    public partial class TextPropertyDialog : Window
    {
        public TextPropertyDialog(CTextProperty textProperty)
        {
            InitializeComponent();
            this.DataContext = this;

            var scale = ConfigBus.UIScale;
            this.Resources["UIScale"] = scale;
            this.MinHeight *= scale;
            this.MinWidth *= scale;

            gbText.Header = textProperty.DisplayName;
            tbText.Text = textProperty.getValue();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbText.Focus();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
