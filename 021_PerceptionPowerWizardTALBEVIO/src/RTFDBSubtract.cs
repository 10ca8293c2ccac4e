/*
 * Builds a left-to-right subtraction chain over all inputs. For example, inputs a, b and c give "a
 * - b - c".
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;

    internal class RTFDBSubtract : RTFDBDataProviderItem
    {
        public RTFDBSubtract(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression 
        {
            get
            {
                // At least one input is required; a single input yields only its name.
                string Expression = GetInputName(Inputs[0]);
                for (int i = 1; i < Inputs.Length; i++)
                {
                    Expression += " - " + GetInputName(Inputs[i]);
                }

                return Expression;
            }
        }
    }
}
