/*
 * Property holding a table from double keys to double values, plus dialog captions and a
 * DefaultValues table used while the property is undefined. The text form joins entries with "; ",
 * each entry quoted as key and value separated by a space. GetDiscreteValueByKey reads the table
 * as a step function over its keys.
 */
using System;
using System.Linq;
using telrara.Common;

namespace telrara.Objects
{
    public class CDictionaryDoublesProperty : CDictionaryProperty<double, double>
    {
        public CDictionaryDoublesProperty(){ }
        public CDictionaryDoublesProperty(String name, IObject linkedObject, String fieldName,
            String dialogTitle,
            String dialogKeyHeader,
            String dialogValueHeader,
            CloneableDictionary<double, double> defaultValues) :
            base(name, linkedObject, fieldName)
        {
            DialogTitle = dialogTitle;
            DialogKeyHeader = dialogKeyHeader;
            DialogValueHeader = dialogValueHeader;
            DefaultValues = defaultValues;
        }

        public String DialogTitle { get; protected set; }
        public String DialogKeyHeader { get; protected set; }
        public String DialogValueHeader { get; protected set; }
        public CloneableDictionary<double, double> DefaultValues { get; protected set; }

        public override String ToString()
        {
            synchronizeField();
            if (_value == null)
                return string.Empty;

            // Entries 0→1.5 and 10→2 produce two quoted items, "0 1.5" and "10 2", joined by "; ".
            return string.Join(@"; ", _value.Select(item => $"\"{item.Key} {item.Value}\""));
        }

        public override Boolean parse(String str)
        {
            var parsed = new CloneableDictionary<double, double>();
            var splitted = str.Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var item in splitted)
            {
                // Quotes are trimmed from each item, which is then split on the space; a pair
                // whose parts fail TryStrToDouble is skipped, and parse reports true whatever was
                // skipped.
                var trimmed = item.Trim(new[] { '"' });
                var numbers = trimmed.Split(' ');
                double key;
                double value;
                if (CCommonFunctions.TryStrToDouble(numbers[0], out key) 
                    && CCommonFunctions.TryStrToDouble(numbers[1], out value))
                {
                    parsed.Add(key, value);
                }
            }

            setValue(parsed);
            return true;
        }

        public CloneableDictionary<double, double> getValueOrDefault()
        {
            // The stored table is returned only when the property is defined; otherwise
            // DefaultValues, which the parameterless constructor leaves null.
            if (!IsUndefinedState)
                return this.getValue();
            return this.DefaultValues;
        }

        public double GetDiscreteValueByKey(double key)
        {
            // An empty table throws ArgumentException rather than returning a value.
            if (!_value.Any())
                throw new ArgumentException("There is no values.");

            var defaultValue = _value.First().Value;
            // Entries are walked in enumeration order, keeping each value whose key is at or below
            // the requested key and stopping at the first larger key. With 0→1.5, 10→2, 20→3, key
            // 15 gives 2, key 25 gives 3, and key -5 gives 1.5 because the first value is the
            // starting fallback.
            foreach (var item in _value)
            {
                if (!(key >= item.Key))
                    break;
                defaultValue = item.Value;
            }

            return defaultValue;
        }

        protected override object doClone()
        {
            var clone = base.doClone();
            if (clone is CDictionaryDoublesProperty property)
            {
                property.DialogTitle = this.DialogTitle ;
                property.DialogKeyHeader = this.DialogKeyHeader ;
                property.DialogValueHeader = this.DialogValueHeader ;
                // The clone gets its own Clone of DefaultValues instead of the same reference; a
                // null table stays null.
                property.DefaultValues = this.DefaultValues?.Clone() as CloneableDictionary<double, double>;
            }

            return clone;
        }
    }
}
