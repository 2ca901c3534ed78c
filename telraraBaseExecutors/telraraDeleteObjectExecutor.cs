/*
 * Deletes model objects named by a query, optionally after a yes/no confirmation, and can then
 * move the model cursor. Targets come from an "Objects" list, or else from a single "Object"; a
 * group object is expanded into its deletable children. After _model removes the objects, the
 * cursor can go to a child of the remembered parent, to that parent, or to the first object in the
 * model.
 */
using telrara.Objects;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using telrara.Info;
using telrara.Model;

namespace telrara.Executors
{
    public abstract class telraraDeleteObjectExecutor : CExecutor
    {
        #region IExecutor members
        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.DELETE_OBJECT);
        }

        public override void execute(IQuery query)
        {
            if (query is null)
                return;

            // Set only on the single-object path. For a group it ends as the parent of the last
            // deletable child. With an "Objects" list it stays null, so the cursor step falls to
            // the first model object.
            IObject lastParent = null;
            List<IObject> objects = query.getParameter<List<IObject>>("Objects");
            if (objects is null)
            {
                IObject obj = query.getParameter<IObject>("Object");
                if (obj is null)
                    return;
                // A single object that cannot be deleted stops the request. A group must itself be
                // deletable before its children are checked.
                if (!obj.isCanBeDeleted())
                    return;
                objects = new List<IObject>();
                if (obj is CGroupObject)
                {
                    IObject[] childs = (obj as CGroupObject).getObjects();
                    foreach (IObject child in childs)
                    {
                        if (child.isCanBeDeleted())
                        {
                            objects.Add(child);
                            lastParent = child.getParent();
                        }
                    }
                }
                else
                {
                    objects.Add(obj);
                    lastParent = obj.getParent();
                }
            }
            // Also stops a group with no deletable children, or an empty list, before any dialog
            // appears.
            if (objects.Count == 0)
                return;

            //запрос об удалении объекта
            if (query.getParameter<bool>("IsShowQueryDialog", false))
            {
                string title = Properties.Resources.DeletingObjectHeader;
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(Properties.Resources.DeletingObjectQuery);
                // Names are joined with commas. For example, objects named A and B give the query
                // text followed by " A, B?".
                for (int i = 0; i < objects.Count; i++)
                {
                    if (i == 0)
                        sbQuery.Append(" " + objects[i].getName());
                    else
                        sbQuery.Append(", " + objects[i].getName());
                }
                sbQuery.Append("?");

                // MessageBox.Show blocks until the user answers. Any answer other than Yes
                // cancels, and nothing is removed.
                if (MessageBox.Show(sbQuery.ToString(), title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            //удаляем объекты
            _model.removeObjects(objects);

            if (query.getParameter<bool>("IsChangeCursorAfterDeleting", false))
            {
                //выделяем опорный объект
                if (lastParent is not null)
                {
                    // Runs after removal, so whatever getChild returns comes from the remaining
                    // children. When it returns null, the parent itself is selected.
                    IObject nextObject = lastParent.getChild<IObject>();
                    if (nextObject is null)
                    {
                        _model.Cursor.Object = lastParent;
                    }
                    else
                    {
                        _model.Cursor.Object = lastParent = nextObject;
                    }
                }
                else
                {
                    // With no known parent, the first model object is selected. If the model is
                    // empty or the list is null, the cursor is set to null.
                    List<IObject> allObjects = _model.getAllObjects();
                    if (allObjects is not null)
                    {
                        if (allObjects.Count > 0)
                            lastParent = allObjects.First();
                    }
                    _model.Cursor.Object = lastParent;
                }
            }
        }
        #endregion
    }
}
