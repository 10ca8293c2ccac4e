/*
 * Connects the NotEqual formula function to its runtime operation. RTFunctionBase handles all
 * construction, and this class only names the not-equal operation code.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTNotEqualFunction : RTFunctionBase
    {
        #region Constructors

        internal RTNotEqualFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Perception.RTFormulaDatabase.ParseStackItems.RTParseStackItem[] operands,
        Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
           : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // Read by the base class to choose the runtime comparison for the two operands.
            get { return CtrlRTFormulaDBOperation.RTFormulaDBOpNEqual; }
        }
        #endregion
    }
}
