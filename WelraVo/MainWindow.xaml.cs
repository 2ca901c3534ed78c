using System.Windows;
using telrara.Buses;
using welravo.Info;
using welravo;
using welravo.Controls.Dialogs;

namespace WelraVo
{
    /// <summary>
    /// Главное окно: создаёт главный контроллер, который загружает модули и связывает их с элементами окна по именам
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly CWelraVoMainController _controller;

        public MainWindow()
        {
            InitializeComponent();
            _controller = new CWelraVoMainController(this);
        }

        private void mnuExportModel_Click(object sender, RoutedEventArgs e)
        {
            MessageBus.sendQuery((int)WelraVoQueryCode.EYESHOTVIEWPORTLAYOUT_EXPORT_MODEL);
        }

        private void tabMain_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // вкладка отчёта по объекту показывает отчёт, когда её открывают
            if (e.Source == tabMain && tabMain.SelectedItem == tabItemPreview)
                MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_OBJECT_REPORT);
        }

        private void mnuAbout_Click(object sender, RoutedEventArgs e)
        {
            new AboutDialog().ShowDialog();
        }
    }
}
