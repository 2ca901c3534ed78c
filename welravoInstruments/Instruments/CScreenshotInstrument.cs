/*
 * Renders the 3D viewport to numbered PNG files. select saves a square image next to the project
 * file, or asks for a folder when that place is missing or not writable. It then records the
 * folder for the open-folder instrument. SaveScreenshotToScreenshotFolder saves a 1920×1080 image
 * to a configured folder under the user's Pictures folder. When that folder cannot be used, it
 * offers to open the settings menu. Both methods rely on the viewport Model linked through
 * linkWithControl.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using telrara.Buses;
using telrara.Instruments;
using telrara.Objects;

using welravo;

using devDept.Eyeshot;

namespace welravo.Instruments
{
    using Model = devDept.Eyeshot.Model;
    public class CScreenshotInstrument : CPushButtonInstrument
    {        
        /// <summary>
        /// Set only when the viewport control is linked; both save methods render through it.
        /// </summary>
        protected Model _viewportLayout = null;

        public override void initialize()
        {            
            base.initialize();

            addComponentName("mnuScreenshot");
            addComponentName("btnScreenshot");
            // Registering the viewport's name is what causes linkWithControl to receive the Model.
            addComponentName("viewportLayout1");
            setToolTip("Screenshot");
            setHotKeyToolTip("F2");
        }
        public override void linkWithControl(Object control)
        {
            // The viewport is kept for rendering; every other control goes to the base linking.
            if (control is Model)
            {
                _viewportLayout = control as Model;
            }
            else
                base.linkWithControl(control);
        }
        /// <summary>
        /// Empty on purpose: enable or disable requests are ignored, so the instrument stays as the
        /// base class left it.
        /// </summary>
        public override void setEnabled(bool isEnabled)
        {
        }
        public override void select()
        {
            // The configured side length is clamped to 1..10000, defaulting to 2048. For example,
            // 20000 becomes 10000 and 0 becomes 1.
            int size = Math.Max(1, Math.Min(ConfigBus.getParameter("ScreenshotSize", 2048), 10000));

            string screenshotfolder = ParameterBus.getParameter<string>("ProjectFileName");
            // When the project file does not exist, the folder becomes empty. Directory.Exists
            // then fails, and the user is asked to pick a folder.
            screenshotfolder = System.IO.File.Exists(screenshotfolder) ? new System.IO.FileInfo(screenshotfolder).DirectoryName : String.Empty;

            if (!Directory.Exists(screenshotfolder) || !welravo.Utils.HasFolderWritePermission(screenshotfolder))
            {
                using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    folderBrowserDialog.SelectedPath = screenshotfolder;
                    if (welravo.Controls.FolderBrowserLauncher.ShowFolderBrowser(folderBrowserDialog) == System.Windows.Forms.DialogResult.OK)
                    {
                        screenshotfolder = folderBrowserDialog.SelectedPath;
                    }
                    else
                    {
                        // Cancelling the folder dialog abandons the screenshot without any
                        // message.
                        return;
                    }
                }
            }
            // Rechecked because the folder chosen in the dialog may still be missing or not
            // writable.
            if (Directory.Exists(screenshotfolder) && welravo.Utils.HasFolderWritePermission(screenshotfolder))
            {
                int i = 0;

                string projectName = ParameterBus.getParameter("ProjectName", "screenshot");
                string screenshotFile;

                do
                {
                    // Tries name_0000.png, name_0001.png and so on. If _0000 and _0001 exist, the
                    // loop stops with i = 3 and uses name_0002.png.
                    screenshotFile = screenshotfolder + string.Format("\\{0}_{1:d4}.png", projectName, i);
                    i++;
                }
                while (i < 100000 && File.Exists(screenshotFile));

                // Reaching 100000 means no free name was found within the numbering range.
                if (i < 100000)
                {
                    // The flag is set only for the duration of the render, so code reading
                    // IsScreenshot can tell a screenshot render is in progress.
                    ParameterBus.setParameter("IsScreenshot", true);
                    Bitmap bitmap = _viewportLayout.RenderToBitmap(new System.Drawing.Size(size, size));
                    ParameterBus.setParameter("IsScreenshot", false);

                    bitmap.Save(screenshotFile);
                    bitmap.Dispose();

                    string lastfolderscreenshot = new System.IO.FileInfo(screenshotFile).DirectoryName;
                    // Stored so the open-folder instrument, refreshed by the UPDATE_INSTRUMENTS
                    // message, can enable itself and open this folder.
                    ParameterBus.setParameter("LastFolderScreenshot", lastfolderscreenshot);
                    MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_INSTRUMENTS);

                    if (ConfigBus.getParameter("OpenFolderAfterCreateScreenshot", false))
                    {
                        System.Diagnostics.Process.Start("explorer.exe", lastfolderscreenshot);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(welravo.Properties.Resources.FileNumberingExceeded);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(welravo.Properties.Resources.ThereIsNoDirectory,
                    telrara.Properties.Resources.Error, System.Windows.MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void SaveScreenshotToScreenshotFolder()
        {
            // Default folder under the user's Pictures folder; the ScreenshotFolder setting
            // overrides it.
            string screenshotfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "\\WelraVo";
            screenshotfolder = ConfigBus.getParameter("ScreenshotFolder", screenshotfolder);
            try
            {
                if (!Directory.Exists(screenshotfolder))
                {
                    Directory.CreateDirectory(screenshotfolder);
                }
            }
            catch { }
            if (!welravo.Utils.HasFolderWritePermission(screenshotfolder))
            {
                if (System.Windows.MessageBox.Show(welravo.Properties.Resources.NeedToSetUpDirectoryQuestion,
                    telrara.Properties.Resources.Error,
                       System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Hand) == System.Windows.MessageBoxResult.Yes)
                {
                    // Answering yes opens settings by raising Click on the main window's
                    // mnuSettings menu item.
                    var mainWindow = ParameterBus.getParameter<Window>("MainWindow");
                    var menu = mainWindow.FindName("mnuSettings") as System.Windows.Controls.MenuItem;
                    menu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
                return;
            }

            try
            {
                if (Directory.Exists(screenshotfolder))
                {
                    int i = 0;
                    string projectName = ParameterBus.getParameter("ProjectName", "screenshot");
                    string screenshotFile;

                    do
                    {
                        // Same first-free-number scheme as select, up to index 99999.
                        screenshotFile = screenshotfolder + String.Format("\\{0}_{1:d4}.png", projectName, i);
                        i++;
                    }
                    while (i < 100000 && File.Exists(screenshotFile));

                    if (i < 100000)
                    {
                        // Renders the viewport's current visible area at a fixed 1920×1080 output
                        // size.
                        using (Bitmap bitmap = _viewportLayout.RenderToBitmap(new RectangleF(0, 0, (float)_viewportLayout.ActualWidth, (float)_viewportLayout.ActualHeight), new System.Drawing.Size(1920, 1080), 1, true, true))
                            bitmap.Save(screenshotFile);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(welravo.Properties.Resources.FileNumberingExceeded);
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Windows.MessageBox.Show(welravo.Properties.Resources.NeedToSetUpDirectoryQuestion,
                    telrara.Properties.Resources.Error, 
                    System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Hand) == System.Windows.MessageBoxResult.Yes)
                {
                    var mainWindow = ParameterBus.getParameter<Window>("MainWindow");
                    var menu = mainWindow.FindName("mnuSettings") as System.Windows.Controls.MenuItem;
                    menu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
        }
    }
}
