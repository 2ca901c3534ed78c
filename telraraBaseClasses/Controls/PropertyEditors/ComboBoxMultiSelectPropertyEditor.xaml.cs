/*
 * Shows a multi-select combo box for a CComboBoxMultiProperty, giving the control the property's
 * Items and SelectedItems. Linking a property also connects the control's selection-change
 * callback to the property's onValueChanged and then calls setValue with the current selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
    /// Interaction logic for ComboBoxMultiSelectPropertyEditor.xaml
    /// </summary>
    public partial class ComboBoxMultiSelectPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;
        public ComboBoxMultiSelectPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        public IProperty LinkedProperty
        {
            get { return _linkedProperty; }
            set
            {
                _linkedProperty = value;
                // The cast throws InvalidCastException for any other property type.
                CComboBoxMultiProperty property = (CComboBoxMultiProperty)_linkedProperty;
                comboBox.ItemsSource = property.Items;
                comboBox.SelectedItems = property.SelectedItems;
                comboBox.onSelectedChanged += onSelectedChanged;
                property.setValue(property.SelectedItems);
            }
        }
        private void onSelectedChanged()
        {
            // Subscribed only in the LinkedProperty setter, so a property is linked whenever this
            // runs.
            _linkedProperty.onValueChanged();
        }
        public String PropertyName
        {
            get { return _linkedProperty == null ? String.Empty : _linkedProperty.DisplayName; }
        }



        public bool IsPropertyEnabled
        {
            get { return _linkedProperty != null && !_linkedProperty.IsReadOnly; }
        }

        public double WidthEditField
        {
            // -1 is reported as the edit field width while nothing is linked.
            get { return _linkedProperty == null ? -1 : _linkedProperty.WidthEditField; }
        }
    }
}
