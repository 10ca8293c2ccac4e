/*
 * Describes the Sqrt formula function and builds its channel object. RTSqrtFunctionInfo exposes
 * the name, localized texts, accepted input kinds and result kinds. Its CreateRTFunction checks a
 * single parsed operand against those kinds before constructing an RTSqrtFunction. The channel
 * class only forwards its arguments to RTFunctionBase and reports the eSqrt operation code.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>Definition of the sqrt function</summary>
    public sealed class RTSqrtFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        /// <summary>See IRTFunctionInfo.Name</summary>
        public static string Name
        {
            // Static, so the error messages inside CreateRTFunction can use it; the explicit
            // interface member returns the same value.
            get { return "Sqrt"; }
        }

        /// <summary>See IRTFunctionInfo.Name</summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>See IRTFunctionInfo.Description</summary>
        public string Description
        {
            // Inserts the single parameter name into the localized description.
            get { return string.Format(Resources.IDSDescriptionSqrt, ParameterNames[0]); }
        }


        /// <summary>See IRTFunctionInfo.ParameterTypes</summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // One operand position whose OR-ed flags accept scalars or sync, async or CAN
                // samples. The array is rebuilt on each access, so a caller cannot alter the
                // declared types through a returned array.
                return new RTFunctionInputParameterType[]
                {
                  RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
               };
            }
        }
 
        /// <summary>See IRTFunctionInfo.ResultValueType</summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
            // The result kinds exclude CANSamples, even though CAN samples are accepted as input.
            return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar;
            }
        }

        /// <summary>See IRTFunctionInfo.ParameterDescriptions</summary>
        public string[] ParameterDescriptions
        {
            get { return new string[]{ Resources.IDSParamInput}; }
        }

        /// <summary>See IRTFunctionInfo.MinimumParameterCount</summary>
        public int MinimumParameterCount
        {
            // Equal to the length of ParameterNames, so exactly one operand is allowed.
            get { return 1; }
        }

        /// <summary>See IRTFunctionInfo.CreateRTFunction</summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Validates in order: null array, operand count below one, operand count above one,
            // then the operand's kind. On any failure errorInfo is set and null is returned. For
            // example, Sqrt() with an empty array fails the minimum check with 1 expected and 0
            // given.
            RTFDBChannelBase newFunction = null;

            errorInfo = null;

            if (operands == null)
            {
                // A null array is treated like a call with no operands and reported as a count
                // error.
                string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1/*MinimumParameterCount*/, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                }
                else
                {
                    // ParameterNames.Length is 1, so any second operand fails here.
                    if (operands.Length > ParameterNames.Length)
                    {
                        string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                        errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                    }
                    else
                    {
                        for (int index = 0; index < operands.Length; index++)
                        {
                            // Never skips anything in this function: with one required operand out
                            // of one, index + 1 > 1 is false for the only index checked.
                            if (index + 1 > MinimumParameterCount && operands[index] == null)
                            {
                                continue;
                            }

                            // Checks operand 0 against its type flags, using the parameter name
                            // and function name in any message.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                // Ends the loop on the first error so errorInfo keeps it;
                                // otherwise a later passing check could reset it to null.
                                break;
                            }
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Created only when validation produced no error; this info object goes to the
                // channel along with the operands.
                newFunction = new RTSqrtFunction(mf, channel, operands, this);
            }

            return newFunction;
        }

        /// <summary>See IRTFunctionInfo.Category. Math is localized</summary>
        public string Category
        {
            get { return Resources.IDSCategoryMath; }
        }

        /// <summary>See IRTFunctionInfo.Example</summary>
        public string Example
        {
            // The localized example receives the function name as its only argument.
            get { return string.Format(Resources.IDSExampleSqrt, Name); }
        }

        #endregion IRTFunctionInfo Members

        #region IInternalParameterInfo Members

        /// <summary>See IInternalParameterInfo.ParameterNames</summary>
        public string[] ParameterNames
        {
            // Used both for the too-many count check and as the name passed to CheckParameter.
            get { return new string[] { Resources.IDSParamNameInput1 }; }
        }

        #endregion IInternalParameterInfo Members
    }

    /// <summary>Implements the sqrt function</summary>
    public class RTSqrtFunction : RTFunctionBase
    {
        internal RTSqrtFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Overrides

        /// <summary>See RTFunctionBase.Operation</summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // The only override; it identifies the channel's operation as eSqrt, and the
            // constructor adds nothing beyond the base call.
            get { return CtrlRTFormulaDBOperation.eSqrt; }
        }

        #endregion Overrides
    }
}
