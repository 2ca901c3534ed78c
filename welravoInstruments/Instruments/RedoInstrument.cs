/*
 * Redo command for the toolbar and menu. select sends a REDO query, then fetches the redo list
 * again and enables the button only when that list is not empty.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Objects;

namespace welravo.Instruments
{
    public class RedoInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnRedo");
            addComponentName("mnuRedo");
            setToolTip("Redo");
            setHotKeyToolTip("Ctrl+R");
            setCheckCursor(true);
        }

        public override void select()
        {
            MessageBus.sendQuery(new CQuery((int)telrara.Info.QueryCode.REDO));
            UpdateState();
        }

        protected override IObject castToParent(IObject obj)
        {
            // Passes the object through only while there is something to redo; otherwise returns
            // null.
            if (GetIsEnabled())
            {
                return obj;
            }
            return null;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            setEnabled(GetIsEnabled());
        }

        private bool GetIsEnabled()
        {
            bool isEnabled = true;
            CQuery query = new CQuery((int)telrara.Info.QueryCode.GET_REDO_LIST);
            MessageBus.sendQuery(query);
            // If the query leaves no "List" parameter, the empty default is used and the tool is
            // disabled.
            var redoList = query.getParameter<List<string>>("List", new List<string>());
            if (redoList.Count == 0)
            {
                isEnabled = false;
            }
            return isEnabled;
        }
    }
}
