/*
 * Formula item calling the function named by RTCycleDetectInfo.Name, with all inputs joined in the
 * base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleDetector: RTFDBFunction
    {
        public RTFDBCycleDetector(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                         : base(RTCycleDetectInfo.Name, parent, inputs)
        {

        }

    }
}
