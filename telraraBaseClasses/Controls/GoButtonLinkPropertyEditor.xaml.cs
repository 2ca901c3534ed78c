/*
 * Shows the name of the object that the linked property refers to, plus a button that moves that
 * object's model cursor onto it. Both members read the object through getValueAsObject and cast it
 * explicitly to IObject.
 */
using System.Windows;
using System.Windows.Controls;
using telrara.Controls.PropertyEditors;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for GoButtonLinkPropertyEditor.xaml
    /// </summary>
    public partial class GoButtonLinkPropertyEditor : UserControl, IPropertyEditor
    {
        #region Internal fields

        private IProperty _linkedProperty;

        #endregion

        public GoButtonLinkPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // With no property or a null value the click does nothing. A non-null value that is
            // not an IObject makes the cast throw InvalidCastException.
            IObject obj = (IObject)_linkedProperty?.getValueAsObject();
            if (obj == null)
                return;
            // The cursor used is the one on the referenced object's own model.
            obj.Model.Cursor.Object = obj;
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

        public string PropertyValue
        {
            get
            {
                IObject obj = (IObject)_linkedProperty?.getValueAsObject();
                if ( obj  != null )
                    return obj.getName();
                // With no property or no referenced object the literal text "null" is displayed.
                return "null";
            }
        }

        public double WidthEditField
        {
            get
            {
                if (_linkedProperty != null)
                    return _linkedProperty.WidthEditField;
                return -1;
            }
        }
        #endregion
    }
}
