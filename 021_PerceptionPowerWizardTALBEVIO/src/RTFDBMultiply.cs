/*
 * Formula item that multiplies its inputs left to right, for example "a * b * c".
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBMultiply: RTFDBDataProviderItem
    {
        public RTFDBMultiply( GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base( parent, inputs)
        {

        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                // Inputs[0] is read unconditionally, so at least one input is required. A single
                // input gives just its name with no operator.
                string expression = this.GetInputName(Inputs[0]);
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expression = string.Concat(expression, " * ", this.GetInputName(Inputs[i]));
                }
                return expression;
            }
        }

        #endregion
    }
}
