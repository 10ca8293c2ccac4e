/*
 * Registers the "And" function with the real-time formula database and validates its operands.
 * CreateRTFunction rejects a missing operand array and any count other than two. It then checks
 * each operand against its allowed flags through InputParameterHelper, stopping at the first
 * error. Only when every operand passes does it create an RTAndFunction. That class selects the
 * AND operation and inherits everything else from RTFunctionBase.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTAndFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "And"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // Both placeholders in the resource text receive the same two parameter names used in
            // error messages.
            get { return string.Format(Resources.IDSDescriptionAnd, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Each operand may be a scalar or a synchronous or asynchronous boolean stream.
                // Sample streams are not in the allowed set.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,
                                                            RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool};
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            // Several output kinds are flagged together, covering scalar, synchronous and
            // asynchronous boolean results.
            get { return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            // The array has the same length as MinimumParameterCount, so the function takes
            // exactly two operands.
            get { return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameInput2}; }
        }

        public string[] ParameterDescriptions
        {
            // GetDescription takes the parameter count from this array.
            get { return new string[] { Resources.IDSParamInput, Resources.IDSParamInput}; }
        }

        public int MinimumParameterCount
        {
            // Because the minimum equals the maximum of two, no operand is ever optional.
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase ret = null;
            errorInfo = null;
            if (operands == null)
            {
                // The literal 2 matches MinimumParameterCount; a null array is reported as zero
                // operands.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // Example: one operand gives a message with 2 required and 1 given.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Example: three operands give a message with 2 allowed and 3 given.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // With two operands, i + 1 never exceeds 2, so this skip never applies and a
                    // null operand goes to CheckParameter.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                        continue;

                    // The loop stops at the first operand whose type is not allowed.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }

            }

            // A null return always comes with errorInfo set.
            if (errorInfo == null)
                ret = new RTAndFunction(mf, channel, operands, this);
            return ret;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            get { return string.Format(Resources.IDSExampleAnd, Name); }
        }
    }

    /// <summary>
    /// Only names the operation; evaluation is inherited.
    /// </summary>
    public class RTAndFunction : RTFunctionBase
    {
        internal RTAndFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.AND; }
        }
    }
}
