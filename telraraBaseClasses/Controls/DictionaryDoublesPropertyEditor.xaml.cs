/*
 * Shows a button that opens a modal dialog for editing a CDictionaryDoublesProperty dictionary of
 * doubles, and stores the edited dictionary when the dialog is confirmed. DataContext is set once
 * in the constructor, and the LinkedProperty setter only stores the field without raising a
 * notification.
 */
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for DictionaryDoublesPropertyEditor.xaml
    /// </summary>
    public partial class DictionaryDoublesPropertyEditor : UserControl, IPropertyEditor
    {
        #region Internal fields

        private IProperty _linkedProperty;

        #endregion

        public DictionaryDoublesPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region IPropertyEditor implementation

        public IProperty LinkedProperty 
        { 
            get => _linkedProperty; 
            set => _linkedProperty = value; 
        }

        public string PropertyName
        {
            get
            {
                if (_linkedProperty != null)
                    return _linkedProperty.DisplayName;
                return string.Empty;
            }
        }
        #endregion

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Any other property type makes the button do nothing.
            if(LinkedProperty is CDictionaryDoublesProperty property)
            {
                // The dialog starts from the current value, or the property's default when it has
                // none, and also receives the DefaultValues. Its owner is the window registered as
                // "MainWindow" in ParameterBus.
                var dialog = new DictionaryDoublesPropertyDialog(
                        title:property.DialogTitle,
                        keyHeader: property.DialogKeyHeader,
                        valueHeader: property.DialogValueHeader,
                        dictionary:property.getValueOrDefault(),
                        defaultValues: property.DefaultValues)
                { 
                    Owner = ParameterBus.getParameter<Window>("MainWindow")
                };

                bool? result = dialog.ShowDialog();

                // ShowDialog returns true only on confirmation. False or null leaves the property
                // as it was.
                if (result == true)
                {
                    property.setValue(dialog.GetResultDictionary());
                }
            }
            
        }
    }
}
