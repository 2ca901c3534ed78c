using System.Windows;
using telrara.Buses;

namespace telrara.Controls
{
    /// <summary>
    /// Вопрос о найденной новой версии программы: загрузить и установить, напомнить позже или пропустить эту версию.
    /// </summary>
    public partial class UpdatesDialog : Window
    {
        public enum UpdatesDialogResult
        {
            /// <summary>Загрузить и установить</summary>
            DOWNLOAD,
            /// <summary>Напомнить позже</summary>
            MAYBE,
            /// <summary>Больше не предлагать эту версию</summary>
            SKIP
        }

        /// <summary>
        /// MAYBE is the default, so closing the window without a button counts as "remind later".
        /// </summary>
        private UpdatesDialogResult _result = UpdatesDialogResult.MAYBE;

        public UpdatesDialog()
        {
            InitializeComponent();

            var scale = ConfigBus.UIScale;
            Resources["UIScale"] = scale;
            // The XAML MinWidth is multiplied by the UI scale.
            MinWidth *= scale;

            Window mainWindow = Application.Current?.MainWindow;
            // Owned by the main window only when that window is visible and is not this dialog;
            // otherwise the dialog is centered on screen.
            if (mainWindow != null && mainWindow != this && mainWindow.IsVisible)
                Owner = mainWindow;
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Starts with the message that names no version.
            setVersion(string.Empty);
        }

        /// <summary>
        /// Имя и номер найденной версии, например "WelraVo 2.1.5"
        /// </summary>
        public void setVersion(string version)
        {
            tbMessage.Text = string.IsNullOrWhiteSpace(version)
                ? "Доступна новая версия программы. Загрузить и установить её сейчас?"
                : $"Доступна новая версия программы: {version}. Загрузить и установить её сейчас?";
        }

        /// <summary>
        /// Выбор пользователя (MAYBE, если окно закрыто без выбора)
        /// </summary>
        public UpdatesDialogResult getDialogResult()
        {
            return _result;
        }

        private void BtnDownload_Click(object sender, RoutedEventArgs e)
        {
            _result = UpdatesDialogResult.DOWNLOAD;
            DialogResult = true;
        }

        private void BtnMaybe_Click(object sender, RoutedEventArgs e)
        {
            _result = UpdatesDialogResult.MAYBE;
            // MAYBE and SKIP both set DialogResult to false; callers tell them apart through
            // getDialogResult.
            DialogResult = false;
        }

        private void BtnSkip_Click(object sender, RoutedEventArgs e)
        {
            _result = UpdatesDialogResult.SKIP;
            DialogResult = false;
        }
    }
}
