using System.Windows;

namespace WelraVo
{
    /// <summary>
    /// Приложение WelraVo
    /// </summary>
    public partial class App : Application
    {
    }
}
