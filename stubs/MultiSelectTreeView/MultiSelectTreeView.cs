// Stand-in for MultiSelectTreeView (namespace System.Windows.Controls, assembly MultiSelectTreeView):
// the tree view control with several selected items that no registry here serves.
// A small working tree: items are selected by click, Ctrl+click (toggle) and Shift+click (range);
// the selected data items are in SelectedItems, whose changes are reported through INotifyCollectionChanged.
// Only the members the project calls.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class MultiSelectTreeView : ItemsControl
    {
        private readonly SelectedItemsCollection _selectedItems = new SelectedItemsCollection();
        private object _anchorItem;

        static MultiSelectTreeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectTreeView), new FrameworkPropertyMetadata(typeof(MultiSelectTreeView)));
        }

        public MultiSelectTreeView()
        {
            _selectedItems.CollectionChanged += (s, e) => UpdateContainersSelection(this);
        }

        /// <summary>
        /// Selected data items (not their containers)
        /// </summary>
        public IList SelectedItems => _selectedItems;

        protected override DependencyObject GetContainerForItemOverride() => new MultiSelectTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is MultiSelectTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            PrepareItem((MultiSelectTreeViewItem)element, item);
        }

        /// <summary>
        /// Item pressed among several selected ones: it alone is selected when the button is released there
        /// </summary>
        internal MultiSelectTreeViewItem SelectOnMouseUpItem { get; set; }

        internal void PrepareItem(MultiSelectTreeViewItem container, object item)
        {
            container.ParentTreeView = this;
            container.Item = item;
            container.IsSelected = _selectedItems.Contains(item);
        }

        /// <summary>
        /// Selection by the mouse on an item: Ctrl toggles the item, Shift selects the range of the shown items from the last clicked one
        /// </summary>
        internal void SelectFromUi(object item, ModifierKeys modifiers)
        {
            if ((modifiers & ModifierKeys.Control) != 0)
            {
                if (_selectedItems.Contains(item))
                    _selectedItems.Remove(item);
                else
                    _selectedItems.Add(item);
                _anchorItem = item;
                return;
            }

            if ((modifiers & ModifierKeys.Shift) != 0 && _anchorItem != null)
            {
                List<object> shown = new List<object>();
                CollectShownItems(this, shown);
                int from = shown.IndexOf(_anchorItem), to = shown.IndexOf(item);
                if (from >= 0 && to >= 0)
                {
                    _selectedItems.ReplaceAll(shown.GetRange(Math.Min(from, to), Math.Abs(to - from) + 1));
                    return;
                }
            }

            _anchorItem = item;
            if (_selectedItems.Count != 1 || !Equals(_selectedItems[0], item))
                _selectedItems.ReplaceAll(new[] { item });
        }

        private static void CollectShownItems(ItemsControl parent, List<object> shown)
        {
            foreach (object item in parent.Items)
            {
                shown.Add(item);
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is MultiSelectTreeViewItem container && container.IsExpanded)
                    CollectShownItems(container, shown);
            }
        }

        private void UpdateContainersSelection(ItemsControl parent)
        {
            foreach (object item in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is MultiSelectTreeViewItem container)
                {
                    container.IsSelected = _selectedItems.Contains(item);
                    UpdateContainersSelection(container);
                }
            }
        }

        /// <summary>
        /// Selected items; replacing the whole selection is reported once
        /// </summary>
        private class SelectedItemsCollection : ObservableCollection<object>
        {
            public void ReplaceAll(IEnumerable<object> items)
            {
                Items.Clear();
                foreach (object item in items.Distinct())
                    Items.Add(item);
                OnPropertyChanged(new ComponentModel.PropertyChangedEventArgs(nameof(Count)));
                OnPropertyChanged(new ComponentModel.PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
