using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Class implementing the function that represents the DQ0 transformation.
    /// </summary>
    public class DQ0TransformationFunction : RTFunctionBase
    {
        #region Public Methods

        /// <summary> Constructs the DQ0 transformation 'function'. 
        /// </summary>
        /// <param name="channel">The RT Channel containing the function.</param>
        /// <param name="functionInfo">The function's information.</param>
        /// <param name="operands">The operands to supply to the function.</param>
        /// <param name="mf">The interface to the MainFrame.</param>
        internal DQ0TransformationFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #endregion Public Methods

        #region Protected Properties

        /// <summary>
        /// Should return the <see cref="CtrlRTFormulaDBOperation"/> that 
        /// represents the operation implemented by this class.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // DQ0 transformation adds nothing to the base class except this operation code.
            // Operand checking and node creation come entirely from RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.DQ0Transformation; }
        }

        #endregion Protected Properties
    }
}
