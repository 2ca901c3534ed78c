/*
 * Maps a limited property's value onto a 0–100 integer scale for a slider, and maps slider
 * positions back into the property's MinValue–MaxValue range. The other members pass through the
 * property's name, tooltip, read-only flag and widths, with fixed fallbacks when no property is
 * linked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using telrara.Controls.PropertyEditors;
using telrara.Objects;
using telrara.Objects.Properties;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for SliderPropertyEditor.xaml
    /// </summary>
    public partial class SliderPropertyEditor : UserControl, IPropertyEditor
    {
        #region Internal fields

        private IProperty _linkedProperty;

        #endregion

        public SliderPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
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

        public ToolTip PropertyToolTip
        {
            get
            {
                if (_linkedProperty == null) 
                    return null;

                string text = _linkedProperty.ToolTip;

                if (string.IsNullOrWhiteSpace(text)) 
                    return null;

                return new ToolTip { Content = text };
            }
        }

        public int Value
        {
            get
            {
                // Properties that are not ILimitedProperty show 0, and writes to them are ignored.
                if (!(_linkedProperty is ILimitedProperty limitedDoubleProperty)) return 0;

                // An unboxing cast, so the stored value must be a boxed double.
                double value = (double)limitedDoubleProperty.getValueAsObject();
                double valueMin = limitedDoubleProperty.MinValue;
                double valueMax = limitedDoubleProperty.MaxValue;

                // A zero or reversed range gives 0 instead of dividing by zero.
                if (valueMax - valueMin < Double.Epsilon) return 0;
                // The cast truncates toward zero. With min 0, max 3 and value 1, the result is
                // 33.33, shown as 33. Values outside the range give numbers outside 0–100.
                return (int)((value - valueMin) / (valueMax - valueMin) * 100);
            }

            set
            {
                if (!(_linkedProperty is ILimitedProperty limitedDoubleProperty)) return;

                double valueMin = limitedDoubleProperty.MinValue;
                double valueMax = limitedDoubleProperty.MaxValue;
                // The inverse mapping without clamping: 33 with min 0 and max 3 gives 0.99, so a
                // round trip need not give back the original 1.
                double valDouble = valueMin + ((value / 100.0) * (valueMax - valueMin));
                limitedDoubleProperty.setValue(valDouble);
            }
        }

        public bool IsPropertyEnabled
        {
            get
            {
                if (_linkedProperty == null) 
                    return false;
                // Enabled only when a property is linked and it is not read-only.
                return !_linkedProperty.IsReadOnly;
            }
        }

        public double WidthEditField
        {
            get
            {
                if (_linkedProperty == null)
                    return -1;
                // -1 is returned when no property is linked.
                return _linkedProperty.WidthEditField;
            }
        }

        public double MinWidthEditField
        {
            get
            {
                if (_linkedProperty == null) 
                    return 0;
                // 0 is the minimum width when no property is linked.
                return _linkedProperty.MinWidthEditField;
            }
        }
        #endregion
    }
}
