/*
 * Registers the "Equal" comparison with the real-time formula database. It supplies the name,
 * localized texts, operand rules and a factory. CreateRTFunction requires exactly two operands and
 * checks each against its allowed type flags with InputParameterHelper. It creates an
 * RTEqualFunction only when no error is found. That object passes the EQUAL operation code to
 * RTFunctionBase, which does the rest.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTEqualFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            // Error messages and the interface member both read this one static value.
            get { return "Equal"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // The resource text receives the two parameter names in order.
            get { return string.Format(Resources.IDSDescriptionEqual, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Each operand may be a scalar or a synchronous, asynchronous or CAN sample
                // stream. Boolean streams are not listed as inputs, although the result is
                // boolean.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                                                            RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                                                           };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            // The result is flagged as scalar or as a synchronous or asynchronous boolean stream.
            get { return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            // The array length (2) caps the operand count in CreateRTFunction.
            get { return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameInput2 }; }
        }

        public string[] ParameterDescriptions
        {
            // Must stay the same length as ParameterNames, because GetDescription loops over this
            // array and indexes the names with the same position.
            get { return new string[] { Resources.IDSParamInput, Resources.IDSParamInput }; }
        }

        public int MinimumParameterCount
        {
            // Equal to the maximum, so both operands are required.
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands,  out ErrorInfo errorInfo)
        {
            RTFDBChannelBase ret = null;
            errorInfo = null;
            if (operands == null)
            {
                // A missing operand array is reported as zero operands given.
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
                    // With a minimum of two, this branch cannot be taken for i = 0 or 1, so null
                    // operands are passed to CheckParameter.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                        continue;

                    // Stops at the first operand whose type is outside the allowed flags and
                    // returns that error.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }

            }

            // No channel is built when any check failed; the caller gets null plus the error.
            if (errorInfo == null)
                ret = new RTEqualFunction(mf, channel, operands, this);
            return ret;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            get { return string.Format(Resources.IDSExampleEqual, Name); }
        }
    }

    /// <summary>
    /// All computing is inherited; this class only picks the EQUAL operation.
    /// </summary>
    public class RTEqualFunction : RTFunctionBase
    {
        internal RTEqualFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.EQUAL; }
        }
    }
}
