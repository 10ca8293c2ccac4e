/*
 * Binds the start/stop trigger-on-boolean-change real-time function name to its inputs, with the
 * base class doing the rest.
 */
namespace Perception.PowerWizard.TALBEVIO
{
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.StandardFunctions;

    internal class RTFDBStartStopTriggerOnBooleanChange : RTFDBFunction
    {
        public RTFDBStartStopTriggerOnBooleanChange(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(RTStartStopTriggerOnBooleanChangeFunctionInfo.Name, parent, inputs)
        {
        }
    }
}
