/*
 * Connects the GreaterThan formula function to the runtime operation that evaluates it.
 * Construction is left entirely to RTFunctionBase, and this class adds only the operation code it
 * reports.
 */
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTGreaterThanFunction : RTFunctionBase
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of RTGreaterThanFunction.
        /// </summary>
        internal RTGreaterThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel , Perception.RTFormulaDatabase.ParseStackItems.RTParseStackItem[] operands,
        Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
           : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// The base class reads this to learn which runtime operation the channel performs. Here
        /// that is the greater-than comparison.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.RTFormulaDBOpGreater; }
        }
        #endregion
    }
}
