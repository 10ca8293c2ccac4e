/*
 * Binds the space-vector real-time function name to the inputs given, leaving all expression
 * building to the base function class.
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.StandardFunctions;

    internal class RTFDBSpaceVectorTransformation : RTFDBFunction
    {
        public RTFDBSpaceVectorTransformation(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTSpaceVectorInfo.Name, parent, inputs)
        {
        }
    }
}
