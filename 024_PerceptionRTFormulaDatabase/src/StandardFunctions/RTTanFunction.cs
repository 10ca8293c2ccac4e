/*
 * Describes the Tan function to the real-time formula database and builds its channel.
 * RTTanFunctionInfo supplies the name, the help texts and a single parameter slot, and checks the
 * parsed operands in CreateRTFunction. Only when every check passes does it create an
 * RTTanFunction, whose only own member is the operation code handed to RTFunctionBase.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTTanFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// The static name can be used without an instance, as the error messages below do; the
        /// explicit interface member forwards to it.
        /// </summary>
        public static string Name => "Tan";
        string IRTFunctionInfo.Name => Name;

        public string Description => string.Format(Resources.IDSDescriptionTan, ParameterNames[0]);

        /// <summary>
        /// Each read allocates a fresh array. Its single slot combines flag bits so that it accepts
        /// three kinds of sample stream or a scalar.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new RTFunctionInputParameterType[]
        {
            RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples | RTFunctionInputParameterType.Scalar,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar;

        public string[] ParameterDescriptions => new string[]
        {
            Resources.IDSParamInput,
        };

        public int MinimumParameterCount => 1;

        /// <summary>
        /// The checks run in order: null array, too few operands, too many operands, then each
        /// operand's type. The first failure leaves errorInfo set and the return value null.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,RTFormulaChannel channel, int lineNr,
            string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtBase = null;

            errorInfo = null;
            if (operands == null)
            {
                // A null operand array is reported as expected 1, got 0.
                string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // The upper bound is the length of ParameterNames, which is 1, so Tan(a, b) is
                // reported as expected 1, got 2.
                string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, message);
            }
            else
            {
                for (int i = 0; (i < operands.Length); i++)
                {
                    // With one parameter that is also the minimum, i + 1 is never above 1 here, so
                    // this skip never fires for Tan.
                    if (i+1 > MinimumParameterCount && operands[i] == null)
                        // Optional trailing parameters may be omitted
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                        ParameterNames[i], Name);
                    if (errorInfo != null)
                    {
                        // The loop stops at the first operand that fails, so only that error is
                        // reported.
                        break;
                    }
                }
            }

            if (errorInfo == null)
                rtBase = new RTTanFunction(mf,channel, operands,this);

            return rtBase;
        }

        public string Category => Resources.IDSCategoryMath;

        public string Example => string.Format(Resources.IDSExampleTan, Name);

        public string[] ParameterNames => new string[]
        {
            Resources.IDSParamNameInput1
        };
    }
    
    public class RTTanFunction : RTFunctionBase
    {
        internal RTTanFunction(IRTFormulaDBWrapper mf,RTFormulaChannel channel, RTParseStackItem[] operands,IRTFunctionInfo functionInfo) 
            : base(mf,channel, operands,functionInfo)
        {
        }
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.CTRL_RTF_Operation_Tan;
    }
}
