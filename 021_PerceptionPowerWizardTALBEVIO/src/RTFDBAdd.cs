/*
 * Builds a real-time sum by joining the input names from GetInputName with " + ". For example,
 * inputs a, b and c give "a + b + c", a single input gives its name alone, and no inputs give an
 * empty string.
 */
namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBAdd : RTFDBDataProviderItem
    {
        public RTFDBAdd(GHSRTFDBFormulaFactory parent, Interfaces.IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                if (Inputs.Length > 0)
                {
                    string rval = GetInputName(Inputs[0]);
                    for (int i = 1; i < Inputs.Length; ++i)
                    {
                        rval += " + " + GetInputName(Inputs[i]);
                    }
                    return rval;
                }
                return string.Empty;
            }
        }
    }
}
