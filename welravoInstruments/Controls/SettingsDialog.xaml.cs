/*
 * Edits the program settings through a ConfigBusBuffer bound as DataContext, so the controls
 * change the buffer and only OK writes it out. Object colors get defaults when the list is empty,
 * and each one gets a readable name by asking the message bus for the object name of its class.
 * The color buttons open the Windows Forms color dialog owned by this window and convert between
 * WPF and System.Drawing colors through ARGB values. The reset buttons ask for confirmation first,
 * and Apply sends the current object colors to the project objects at once, without waiting for
 * OK.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Data;
using telrara.Executors;
using telrara.Helpers;
using welravo.BaseClasses;
using welravo.Info;

namespace welravo.Controls
{
    /// <summary>
    /// Настройки программы (ConfigBusBuffer): общие, расчет, отчет, скриншоты, цвета
    /// </summary>
    public partial class SettingsDialog : Window
    {
        /// <summary>
        /// Holds the edited settings until Save in BtnOk_Click; closing the window any other way
        /// skips that call.
        /// </summary>
        private readonly ConfigBusBuffer _configBusBuffer;

        public SettingsDialog()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ParameterBus.getParameter<Window>("MainWindow", null);

            // Created before the defaults and display names are filled in, and before it becomes
            // DataContext, so the bindings see the completed list.
            _configBusBuffer = new ConfigBusBuffer();

            // при первом запуске список цветов объектов пуст - заполняем стандартными
            if (!_configBusBuffer.Colors.ObjectColors.Any())
                _configBusBuffer.Colors.ResetObjectColorsToDefaultValues();
            SetObjectColorsDisplayNames();

            DataContext = _configBusBuffer;

            Resources["UIScale"] = _configBusBuffer.Common.UIScale;
        }

        /// <summary>
        /// Отображаемые имена цветов объектов - имена классов объектов по умолчанию
        /// </summary>
        private void SetObjectColorsDisplayNames()
        {
            foreach (ColorInfo colorInfo in _configBusBuffer.Colors.ObjectColors)
            {
                // Only entries whose display name still equals the class name are renamed, so
                // names that were already set are kept.
                if (colorInfo.DisplayColorName != colorInfo.ColorName)
                    continue;

                // The query carries the class name in and returns the object name in its
                // parameters; a blank answer leaves the class name on display.
                CQuery query = new CQuery((int)WelraVoQueryCode.CLASS_OBJECT_NAME_TO_OBJECT_NAME, "ClassName", colorInfo.ColorName);
                MessageBus.sendQuery(query);
                string objectName = query.getParameter("ObjectName", string.Empty);
                if (!string.IsNullOrWhiteSpace(objectName))
                    colorInfo.DisplayColorName = objectName;
            }
        }

        /// <summary>
        /// Выбор цвета в стандартном диалоге
        /// </summary>
        private bool PickColor(ref System.Windows.Media.Color color)
        {
            // The dialog works with System.Drawing colors, so the WPF color goes through its ARGB
            // value; FullOpen shows the custom color part at once.
            using (var dialog = new System.Windows.Forms.ColorDialog { Color = color.ToArgb().ToColorSDC(), FullOpen = true })
            {
                // Owned by this window through its handle, so the picker opens over the settings
                // dialog.
                if (dialog.ShowDialog(new Win32Window(this)) != System.Windows.Forms.DialogResult.OK)
                    return false;

                color = dialog.Color.ToArgb().ToColorWMC();
                return true;
            }
        }

        private void BtnColorInfo_Click(object sender, RoutedEventArgs e)
        {
            // Each color button carries its ColorInfo in Tag; a click from anything else is
            // ignored.
            if (!((sender as Button)?.Tag is ColorInfo colorInfo))
                return;

            // A local copy is edited, so a cancelled pick leaves the setting unchanged.
            var color = colorInfo.Color;
            if (PickColor(ref color))
                colorInfo.Color = color;
        }

        private void BtnSelectedObjectColor_Click(object sender, RoutedEventArgs e)
        {
            var colors = _configBusBuffer.Colors;
            var color = colors.SelectedObjectColor.ToColorWMC();
            if (PickColor(ref color))
            {
                // Both the stored ARGB value and the brush are set, so the saved value and the
                // bound brush agree.
                colors.SelectedObjectColor = color.ToArgb();
                colors.SelectedObjectColorBrush.Color = color;
            }
        }

        private bool IsResetColorsConfirmed()
        {
            return MessageBox.Show(this, welravo.Properties.Resources.ResetObjectColorsQuestion, Title,
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        private void BtnResetObjectColors_Click(object sender, RoutedEventArgs e)
        {
            if (!IsResetColorsConfirmed())
                return;

            // Resetting object colors also restores the selected object color; zone colors have
            // their own reset button.
            _configBusBuffer.Colors.ResetObjectColorsToDefaultValues();
            _configBusBuffer.Colors.ResetSelectedObjectColorToDefaultValue();
        }

        private void BtnResetZoneColors_Click(object sender, RoutedEventArgs e)
        {
            if (IsResetColorsConfirmed())
                _configBusBuffer.Colors.ResetZoneColorsToDefaultValues();
        }

        /// <summary>
        /// Применить цвета объектов ко всем объектам проекта
        /// </summary>
        private void BtnApplyObjectColors_Click(object sender, RoutedEventArgs e)
        {
            // Sent immediately from the buffer's current colors, whether or not OK follows; ToList
            // passes a separate list of the same entries.
            MessageBus.sendQuery((int)WelraVoQueryCode.APPLY_OBJECT_COLORS_TO_ALL_OBJECTS, "ObjectColors", _configBusBuffer.Colors.ObjectColors.ToList());
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // поле ввода, в котором остался фокус (OK по Enter), передает значение
            btnOk.Focus();

            // The general settings are saved first, then the zone colors, which have their own
            // save step.
            _configBusBuffer.Save();
            _configBusBuffer.Colors.SaveZoneColors();

            // сетка перечитывает шаг, видимость и привязку
            MessageBus.sendMessage((int)WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE);

            DialogResult = true;
            Close();
        }
    }
}
