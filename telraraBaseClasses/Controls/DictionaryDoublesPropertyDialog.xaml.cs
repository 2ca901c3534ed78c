/*
 * Edits a double-to-double table as raw text rows bound to a DataGrid. The constructor scales the
 * window by UIScale, sets the headers and loads the rows sorted by key. Text is parsed only on OK.
 * Rows with both cells blank are skipped, and an unparsable cell or a repeated key stops with an
 * error naming the one-based row. Otherwise the pairs are stored sorted by key and DialogResult
 * becomes true. The Default button reloads the default values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Редактирование таблицы "ключ - значение" (CDictionaryDoublesProperty): строки можно добавлять,
    /// изменять и удалять, кнопка "По умолчанию" возвращает значения по умолчанию.
    /// Результат (по возрастанию ключа) - GetResultDictionary() после ShowDialog() == true.
    /// </summary>
    public partial class DictionaryDoublesPropertyDialog : Window
    {
        /// <summary>
        /// A null value disables the Default button.
        /// </summary>
        private readonly CloneableDictionary<double, double> _defaultValues;
        private readonly ObservableCollection<Row> _rows = new ObservableCollection<Row>();
        /// <summary>
        /// Stays null until OK succeeds, so GetResultDictionary returns null after a cancel.
        /// </summary>
        private CloneableDictionary<double, double> _result;

        public DictionaryDoublesPropertyDialog(string title, string keyHeader, string valueHeader,
            CloneableDictionary<double, double> dictionary, CloneableDictionary<double, double> defaultValues)
        {
            InitializeComponent();

            var scale = ConfigBus.UIScale;
            // The scale is stored as a window resource for markup that looks it up.
            Resources["UIScale"] = scale;
            MinWidth *= scale;
            MinHeight *= scale;
            Width *= scale;
            Height *= scale;

            Title = title ?? string.Empty;
            colKey.Header = keyHeader ?? string.Empty;
            colValue.Header = valueHeader ?? string.Empty;

            _defaultValues = defaultValues;
            btnDefault.IsEnabled = defaultValues != null;

            FillRows(dictionary);
            dgValues.ItemsSource = _rows;
        }

        /// <summary>
        /// Введённая таблица, упорядоченная по ключу
        /// </summary>
        public CloneableDictionary<double, double> GetResultDictionary()
        {
            return _result;
        }

        private void FillRows(IDictionary<double, double> values)
        {
            _rows.Clear();
            if (values == null)
                return;
            // Rows come out ordered by key; keys {3, 1, 2} fill rows 1, 2, 3, formatted in the
            // current culture.
            foreach (var item in values.OrderBy(kv => kv.Key))
            {
                _rows.Add(new Row
                {
                    Key = item.Key.ToString(CultureInfo.CurrentCulture),
                    Value = item.Value.ToString(CultureInfo.CurrentCulture)
                });
            }
        }

        private static bool TryParse(string text, out double value)
        {
            // On failure the out value is NaN.
            value = double.NaN;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            // Spaces, including non-breaking spaces, are dropped and a comma becomes a dot, so "1
            // 234,5" becomes "1234.5" and parses as 1234.5.
            string normalized = text.Trim().Replace(" ", "").Replace("\u00A0", "").Replace(',', '.');
            // Infinite and NaN results are rejected even when the text itself parses.
            return double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        private void BtnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the pending row edit so it is not committed into the rows being replaced.
            dgValues.CancelEdit(DataGridEditingUnit.Row);
            FillRows(_defaultValues);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Commits the cell being edited so the last typed text is already in its Row before
            // parsing.
            dgValues.CommitEdit(DataGridEditingUnit.Row, true);

            var pairs = new List<KeyValuePair<double, double>>();
            for (int i = 0; i < _rows.Count; i++)
            {
                Row row = _rows[i];
                // A row with only one cell filled is not skipped here and fails the parse below.
                if (string.IsNullOrWhiteSpace(row.Key) && string.IsNullOrWhiteSpace(row.Value))
                    continue;

                if (!TryParse(row.Key, out double key) || !TryParse(row.Value, out double value))
                {
                    ShowError($"Строка {i + 1}: введите числа в оба столбца.");
                    return;
                }
                // Keys are compared after parsing, so "1,0" and "1" count as the same key.
                if (pairs.Any(p => p.Key == key))
                {
                    ShowError($"Строка {i + 1}: значение «{row.Key}» в столбце «{colKey.Header}» уже есть.");
                    return;
                }
                pairs.Add(new KeyValuePair<double, double>(key, value));
            }

            _result = new CloneableDictionary<double, double>();
            foreach (var pair in pairs.OrderBy(p => p.Key))
                _result.Add(pair.Key, pair.Value);

            // Setting DialogResult closes the window; the error paths return first and keep it
            // open.
            DialogResult = true;
        }

        private void ShowError(string message)
        {
            MessageBox.Show(this, message, telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Строка таблицы (текст, как его ввёл пользователь)
        /// </summary>
        public class Row
        {
            public string Key { get; set; }
            public string Value { get; set; }
        }
    }
}
