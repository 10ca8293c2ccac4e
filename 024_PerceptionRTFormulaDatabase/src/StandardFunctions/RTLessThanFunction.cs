/*
 * Connects the LessThan formula function to its runtime operation. Construction passes straight to
 * RTFunctionBase, and this class contributes only the less-than operation code.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTLessThanFunction : RTFunctionBase
    {
        #region Constructors

        internal RTLessThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Perception.RTFormulaDatabase.ParseStackItems.RTParseStackItem[] operands,
        Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
           : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // The base class reads this value to pick the runtime comparison for the two operands.
            get { return CtrlRTFormulaDBOperation.RTFormulaDBOpLess; }
        }
        #endregion
    }
}
