/*
 * Formula item calling the function named by RTCycleFundamentalRMSInfo.Name, with all inputs
 * joined in the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleFundamentalRMS: RTFDBFunction
    {
        public RTFDBCycleFundamentalRMS(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleFundamentalRMSInfo.Name, parent, inputs)
        {

        }
    }
}
