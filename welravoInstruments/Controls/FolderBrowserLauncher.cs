using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using telrara.Buses;

namespace welravo.Controls
{
    /// <summary>
    /// Показ диалогов выбора Windows Forms поверх главного окна WPF
    /// </summary>
    public static class FolderBrowserLauncher
    {
        /// <summary>
        /// Показывает диалог выбора папки, владелец - главное окно программы
        /// </summary>
        public static DialogResult ShowFolderBrowser(FolderBrowserDialog folderBrowserDialog)
        {
            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
            // With no main window registered, the dialog opens without an owner.
            if (mainWindow == null)
                return folderBrowserDialog.ShowDialog();

            return folderBrowserDialog.ShowDialog(new Win32Window(mainWindow));
        }
    }

    /// <summary>
    /// Окно WPF как владелец диалога Windows Forms
    /// </summary>
    internal sealed class Win32Window : System.Windows.Forms.IWin32Window
    {
        public Win32Window(Window window)
        {
            // The handle is captured once. If the window has no native handle yet, it is
            // IntPtr.Zero.
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; }
    }
}
