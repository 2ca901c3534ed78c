/*
 * Checkbox tool bound to the MapVisible parameter, which starts checked. Each toggle broadcasts
 * CURSOR_CHANGED rather than a grid message.
 */
using telrara.Buses;
using telrara.Instruments;

namespace welravo.Instruments.Graphic
{
    class CMapVisibleInstrument : CCheckBoxInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnMapVisible");
            setParameterName("MapVisible");
            setToolTip("MapVisible");
            _isChecked = true;
        }
        
        public override void select()
        {
            MessageBus.sendMessage((int)telrara.Info.MessageCode.CURSOR_CHANGED);
        }
    }
}
