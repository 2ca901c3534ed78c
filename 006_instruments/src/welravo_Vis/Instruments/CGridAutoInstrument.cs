using telrara.Buses;
using telrara.Instruments;
using welravo.Data.Objects;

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
            MessageBus.sendMessage((int)CMessage.EMessages.ParameterWasChanged);
        }
    }
}
