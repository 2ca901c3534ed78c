/*
 * Report command. When enabled, it runs the license check first. On success it shows the wait
 * cursor and requests the report settings dialog through a query.
 */
using System.Windows;
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.Model;

namespace welravo.Instruments
{
    public class ReportCreateInstrument : telrara.Instruments.CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuCreateReport");
            addComponentName("btnReportCreate");
            setToolTip("CreateReport");
            setHotKeyToolTip("Ctrl+P");
        }

        public override void select()
        {
            if (!_isEnabled) return;
            base.select();

            // An invalid license, or zero or fewer remaining days, shows an error. The main window
            // is then closed if one is registered on ParameterBus under "MainWindow"; otherwise
            // the method just returns.
            if (!Enigma_IDE64.EP_CheckupIsEnigmaOk() || Enigma_IDE64.EP_RegKeyDaysLeft() <= 0)
            {
                System.Windows.MessageBox.Show(telrara.Properties.Resources.LicenseHasExpiredError, "WelraVo",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
                if (mainWindow == null) return;
                mainWindow.Close();
                return;
            }
            MessageBus.sendMessage((int)telrara.Info.MessageCode.SHOW_WAIT_PROCESS_CURSOR);
            MessageBus.sendQuery(new CQuery((int)Info.WelraVoQueryCode.SHOW_REPORT_SETTINGS_DIALOG));
        }
    }
}
