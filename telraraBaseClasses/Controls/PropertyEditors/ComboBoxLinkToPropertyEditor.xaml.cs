/*
 * Lets the user pick another property as the target of a CComboBoxLinkToPropertyProperty, in the
 * same way as the object-link editor but with IProperty values keyed by their DisplayName. Data
 * lists the candidate pairs from getObjectsList, Value reports the current target, and setting
 * Value hands the chosen pair's object to setValue without a transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using telrara.Model;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    public partial class ComboBoxLinkToPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public ComboBoxLinkToPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }
        
        /// <summary>
        /// Null while nothing is linked; the list is fetched anew on every read.
        /// </summary>
        public List<KeyValuePair<String, object>> Data {
            get {
                if (_linkedProperty == null)
                    return null;
                
                CComboBoxLinkToPropertyProperty prop = (CComboBoxLinkToPropertyProperty)_linkedProperty;
                return prop.getObjectsList();
            }
            
        }
        
        public IProperty LinkedProperty {
            get {
                return _linkedProperty;
            }
            set {
                _linkedProperty = value;
            }
        }
        
        public String PropertyName {
            get {
                if (_linkedProperty == null)
                    return String.Empty;
                
                return _linkedProperty.DisplayName;
            }
        }
        
        public KeyValuePair<String, object> Value {
            get {
                if (_linkedProperty == null)
                    return new KeyValuePair<String, object>();

                CComboBoxLinkToPropertyProperty prop = (CComboBoxLinkToPropertyProperty)_linkedProperty;
                IProperty obj = prop.getValue();
                // With no target the default pair is returned, whose key and value are both null,
                // instead of a placeholder caption.
                return obj == null ? new KeyValuePair<String, object>() : new KeyValuePair<String, object>(obj.DisplayName, obj);
            }
            set {
                if (_linkedProperty != null) {
                    CComboBoxLinkToPropertyProperty prop = (CComboBoxLinkToPropertyProperty)_linkedProperty;
                    // Only the object half of the pair is passed; the displayed name is ignored.
                    prop.setValue(value.Value);
                }
            }
        }
        
        public bool IsPropertyEnabled {
            get {
                // Editing is disabled both when nothing is linked and when the property is
                // read-only.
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
