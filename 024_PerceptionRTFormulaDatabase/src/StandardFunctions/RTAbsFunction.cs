using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    using Perception.RTFormulaDatabase.Properties;

    #region Function info class

    /// <summary>
    ///     This class defines a RTAbsFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTAbsFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        ///     The name of the function.
        /// </summary>
        public static string Name
        {
            get { return "Abs"; }
        }

        /// <summary>
        ///     The name of the function.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        ///     A description of the function.
        /// </summary>
        public string Description
        {
            get { return string.Format(Resources.IDSDescriptionAbs, ParameterNames[0]); }
        }

        /// <summary>
        ///     Return the type of value acceptable as input parameter.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The single operand may be of any of the four input kinds.
                return new[]
                {
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
                };
            }
        }

        /// <summary>
        ///     Gets the output parameter type of this function
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // No CAN samples output kind is listed, even though CAN samples are accepted as
                // input.
                return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        /// <summary>
        ///     List off all parameter descriptions.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get { return new[] { Resources.IDSParamInput }; }
        }

        /// <summary>
        ///     Minimum amount of parameters.
        /// </summary>
        public int MinimumParameterCount
        {
            // This equals the length of ParameterNames, so exactly one operand is accepted.
            get { return 1; }
        }

        /// <summary>
        ///     Create the specific <see cref="RTAbsFunction" /> class.
        /// </summary>
        /// <param name="mf">A wrapper for the RealTimeFormulaDB module in MTS.</param>
        /// <param name="channel">A reference to its parent <see cref="RTFormulaChannel" />.</param>
        /// <param name="lineNr">The line number corresponding with </param>
        /// <param name="name">The name of the function.</param>
        /// <param name="operands">Contains the input parameters of the function.</param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rt = null;
            errorInfo = null;
            // A null operand array is reported as a wrong argument count, with 1 expected and 0
            // given.
            if (operands == null)
            {
                string s = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.WrongArgument, s);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string s = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.WrongArgument, s);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string s = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name,
                    ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.WrongArgument, s);
            }

            // The loop runs only when the count checks have passed, so the operand array is known
            // to be non-null here.
            if (errorInfo == null)
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Required positions are always checked, even when the operand is null.
                    // Optional positions are checked only when an operand was given.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                            ParameterNames[i], Name);
                        if (errorInfo != null)
                        {
                            // Only the first invalid operand is reported.
                            break;
                        }
                    }
                }
            }

            if (errorInfo == null)
            {

                // The channel is created only after every operand has passed its check.
                rt = new RTAbsFunction(mf, channel, operands, this);
            }

            return rt;
        }

        /// <summary>
        /// The category this function belongs to.
        /// </summary>
        public string Category
        {
            get { return Resources.IDSCategoryMath; }
        }

        /// <summary>
        ///     Usage examples of the function.
        /// </summary>
        public string Example
        {
            get { return string.Format(Resources.IDSExampleAbs, Name); }
        }

        /// <summary>
        ///     List off all parameter names.
        /// </summary>
        public string[] ParameterNames
        {
            get
            {
                return new[]
                {
                    Resources.IDSParamNameInput1
                };
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    ///     A real time function for the Abs operator.
    /// </summary>
    public class RTAbsFunction : RTFunctionBase
    {
        /// <summary>
        /// The absolute value is computed under this operation code.
        /// </summary>
        internal RTAbsFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        ///     Returns the value of the "Abs" function.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.AW_Abs;
    }
}
