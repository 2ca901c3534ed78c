/*
 * Shows the model objects of the registered classes as a multi-select WPF tree and keeps the tree
 * selection and the view's cursor in step. update rebuilds the view-model items through
 * CTreeBuilder, carries each object's expanded state across rebuilds, then reselects the cursor's
 * objects. A selection change made by the user becomes a cursor change (one object or a
 * CGroupObject) on a later dispatcher pass, and the _isSelectionUpdating flag stops each direction
 * from echoing back into the other. Mouse handlers start dragging an item or the selected group
 * and draw an insertion line above or below the target item, while message-bus handlers fill the
 * context menu and answer next-object and select-item requests. initialize must run before
 * addClassName, because it creates the class-name list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Objects;
using telrara.Utils.Tree;
using telrara.Views;
using TreeViewMultiSelect.ViewModel;

namespace TreeViewMultiSelect
{
    /// <summary>
    /// Представление дерева объектов модели в элементе управления MultiSelectTreeView:
    /// объекты заданных классов, выделение нескольких объектов (курсор - группа), контекстное меню, перетаскивание
    /// </summary>
    public abstract class CTreeViewMultiSelect : CCursorView
    {
        /// <summary>
        /// Формат данных перетаскивания: перетаскиваемый объект (IObject, при выделении нескольких - CGroupObject)
        /// </summary>
        public const string DRAG_DATA_FORMAT = "telraraObjectFormat";

        /// <summary>
        /// Set only by linkWithControl; while it is null, update, onCursorChanged and onQuery
        /// return without doing anything.
        /// </summary>
        protected MultiSelectTreeView _trv;
        /// <summary>
        /// Created in initialize, so calling addClassName before initialize throws a
        /// NullReferenceException; update passes this list to getObjectsByClassNames.
        /// </summary>
        protected List<string> _classNames;
        protected bool _isDragDropEnabled;

        /// <summary>
        /// Zero means no context menu. linkWithControl reads it only once, so
        /// setCreateContextMenuQueryCode must be called before linking for the menu to exist.
        /// </summary>
        private int _createContextMenuQueryCode;
        /// <summary>
        /// Top-level items. update replaces the whole list and assigns ItemsSource again, because a
        /// plain List raises no change notifications.
        /// </summary>
        private List<TreeItemViewModel> _items = new List<TreeItemViewModel>();
        /// <summary>
        /// True while this class changes the selection or the cursor itself; onTrvSelectionChanged
        /// and onCursorChanged then ignore the echoes of that change.
        /// </summary>
        private bool _isSelectionUpdating;
        /// <summary>
        /// Lets at most one setCursorToSelection wait in the dispatcher queue, however many
        /// selection events arrive before it runs.
        /// </summary>
        private bool _isCursorUpdatePending;
        /// <summary>
        /// Both are set on left button down over an item and cleared once the drag starts, is
        /// cancelled or ends in a drop.
        /// </summary>
        private Point? _dragStartPoint;
        private TreeItemViewModel _dragItem;
        /// <summary>
        /// The item that currently shows the insertion line; setMarkedItem resets it to Stretch
        /// when another item or none is marked.
        /// </summary>
        private TreeItemViewModel _markedItem;

        public override void initialize()
        {
            base.initialize();
            _classNames = new List<string>();
            _isDragDropEnabled = true;

            MessageBus.subscribeToMessage((int)MessageCode.GET_NEXT_OBJECT_IN_TREE_VIEW, onGetNextObject);
            MessageBus.subscribeToMessage((int)MessageCode.QUERY, onQuery);
        }

        public override void linkWithControl(object control)
        {
            // Any other kind of control leaves the view unlinked.
            if (!(control is MultiSelectTreeView trv))
                return;

            _trv = trv;
            // Templates and styles supplied in XAML are kept; the built-in ones are used only when
            // none is set.
            if (_trv.ItemTemplate == null)
                _trv.ItemTemplate = createItemTemplate();
            if (_trv.ItemContainerStyle == null)
                _trv.ItemContainerStyle = createItemContainerStyle();
            _trv.ItemsSource = _items;

            ((INotifyCollectionChanged)_trv.SelectedItems).CollectionChanged += onTrvSelectionChanged;
            _trv.PreviewMouseRightButtonDown += onTrvPreviewMouseRightButtonDown;
            _trv.PreviewMouseLeftButtonDown += onTrvPreviewMouseLeftButtonDown;
            _trv.PreviewMouseMove += onTrvPreviewMouseMove;
            _trv.AllowDrop = true;
            _trv.DragOver += onTrvDragOver;
            _trv.Drop += onTrvDrop;
            // Registered with handledEventsToo set to true so the marker is cleared even when
            // onTrvDrop or an override marks Drop handled. Because it is added after onTrvDrop,
            // the drop handler can still read InsertSelectionMarkerPosition.
            _trv.AddHandler(UIElement.DropEvent, new DragEventHandler((sender, e) => setMarkedItem(null)), true);
            _trv.DragLeave += (sender, e) => setMarkedItem(null);

            // Without a query code the tree gets no menu and the opening handler is never
            // attached.
            if (_createContextMenuQueryCode != 0)
            {
                _trv.ContextMenu = new ContextMenu();
                _trv.ContextMenuOpening += onTrvContextMenuOpening;
            }
        }

        /// <summary>
        /// Перестроить дерево по объектам модели; раскрытие элементов сохраняется, выделены объекты курсора
        /// </summary>
        public override void update()
        {
            base.update();
            if (_trv == null || _model == null) return;

            // Model updates may come from other threads. The call is queued on the UI thread with
            // BeginInvoke, so the rebuild happens later, not before this call returns.
            if (_trv.Dispatcher.CheckAccess() == false)
            {
                _trv.Dispatcher.BeginInvoke(new Action(update), Array.Empty<object>());
                return;
            }

            // Expanded state is keyed by model object because every rebuild creates new view
            // models; objects that were not in the old tree fall back to
            // IsTreeNodeExpandByDefault.
            Dictionary<IObject, bool> expanded = new Dictionary<IObject, bool>();
            foreach (TreeItemViewModel item in getAllItems(_items))
                expanded[item.Tag] = item.IsExpanded;

            List<CTreeItem> tree = new CTreeBuilder().createTree(_model.getObjectsByClassNames(_classNames));

            // Clearing the selection and replacing the items raise selection events that must not
            // be read as a user selection. The previous flag value is restored so a nested call
            // does not clear an outer one.
            bool wasUpdating = _isSelectionUpdating;
            _isSelectionUpdating = true;
            try
            {
                _trv.SelectedItems.Clear();
                _markedItem = null;
                _items = createItems(tree, null, GetTreeNodeObjectComparer(), expanded);
                _trv.ItemsSource = _items;
            }
            finally
            {
                _isSelectionUpdating = wasUpdating;
            }
            // Runs after the flag is restored; it passes isUserSelection false, so the cursor
            // itself is not changed.
            selectCurrentObject();
        }

        public override void onCursorChanged()
        {
            base.onCursorChanged();
            // Cursor changes made by setCursorToSelection land here with the flag set and are
            // skipped, since the tree already shows that selection.
            if (_trv == null || _isSelectionUpdating) return;

            if (_trv.Dispatcher.CheckAccess() == false)
            {
                _trv.Dispatcher.BeginInvoke(new Action(onCursorChanged), Array.Empty<object>());
                return;
            }
            selectCurrentObject();
        }

        /// <summary>
        /// Добавить имя класса объектов, показываемых в дереве
        /// </summary>
        protected void addClassName(string className)
        {
            // Duplicate names are ignored.
            if (_classNames.Contains(className)) return;
            _classNames.Add(className);
        }

        /// <summary>
        /// Код запроса, заполняющего контекстное меню дерева (параметр "Menu" - ContextMenu)
        /// </summary>
        protected void setCreateContextMenuQueryCode(int queryCode)
        {
            _createContextMenuQueryCode = queryCode;
        }

        /// <summary>
        /// Можно ли перетаскивать объект
        /// </summary>
        protected virtual bool CanDragObject(object drag_object)
        {
            return _isDragDropEnabled && drag_object is IObject;
        }

        /// <summary>
        /// Сброс перетаскиваемого объекта; место вставки - в InsertSelectionMarkerPosition элемента под курсором мыши
        /// </summary>
        protected virtual void onTrvDrop(object sender, DragEventArgs e)
        {
            // The base handler only ends the drag state; an override that moves the object can
            // read the side to insert on from InsertSelectionMarkerPosition of the item under the
            // mouse.
            _dragStartPoint = null;
            _dragItem = null;
            e.Handled = true;
        }

        /// <summary>
        /// Порядок элементов одного уровня (null - порядок объектов в модели)
        /// </summary>
        protected virtual IComparer<CTreeItem> GetTreeNodeObjectComparer()
        {
            // Null keeps the order produced by the tree builder.
            return null;
        }

        #region Tree building and selection

        private static List<TreeItemViewModel> createItems(List<CTreeItem> treeItems, TreeItemViewModel parent, IComparer<CTreeItem> comparer, Dictionary<IObject, bool> expanded)
        {
            // Works on a copy so that sorting does not reorder the builder's lists.
            List<CTreeItem> sortedItems = new List<CTreeItem>(treeItems);
            if (comparer != null)
                sortedItems.Sort(comparer);

            List<TreeItemViewModel> items = new List<TreeItemViewModel>();
            foreach (CTreeItem treeItem in sortedItems)
            {
                IObject obj = treeItem.LinkedObject as IObject;
                // A node whose linked object is not an IObject is skipped together with its whole
                // subtree.
                if (obj == null) continue;

                TreeItemViewModel item = new TreeItemViewModel(treeItem.Header, obj, parent);
                item.IsExpanded = expanded.TryGetValue(obj, out bool isExpanded) ? isExpanded : obj.IsTreeNodeExpandByDefault;
                // Recursion builds the children with the same comparer and expansion map, so each
                // level is sorted.
                item.Children.AddRange(createItems(treeItem.getItems(), item, comparer, expanded));
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Depth-first preorder: each parent comes before its descendants. Example: A with children
        /// B and C, where B has child D, yields A, B, D, C.
        /// </summary>
        private static IEnumerable<TreeItemViewModel> getAllItems(IEnumerable<TreeItemViewModel> items)
        {
            foreach (TreeItemViewModel item in items)
            {
                yield return item;
                foreach (TreeItemViewModel child in getAllItems(item.Children))
                    yield return child;
            }
        }

        private TreeItemViewModel findItem(IObject obj)
        {
            if (obj == null) return null;
            // Linear scan by reference equality; if an object appears twice, the first match in
            // preorder wins.
            return getAllItems(_items).FirstOrDefault(item => item.Tag == obj);
        }

        /// <summary>
        /// Выделить в дереве объекты курсора (группа - все её объекты), раскрыв их родителей
        /// </summary>
        private void selectCurrentObject()
        {
            IObject currentObject = getCurrentObject();
            // Example: a group of X and Y selects both items; a null cursor gives an empty array,
            // so the selection is just cleared.
            IObject[] objects = currentObject is CGroupObject groupObject ? groupObject.getObjects()
                : currentObject != null ? new[] { currentObject } : Array.Empty<IObject>();
            List<TreeItemViewModel> selected = getAllItems(_items).Where(item => objects.Contains(item.Tag)).ToList();
            selectItems(selected, false);
        }

        /// <summary>
        /// Выделить элементы дерева; isUserSelection - как выделение пользователем (курсор переходит на объекты)
        /// </summary>
        private void selectItems(List<TreeItemViewModel> items, bool isUserSelection)
        {
            bool wasUpdating = _isSelectionUpdating;
            _isSelectionUpdating = true;
            try
            {
                _trv.SelectedItems.Clear();
                foreach (TreeItemViewModel item in items)
                {
                    // Every ancestor is expanded so the item's container can be generated and
                    // seen.
                    for (TreeItemViewModel parent = item.Parent; parent != null; parent = parent.Parent)
                        parent.IsExpanded = true;
                    _trv.SelectedItems.Add(item);
                }
            }
            finally
            {
                _isSelectionUpdating = wasUpdating;
            }

            // The collection events were suppressed while the flag was set, so a Reset notice is
            // sent by hand to turn the new selection into a cursor change.
            if (isUserSelection)
                onTrvSelectionChanged(_trv.SelectedItems, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            if (items.Count > 0)
                _trv.Dispatcher.BeginInvoke(new Action(() => (getContainer(items[0]) as FrameworkElement)?.BringIntoView()), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private DependencyObject getContainer(TreeItemViewModel item)
        {
            // Builds the path from the root down to the item.
            List<TreeItemViewModel> path = new List<TreeItemViewModel>();
            for (TreeItemViewModel pathItem = item; pathItem != null; pathItem = pathItem.Parent)
                path.Insert(0, pathItem);

            ItemsControl parent = _trv;
            DependencyObject container = null;
            foreach (TreeItemViewModel pathItem in path)
            {
                // Each level's generator gives the container for the next level; the result is
                // null as soon as any level has no container.
                container = parent?.ItemContainerGenerator.ContainerFromItem(pathItem);
                parent = container as ItemsControl;
            }
            return container;
        }

        /// <summary>
        /// Выделение в дереве изменено пользователем: курсор меняется после обработки изменения
        /// (выделение нельзя менять, пока коллекция оповещает о его изменении)
        /// </summary>
        private void onTrvSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isSelectionUpdating || _isCursorUpdatePending) return;

            _isCursorUpdatePending = true;
            // Deferred because the selection must not be changed while the collection is still
            // raising its change event.
            _trv.Dispatcher.BeginInvoke(new Action(setCursorToSelection), Array.Empty<object>());
        }

        /// <summary>
        /// Курсор - выделенный объект или группа выделенных объектов
        /// </summary>
        private void setCursorToSelection()
        {
            _isCursorUpdatePending = false;

            List<IObject> objects = _trv.SelectedItems.OfType<TreeItemViewModel>().Select(item => item.Tag).ToList();
            // An empty selection leaves the cursor as it was.
            if (objects.Count == 0) return;

            _isSelectionUpdating = true;
            try
            {
                // One object becomes the cursor itself; several become a new CGroupObject. The
                // flag makes onCursorChanged skip the callback this causes; it is reset to false,
                // not restored.
                setCurrentObject(objects.Count == 1 ? objects[0] : new CGroupObject(objects));
            }
            finally
            {
                _isSelectionUpdating = false;
            }
        }

        private static TreeItemViewModel getItem(object originalSource)
        {
            // The element under the mouse inherits the item's view model as its DataContext;
            // clicks outside any item give null.
            return (originalSource as FrameworkElement)?.DataContext as TreeItemViewModel;
        }

        private void onTrvPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeItemViewModel item = getItem(e.OriginalSource);
            // Right-clicking an unselected item selects only that item, so the context menu
            // applies to it; right-clicking a selected item keeps the multi-selection.
            if (item != null && !_trv.SelectedItems.Contains(item))
                selectItems(new List<TreeItemViewModel> { item }, true);
        }

        #endregion

        #region Messages and queries

        /// <summary>
        /// GET_NEXT_OBJECT_IN_TREE_VIEW: добавляет в переданный список объект, следующий в дереве за текущим
        /// </summary>
        private void onGetNextObject(object args)
        {
            List<IObject> nextObjects = args as List<IObject>;
            TreeItemViewModel item = findItem(getCurrentObject());
            if (nextObjects == null || item == null) return;

            // Only the next sibling on the same level counts. Example: siblings A, B, C with the
            // cursor on B adds C; with the cursor on C nothing is added.
            List<TreeItemViewModel> siblings = item.Parent != null ? item.Parent.Children : _items;
            int index = siblings.IndexOf(item);
            if (index >= 0 && index + 1 < siblings.Count)
                nextObjects.Add(siblings[index + 1].Tag);
        }

        /// <summary>
        /// SET_SELECTED_TREE_VIEW_ITEM ("Object"): выделяет элемент объекта в дереве, курсор не меняется; "Result" - объект найден в дереве
        /// </summary>
        private void onQuery(object args)
        {
            IQuery query = args as IQuery;
            if (query == null || query.OperationCode != (int)QueryCode.SET_SELECTED_TREE_VIEW_ITEM || _trv == null) return;

            // Invoke waits for the UI thread, so "Result" is set before the sender reads the query
            // back.
            if (_trv.Dispatcher.CheckAccess() == false)
            {
                _trv.Dispatcher.Invoke(new Action<object>(onQuery), query);
                return;
            }

            TreeItemViewModel item = findItem(query.getParameter<IObject>("Object"));
            if (item == null) return;

            selectItems(new List<TreeItemViewModel> { item }, false);
            // "Result" is set only when the object was found in the tree.
            query.setParameter("Result", true);
        }

        private void onTrvContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenu menu = _trv.ContextMenu;
            if (menu == null) return;

            menu.Items.Clear();
            // Subscribers to the query add their items to the passed menu.
            MessageBus.sendQuery(new CQuery(_createContextMenuQueryCode, "Menu", menu));

            // Marking the event handled stops an empty menu from opening.
            if (menu.Items.Count == 0)
                e.Handled = true;
        }

        #endregion

        #region Drag and drop

        private void onTrvPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragItem = getItem(e.OriginalSource);
            // A press outside any item clears the start point, so moving the mouse starts no drag.
            _dragStartPoint = _dragItem != null ? e.GetPosition(_trv) : (Point?)null;
        }

        private void onTrvPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStartPoint == null || _dragItem == null) return;
            // Releasing the button before the drag threshold cancels the pending drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _dragStartPoint = null;
                _dragItem = null;
                return;
            }

            Vector shift = e.GetPosition(_trv) - _dragStartPoint.Value;
            // Both offsets must be under the system minimums to wait. Example: with minimums of 4,
            // a move of (3, 2) waits, while (5, 0) starts the drag.
            if (Math.Abs(shift.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(shift.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            IObject dragObject = getDragObject(_dragItem);
            // Cleared before DoDragDrop, which blocks until the drop or cancel finishes.
            _dragStartPoint = null;
            _dragItem = null;
            if (dragObject == null) return;

            DragDrop.DoDragDrop(_trv, new DataObject(DRAG_DATA_FORMAT, dragObject), DragDropEffects.Move);
            // Clears the insertion line if the drag ended without a Drop or DragLeave clearing it.
            setMarkedItem(null);
        }

        /// <summary>
        /// Перетаскиваемый объект: объект элемента или, если элемент из нескольких выделенных, группа курсора
        /// </summary>
        private IObject getDragObject(TreeItemViewModel item)
        {
            List<TreeItemViewModel> selected = _trv.SelectedItems.OfType<TreeItemViewModel>().ToList();
            // Dragging one of several selected items drags the whole selection. An unselected
            // item, or a single selection, drags only itself.
            if (selected.Count > 1 && selected.Contains(item))
            {
                // One item that cannot be dragged cancels the drag of the whole group. If the
                // cursor is already a CGroupObject, that group is reused rather than a new one
                // being built.
                if (!selected.All(selectedItem => CanDragObject(selectedItem.Tag))) return null;
                return getCurrentObject() as CGroupObject ?? new CGroupObject(selected.Select(selectedItem => selectedItem.Tag));
            }
            return CanDragObject(item.Tag) ? item.Tag : null;
        }

        private void onTrvDragOver(object sender, DragEventArgs e)
        {
            // Effects stay None for anything not over an item or not carrying this data format, so
            // the drop is refused.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            FrameworkElement element = e.OriginalSource as FrameworkElement;
            TreeItemViewModel target = getItem(element);
            if (target == null || !e.Data.GetDataPresent(DRAG_DATA_FORMAT))
            {
                setMarkedItem(null);
                return;
            }

            setMarkedItem(target);
            // The upper half of the element gives Top, the lower half Bottom. Example: with height
            // 20, Y = 7 gives Top and Y = 12 gives Bottom.
            target.InsertSelectionMarkerPosition = e.GetPosition(element).Y < element.ActualHeight / 2 ? VerticalAlignment.Top : VerticalAlignment.Bottom;
            e.Effects = DragDropEffects.Move;
        }

        private void setMarkedItem(TreeItemViewModel item)
        {
            // Stretch matches none of the template's marker triggers, so the line disappears.
            if (_markedItem != null && _markedItem != item)
                _markedItem.InsertSelectionMarkerPosition = VerticalAlignment.Stretch;
            _markedItem = item;
        }

        #endregion

        #region Item template

        /// <summary>
        /// Элемент: имя объекта (выключенный - серым), линия места вставки сверху или снизу
        /// </summary>
        private static DataTemplate createItemTemplate()
        {
            // The parts are named so the trigger setters can target them through TargetName.
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock), "text");
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(TreeItemViewModel.Header)));

            FrameworkElementFactory marker = new FrameworkElementFactory(typeof(Border), "marker");
            marker.SetValue(Border.BorderBrushProperty, SystemColors.HighlightBrush);
            // Zero thickness hides the line; the triggers below draw a 2-pixel line at the top or
            // the bottom.
            marker.SetValue(Border.BorderThicknessProperty, new Thickness(0));
            marker.AppendChild(text);

            HierarchicalDataTemplate template = new HierarchicalDataTemplate(typeof(TreeItemViewModel))
            {
                ItemsSource = new Binding(nameof(TreeItemViewModel.Children)),
                VisualTree = marker,
            };
            template.Triggers.Add(createDataTrigger(nameof(TreeItemViewModel.InsertSelectionMarkerPosition), VerticalAlignment.Top,
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 2, 0, 0), "marker")));
            template.Triggers.Add(createDataTrigger(nameof(TreeItemViewModel.InsertSelectionMarkerPosition), VerticalAlignment.Bottom,
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 2), "marker")));
            // Items whose IsEnabled is false show their text in gray.
            template.Triggers.Add(createDataTrigger(nameof(TreeItemViewModel.IsEnabled), false,
                new Setter(TextBlock.ForegroundProperty, Brushes.Gray, "text")));
            return template;
        }

        private static DataTrigger createDataTrigger(string path, object value, Setter setter)
        {
            DataTrigger trigger = new DataTrigger { Binding = new Binding(path), Value = value };
            trigger.Setters.Add(setter);
            return trigger;
        }

        private static Style createItemContainerStyle()
        {
            Style style = new Style(typeof(MultiSelectTreeViewItem));
            // TwoWay binding sends the user's expand and collapse back to IsExpanded, which update
            // records before each rebuild.
            style.Setters.Add(new Setter(MultiSelectTreeViewItem.IsExpandedProperty, new Binding(nameof(TreeItemViewModel.IsExpanded)) { Mode = BindingMode.TwoWay }));
            return style;
        }

        #endregion
    }
}
