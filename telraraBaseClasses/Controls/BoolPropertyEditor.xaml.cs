/*
 * Shows one property as a check box. The property setter binds the control to itself and loads the
 * current value. A click writes the new value inside a model transaction, reports a parse error if
 * setting fails, and reloads the box from the property. A null value leaves the box indeterminate.
 */
using System.Windows;
using System.Windows.Controls;
using telrara.Controls.PropertyEditors;
using telrara.Model;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Редактор логического свойства (bool, bool?): флажок.
    /// Для группы объектов с разными значениями флажок показывает неопределённое состояние.
    /// </summary>
    public partial class BoolPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public BoolPropertyEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a group object can be undefined; a single object with the flag set still shows its
        /// value.
        /// </summary>
        public bool IsUndefinedState
            => _linkedProperty != null && _linkedProperty.IsUndefinedState && _linkedProperty.LinkedObject is CGroupObject;

        #region IPropertyEditor implementation

        public IProperty LinkedProperty
        {
            get => _linkedProperty;
            set
            {
                _linkedProperty = value;
                // Clearing DataContext and then setting it back to this makes the bindings re-read
                // every property, which assigning the same object again would not do.
                DataContext = null;
                DataContext = this;
                cbValue.IsChecked = Value;
            }
        }

        #endregion

        public string PropertyName => _linkedProperty == null ? string.Empty : _linkedProperty.DisplayName;

        public ToolTip PropertyToolTip
        {
            get
            {
                if (_linkedProperty == null || string.IsNullOrWhiteSpace(_linkedProperty.ToolTip))
                    return null;
                return new ToolTip { Content = _linkedProperty.ToolTip };
            }
        }

        public bool IsPropertyEnabled => _linkedProperty != null && !_linkedProperty.IsReadOnly;

        /// <summary>
        /// Значение свойства; null - не задано или различается у объектов группы
        /// </summary>
        public bool? Value
        {
            get
            {
                // Returning null here shows the box as indeterminate.
                if (_linkedProperty == null || IsUndefinedState)
                    return null;
                return _linkedProperty.getValueAsObject() as bool?;
            }
        }

        private void CbValue_Click(object sender, RoutedEventArgs e)
        {
            if (_linkedProperty == null)
                return;

            bool newValue = cbValue.IsChecked == true;

            IModel model = _linkedProperty.LinkedObject?.Model;
            // A single object supplies its own model. A group without one borrows the model of its
            // first member, and an empty group leaves the model null.
            if (model == null && _linkedProperty.LinkedObject is CGroupObject groupObject && groupObject.getObjects().Length > 0)
                model = groupObject.getObjects()[0].Model;

            using (CStartTransactionModel.Transaction(model))
            {
                // bool разбирается своим parse (с шагом отмены); у bool? метода Parse нет - значение задаётся напрямую
                bool isSet = _linkedProperty.ValueType == typeof(bool)
                    ? _linkedProperty.parseWithCheckSetMemento(newValue.ToString())
                    : _linkedProperty.SetValueWithCheck(newValue);

                if (isSet)
                {
                    _linkedProperty.onValueChangedByUser();
                }
                else
                {
                    string error = _linkedProperty.GetParseError();
                    if (!string.IsNullOrEmpty(error))
                        MessageBox.Show(error, telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // The box is reloaded from the property, so a rejected value, or a group that stays
            // mixed, is shown as stored rather than as clicked.
            cbValue.IsChecked = Value;
        }
    }
}
