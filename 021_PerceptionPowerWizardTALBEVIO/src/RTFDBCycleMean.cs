/*
 * Formula item calling the function named by RTCycleMeanInfo.Name, with all inputs joined in the
 * base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleMean: RTFDBFunction
    {
        public RTFDBCycleMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleMeanInfo.Name, parent, inputs)
        {

        }
    }
}
