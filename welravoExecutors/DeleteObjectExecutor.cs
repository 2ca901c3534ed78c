/*
 * Deletes model objects for the delete query, optionally after a confirmation dialog, and records
 * undo information first. The set comes from "Objects", else from ids in "ObjectsIDs", else from a
 * single "Object", which is expanded to its children if it is a group. Inside a transaction,
 * descendants that are not themselves being removed are moved to their nearest surviving ancestor,
 * with a memento for each move. A create-object memento for the removed parents is also posted.
 * nextCursorObject, chosen while the set is collected, later decides where the cursor goes.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using System.Text;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using telrara.Properties;
using welravo.BaseClasses;
using welravo.Executors;
using MementoPattern;
using MementoPattern.Commands;
using System.Linq;
using telrara.Model;
using System.Windows;

namespace welravo.Executors
{
    public class DeleteObjectExecutor : CExecutor
    {
        /// <summary>
        /// This is reset on every execute and set only on the single "Object" path. The list paths
        /// leave it null, so the cursor falls back to the first model object.
        /// </summary>
        protected IObject nextCursorObject = null;

        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)telrara.Info.QueryCode.DELETE_OBJECT);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            nextCursorObject = null;
            // "Objects" wins when present, even if it is empty. "ObjectsIDs" is read only when it
            // is absent.
            List<IObject> objectsForDelete = query.getParameter<List<IObject>>("Objects");
            if (objectsForDelete is null)
            {
                List<string> objectIDs = query.getParameter<List<string>>("ObjectsIDs");
                if (!(objectIDs is null))
                {
                    // Unknown ids are skipped. If none resolve, the list stays null and the single
                    // "Object" parameter is tried next.
                    foreach (string id in objectIDs)
                    {
                        IObject obj = _model.getObjectById(id);
                        if (!(obj is null))
                        {
                            if (objectsForDelete is null)
                                objectsForDelete = new List<IObject>();
                            objectsForDelete.Add(obj);
                        }
                    }
                }
            }
            if (objectsForDelete is null)
            {
                IObject obj = query.getParameter<IObject>("Object");
                if (obj is null)
                    return;

                // A single object that cannot be deleted ends the query silently, with no message.
                if (!obj.isCanBeDeleted())
                    return;

                objectsForDelete = new List<IObject>();
                // For a group only its qualifying children are deleted, not the group itself. The
                // cursor target ends as the parent of the last qualifying child. If no child
                // qualifies, the list is empty and the "no objects" message below is shown.
                if (obj is CGroupObject)
                {
                    foreach (IObject child in (obj as CGroupObject).getObjects())
                    {
                        if (child.isCanBeDeleted() && child.isCanBeDeletedByUser())
                        {
                            objectsForDelete.Add(child);
                            nextCursorObject = child.getParent();
                        }
                    }
                }
                else
                {
                    List<IObject> selectedObjects = new List<IObject>();
                    // The list is handed to message listeners and read afterwards. If something
                    // was added, its first entry replaces the parent as the cursor target.
                    MessageBus.sendMessage((int)telrara.Info.MessageCode.GET_NEXT_OBJECT_IN_TREE_VIEW, selectedObjects);

                    objectsForDelete.Add(obj);
                    nextCursorObject = obj.getParent();
                    if (selectedObjects.Any())
                    {
                        nextCursorObject = selectedObjects[0];
                    }
                }

            }

            if (!objectsForDelete.Any()) 
            {
                MessageBox.Show(telrara.Properties.Resources.NoObjectsToDelete, telrara.Properties.Resources.DeletingObjectHeader, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            if (query.getParameter<bool>("IsShowQueryDialog", false))
            {
                string messageDialogTitle = telrara.Properties.Resources.DeletingObjectHeader;

                StringBuilder messageText = new StringBuilder();
                messageText.Append(telrara.Properties.Resources.DeletingObjectQuery);
                // Example: names A, B and C produce the query text followed by " A, B, C?".
                for (int i = 0; i < objectsForDelete.Count; i++)
                {
                    if (i == 0)
                        messageText.Append(" " + objectsForDelete[i].getName());
                    else
                        messageText.Append(", " + objectsForDelete[i].getName());
                }
                messageText.Append("?");
                System.Windows.MessageBoxResult messageResult = System.Windows.MessageBox.Show
                    (messageText.ToString(), 
                    messageDialogTitle,
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question);
                if (messageResult == System.Windows.MessageBoxResult.No)
                    return;
            }

            // Undo records are made only when IsLockUndo is false and the model supports
            // transactions. Removal happens in either case.
            if (!query.getParameter<bool>("IsLockUndo", false))
            {
                ITransactionModel transactionModel = _model as ITransactionModel;
                if (!(transactionModel is null))
                {
                    using (CStartTransactionModel.Transaction(transactionModel))
                    {
                        //Visuals
                        List<IObject> mainParents = _model.GetRemovingObjects(objectsForDelete);
                        _model.getObjectsLinkPropertyLinks(mainParents);

                        List<IObject> visuals = new List<IObject>();
                        foreach (IObject main in mainParents)
                        {
                            List<IObject> descendants = new List<IObject>();
                            main.getAllChilds(descendants);

                            foreach (IObject descendant in descendants)
                            {
                                if (!mainParents.Contains(descendant))
                                {
                                    visuals.Add(descendant);
                                }
                            }
                        }

                        foreach (IObject visual in visuals)
                        {
                            IObject parent = visual.getParent();
                            
                            // Climbs past every ancestor that is also being removed. Example:
                            // visual V under P1 under P2 under R, with P1 and P2 removed, is moved
                            // to R. If no ancestor survives, V is not reparented.
                            while (!(parent is null) && mainParents.Contains(parent))
                            {
                                parent = parent.getParent();
                            }
                            if (!(parent is null))
                            {
                                // The reparent memento is built and posted while the visual still
                                // has its old parent, before setParent runs.
                                ICaretaker caretaker = new CCaretaker();
                                caretaker.Memento = new CMemento(new CObjectReparentCommand(visual));
                                MessageBus.sendMessage((int)telrara.Info.MessageCode.SET_MEMENTO, caretaker);

                                visual.setParent(parent);
                            }
                        }

                        //Main
                        ICaretaker caretakerAdd = new CCaretaker();
                        // This is posted after all reparent mementos, inside the same transaction,
                        // and covers only the parents being removed.
                        caretakerAdd.Memento = new CMemento(new CCreateObjectCommand(mainParents));
                        MessageBus.sendMessage((int)telrara.Info.MessageCode.SET_MEMENTO, caretakerAdd);
                    }
                }
            }

            // Removal runs after the transaction block has closed.
            _model.removeObjects(objectsForDelete);

            if (query.getParameter<bool>("IsChangeCursorAfterDeleting", false))
            {
                SetCursorAfterObjectIsDeleted();
            }

            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_ALL_VIEWS);
        }

        /// <summary>
        /// If a target was chosen, the cursor goes to its first child when it has one, otherwise to
        /// the target itself. With no target, the cursor goes to the first model object. Subclasses
        /// may override this.
        /// </summary>
        protected virtual void SetCursorAfterObjectIsDeleted()
        {
            if (!(nextCursorObject is null))
            {
                IObject firstChild = null;
                List<IObject> children = nextCursorObject.getChildsCast<IObject>();
                if (children.Any())
                    firstChild = children[0];
                if (firstChild is null)
                {
                    _model.Cursor.Object = nextCursorObject;
                    return;
                }
                else
                {
                    _model.Cursor.Object = nextCursorObject = firstChild;
                }
            }
            else
            {
                List<IObject> allObjects = _model.getAllObjects();
                if (!(allObjects is null))
                {
                    if (allObjects.Any())
                        nextCursorObject = allObjects.First();
                }
                // If the model returns null or no objects, nextCursorObject stays null and the
                // cursor is cleared.
                _model.Cursor.Object = nextCursorObject;
            }
        }
    }
}
