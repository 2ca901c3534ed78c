/*
 * Push-button instrument, tied to the exit menu item and button, that closes the window stored on
 * the parameter bus under MainWindow.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using System.Windows;

namespace telrara.Instruments
{
    public class telraraExitInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("mnuExit");
            addComponentName("btnExit");
            setHotKeyToolTip("Ctrl+Q");
        }

        public override void select()
        {
            base.select();

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
            // With no registered main window, select does nothing.
            if (mainWindow == null)
            {
                return;
            }

            mainWindow.Close();
        }
    }
}
