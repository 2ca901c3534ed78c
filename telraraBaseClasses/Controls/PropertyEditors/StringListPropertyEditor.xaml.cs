/*
 * Edits a CStringListProperty by choosing one string from the property's Items list, which becomes
 * Data when a property is linked. Value reads the property's current string and writes a chosen
 * one with setValue followed by onValueChangedByUser, without the model transaction that the text
 * and combo box editors open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using telrara.Model;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    public partial class StringListPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public StringListPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
            // Data stays null until a property is linked.
            Data = null;
        }
        
        public List<String> Data { get; set; }
        
        public IProperty LinkedProperty {
            get {
                return _linkedProperty;
            }
            set {
                _linkedProperty = value;
                // The cast throws InvalidCastException for any other property type.
                CStringListProperty prop = (CStringListProperty)_linkedProperty;
                Data = prop.Items;
            }
        }
        
        public String PropertyName {
            get {
                if (_linkedProperty == null)
                    return String.Empty;
                
                return _linkedProperty.DisplayName;
            }
        }
        
        public String Value {
            get {
                if (_linkedProperty == null)
                    return String.Empty;
                
                CStringListProperty prop = (CStringListProperty)_linkedProperty;
                return prop.getValue();
            }
            set {
                if (_linkedProperty != null) {
                    CStringListProperty prop = (CStringListProperty)_linkedProperty;
                    prop.setValue(value);
                    // The notification comes after setValue, so handlers already see the new
                    // string.
                    prop.onValueChangedByUser();
                }
            }
        }
        
        public bool IsPropertyEnabled {
            get {
                if (_linkedProperty == null)
                    return false;
                return !_linkedProperty.IsReadOnly;
            }
        }
        
        public double WidthEditField {
            get {
                if (_linkedProperty == null)
                    return -1;
                
                return _linkedProperty.WidthEditField;
            }
        }
    }
}
