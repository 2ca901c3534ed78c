/*
 * Checkbox tool bound to the GridAuto parameter, which starts unchecked. Each toggle broadcasts
 * the grid-change message, so listeners can re-read the grid settings.
 */
using telrara.Buses;
using telrara.Instruments;

namespace welravo.Instruments.Graphic
{
    /// <summary>
    /// Автоподбор шага сетки
    /// </summary>
    class CGridAutoInstrument : CCheckBoxInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnGridAuto");
            setParameterName("GridAuto");
            setToolTip("GridAuto");
            _isChecked = false;
        }

        public override void select()
        {
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE);
        }
    }
}
