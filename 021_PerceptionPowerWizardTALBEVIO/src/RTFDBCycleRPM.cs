/*
 * Formula item calling the function named by RTCycleRPMInfo.Name, with all inputs in the base
 * function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleRPM: RTFDBFunction
    {

        public RTFDBCycleRPM(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleRPMInfo.Name, parent, inputs)
        {

        }
    }
}
