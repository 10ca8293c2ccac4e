/*
 * Connects the LessEqualThan formula function to its runtime operation. RTFunctionBase does all
 * the construction work, and this class only supplies the less-or-equal operation code.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTLessEqualThanFunction : RTFunctionBase
    {
        #region Constructors

        internal RTLessEqualThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Perception.RTFormulaDatabase.ParseStackItems.RTParseStackItem[] operands,
        Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
           : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // Read by the base class to choose the runtime operation for the two validated
            // operands.
            get { return CtrlRTFormulaDBOperation.RTFormulaDBOpLesseq; }
        }
        #endregion
    }
}
