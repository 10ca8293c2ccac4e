using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    using Perception.RTFormulaDatabase.Properties;

    #region Function info class
    /// <summary>
    /// This class defines a RTAronConversionFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTAronConversionFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        /// The name of the function.
        /// </summary>
        public static string Name
        {
            get { return "AronConversion"; }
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
            get { return Resources.IDSDescriptionAronConversion; }
        }

        /// <summary>
        /// Return the type of value acceptable as input parameter.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The two phase currents must be sync samples. The phase number must be a scalar.
                return new[]
                {
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <summary>
        /// Gets the output parameter type of this function
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            // Only a sync samples result is produced, matching the sync-only current inputs.
            get { return RTFunctionOutputParameterType.SyncSamples; }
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
                    Resources.IDSParamPhase1Input,
                    Resources.IDSParamPhase2Input,
                    Resources.IDSParamNamePhaseNumber
                };
            }
        }

        /// <summary>
        /// List off all parameter descriptions.
        /// </summary>
        public string[] ParameterDescriptions
        {
            // The descriptions reuse the parameter name resources, so they show the same text as
            // the names.
            get { return new[] { Resources.IDSParamPhase1Input, Resources.IDSParamPhase2Input, Resources.IDSParamNamePhaseNumber }; }
        }

        /// <summary>
        /// Minimum amount of parameters.
        /// </summary>
        public int MinimumParameterCount
        {
            // This equals the length of ParameterNames, so all three operands are required and the
            // optional branch in the loop never applies.
            get { return 3; }
        }

        /// <summary>
        /// Create the specific <see cref="RTAronConversionFunction"/> class.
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
            if (operands == null)
            {
                // Unlike Abs and Add, the expected count here comes from MinimumParameterCount, so
                // it follows any change to that value.
                string s = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, 0);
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
            if( errorInfo == null)
            {
                // Every operand is checked against the type at its position. The first failure
                // ends the loop and is the one reported.
                for (int i = 0; i < operands.Length; i++)
                {
                    if( i + 1 <= MinimumParameterCount || operands[i] != null )
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                            ParameterNames[i], Name);
                        if( errorInfo != null )
                        {
                            break;
                        }
                    }
                }

            }

            if( errorInfo == null )
            {

                // The channel is created only if all three operands have passed.
                rt = new RTAronConversionFunction(mf, channel, operands, this);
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
            get { return string.Format(Resources.IDSExampleAronConversion, Name); }
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// A real time function for calculating Aron corrected motor current.
    /// </summary>
    public class RTAronConversionFunction : RTFunctionBase
    {
        /// <summary>
        /// The conversion is carried out under this operation code.
        /// </summary>
        internal RTAronConversionFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// Returns the value of the function.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.AW_AronConversion;
    }
}
