/*
 * Undo command for the toolbar and menu. select sends an UNDO query, then fetches the undo list
 * again and enables the button only when that list is not empty.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Instruments;
using telrara.Objects;
using System.Collections.Generic;

namespace welravo.Instruments
{
    public class UndoInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("btnUndo");
            addComponentName("mnuUndo");
            setToolTip("Undo");
            setHotKeyToolTip("Ctrl+Z");
            setCheckCursor(true);
        }

        public override void select()
        {
            MessageBus.sendQuery(new CQuery((int)telrara.Info.QueryCode.UNDO));
            UpdateState();
        }

        protected override IObject castToParent(IObject obj)
        {
            // Passes the object through only while there is something to undo; otherwise returns
            // null.
            if (GetIsEnabled())
            {
                return obj;
            }
            return null;
        }

        private bool GetIsEnabled()
        {
            bool isEnabled = true;
            CQuery query = new CQuery((int)telrara.Info.QueryCode.GET_UNDO_LIST);
            MessageBus.sendQuery(query);
            // If the query leaves no "List" parameter, the empty default is used and the tool is
            // disabled.
            var undoList = query.getParameter<List<string>>("List", new List<string>());
            if (undoList.Count == 0)
            {
                isEnabled = false;
            }
            return isEnabled;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            setEnabled(GetIsEnabled());
        }
    }
}
