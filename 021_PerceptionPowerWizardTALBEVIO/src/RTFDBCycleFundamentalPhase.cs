/*
 * Formula item calling the function named by RTCycleFundamentalPhaseInfo.Name, with all inputs
 * joined in the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleFundamentalPhase: RTFDBFunction
    {
        public RTFDBCycleFundamentalPhase(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleFundamentalPhaseInfo.Name, parent, inputs)
        {

        }
    }
}
