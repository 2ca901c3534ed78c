/*
 * Moves the model cursor to the "Object" parameter. A sequence of objects becomes its only element
 * or a CGroupObject of all its elements, and null or an empty sequence is ignored. The cursor and
 * the AfterSetCursor hook change only when the target differs by reference from the current cursor
 * object, so a newly built group always triggers them.
 */
using telrara.Info;
using telrara.Objects;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Executors
{
    public abstract class telraraFocusObjectExecutor : CExecutor
    {
        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.FOCUS_OBJECT);
        }

        public override void execute(IQuery query)
        {
            object focusObject = query.getParameter<object>("Object");
            if (focusObject is null)
                return;

            if (focusObject is IEnumerable<IObject> objects)
            {
                if (!objects.Any())
                    return;
                else if (!objects.Skip(1).Any())
                    focusObject = objects.First();
                else
                    focusObject = new CGroupObject(objects);
            }

            IObject cursorObject = _model.Cursor.Object;

            if (focusObject != cursorObject)
            {
                _model.Cursor.Object = focusObject as IObject;
                AfterSetCursor(_model.Cursor.Object);
            }
        }
        #endregion

        /// <summary>
        /// Runs after the cursor changes and receives the value read back from the cursor. The base
        /// version does nothing.
        /// </summary>
        protected virtual void AfterSetCursor(IObject obj)
        { }
    }
}
