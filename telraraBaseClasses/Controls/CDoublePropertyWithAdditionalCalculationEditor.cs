/*
 * Adds a "…" button to the base editor's MainStackPanel for running an additional calculation on
 * the linked double property. The button is enabled only for a non-read-only
 * CDoublePropertyWithAdditionalCalculation. A click gets the property's calculation and shows
 * CAdditionalCalculationDialog. On OK it computes the result and writes it through the inherited
 * Value, like typed input.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using telrara.Controls.Dialogs;
using telrara.Objects;
using telrara.Objects.Properties;

namespace telrara.Controls
{
    /// <summary>
    /// Редактор CDoublePropertyWithAdditionalCalculation: как CDoublePropertyWithCalcEditor
    /// (значение и флажок "рассчитывать") и кнопка "…", открывающая дополнительный расчёт
    /// (CAdditionalCalculationDialog); по OK результат расчёта записывается в свойство.
    /// </summary>
    public class CDoublePropertyWithAdditionalCalculationEditor : CDoublePropertyWithCalcEditor
    {
        private readonly Button _btnCalculation;

        public CDoublePropertyWithAdditionalCalculationEditor()
        {
            _btnCalculation = new Button
            {
                Content = "…",
                MinWidth = 20,
                Margin = new Thickness(2, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                ToolTip = "Дополнительный расчёт"
            };
            _btnCalculation.Click += BtnCalculation_Click;
            MainStackPanel.Children.Add(_btnCalculation);
        }

        public override IProperty LinkedProperty
        {
            get => base.LinkedProperty;
            set
            {
                base.LinkedProperty = value;
                // This is re-evaluated on every assignment, so an editor later bound to another
                // property type disables the button.
                _btnCalculation.IsEnabled = value is CDoublePropertyWithAdditionalCalculation && !value.IsReadOnly;
            }
        }

        private void BtnCalculation_Click(object sender, RoutedEventArgs e)
        {
            if (!(LinkedProperty is CDoublePropertyWithAdditionalCalculation property))
                return;

            CAdditionalCalculation calculation = property.GetAdditionalCalculation();
            // A property with no calculation leaves the click without effect.
            if (calculation == null)
                return;

            var dialog = new CAdditionalCalculationDialog(calculation);
            if (dialog.ShowDialog() != true)
                return;

            // Calculate runs only after OK, so cancelling leaves both the calculation and the
            // property untouched.
            calculation.Calculate();
            // A NaN result writes nothing.
            if (double.IsNaN(calculation.Result))
                return;

            // запись через Value: проверка границ, шаг отмены и транзакция - как при вводе с клавиатуры
            Value = calculation.Result.ToString("R", CultureInfo.CurrentCulture);
            // Value receives the result in round-trip "R" format and the current culture, and the
            // text box is then given Value's returned text so both agree.
            TbValue.Text = Value;
        }
    }
}
