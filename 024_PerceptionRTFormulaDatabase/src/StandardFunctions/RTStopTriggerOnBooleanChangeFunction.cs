/*
 * Binds the StopTriggerOnBooleanChange engine operation to a formula function. The internal
 * constructor hands all inputs to RTFunctionBase unchanged, so only code in this assembly can
 * create one.
 */
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <sum>
    /// Represents a single RTStopTriggerOnBooleanChangeFunction.
    /// </sum>
    public class RTStopTriggerOnBooleanChangeFunction : RTFunctionBase
    {
        /// <inheritdoc />
        internal RTStopTriggerOnBooleanChangeFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        /// <inheritdoc />
        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            // The only behaviour this class adds is this operation constant.
            get { return ILO.Engine.CtrlRTFormulaDBOperation.CRTFDB_OPERATION_STOP_TRIGGER_ON_BOOLEAN_CHANGE; }
        }
    }
}
