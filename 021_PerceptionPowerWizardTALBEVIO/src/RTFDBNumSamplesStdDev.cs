/*
 * Formula item calling the function named by RTNumSamplesStdDevFunctionInfo.Name, with inputs in
 * the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBNumSamplesStdDev: RTFDBFunction
    {
        public RTFDBNumSamplesStdDev(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTNumSamplesStdDevFunctionInfo.Name, parent, inputs)
        {

        }
    }
}
