/*
 * Formula item calling the function named by RTEfficiencyModeFunctionInfo.Name, with inputs in the
 * base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBEfficiencyMode: RTFDBFunction
    {
        public RTFDBEfficiencyMode(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTEfficiencyModeFunctionInfo.Name, parent, inputs)
        {

        }
    }
}
