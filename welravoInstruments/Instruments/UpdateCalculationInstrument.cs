/*
 * Recalculation command with an F6 hint. After the base select it broadcasts the wait-cursor
 * message and sends UPDATE_CALCULATION.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using welravo.Instruments;

namespace welravo.Instruments
{
    public class UpdateCalculationInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuUpdateCalculation");
            addComponentName("btnUpdateCalculation");
            setToolTip("UpdateCalculation");
            setHotKeyToolTip("F6");
        }

        public override void select()
        {
            base.select();
            MessageBus.sendMessage((int)telrara.Info.MessageCode.SHOW_WAIT_PROCESS_CURSOR);
            // The lock taken on the model cursor is held while the query runs and is disposed when
            // the block exits, including on an exception.
            using (var lock_obj = CLockCursor.Lock(_model.Cursor))
            {
                MessageBus.sendQuery((int)Info.WelraVoQueryCode.UPDATE_CALCULATION);
            }
        }
    }
}
