/*
 * Negates the first input by prefixing "- " to its name, so an input named x gives "- x".
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;

    internal class RTFDBUnaryMinus : RTFDBDataProviderItem
    {
        public RTFDBUnaryMinus(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression 
        {
            get
            {
                return "- " + GetInputName(Inputs[0]);
            }
        }
    }
}
