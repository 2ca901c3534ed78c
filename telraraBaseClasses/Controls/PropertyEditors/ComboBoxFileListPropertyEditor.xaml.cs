/*
 * Offers a choice of file names for a CComboBoxFileListProperty. Linking a property fills Files
 * with the property's static values, then with the names of files in its folder that match its
 * search pattern and pass its optional filter. The chosen name is written back through the Value
 * setter, which parses it inside a transaction on the model of the linked object, or of a group's
 * first member. LinkedProperty must receive a CComboBoxFileListProperty, because each cast below
 * assumes that type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using telrara.Model;
using telrara.Objects;

using System.IO;

namespace telrara.Controls.PropertyEditors
{
    public partial class ComboBoxFileListPropertyEditor : UserControl, IPropertyEditor
    {
        /// <summary>
        /// Items source for the combo box; it starts empty and is only ever appended to.
        /// </summary>
        public List<String> Files { get; set; } = new List<string>();

        private IProperty _linkedProperty;

        public ComboBoxFileListPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        public IProperty LinkedProperty {
            get {
                return _linkedProperty;
            }
            set {
                _linkedProperty = value;
                // The cast throws InvalidCastException for any other property type.
                CComboBoxFileListProperty prop = (CComboBoxFileListProperty)_linkedProperty;
                Files.AddRange(prop.StaticValues);
                try
                {
                    if (Directory.Exists(prop.Path))
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(prop.Path);
                        if (directoryInfo.Exists)
                        {
                            // Only the top folder is searched; each match is listed by name
                            // without its path, while the filter receives the full path.
                            foreach (FileInfo file in directoryInfo.GetFiles(prop.SearchPattern, SearchOption.TopDirectoryOnly))
                            {
                                if (prop.SpecificFilter == null || prop.SpecificFilter(file.FullName))
                                   Files.Add(file.Name);
                            }
                        }
                    }
                }
                catch(Exception) { }
            }
        }

        public String PropertyName {
            get {
                return _linkedProperty == null ? String.Empty : _linkedProperty.DisplayName;
            }
        }
        
        public String Value {
            get {
                if (_linkedProperty == null)
                    return "---";
                
                CComboBoxFileListProperty prop = (CComboBoxFileListProperty)_linkedProperty;
                return prop.getValue();
            }
            set {
                if (_linkedProperty != null) {
                    CComboBoxFileListProperty prop = (CComboBoxFileListProperty)_linkedProperty;
                    // Same model lookup as PropertyEditor.Value: a group without its own model
                    // uses its first member's model.
                    var model = _linkedProperty.LinkedObject.Model;
                    if(model == null)
                    {
                        var groupObject = _linkedProperty.LinkedObject as CGroupObject;
                        if (groupObject != null && groupObject.getObjects().Length > 0)
                            model = groupObject.getObjects()[0].Model;
                    }

                    using(Model.CStartTransactionModel.Transaction(model))
                    {
                        // onValueChangedByUser runs after the parse whatever its result.
                        prop.parseWithCheckSetMemento(value);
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

        public ToolTip PropertyToolTip
        {
            get
            {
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
