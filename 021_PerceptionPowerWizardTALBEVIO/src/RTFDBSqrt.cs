/*
 * Builds a square-root expression over the first input. An input named x yields "@", then the
 * function name, then "( x )".
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.StandardFunctions;

    internal class RTFDBSqrt : RTFDBDataProviderItem
    {
        public RTFDBSqrt(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                // Only Inputs[0] is used, so at least one input is required.
                return "@" + RTSqrtFunctionInfo.Name + " ( " + GetInputName(Inputs[0]) + " )";
            }
        }
    }
}
