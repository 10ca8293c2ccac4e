using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    using Perception.RTFormulaDatabase.Properties;

    #region Function info class
    /// <summary>
    /// This class defines a RTAddFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTAddFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        /// The name of the function.
        /// </summary>
        public static string Name
        {
            get { return "Add"; }
        }

        /// <summary>
        /// The name of the function.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// A description of the function.
        /// </summary>
        public string Description
        {
            get { return string.Format(Resources.IDSDescriptionAdd, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>
        /// Return the type of value acceptable as input parameter.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both addends accept the same four input kinds, so any combination of a scalar
                // and samples passes the check.
                return new[]
                {
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples
                    | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples
                    | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
                };
            }
        }

        /// <summary>
        /// Gets the output parameter type of this function
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            // The result may be sync samples, async samples or a scalar.
            get { return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples
                | RTFunctionOutputParameterType.Scalar; }
        }

        /// <summary>
        /// List off all parameter names.
        /// </summary>
        public string[] ParameterNames
        {
            get
            {
                return new[]
                {
                    Resources.IDSParamNameAddend1,
                    Resources.IDSParamNameAddend2
                };
            }
        }

        /// <summary>
        /// List off all parameter descriptions.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get { return new[] {Resources.IDSParamAddend1, Resources.IDSParamAddend2 }; }
        }

        /// <summary>
        /// Minimum amount of parameters.
        /// </summary>
        public int MinimumParameterCount
        {
            // This equals the length of ParameterNames, so exactly two operands are accepted.
            get { return 2; }
        }

        /// <summary>
        /// Create the specific <see cref="RTAddFunction"/> class.
        /// </summary>
        /// <param name="mf">A wrapper for the RealTimeFormulaDB module in MTS.</param>
        /// <param name="channel">A reference to its parent <see cref="RTFormulaChannel"/>.</param>
        /// <param name="lineNr">The line number corresponding with </param>
        /// <param name="name">The name of the function.</param>
        /// <param name="operands">Contains the input parameters of the function.</param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name,
            RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rt = null;
            errorInfo = null;
            // A null operand array is reported as a wrong argument count, with 2 expected and 0
            // given.
            if( operands == null )
            {
                string s = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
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
            // The loop runs only after the count checks, so operands is non-null and its length is
            // exactly 2.
            if( errorInfo == null)
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Since both positions are required, every operand is checked here, including
                    // null ones.
                    if( i + 1 <= MinimumParameterCount || operands[i] != null )
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                                ParameterNames[i], Name);
                        if( errorInfo != null )
                        {
                            // Only the first invalid operand is reported.
                            break;
                        }
                    }
                }

            }

            if( errorInfo == null )
            {

                // The channel is created only if both addends have passed their checks.
                rt = new RTAddFunction(mf, channel, operands, this);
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
        /// Usage examples of the function.
        /// </summary>
        public string Example
        {
            get { return string.Format(Resources.IDSExampleAdd, Name); }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// A real time function for the addition operator.
    /// </summary>
    public class RTAddFunction : RTFunctionBase
    {
        /// <summary>
        /// The sum is computed under the shared Add operation code, not an AW_ code.
        /// </summary>
        internal RTAddFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// Returns the value of the .NET expression operator "+".
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.addition;
    }
}
