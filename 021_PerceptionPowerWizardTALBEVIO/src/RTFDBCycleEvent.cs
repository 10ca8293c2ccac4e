/*
 * Formula item whose expression calls the function named by RTCycleEventInfo.Name, using the base
 * function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBCycleEvent: RTFDBFunction
    {
        public RTFDBCycleEvent(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                         : base(RTCycleEventInfo.Name, parent, inputs)
        {

        }
    }
}
