/*
 * Edits one linked property as text: the text box commits on Enter or on focus loss, the Value
 * setter checks and parses the text inside a model transaction, and the formatted result is
 * written back into the Value dependency property so bindings show it. Because DataContext is the
 * control itself, the XAML binds directly to PropertyName, PropertyToolTip, IsPropertyEnabled and
 * the width and wrapping members. Each of these falls back to a neutral value while no property is
 * linked. Subclasses can override the virtual layout members and OnControlLoaded, which runs on
 * every Loaded event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using telrara.Objects;
using telrara.Properties;

namespace telrara.Controls
{
    public partial class PropertyEditor : UserControl, PropertyEditors.IPropertyEditor
    {
        /// <summary>
        /// Assigned only through LinkedProperty; null means nothing is linked, and every member
        /// below checks for that before using it.
        /// </summary>
        protected IProperty _linkedProperty;
        
        public bool IsUndefinedState {
            get {
                // True only when the property reports an undefined state and its owner is a
                // CGroupObject; Value then returns an empty string instead of a formatted value.
                return _linkedProperty != null && _linkedProperty.IsUndefinedState && _linkedProperty.LinkedObject is CGroupObject;
            }
        }
        
        public PropertyEditor()
        {
            InitializeComponent();
            // Binding paths in the XAML resolve against this control's own properties.
            DataContext = this;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits at once instead of waiting for focus loss; marking the event handled
            // stops the key from being processed further.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                OnValueChanged(sender);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Clearing the brush restores the default caret, which LostFocus made transparent.
                textBox.CaretBrush = null;
            }
            e.Handled = true;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The commit runs before the selection is cleared and the caret hidden, so leaving the
            // box with Tab or a click applies the typed text.
            OnValueChanged(sender);
            e.Handled = true;
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.SelectionStart = 0;
                textBox.SelectionLength = 0;
                textBox.CaretBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x00, 0, 0, 0));
            }
        }

        private void OnValueChanged(object sender)
        {
            var textBox = sender as TextBox;
            // Skipping unchanged text avoids a transaction and a change notification when focus
            // only passes through the box.
            if (textBox != null && !String.Equals(Value, textBox.Text))
            {
                // call setter can be made directly from textBox.Text
                Value = textBox.Text;
            }
        }
        
        public IProperty LinkedProperty {
            get {
                return _linkedProperty;
            }
            set {
                _linkedProperty = value;
                // Refreshes the dependency property with the new property's formatted text so the
                // bound text box shows it.
                SetValue(TextProperty, Value);
            }
        }
        
        public String PropertyName {
            get {
                return _linkedProperty == null ? String.Empty : _linkedProperty.DisplayName;
            }
        }

        public ToolTip PropertyToolTip {
            get {
                var prop = _linkedProperty;
                if (prop == null) return null;

                var text = prop.ToolTip;
                if (string.IsNullOrWhiteSpace(text)) return null;
                return new ToolTip { Content = text };
            }
        }

        /// <summary>
        /// Registered under the name "Value"; the setter below writes it with SetValue after each
        /// successful parse.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Value", typeof(string), typeof(PropertyEditor), new UIPropertyMetadata(string.Empty));
        public String Value {
            get {
                if (_linkedProperty == null || IsUndefinedState) return string.Empty;
                return _linkedProperty.ToFormattedString();
            }
            set {
                var text = value;
                if (_linkedProperty != null)
                {
                    if (_linkedProperty.ValueType == typeof(double))
                    {
                        // For double properties, blank text never reaches the parser. Example: ""
                        // on a group in undefined state returns silently and leaves the members
                        // unchanged, while "  ", or "" in any other case, shows an error naming
                        // the object and the property.
                        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
                        {
                            if (string.IsNullOrEmpty(text) && IsUndefinedState) return;
                            MessageBox.Show(string.Format("{0}\n{1}. {2}", telrara.Properties.Resources.IncorrectValueError, _linkedProperty.LinkedObject.getName(), _linkedProperty.DisplayName), telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }

                    // A group object may have no model of its own; the first member's model is
                    // used then, and with no members the transaction receives null.
                    var model = _linkedProperty.LinkedObject.Model;
                    if(model == null)
                    {
                        var groupObject = _linkedProperty.LinkedObject as CGroupObject;
                        if (groupObject != null && groupObject.getObjects().Length > 0)
                            model = groupObject.getObjects()[0].Model;
                    }

                    using (Model.CStartTransactionModel.Transaction(model))
                    {                        
                        // On success the change is announced and the displayed text is
                        // re-formatted; on failure any parse error is shown and the text box
                        // reverts to the current value.
                        if (_linkedProperty.parseWithCheckSetMemento(text))
                        {
                            _linkedProperty.onValueChangedByUser();
                            SetValue(TextProperty, Value);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_linkedProperty.GetParseError()))
                                MessageBox.Show(_linkedProperty.GetParseError(), telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);

                            tbValue.Text = Value;
                        }
                    }
                }
            }
        }
        public bool IsPropertyEnabled {
            get {
                return _linkedProperty != null && !_linkedProperty.IsReadOnly;
            }
        }
        
        public double WidthEditField {
            get {
                // -1 is reported as the edit field width while nothing is linked.
                return _linkedProperty == null ? -1 : _linkedProperty.WidthEditField;
            }
        }

        public virtual double MinWidthEditField {
            get {
                return _linkedProperty == null ? 0 : _linkedProperty.MinWidthEditField;
            }
        }

        public virtual TextWrapping PropertyTextWrapping {
            get {
                return _linkedProperty == null ? TextWrapping.NoWrap : _linkedProperty.TextWrapping;
            }
        }

        public virtual bool PropertyAcceptsReturn {
            get {
                return _linkedProperty != null && _linkedProperty.AcceptsReturn;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            OnControlLoaded(sender, e);
        }

        /// <summary>
        /// Empty hook called from every Loaded event; TextPropertyEditor overrides it to size its
        /// text box.
        /// </summary>
        protected virtual void OnControlLoaded(object sender, RoutedEventArgs e) {
        }
    }
}
