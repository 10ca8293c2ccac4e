/*
 * Binds the timed-mean real-time function name to the given inputs, with the base class doing the
 * rest.
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.StandardFunctions;

    internal class RTFDBTimedMean : RTFDBFunction
    {
        public RTFDBTimedMean(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTTimedMeanFunctionInfo.Name, parent, inputs)
        {
        }
    }
}
