/*
 * Displays a link property: the formatted value, name, tooltip, enabled state and layout values
 * all come from LinkedProperty through bindings to the control itself. A mouse press on the value
 * sends a FOCUS_OBJECT query on MessageBus carrying the linked object. LinkedProperty is an
 * auto-property with no change notification, and DataContext is set once in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Objects;
using telrara.Objects.Properties;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for LinkPropertyEditor.xaml
    /// </summary>
    public partial class LinkPropertyEditor : UserControl, IPropertyEditor
    {
        public LinkPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region IPropertyEditor implementation

        public IProperty LinkedProperty { get; set; }

        public string PropertyName
        {
            get
            {
                if (LinkedProperty != null)
                    return LinkedProperty.DisplayName;
                return string.Empty;
            }
        }

        public ToolTip PropertyToolTip
        {
            get
            {
                // With no property, or blank tooltip text, null is returned so no empty tooltip
                // appears.
                if (LinkedProperty == null) return null;

                string text = LinkedProperty.ToolTip;
                if (string.IsNullOrWhiteSpace(text)) return null;

                return new ToolTip
                {
                    Content = text
                };
            }
        }
        public string Value
        {
            get
            {
                if (LinkedProperty != null)                
                    return LinkedProperty.ToFormattedString();
                return string.Empty; 
            }
        }
        public bool IsPropertyEnabled
        {
            get
            {
                if (LinkedProperty == null)
                    return false;
                // Enabled only when a property is linked and it is not read-only.
                return !LinkedProperty.IsReadOnly ;
            }
        }

        public double WidthEditField
        {
            get
            {
                if (LinkedProperty != null)
                    return LinkedProperty.WidthEditField;
                // Without a property the fallbacks are -1 width, 0 minimum width and NoWrap.
                return -1;
            }
        }

        public double MinWidthEditField
        {
            get
            {
                if (LinkedProperty != null)
                    return LinkedProperty.MinWidthEditField;
                return 0;
            }
        }

        public TextWrapping PropertyTextWrapping
        {
            get
            {
                if (LinkedProperty != null)
                    return LinkedProperty.TextWrapping;
                return TextWrapping.NoWrap;
            }
        }
        #endregion

        private void TbValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Requires a CLinkProperty to be linked. Its value is sent under the key "Object",
            // with the query code cast to int.
            MessageBus.sendQuery((int)Info.QueryCode.FOCUS_OBJECT, "Object", (LinkedProperty as CLinkProperty).getValue());
        }
    }
}
