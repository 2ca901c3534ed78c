/*
 * A toolbar check box for showing the grid, checked by default, that posts a grid-change message
 * to the viewport whenever it is selected.
 */
using telrara.Buses;
using telrara.Instruments;
using telrara.Objects;

namespace welravo.Instruments.Graphic.Editing
{
    class CGridShowInstrument : CCheckBoxInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnGridShow");
            setParameterName("GridShow");
            setToolTip("GridShow");

            _isChecked = true;
        }

        public override void select()
        {
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE, null);
        }
    }
}
