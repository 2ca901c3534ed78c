/*
 * Lets the user pick an object for a CComboBoxLinkProperty. Data supplies the name and object
 * pairs offered by the property, and Value turns the current object into a pair keyed by its name.
 * Choosing a pair passes its object straight to setValue, with no transaction and no user-change
 * call, unlike the text and file-list editors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using telrara.Model;
using telrara.Objects;
using telrara.Properties;

namespace telrara.Controls.PropertyEditors
{
    public partial class ComboBoxLinkPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public ComboBoxLinkPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Fetched anew from getObjectsList on every read; null while nothing is linked.
        /// </summary>
        public List<KeyValuePair<String, object>> Data {
            get {
                if (_linkedProperty == null)
                    return null;

                CComboBoxLinkProperty prop = (CComboBoxLinkProperty)_linkedProperty;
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

        public KeyValuePair<String, object> Value
        {
            get
            {
                if (_linkedProperty == null)
                    return new KeyValuePair<String, object>();

                CComboBoxLinkProperty prop = (CComboBoxLinkProperty)_linkedProperty;
                IObject obj = prop.getValue();
                // A null object becomes a pair keyed with the NoValue resource text, so the empty
                // choice still has a caption.
                return new KeyValuePair<String, object>(obj == null ? telrara.Properties.Resources.NoValue : obj.getName(), obj);
            }
            set {
                if (_linkedProperty != null) {
                    CComboBoxLinkProperty prop = (CComboBoxLinkProperty)_linkedProperty;
                    // Only the object half of the pair is passed; the key is ignored.
                    prop.setValue(value.Value);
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
                // -1 is reported as the edit field width while nothing is linked.
                if (_linkedProperty == null)
                    return -1;
                
                return _linkedProperty.WidthEditField;
            }
        }
    }
}
