/*
 * Checkbox drop-down bound to a collection of Node rows, one per ItemsSource key. Setting
 * ItemsSource rebuilds the rows, and setting either property calls UpdateNodes, which syncs the
 * checkboxes from SelectedItems under the _isUpdating flag so the sync is not treated as a user
 * edit. A user toggle reaches OnNodeChanged through the node setter, which adds or removes the key
 * in SelectedItems, refreshes the summary text and raises onSelectedChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace MultiSelectComboBox
{
    /// <summary>
    /// Выпадающий список с флажками: можно выбрать несколько элементов.
    /// ItemsSource - все элементы (ключ - отображаемое имя), SelectedItems - выбранные;
    /// словарь SelectedItems изменяется на месте, после каждого изменения вызывается onSelectedChanged.
    /// </summary>
    public partial class MultiSelectComboBox : UserControl
    {
        private readonly ObservableCollection<Node> _nodes = new ObservableCollection<Node>();
        /// <summary>
        /// Keys are shown as row titles; a key's value is copied into SelectedItems when its row is
        /// checked.
        /// </summary>
        private Dictionary<string, object> _itemsSource;
        private Dictionary<string, object> _selectedItems = new Dictionary<string, object>();
        /// <summary>
        /// True while UpdateNodes pushes state into the rows, so OnNodeChanged ignores those
        /// changes and raises no event.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Выбор элементов изменён пользователем
        /// </summary>
        public event Action onSelectedChanged;

        public MultiSelectComboBox()
        {
            InitializeComponent();
            combo.ItemsSource = _nodes;
        }

        /// <summary>
        /// Все элементы списка
        /// </summary>
        public Dictionary<string, object> ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                _nodes.Clear();
                if (_itemsSource != null)
                {
                    foreach (string key in _itemsSource.Keys)
                        _nodes.Add(new Node(this, key));
                }
                UpdateNodes();
            }
        }

        /// <summary>
        /// Выбранные элементы
        /// </summary>
        public Dictionary<string, object> SelectedItems
        {
            get => _selectedItems;
            set
            {
                // A null assignment is replaced by an empty dictionary, so the getter never
                // returns null.
                _selectedItems = value ?? new Dictionary<string, object>();
                UpdateNodes();
            }
        }

        private void UpdateNodes()
        {
            _isUpdating = true;
            try
            {
                // Keys in SelectedItems that have no row are kept but not shown.
                foreach (Node node in _nodes)
                    node.IsSelected = _selectedItems.ContainsKey(node.Title);
            }
            finally
            {
                _isUpdating = false;
            }
            UpdateText();
        }

        private void UpdateText()
        {
            // Selected titles are joined with semicolons in row order, so rows A and C give A; C.
            // With nothing selected the tooltip is cleared rather than left empty.
            string text = string.Join("; ", _nodes.Where(n => n.IsSelected).Select(n => n.Title));
            tbText.Text = text;
            ToolTip = string.IsNullOrEmpty(text) ? null : text;
        }

        private void OnNodeChanged(Node node)
        {
            if (_isUpdating)
                return;

            if (node.IsSelected)
            {
                object value = null;
                // A title missing from ItemsSource, or a null ItemsSource, still gets selected
                // with a null value.
                _itemsSource?.TryGetValue(node.Title, out value);
                _selectedItems[node.Title] = value;
            }
            else
            {
                _selectedItems.Remove(node.Title);
            }

            UpdateText();
            onSelectedChanged?.Invoke();
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Строка, выбранная мимо флажка (например, клавиатурой), переключает свой флажок;
            // сам выбор в ComboBox не сохраняется, текст показывает tbText.
            if (combo.SelectedItem is Node node)
            {
                // Clearing the selection first lets the same row be chosen again later; the
                // SelectionChanged this raises finds no Node and does nothing.
                combo.SelectedIndex = -1;
                node.IsSelected = !node.IsSelected;
            }
        }

        /// <summary>
        /// Строка списка
        /// </summary>
        public class Node : INotifyPropertyChanged
        {
            private readonly MultiSelectComboBox _owner;
            private bool _isSelected;

            public Node(MultiSelectComboBox owner, string title)
            {
                _owner = owner;
                Title = title;
            }

            public string Title { get; }

            public bool IsSelected
            {
                get => _isSelected;
                set
                {
                    // Setting the same value returns early, so neither the event nor the owner
                    // callback fires.
                    if (_isSelected == value)
                        return;
                    _isSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                    _owner.OnNodeChanged(this);
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
