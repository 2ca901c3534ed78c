/*
 * Adds range validation to CProperty for int and double values: the overridden setValue runs
 * checkValue first and passes only accepted values to the base write. A rejection shows an error
 * message box naming the limit, the unit, the owning object and the property, and returns false.
 * MinValue and MaxValue default to the full double range. While the IS_LONG_OPERATION_PROCESSING
 * flag on the ParameterBus is true, every value is accepted.
 */
using telrara.Buses;
using telrara.Properties;
using System;
using System.Windows;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство с проверкой выхода значения за указанный диапазон: при выходе за него показывается ошибка.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CLimitedProperty<T> : CProperty<T>, ILimitedProperty
    {
        public double MinValue { get; set; } = Double.MinValue;
        public double MaxValue { get; set; } = Double.MaxValue;

        public CLimitedProperty()
        {
        }

        public CLimitedProperty(string name, IObject linkedObject, string fieldName) :
            base(name, linkedObject, fieldName)
        {
        }


        /// <summary>
        /// This is a getter-only auto-property, so it reads 0 unless a subclass overrides it, as
        /// CIntProperty does.
        /// </summary>
        public virtual double Value { get; }

        public override bool setValue(T value)
        {
            if (checkValue(value))
            {
                return base.setValue(value);
            }
            return false;
        }

        /// <summary>
        /// Записывает значение без проверки на диапазон.
        /// </summary>
        public bool setValueWithoutCheck(object value)
        {
            // The range check is bypassed only for null and for values already of type T. Other
            // types go to parse, whose setValue calls use the checked override.
            if (value == null)
                return base.setValue(default(T));
            else if (value is T)
            {
                return base.setValue((T)value);
            }
            else
                return parse(value.ToString()); // значение другого типа: разбираем его строку
        }


        public bool checkValue(T value)
        {
            if (ParameterBus.getParameter<bool>("IS_LONG_OPERATION_PROCESSING", false))
                return true; //в этом режиме обходим эти ограничения

            // For any T other than int or double this stays false, so setValue rejects every value
            // of such types without showing a message.
            bool isAccepted = false;
            if (typeof(T) == typeof(int))
            {
                // The int is compared against the double limits; for example, 5 with MaxValue 3
                // fails the upper check.
                var val = Convert.ToInt32(value);
                if (val < MinValue)
                    ShowError(Resources.ValueMustNotBeLessError, MinValue);
                else if (val > MaxValue)
                    ShowError(Resources.ValueMustNotBeNoMoreError, MaxValue);
                else
                    isAccepted = true;
            }
            else if (typeof(T) == typeof(double))
            {
                var val = Convert.ToDouble(value);
                // NaN is accepted regardless of the limits.
                if (Double.IsNaN(val))
                    isAccepted = true;
                else if (val < MinValue)
                    ShowError(Resources.ValueMustNotBeLessError, MinValue);
                else if (val > MaxValue)
                    ShowError(Resources.ValueMustNotBeNoMoreError, MaxValue);
                else
                    isAccepted = true;
            }
            return isAccepted;
        }

        private void ShowError(string err, double limit)
        {
            // Message layout: error text, limit, optional unit, '.', a newline, then the object's
            // ObviousName and the DisplayName. For example, limit 10 with unit mm gives '<text> 10
            // mm.' followed by '<object>. <property>'.
            string strMessage = String.Format("{0} {1}", err, limit);
            if (!String.IsNullOrEmpty(MeasureUnit))
                strMessage += " " + MeasureUnit;
            strMessage += "." + Environment.NewLine;
            if (_linkedObject != null)
                strMessage += _linkedObject.ObviousName + ". ";
            strMessage += DisplayName;

            MessageBox.Show(strMessage, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }
}
