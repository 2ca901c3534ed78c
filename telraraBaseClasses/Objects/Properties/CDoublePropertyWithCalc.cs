/*
 * Double property whose calculated flag lives in a separate bool property passed in at
 * construction.
 */
namespace telrara.Objects.Properties
{
    public class CDoublePropertyWithCalc : CDoubleProperty
    {
        private readonly CBoolProperty _isCalculatedProperty;
        public CDoublePropertyWithCalc() {}

        public CDoublePropertyWithCalc(string name, IObject linkedObject, string fieldName, CBoolProperty isCalculatedProperty)
            : base(name, linkedObject, fieldName)
        {
            _isCalculatedProperty = isCalculatedProperty;
        }

        public bool IsCalculated
        {
            // False when no flag property was given.
            get => _isCalculatedProperty?.getValue() ?? false;

            set
            {
                _isCalculatedProperty?.setValue(value);
                // Runs after the write, even when the value did not change, so user-change
                // handlers on the flag fire on every set.
                _isCalculatedProperty?.onValueChangedByUser();
            }
        }
    }
}
