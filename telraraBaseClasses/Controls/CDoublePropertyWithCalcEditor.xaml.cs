/*
 * Shows an IProperty as text in a WPF editor and writes typed text back into it, with a switch
 * that marks a CDoublePropertyWithCalc value as calculated and locks the text box. Setting
 * LinkedProperty resets DataContext to the control itself, so every binding re-reads from the new
 * property. Return or loss of focus sends the text box content through the Value setter. For
 * double properties that setter rejects blank input, then parses the text inside a model
 * transaction. If parsing fails, it shows the error and puts the property's current text back in
 * the box. A group object in an undefined state shows an empty field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using telrara.Controls.PropertyEditors;
using telrara.Model;
using telrara.Objects;
using telrara.Objects.Properties;
using telrara.Properties;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for CDoublePropertyWithCalcEditor.xaml
    /// </summary>
    public partial class CDoublePropertyWithCalcEditor : UserControl, IPropertyEditor
    {
        #region Internal fields
        private IProperty _linkedProperty;

        #endregion

        /// <summary>
        /// True only when a property is linked, reports an undefined state and belongs to a
        /// CGroupObject. Value then returns an empty string, and committing that empty string
        /// changes nothing.
        /// </summary>
        public bool IsUndefinedState 
            => _linkedProperty != null && _linkedProperty.IsUndefinedState && _linkedProperty.LinkedObject is CGroupObject;

        public CDoublePropertyWithCalcEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Virtual so a derived editor can supply another text box. The Value setter uses it to
        /// restore the text after a failed parse, and IsCalculated uses it to enable or disable
        /// typing.
        /// </summary>
        protected virtual TextBox TbValue => tbValue;

        protected virtual void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            // Only Return commits here, and marking the key handled stops further routing of that
            // key.
            e.Handled = true;
            OnValueChanged(sender);
        }

        protected virtual void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the local CaretBrush value brings back the default caret. LostFocus sets a
            // transparent one, so the caret is visible only while the box has focus.
            if (sender is TextBox textBox)
                textBox.CaretBrush = null;
            e.Handled = true;
        }

        protected virtual void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The text is committed before the selection is collapsed and the caret hidden.
            OnValueChanged(sender);
            e.Handled = true;

            if (sender is TextBox textBox)
            {
                textBox.SelectionStart = 0;
                textBox.SelectionLength = 0;
                // Alpha 0 makes the caret invisible until TextBox_GotFocus clears this brush.
                textBox.CaretBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            }

        }

        protected virtual void OnValueChanged(object sender)
        {
            // Comparing with the current formatted value skips parsing and the transaction when
            // nothing was changed, for example when tabbing out of an untouched field.
            if (sender is TextBox tb && !string.Equals(Value, tb.Text))
                Value = tb.Text;
        }

        #region IPropertyEditor implementation

        public virtual IProperty LinkedProperty
        {
            get => _linkedProperty;

            set
            {
                _linkedProperty = value;
                // Assigning null first makes the second assignment a real change, so bindings to
                // this control re-evaluate Value, PropertyName and the rest for the new property.
                DataContext = null;
                DataContext = this;
            }
        }

        public string PropertyName
        {
            get
            {
                if(_linkedProperty != null)
                    return _linkedProperty.DisplayName;
                return string.Empty;
            }
        }
        
        public ToolTip PropertyToolTip
        {
            get
            {
                if (_linkedProperty != null)
                {
                    if (!string.IsNullOrWhiteSpace(_linkedProperty.ToolTip))
                        return new ToolTip() { Content = _linkedProperty.ToolTip };
                    return null;
                }
                return null;
            }
        }
        
        public string Value
        {
            get
            {
                // An undefined group state is shown as empty instead of one member's formatted
                // value.
                if (_linkedProperty == null || IsUndefinedState) return string.Empty;
                return _linkedProperty.ToFormattedString();
            }

            set
            {
                string textValue = value;
                if( _linkedProperty != null)
                {
                    if (_linkedProperty.ValueType == typeof(double))
                    {
                        // Blank input for a double property is reported with the object and
                        // property name. The exception is an empty string while the group state is
                        // undefined, which returns silently so the members keep their values.
                        if (string.IsNullOrEmpty(textValue) || string.IsNullOrWhiteSpace(textValue))
                        {
                            if (string.IsNullOrEmpty(textValue) && IsUndefinedState) return;
                            MessageBox.Show($"{telrara.Properties.Resources.IncorrectValueError}\n{_linkedProperty.LinkedObject.getName()}. {_linkedProperty.DisplayName}",
                                telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }

                    // A group with no model of its own borrows the model of its first member. An
                    // empty group leaves model null, and that null is passed to the transaction as
                    // it is.
                    IModel model = _linkedProperty.LinkedObject.Model;
                    if (model == null && _linkedProperty.LinkedObject is CGroupObject groupObject && groupObject.getObjects().Length > 0) model = groupObject.getObjects()[0].Model;

                    // The parse and the change notification both run inside this transaction,
                    // which is disposed when the block ends.
                    using (CStartTransactionModel.Transaction(model))
                    {
                        // On success the property is told that the user changed it. On failure any
                        // non-empty parse error is shown, and TbValue is reset to the property's
                        // formatted text so the rejected entry does not stay on screen.
                        if (_linkedProperty.parseWithCheckSetMemento(textValue))
                        {
                            _linkedProperty.onValueChangedByUser();
                        }
                        else
                        {
                            string error = _linkedProperty.GetParseError();
                            if (!string.IsNullOrEmpty(error))
                                MessageBox.Show(error, telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);

                            TbValue.Text = Value;
                        }
                    }
                }
            }
        }

        public virtual bool IsCalculated
        {
            // False for any property type other than CDoublePropertyWithCalc, and the setter
            // ignores those types too.
            get => _linkedProperty is CDoublePropertyWithCalc property && property.IsCalculated;

            set
            {
                if (!(_linkedProperty is CDoublePropertyWithCalc property))
                    return;

                // The box is editable only when the value is not calculated and the property is
                // writable. It is updated before the property's flag changes.
                TbValue.IsEnabled = !value && !_linkedProperty.IsReadOnly;

                property.IsCalculated = value;
            }
        }

        public bool IsPropertyEnabled
        {
            get
            {
                if (!(_linkedProperty is CDoublePropertyWithCalc property))
                    return false;

                // Also false for writable properties that are not CDoublePropertyWithCalc.
                return !(_linkedProperty.IsReadOnly) && !property.IsCalculated;
            }
        }

        public double WidthEditField
        {
            get
            {
                if (_linkedProperty != null)
                    return _linkedProperty.WidthEditField;
                // NaN gives WPF automatic sizing when no property is linked.
                return double.NaN;
            }
        }

        public double MinWidthEditField
        {
            get
            {
                if (_linkedProperty != null)
                    return _linkedProperty.MinWidthEditField;
                return 0;
            }
        }

        public TextWrapping PropertyTextWrapping
        {
            get
            {
                if (_linkedProperty !=null)
                    return _linkedProperty.TextWrapping;
                return TextWrapping.NoWrap;
            }
        }

        public bool PropertyAcceptsReturn
        {
            get
            {
                if (_linkedProperty != null)
                    return _linkedProperty.AcceptsReturn;
                return false;
            }
        }
        #endregion
    }
}
