/*
 * Menu command that opens the settings dialog modally; ShowDialog blocks select until the dialog
 * closes.
 */
using telrara.Instruments;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using welravo.Controls;
using telrara.Model;

namespace welravo.Instruments
{
    public class ShowSettingsInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuSettings");
            setToolTip("Settings");
        }

        public override void select()
        {
            base.select();
            SettingsDialog dlg = new SettingsDialog();
            dlg.ShowDialog();
        }
    }
}
