/*
 * Edits a file path property either by typing or through an open-file dialog. Both routes hand the
 * text to the Value setter, which calls parse on the linked property. Pressing Return commits the
 * typed text. The browse button opens the dialog in the folder of the current path and applies the
 * property's filter when it is a CFilePathProperty. On confirmation it writes the chosen file into
 * the text box and the property.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using telrara.Controls.PropertyEditors;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for FilePathPropertyEditor.xaml
    /// </summary>
    public partial class FilePathPropertyEditor : UserControl, IPropertyEditor
    {
        #region Internal fields

        private IProperty _linkedProperty;

        #endregion

        public FilePathPropertyEditor()
        {
            InitializeComponent(); 
            DataContext = this;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits typed text here, and the key is not marked handled.
            if (e.Key != Key.Return) return;

            if (sender is TextBox textBox)
                Value = textBox.Text;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            string directory = string.Empty;
            string filePath = txtPath.Text;

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // Path.GetDirectoryName throws for malformed paths. The exception is swallowed, so
                // directory stays empty and the dialog opens at its default location.
                try
                {
                    directory = Path.GetDirectoryName(filePath);
                }
                catch (Exception)
                {
                }
            }

            // The whole current path also goes into FileName, so the dialog starts with it filled
            // in.
            OpenFileDialog dialog = new OpenFileDialog
            {
                InitialDirectory = directory,
                FileName = filePath,
            };

            if (_linkedProperty is CFilePathProperty property)
                dialog.Filter = property.Filter;

            if (dialog.ShowDialog() == true)
            {
                // Both the visible text and the property receive the chosen file.
                txtPath.Text = dialog.FileName;
                Value = dialog.FileName;
            }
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
                if (_linkedProperty == null)
                    return string.Empty;
                return _linkedProperty.DisplayName;
            }
        }
        public string Value
        {
            get
            {
                if (_linkedProperty == null)
                    return string.Empty;
                return _linkedProperty.ToString();
            }

            set
            {
                // With no property the input is dropped. The result of parse is not checked, so no
                // message is shown here.
                _linkedProperty?.parse(value);
            }
        }

        public bool IsPropertyEnabled
        {
            get
            {
                if (_linkedProperty == null)
                    return false;
                return !_linkedProperty.IsReadOnly;
            }
        }

        public double WidthEditField
        {
            get
            {
                // -1 is returned when no property is linked.
                if (_linkedProperty == null)
                    return -1;

                return _linkedProperty.WidthEditField;
            }
        }
        #endregion
    }
}
