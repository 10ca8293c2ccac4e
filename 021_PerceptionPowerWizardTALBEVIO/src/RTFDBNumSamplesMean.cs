/*
 * Formula item calling the function named by RTNumSamplesMeanFunctionInfo.Name, with inputs in the
 * base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBNumSamplesMean : RTFDBFunction
    {
        public RTFDBNumSamplesMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTNumSamplesMeanFunctionInfo.Name, parent, inputs)
        {

        }
    }
}
