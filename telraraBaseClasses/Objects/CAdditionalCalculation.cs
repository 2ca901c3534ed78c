/*
 * Base for calculations that yield one double Result plus a LaTeX report text. Subclasses
 * implement Calculate, append to _latex and set Result. Clear empties the report and returns
 * Result to NaN before a fresh run.
 */
using telrara.Common;
using System;
using System.Text;

namespace telrara.Objects
{
    public abstract class CAdditionalCalculation : CObject
    {
        public override void initialize()
        {
            base.initialize();

            // The property is bound by field name to _result, so it shows the same number that
            // Result returns, and the user cannot edit it.
            ResultProperty = new CDoubleProperty("Result", this, "_result")
            {
                DisplayName = "Result",
                IsReadOnly = true
            };
        }

        public virtual String Title => getDefaultName();

        public String LatexReport => _latex.ToString();

        protected StringBuilder _latex = new StringBuilder();

        public   void Clear()
        {
            _latex.Clear();
            Result = Double.NaN;
        }

        protected double _result = double.NaN;
        public double Result
        {
            get => _result;
            set => _result = value;
        }

        public CDoubleProperty ResultProperty { get; protected set; }

        public abstract void Calculate();
    }
}
