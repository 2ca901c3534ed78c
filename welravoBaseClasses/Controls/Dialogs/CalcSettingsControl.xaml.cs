using System.Windows.Controls;

namespace welravo.Controls.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для CalcSettingsControl.xaml
    /// </summary>
    public partial class CalcSettingsControl : UserControl
    {
        /// <summary>
        /// Only loads the markup; this class adds no handlers or logic.
        /// </summary>
        public CalcSettingsControl()
        {
            InitializeComponent();
        }
    }
}
