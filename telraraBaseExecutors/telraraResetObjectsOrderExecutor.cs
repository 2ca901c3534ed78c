/*
 * Sets Order to -1 on a chosen set of ordered objects and then asks all views to refresh. The
 * whole model is reset when there is no cursor object or IsResetAllObjects is true. A group cursor
 * resets its members. Otherwise the cursor object's siblings are reset: the top-level objects if
 * it has no parent, or the parent's children.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Objects;
using System.Linq;

namespace telrara.Executors
{
    public class telraraResetObjectsOrderExecutor : CExecutor
    {
        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.RESET_OBJECTS_ORDER);
        }

        public override void execute(IQuery query)
        {
            if (query is null)
                return;

            IObject cursorObject = _model.Cursor.Object;
            bool isResetAllObjects = query.getParameter<bool>("IsResetAllObjects", false);

            if (cursorObject is null || isResetAllObjects)
            {
                _model.getObjectsCast<IOrderedObject>().ForEach((o) => { o.Order = -1; });
            }
            else
            {
                CGroupObject cursorObjectAsGroup = cursorObject as CGroupObject;
                if (cursorObjectAsGroup is not null)
                {
                    // OfType skips group members that do not implement IOrderedObject.
                    foreach (IOrderedObject o in cursorObjectAsGroup.getObjects().OfType<IOrderedObject>())
                    {
                        o.Order = -1;
                    }
                }
                else
                {
                    IObject parent = cursorObject.getParent();
                    if (parent is null)
                    {
                        // Objects without a parent are the top level, and the cursor object is one
                        // of them.
                        foreach (IOrderedObject o in _model.getAllObjects().Where(x => x.getParent() is null).OfType<IOrderedObject>())
                        {
                            o.Order = -1;
                        }
                    }
                    else
                    {
                        parent.GetAllChildsCast<IOrderedObject>().ForEach((o) => { o.Order = -1; });
                    }
                }
            }

            // Views are refreshed in every branch, including one that matched no ordered objects.
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null); //обновляем все
        }

        #endregion
    }
}
