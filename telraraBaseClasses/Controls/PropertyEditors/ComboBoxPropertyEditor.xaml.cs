/*
 * Edits a CComboBoxProperty whose choices are named integer values: linking takes the property's
 * Items dictionary as Data, and Value reports the current name and number pair. Setting Value
 * encodes the pair into the text that parseWithCheckSetMemento reads and parses it inside a
 * transaction on the model of the linked object, or of a group's first member when the object has
 * none, then announces a user change. Width, minimum width and tooltip fall back to -1, 0 and null
 * while nothing is linked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    public partial class ComboBoxPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public ComboBoxPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
            // Data stays null until a property is linked.
            Data = null;
        }
        
        public Dictionary<String, int> Data { get; set; }
        
        public IProperty LinkedProperty {
            get {
                return _linkedProperty;
            }
            set {
                _linkedProperty = value;
                CComboBoxProperty prop = (CComboBoxProperty)_linkedProperty;
                // The property's own Items dictionary becomes the list of choices.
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
        
        public KeyValuePair<String, int> Value {
            get {
                if (_linkedProperty == null)
                    return new KeyValuePair<String, int>();
                
                CComboBoxProperty prop = (CComboBoxProperty)_linkedProperty;
                return prop.getValue();
            }
            set {
                if (_linkedProperty != null) {
                    CComboBoxProperty prop = (CComboBoxProperty)_linkedProperty;
                    var model = _linkedProperty.LinkedObject.Model;
                    if(model == null)
                    {
                        var groupObject = _linkedProperty.LinkedObject as CGroupObject;
                        if (groupObject != null && groupObject.getObjects().Length > 0)
                            model = groupObject.getObjects()[0].Model;
                    }

                    using (Model.CStartTransactionModel.Transaction(model))
                    {                        
                        // Example: key "Red" with value 2 gives
                        // "&quot;Key=Red&quot;&quot;Value=2&quot;"; a null or empty key sends an
                        // empty string.
                        String str = "";
                        if (!string.IsNullOrEmpty(value.Key))
                        {
                            str = "&quot;Key=" + value.Key+ "&quot;";
                            str += "&quot;Value=" + value.Value.ToString() + "&quot;";
                        }
                        // The parse result is not checked; onValueChangedByUser runs either way.
                        prop.parseWithCheckSetMemento(str);
                        prop.onValueChangedByUser();
                    }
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

        public double MinWidthEditField
        {
            get
            {
                if (_linkedProperty == null)
                    return 0;

                return _linkedProperty.MinWidthEditField;
            }
        }

        public ToolTip PropertyToolTip {
            get {
                var prop = _linkedProperty;
                if (prop == null) return null;

                var text = prop.ToolTip;
                if (string.IsNullOrWhiteSpace(text)) return null;

                // The extended tooltip is appended on a new line, and only when the main tooltip
                // text is not blank.
                if (!string.IsNullOrWhiteSpace(prop.ToolTipEx))
                {
                    text += "\n" + prop.ToolTipEx;
                }
                return new ToolTip { Content = text };
            }
        }

    }
}
