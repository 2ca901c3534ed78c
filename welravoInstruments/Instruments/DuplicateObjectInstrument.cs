/*
 * Push-button tool registered under the duplicate menu item and toolbar button names, with a
 * Ctrl+D hot key hint.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Instruments;
using telrara.Objects;

namespace welravo.Instruments
{
    public class DuplicateObjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuDuplicateObject");
            addComponentName("btnDuplicateObject");
            setToolTip("Duplicate");
            setHotKeyToolTip("Ctrl+D");
            setCheckCursor(true);
        }

        protected override IObject castToParent(IObject obj)
        {
            // Returns null for every object passed in.
            return null;
        }

        public override void select()
        {
        }


        private void UpdateUniqueNames(IObject obj)
        {
            List<IObject> child_list = new List<IObject>();
            obj.getAllChilds(child_list);
            child_list.Insert(0, obj);
            foreach (var o in child_list)
            {
                _model.updateCopyObjectParameters(o);
            }
        }
    }
}
