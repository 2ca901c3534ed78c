/*
 * A property-grid editor for a map address. It shows the property's text, and its browse button
 * opens CMapBrowserDialog starting at the current value. On OK, the captured bitmap, coordinates,
 * zoom, scale and URL are written into same-named properties of the linked object, or of every
 * member when that object is a CGroupObject, all inside one model transaction. It then raises
 * PropertyChanged for Value so the displayed text refreshes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Helpers;
using telrara.Model;
using telrara.Objects;

namespace welravo.Controls
{
    /// <summary>
    /// Редактор свойства карты (CMapBrowserProperty "Url"): подложка выбирается на веб-карте в окне CMapBrowserDialog,
    /// снимок карты и её привязка записываются в скрытые свойства объекта MapBitmap, Latitude, Longitude, Zoom, MetersPerPixel
    /// </summary>
    public partial class CMapBrowserPropertyEditor : UserControl, IPropertyEditor, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned by the host through LinkedProperty. While it is null, the editor shows empty
        /// text, is disabled and browsing does nothing.
        /// </summary>
        private IProperty _linkedProperty;

        public CMapBrowserPropertyEditor()
        {
            InitializeComponent();
            // The editor is its own binding source for PropertyName, Value and IsPropertyEnabled.
            DataContext = this;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            IObject linkedObject = _linkedProperty?.LinkedObject;
            if (linkedObject == null)
                return;

            CMapBrowserDialog dialog = new CMapBrowserDialog(Value) { Owner = ParameterBus.getParameter<Window>("MainWindow", null) };
            if (dialog.ShowDialog() != true)
                return;

            // An empty group leaves nothing to write, so the method stops before opening a
            // transaction.
            IObject[] objects = linkedObject is CGroupObject groupObject ? groupObject.getObjects() : new[] { linkedObject };
            if (objects.Length == 0)
                return;

            // The transaction is taken from the first object's model and spans the writes to every
            // object.
            using (CStartTransactionModel.Transaction(objects[0].Model))
            {
                foreach (IObject obj in objects)
                {
                    // Each object gets its own copy of the bitmap, because the dialog's bitmap is
                    // disposed below.
                    setMapProperty(obj, "MapBitmap", new System.Drawing.Bitmap(dialog.MapBitmap));
                    setMapProperty(obj, "Latitude", dialog.Latitude);
                    setMapProperty(obj, "Longitude", dialog.Longitude);
                    setMapProperty(obj, "Zoom", dialog.Zoom);
                    setMapProperty(obj, "MetersPerPixel", dialog.MetersPerPixel);
                    setMapProperty(obj, _linkedProperty.Name, dialog.Url);
                }
            }
            dialog.MapBitmap.Dispose();

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }

        /// <summary>
        /// Objects that lack the named property are skipped silently. When mementos are enabled,
        /// CPropertyHelper records the property before the new value is set.
        /// </summary>
        private static void setMapProperty(IObject obj, string propertyName, object value)
        {
            IProperty property = obj.getProperty(propertyName);
            if (property == null)
                return;

            if (property.IsMementoEnabled)
                CPropertyHelper.SetMemento(property);
            property.setValue(value);
        }

        #region IPropertyEditor implementation

        public IProperty LinkedProperty
        {
            get => _linkedProperty;
            set
            {
                _linkedProperty = value;
                // An empty property name signals that every property changed, so all bindings
                // re-read.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        public string PropertyName
        {
            get
            {
                if (_linkedProperty == null)
                    return string.Empty;
                return _linkedProperty.DisplayName;
            }
        }

        public string Value
        {
            get
            {
                if (_linkedProperty == null)
                    return string.Empty;
                return _linkedProperty.ToString();
            }
        }

        public bool IsPropertyEnabled
        {
            get
            {
                if (_linkedProperty == null)
                    return false;
                return !_linkedProperty.IsReadOnly;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
