/*
 * Binds the timed standard-deviation real-time function name to its inputs, with the base class
 * doing the rest.
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.StandardFunctions;

    internal class RTFDBTimedStdDev : RTFDBFunction
    {
        public RTFDBTimedStdDev(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTTimedStdDevFunctionInfo.Name, parent, inputs)
        {
        }
    }
}
