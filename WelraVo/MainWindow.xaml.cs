using System.Windows;
using telrara.Controllers;

namespace WelraVo
{
    /// <summary>
    /// Главное окно: создаёт главный контроллер, который загружает модули и связывает их с элементами окна по именам
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly CMainController _controller;

        public MainWindow()
        {
            InitializeComponent();
            _controller = new CMainController(this);
        }
    }
}
