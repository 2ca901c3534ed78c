/*
 * Shows the model's objects in a multi-select tree, with registered class names matched on
 * selection sync, message-driven refreshes, and a double-click that points the viewport at a
 * single item's entity. Only map territories can be dragged, and a drop reorders siblings: it
 * settles a target and an offset, expands a dropped group into its ordered members, and moves each
 * member, one after another, inside one model transaction. Every move renumbers the Order of all
 * siblings from 1. Tree nodes are ordered by a comparer created once and cached.
 */
using telrara.Buses;
using telrara.Helpers;
using telrara.Info;
using telrara.Model;
using telrara.Objects;
using telrara.Utils.Tree;
using devDept.Eyeshot.Entities;
using welravo.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TreeViewMultiSelect;
using TreeViewMultiSelect.ViewModel;

namespace welravo.Views
{       // Implementation of a treeview control
    public class ObjectsTreeView : CTreeViewMultiSelect
    {

        /// <summary>
        /// Created on first request in GetTreeNodeObjectComparer and reused afterwards.
        /// </summary>
        protected IComparer<CTreeItem> _objectComparer;

        public override void initialize()
        {
            base.initialize();

            _isDragDropEnabled = false;

            addComponentName("trvObjects");
            setCreateContextMenuQueryCode((int)Info.WelraVoQueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU);
            // These are plain type names; OnSetCurrentObjectCorrectTreeView compares _classNames
            // with GetType().Name, so a subclass with another name does not match.
            addClassName("CFactory");
            addClassName("CMapTerritoryManager");
            addClassName("CMapTerritory");
            addClassName("CZonesManager");
            addClassName("CBuilding");

            addClassName("CRoad");

            addClassName("CTankVertical");
            addClassName("CTankHorizontal");
            addClassName("CTankSpherical");

            addClassName("CPiller");
            addClassName("CLine");

            addClassName("CProtectionManager");
            addClassName("CRod");
            addClassName("CHawser");

            addClassName("CResultsManager");
            addClassName("CHorizontalSection");
            addClassName("CVerticalSection");

            MessageBus.subscribeToMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, OnObjectPropertyChanged);
            MessageBus.subscribeToMessage((int)Info.WelraVoMessageCode.SET_CURRENT_OBJECT_CORRECT_TREE_VIEW, OnSetCurrentObjectCorrectTreeView);
        }

        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);

            // The handler is attached only for a multi-select tree and only once the base has set
            // _trv.
            if(control is MultiSelectTreeView && _trv!=null)
            {
                _trv.MouseDoubleClick += _trv_MouseDoubleClick;
            }
        }

        private void _trv_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when exactly one item is selected and it carries a graphic object with an
            // entity; otherwise the double-click does nothing here.
            if(_trv.SelectedItems.Count==1)
            {
                if(_trv.SelectedItems[0] is TreeItemViewModel treeItem)
                {
                    if (treeItem.Tag is IGraphicObject graphicObject)
                    {
                        Entity entity = graphicObject.GetEntity();
                        if (entity != null)
                        {
                            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_LOOK_AT_ENTITY, entity);
                        }
                    }
                }
            }

        }

        private void OnSetCurrentObjectCorrectTreeView(object obj)
        {
            var curObj = obj as IObject;
            if (curObj != null)
            {
                // Walks up the parent chain to the first object whose type name is registered; if
                // no ancestor matches, no selection query is sent.
                while (curObj != null && !_classNames.Contains(curObj.GetType().Name))
                {
                    curObj = curObj.getParent();
                }
                if (curObj != null)
                {
                    MessageBus.sendQuery<bool>((int)QueryCode.SET_SELECTED_TREE_VIEW_ITEM, "Object", curObj);
                }
            }
        }

        protected void OnObjectPropertyChanged(object prop)
        {
             
            IProperty property = prop as IProperty;
            // Only Name or IsEnabled changes trigger a full tree update and a viewport
            // invalidation; other property changes are ignored.
            if (property.Name == "Name"
                || property.Name == "IsEnabled")
            {
                this.update();
                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, null);
            }
         
        }

        public override bool isCreatable()
        {
            return true;
        }

        protected override bool CanDragObject(object drag_object)
        {
            if (drag_object is IMapTerritory)
                return true;

            return false;
        }


        protected override void onTrvDrop(object sender, DragEventArgs e)
        {
            base.onTrvDrop(sender, e);
            // Each early return leaves the tree as the base drop left it, without calling update.
            IObject obj_source = e.Data.GetData("telraraObjectFormat") as IObject;
            if (obj_source == null)
                return;

            FrameworkElement dest_element = e.OriginalSource as FrameworkElement;
            if (dest_element == null)
                return;

            TreeItemViewModel dest_ti = dest_element.DataContext as TreeItemViewModel;
            if (dest_ti == null)
                return;

            IObject obj_destination = dest_ti.Tag;
            if (obj_destination == null)
                return;

            // Offset added to the target's index: 0 places the source before the target, 1 after
            // it.
            int bottom_index_append = 0;
            if (obj_source == obj_destination)
                return;
            // A drop on a node's lower half means after it; if a sibling with the next Order
            // exists, this becomes a drop before that sibling, e.g. below Order 3 turns into above
            // Order 4. Top-level targets skip this step.
            if (dest_ti.InsertSelectionMarkerPosition == VerticalAlignment.Bottom && obj_destination.getParent() != null)
            {

                bottom_index_append = 1;
                IOrderedObject dest_orderedChild = obj_destination as IOrderedObject;
                if (dest_orderedChild != null)
                {
                    foreach (var child in obj_destination.getParent().getChildsCast<IObject>())
                    {
                        IOrderedObject dest_child = child as IOrderedObject;
                        if (dest_child != null && dest_orderedChild.Order + 1 == dest_child.Order)
                        {
                            obj_destination = child;
                            bottom_index_append = 0;
                            break;
                        }

                    }
                }
            }


            List<IObject> list_move_object = null;


            CGroupObject groupObject = obj_source as CGroupObject;
            if(groupObject != null)
            {
                // Unordered group members are dropped, and the rest are sorted by Order then name
                // and reversed; each later item is then placed before the previous one, which
                // keeps the group ascending at the drop point.
                list_move_object = new List<IObject>(groupObject.getObjects());
                list_move_object.RemoveAll(x => !(x is IOrderedObject));
                list_move_object.Sort(
                    delegate (IObject a, IObject b)
                    {
                        int orderA = ((IOrderedObject)a).Order, orderB = ((IOrderedObject)b).Order;
                        if (orderA == orderB)
                            return a.getName().CompareTo(b.getName());
                        else if (orderA > orderB)
                        {
                            return 1;
                        }
                        return -1;
                    });
                list_move_object.Reverse();
            }
            else
            {
                list_move_object = new List<IObject> { obj_source };
            }


            // All moves share one transaction; if the model is not an ITransactionModel nothing is
            // moved, but the tree is still updated.
            if (_model is ITransactionModel model)
            {
                using (CStartTransactionModel.Transaction(model))
                {
                    for (int i = 0; i < list_move_object.Count; i++)
                    {
                        MoveOrderedObject(obj_destination, list_move_object[i], bottom_index_append);
                        obj_destination = list_move_object[i];
                        bottom_index_append = 0;
                    }
                }
            }



            this.update();
        }

        /// <summary>
        /// Places obj before destinationObject among their parent's ordered children, or after it
        /// with an offset of 1, then renumbers them; it does nothing when the parents differ or
        /// either object has no order.
        /// </summary>
        private void MoveOrderedObject(IObject destinationObject, IObject obj, int bottom_index_append)
        {
            if (destinationObject.getParent() == obj.getParent())
            {
                IOrderedObject orderedChild = obj as IOrderedObject;
                IOrderedObject dest_orderedChild = destinationObject as IOrderedObject;
                if (orderedChild != null && dest_orderedChild != null)
                {
                    List<IOrderedObject> orderList = obj.getParent().getChildsCast<IOrderedObject>();
                    // Sorting by Order then name gives a definite position list even when Orders
                    // repeat.
                    orderList.Sort(
                        (  x,   y) =>
                        {
                            if (x.Order == y.Order)
                                return x.getName().CompareTo(y.getName());
                            else
                                return x.Order.CompareTo(y.Order);

                        });
                    int dstIndex = orderList.IndexOf(dest_orderedChild);
                    int srcIndex = orderList.IndexOf(orderedChild);

                    orderList.Remove(orderedChild);
                    // Removing the source shifts later items left, e.g. source at index 1 and
                    // target at 4 with offset 1: the target becomes 3, plus 1 gives 4, just after
                    // the target.
                    if (srcIndex < dstIndex)
                        dstIndex--;

                    dstIndex += bottom_index_append;
                    // Clamped so a drop after the last item appends instead of going out of range.
                    dstIndex = System.Math.Min(dstIndex, orderList.Count);

                    orderList.Insert(dstIndex, orderedChild);
                    for (int i = 0; i < orderList.Count; i++)
                    {
                        // A memento of each Order property is taken before it is overwritten, and
                        // every sibling gets a new Order, not just the moved one.
                        CPropertyHelper.SetMemento(orderList[i].getProperty("Order"));
                        orderList[i].Order = i + 1;
                    }
                }
            }
        }

        protected override IComparer<CTreeItem> GetTreeNodeObjectComparer()
        {
            if(_objectComparer == null)
            {
                _objectComparer = new WelraVoTreeNodeObjectComparer();
            }
            return _objectComparer;
        }
    }
}
