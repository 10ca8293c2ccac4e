/*
 * Formula item calling the function named by RTEfficiencyValueFunctionInfo.Name, with inputs in
 * the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBEfficiencyValue: RTFDBFunction
    {
        public RTFDBEfficiencyValue(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTEfficiencyValueFunctionInfo.Name, parent, inputs)
        {

        }
    }
}
