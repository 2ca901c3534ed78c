using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace telrara.Data
{
    /// <summary>
    /// Именованный цвет: цвет класса объектов (ColorName = имя класса, например "CBuilding") или зоны защиты
    /// </summary>
    public class ColorInfo : INotifyPropertyChanged
    {
        private string _colorName;
        private Color _color;
        private string _displayColorName;

        public ColorInfo(string colorName, Color color)
        {
            _colorName = colorName;
            _color = color;
        }

        /// <summary>
        /// Имя цвета (имя класса объектов или типа зоны)
        /// </summary>
        public string ColorName
        {
            get => _colorName;
            set
            {
                if (_colorName == value)
                    return;
                _colorName = value;
                OnPropertyChanged();
                // While no display name is set, DisplayColorName shows ColorName, so bindings to
                // it must be notified too.
                if (_displayColorName == null)
                    OnPropertyChanged(nameof(DisplayColorName));
            }
        }

        /// <summary>
        /// Цвет
        /// </summary>
        public Color Color
        {
            get => _color;
            set
            {
                // Equal values raise no PropertyChanged.
                if (_color == value)
                    return;
                _color = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Отображаемое имя цвета (если не задано - ColorName)
        /// </summary>
        public string DisplayColorName
        {
            // Setting null restores the fallback to ColorName.
            get => _displayColorName ?? _colorName;
            set
            {
                if (_displayColorName == value)
                    return;
                _displayColorName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Задано ли отображаемое имя явно
        /// </summary>
        internal bool HasDisplayColorName => _displayColorName != null;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, CallerMemberName supplies the calling property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Lists and combo boxes that show ColorInfo without a template show the display name.
            return DisplayColorName;
        }
    }
}
