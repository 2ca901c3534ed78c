/*
 * Checkbox tool bound to the GridSnap parameter, which starts checked. Each toggle broadcasts the
 * grid-change message to the viewport's listeners.
 */
using telrara.Buses;
using telrara.Instruments;

namespace welravo.Instruments.Graphic
{
    class CGridSnapInstrument : CCheckBoxInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnGridSnap");
            setParameterName("GridSnap");
            setToolTip("GridSnap");
            _isChecked = true;
        }

        public override void select()
        {
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE);
        }
    }
}
