/*
 * Registers the "GreaterEqualThan" comparison with the real-time formula database. It supplies the
 * name, localized description and example, operand rules and a factory. CreateRTFunction rejects a
 * null operand array and any count other than two. It then checks each operand's type with
 * InputParameterHelper, stopping at the first failure. When everything passes, it creates an
 * RTGreaterEqualThanFunction, which hands the GREATER_EQUAL operation code to RTFunctionBase.
 */
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTGreaterEqualThanFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            // The static name is shared by the interface member, error messages and the example
            // text.
            get { return "GreaterEqualThan"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // The two parameter names fill the description's placeholders in order.
            get { return string.Format(Resources.IDSDescriptionGreaterEqualThan, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both operands accept a scalar or a synchronous, asynchronous or CAN sample
                // stream. The order of the two operands sets which side is compared as greater or
                // equal.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                                                            RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            // The result is flagged as scalar or as a synchronous or asynchronous boolean stream.
            get { return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            // Two entries, so CreateRTFunction rejects any call with more than two operands.
            get { return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameInput2 }; }
        }

        public string[] ParameterDescriptions
        {
            // The same descriptive text is used for both operands; GetDescription reads this
            // array's length.
            get { return new string[] { Resources.IDSParamInput, Resources.IDSParamInput }; }
        }

        public int MinimumParameterCount
        {
            // Matches the array lengths, so neither operand is optional.
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands,  out ErrorInfo errorInfo)
        {
            RTFDBChannelBase ret = null;
            errorInfo = null;
            if (operands == null)
            {
                // The literal 2 is the required count; a null array is reported as zero operands.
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
                    // For i = 0 and 1, i + 1 is at most 2, so nothing is skipped here and null
                    // operands go to the type check.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                        continue;

                    // The first operand that fails its type check ends the loop, and that error is
                    // returned.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }

            }

            // A non-null errorInfo means the result stays null.
            if (errorInfo == null)
                ret = new RTGreaterEqualThanFunction(mf, channel, operands, this);
            return ret;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            get { return string.Format(Resources.IDSExampleGreaterEqualThan, Name); }
        }
    }

    /// <summary>
    /// Evaluation lives in RTFunctionBase; this subclass only chooses the operation code.
    /// </summary>
    public class RTGreaterEqualThanFunction : RTFunctionBase
    {
        internal RTGreaterEqualThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.GREATER_EQUAL; }
        }
    }
}
