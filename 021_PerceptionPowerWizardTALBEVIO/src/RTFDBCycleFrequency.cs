/*
 * Formula item calling the function named by RTCycleFrequencyInfo.Name, with all inputs joined in
 * the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleFrequency: RTFDBFunction
    {
        public RTFDBCycleFrequency(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleFrequencyInfo.Name, parent, inputs)
        {

        }
    }
}
