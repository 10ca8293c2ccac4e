/*
 * Registers the "AlarmOnLevel" function with the real-time formula database. It supplies the
 * function's name, localized texts, allowed operand types and a factory. CreateRTFunction first
 * checks that three or four operands were given. It then checks each present operand against its
 * allowed type flags through InputParameterHelper. Only when no error is found does it build an
 * RTAlarmOnLevelFunction. That class only names the ALARM_ON_LEVEL operation and leaves everything
 * else to RTFunctionBase.
 */
using Perception.RTFormulaDatabase.Functions;
using System.ComponentModel;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTAlarmOnLevelFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// A static name lets error messages and the interface member share one value.
        /// </summary>
        public static string Name
        {
            get { return "AlarmOnLevel"; }
        }


        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // The four parameter names fill the resource string's placeholders in order.
            get { return string.Format(Resources.IDSDescriptionAlarmOnLevel, ParameterNames[0], ParameterNames[1], ParameterNames[2], ParameterNames[3]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The first operand must be a sample stream and cannot be a scalar. The second may
                // be a scalar or samples, and the last two must be scalars. Each call builds a new
                // array.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                                                            RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                                                            RTFunctionInputParameterType.Scalar,
                                                            RTFunctionInputParameterType.Scalar};
            }
        }

        /// <summary>
        /// The function produces no value of its own.
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.VoidSync; }
        }

        public string[] ParameterNames
        {
            get
            {
                // The length of this array (4) is the upper limit on operands in CreateRTFunction.
                return new string[] {Resources.IDSParamNameInput1, Resources.IDSParamNameInput2, Resources.IDSParamNameInput3,
                                     Resources.IDSParamNameInput4};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // GetDescription loops over this array's length, so it must stay aligned with the
                // names and types.
                return new string[] {Resources.IDSParamAlarmInput, Resources.IDSParamAlarmLevel,
                                     Resources.IDSParamAlarmOnLevelTypeInput,
                                     Resources.IDSParamEventZeroAlarm};
            }
        }

        public int MinimumParameterCount
        {
            // Three operands are required, so the fourth is optional and is shown in brackets in
            // the signature.
            get { return 3; }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase ret = null;
            errorInfo = null;
            if (operands == null)
            {
                // A missing operand array is reported as zero operands given.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // Example: two operands give a message with 3 required and 2 given.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Example: five operands give a message with 4 allowed and 5 given.
                string strError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, strError);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Only index 3 satisfies i + 1 > 3, so only the optional fourth operand may be
                    // null. A null in the first three positions still goes to CheckParameter.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                        continue;

                    // The first failing operand stops the loop, and its error is the one returned.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }
            }

            // On any error, null is returned and errorInfo explains why.
            if (errorInfo == null)
                ret = new RTAlarmOnLevelFunction(mf, channel, operands, this);
            return ret;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            get { return string.Format(Resources.IDSExampleAlarmOnLevel, Name); }
        }
    }

    /// <summary>
    /// All evaluation is inherited; this class only selects the operation code.
    /// </summary>
    public class RTAlarmOnLevelFunction : RTFunctionBase
    {
        internal RTAlarmOnLevelFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.ALARM_ON_LEVEL; }
        }
    }
}
