// Stand-in for MultiSelectTreeViewItem (namespace System.Windows.Controls, assembly MultiSelectTreeView):
// the item container of MultiSelectTreeView, with its expanded and selected state. Only the members the project calls.
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class MultiSelectTreeViewItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(MultiSelectTreeViewItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(MultiSelectTreeViewItem), new FrameworkPropertyMetadata(false));

        static MultiSelectTreeViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectTreeViewItem), new FrameworkPropertyMetadata(typeof(MultiSelectTreeViewItem)));
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Shown as selected; the selection itself is MultiSelectTreeView.SelectedItems
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        internal MultiSelectTreeView ParentTreeView { get; set; }

        internal object Item { get; set; }

        protected override DependencyObject GetContainerForItemOverride() => new MultiSelectTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is MultiSelectTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ParentTreeView?.PrepareItem((MultiSelectTreeViewItem)element, item);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.Handled || ParentTreeView == null)
                return;
            ParentTreeView.Focus();
            ParentTreeView.SelectOnMouseUpItem = null;
            // a plain click on one of several selected items keeps them selected until the button is released (they may be dragged)
            if (Keyboard.Modifiers == ModifierKeys.None && IsSelected && ParentTreeView.SelectedItems.Count > 1)
                ParentTreeView.SelectOnMouseUpItem = this;
            else
                ParentTreeView.SelectFromUi(Item, Keyboard.Modifiers);
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (e.Handled || ParentTreeView == null || ParentTreeView.SelectOnMouseUpItem != this)
                return;
            ParentTreeView.SelectOnMouseUpItem = null;
            ParentTreeView.SelectFromUi(Item, ModifierKeys.None);
            e.Handled = true;
        }
    }
}
