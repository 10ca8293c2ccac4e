/*
 * Formula item calling the function named by RTHarmonicsIEC61000Info.Name, with all inputs joined
 * in the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleHarmonicsIEC61000: RTFDBFunction
    {
        public RTFDBCycleHarmonicsIEC61000(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTHarmonicsIEC61000Info.Name, parent, inputs)
        {

        }
    }
}
