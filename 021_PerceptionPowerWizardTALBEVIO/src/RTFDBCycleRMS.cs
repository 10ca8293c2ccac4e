/*
 * Formula item calling the function named by RTCycleRMSInfo.Name, with its inputs in the base
 * function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleRMS: RTFDBFunction
    {
        public RTFDBCycleRMS(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTCycleRMSInfo.Name, parent, inputs)
        {

        }
    }
}
