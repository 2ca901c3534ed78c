/*
 * Opens the folder of the most recent screenshot in Explorer. It is enabled only while the folder
 * stored under LastFolderScreenshot exists.
 */
using telrara.Buses;
using telrara.Instruments;

namespace welravo.Instruments
{
    public class CScreenshotOpenFolderInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("mnuScreenshotOpenFolder");
            setToolTip("ScreenshotOpenFolder");
        }
        public override void UpdateState()
        {
            setEnabled(System.IO.Directory.Exists(ParameterBus.getParameter("LastFolderScreenshot", string.Empty)));
        }
        public override void select()
        {
            string path = ParameterBus.getParameter("LastFolderScreenshot", string.Empty);
            // Rechecked at click time because the folder may have been removed since the last
            // state update.
            if (System.IO.Directory.Exists(path))
                System.Diagnostics.Process.Start("explorer.exe", path);
        }
    }
}
