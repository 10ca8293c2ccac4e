/*
 * Channel for the SetScalarFromFieldbus operation. It forwards its constructor arguments unchanged
 * to RTFunctionBase and overrides only Operation to select that operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTSetScalarFromFieldbusFunction : RTFunctionBase
    {
        internal RTSetScalarFromFieldbusFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.SetScalarFromFieldbus; }
        }
    }
}
