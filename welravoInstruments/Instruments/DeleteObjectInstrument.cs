/*
 * Deletes the current object, or the deletable members of a selected group, through a
 * DELETE_OBJECT query that asks the user to confirm. Members whose ancestor is also selected are
 * dropped, so only the top-most ones are queued. Afterwards the model's factory is cleared and the
 * instrument and property views are told to refresh.
 */
using System;
using System.Collections.Generic;

using telrara.Executors;
using telrara.Buses;
using telrara.Objects;

using welravo.BaseClasses.Protection;
using System.Windows;
using telrara.Instruments;
using telrara;
using telrara.Model;
using welravo.BaseClasses;

using telrara.Controls.Dialogs;
using telrara.Controls;

namespace welravo.Instruments
{
    public class DeleteObjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnDeleteObject");
            addComponentName("mnuDeleteObject");
            setToolTip("Delete");
            setHotKeyToolTip("Delete");
            setCheckCursor(true);
        }

        public override void select()
        {
            // A disabled instrument does nothing, even when called directly.
            if (!_isEnabled)
                return;
            
            base.select();

                IObject obj = getCurrentObject();

                if (obj == null)
                    return;

                var objectsToDelete = new List <IObject>();

                var group = obj as CGroupObject;
                if (group != null)
                {
                    foreach (var o in group.getObjects())
                    {
                        // Group members are kept only if castToParent accepts them and the user
                        // may delete them.
                        if (castToParent(o) != null && o.isCanBeDeletedByUser())
                            objectsToDelete.Add(o);
                    }
                }
                else
                    objectsToDelete.Add(obj);

                var rootObjectsToDelete = new List<IObject>();
                foreach (var o in objectsToDelete)
                {
                    bool isRootObject = true;
                    var ancestor = o.getParent();
                    while (ancestor != null)
                    {
                        // An object is dropped when any ancestor is also queued. For a selection
                        // of A and its grandchild C, C is skipped and only A remains, because
                        // deleting A removes C anyway.
                        if (objectsToDelete.Find( o1 => ancestor == o1 ) != null)
                        {
                            isRootObject = false;
                            break;
                        }
                        ancestor = ancestor.getParent();
                    }
                    if (isRootObject)
                        rootObjectsToDelete.Add(o);
                }

                // One root is sent under "Object"; several are sent under "Objects". When nothing
                // is left, no query is sent.
                if (rootObjectsToDelete.Count == 1)
                {
                    CQuery query = new CQuery((int)telrara.Info.QueryCode.DELETE_OBJECT);

                    query.setParameter("Object", rootObjectsToDelete[0]);
                    query.setParameter("IsShowQueryDialog", true);
                    query.setParameter("IsChangeCursorAfterDeleting", true);

                    MessageBus.sendQuery(query);
                }
                else if (rootObjectsToDelete.Count > 1)
                {
                    // Sorted by name so the list handed to the query is in a stable, readable
                    // order.
                    rootObjectsToDelete.Sort((IObject x, IObject y) => { return x.getName().CompareTo(y.getName()); });

                    CQuery query = new CQuery((int)telrara.Info.QueryCode.DELETE_OBJECT);

                    query.setParameter("Objects", rootObjectsToDelete);
                    query.setParameter("IsShowQueryDialog", true);
                    query.setParameter("IsChangeCursorAfterDeleting", true);

                    MessageBus.sendQuery(query);
                }

            // Runs after any query, and also when nothing was queued, as long as a current object
            // existed.
            _model.getFirstObject<welravo.BaseClasses.IFactory>().Clear();

            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_INSTRUMENTS);
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_PROPERTY_VIEW);
        }

        protected override telrara.Objects.IObject castToParent(telrara.Objects.IObject obj)
        {
            // Returns the object when deletion is allowed, or null otherwise; null disables the
            // instrument for that selection.
            if (obj == null)
                return null;

            var group = obj as telrara.Objects.CGroupObject;
            if (group != null)
            {
                bool hasCanBeDeletedByUserGroup = false;

                foreach (var o in group.getObjects())
                {
                    // A group counts as deletable as soon as one member is accepted; the loop
                    // stops at the first such member.
                    hasCanBeDeletedByUserGroup = castToParent(o) != null;

                    if (hasCanBeDeletedByUserGroup)
                        break;
                }

                if (hasCanBeDeletedByUserGroup)
                    return obj;
            }

            // A group with no deletable member falls through to its own isCanBeDeletedByUser
            // check.
            if (!obj.isCanBeDeletedByUser())
                return null;

            return obj;
        }
    }
}
