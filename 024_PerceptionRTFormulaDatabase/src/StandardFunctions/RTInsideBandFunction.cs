/*
 * Connects the InsideBand formula function to the runtime operation that evaluates it. Everything
 * except the operation code is handled by RTFunctionBase, which receives the channel, operands and
 * function info unchanged.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTInsideBandFunction : RTFunctionBase
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of RTInsideBandFunction.
        /// </summary>
        internal RTInsideBandFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Perception.RTFormulaDatabase.ParseStackItems.RTParseStackItem[] operands,
        Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
           : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// The base class reads this to learn which runtime operation to run on the three operands
        /// validated by RTInsideBandFunctionInfo.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.RTFormulaDBOpInsideBand; }
        }
        #endregion
    }
}
