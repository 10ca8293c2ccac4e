/*
 * Formula item calling the function named by RTHWFilterInfo.Name, with its inputs in the base
 * function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBHWFilter : RTFDBFunction
    {
        public RTFDBHWFilter(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTHWFilterInfo.Name, parent, inputs)
        {

        }
    }
}
