using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using telrara.Objects;

namespace TreeViewMultiSelect.ViewModel
{
    /// <summary>
    /// Элемент дерева объектов: объект модели, дочерние элементы, раскрытие и метка места вставки при перетаскивании
    /// </summary>
    public class TreeItemViewModel : INotifyPropertyChanged
    {
        private bool _isExpanded;
        /// <summary>
        /// Stretch is the "no marker" state, so a new item shows no insert marker until a drag sets
        /// Top or Bottom.
        /// </summary>
        private VerticalAlignment _insertSelectionMarkerPosition = VerticalAlignment.Stretch;

        public TreeItemViewModel(string header, IObject tag, TreeItemViewModel parent)
        {
            Header = header;
            Tag = tag;
            Parent = parent;
            // Children is a plain List, so adding or removing items raises no collection-change
            // notification; a bound tree does not see later edits by itself.
            Children = new List<TreeItemViewModel>();
        }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// Объект модели
        /// </summary>
        public IObject Tag { get; }

        /// <summary>
        /// Родительский элемент (null - верхний уровень)
        /// </summary>
        public TreeItemViewModel Parent { get; }

        public List<TreeItemViewModel> Children { get; }

        /// <summary>
        /// Объект включен (выключенные объекты показываются серым)
        /// </summary>
        public bool IsEnabled => !(Tag is IDeactivatableObject deactivatableObject) || deactivatableObject.IsEnabled;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Raising PropertyChanged only on a real change keeps two-way bindings from
                // re-notifying the same value.
                if (_isExpanded == value) return;
                _isExpanded = value;
                onPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Место вставки перетаскиваемого объекта: Top - перед этим элементом, Bottom - после него, Stretch - метки нет
        /// </summary>
        public VerticalAlignment InsertSelectionMarkerPosition
        {
            get => _insertSelectionMarkerPosition;
            set
            {
                if (_insertSelectionMarkerPosition == value) return;
                _insertSelectionMarkerPosition = value;
                onPropertyChanged(nameof(InsertSelectionMarkerPosition));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void onPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
