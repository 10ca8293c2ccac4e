/*
 * Defines the boolean-category ToAsyncBoolean function, which takes one input whose allowed kinds
 * are cycles or synchronous boolean and yields an asynchronous boolean.
 * RTToAsyncBooleanFunctionInfo carries the name, localized texts and signature, and its
 * CreateRTFunction validates the parsed operands against them. Only when every check passes does
 * it construct RTToAsyncBooleanFunction, which passes its inputs to RTFunctionBase and adds just
 * the engine operation code. Errors come back through errorInfo with a null result.
 */
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;
using RTFDB = Perception.RTFormulaDatabase;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <sum>
    /// Function information for the ToAsyncBoolean function.
    /// </sum>
    public sealed class RTToAsyncBooleanFunctionInfo : IRTFunctionInfo
    {
        /// <doc:FS name="RTToAsyncBooleanFunctionInfo.Name">
        /// The name of this function.
        /// </doc:FS>
        public static string Name
        {
            get { return "ToAsyncBoolean"; }
        }

        /// <summary>
        /// Bridges the static Name to the interface's instance member, which a static property
        /// cannot implement directly.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <sum>
        /// Returns the description.
        /// </sum>
        public string Description
        {
            // Only ParameterNames[0] is passed, so the resource may use {0} alone; a higher
            // placeholder would make string.Format throw FormatException.
            get { return string.Format(RTFDB.Properties.Resources.IDSDescriptionToAsyncBoolean, ParameterNames[0]); }
        }

        /// <sum>
        /// Returns which input parameters are available.
        /// </sum>
        public RTFDB.Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // One slot whose mask ORs Cycles with SyncBool. A new array is built on every
                // call, and the loop in CreateRTFunction reads it once per operand.
                return new RTFDB.Functions.RTFunctionInputParameterType[] {
                    RTFDB.Functions.RTFunctionInputParameterType.Cycles |
                    RTFDB.Functions.RTFunctionInputParameterType.SyncBool
                };
            }
        }

        /// <sum>
        /// Returns which output parameter is available.
        /// </sum>
        public RTFDB.Functions.RTFunctionOutputParameterType ResultValueType
        {
            // The result kind differs from the input kinds: an asynchronous boolean comes out,
            // while cycles or a synchronous boolean go in.
            get { return RTFDB.Functions.RTFunctionOutputParameterType.AsyncBool; }
        }

        /// <sum>
        /// The names of the parameters used in the function.
        /// </sum>
        public string[] ParameterNames
        {
            get { return new string[] { RTFDB.Properties.Resources.IDSParamNameInput1 }; }
        }

        /// <sum>
        /// The description of each of the parameters used in this function.
        /// </sum>
        public string[] ParameterDescriptions
        {
            get { return new string[] { RTFDB.Properties.Resources.IDSParamToAsyncBooleanInput }; }
        }

        /// <sum>
        /// Minimal number of parameters.
        /// </sum>
        public int MinimumParameterCount
        {
            get { return 1; }
        }

        /// <sum>
        /// Creates an object of type IRTFormulaDBChannel, which is the representation of a formula channel in RTFormulaDB.
        /// </sum>
        public RTFDB.RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf,
            RTFDB.RTFormulaChannel channel, int lineNr, string name,
            RTFDB.ParseStackItems.RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDB.RTFDBChannelBase function = null;
            errorInfo = null;

            // A null operand array is rejected as a syntax error before any length is read.
            if (operands == null)
            {
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // With a minimum of 1, an empty array lands here, giving expected 1 and given 0.
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // More than one operand is reported as too many; two operands, for example, give
                // expected 1 and given 2.
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name,
                    ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // The minimum and the name count are both 1, so only an array of length 1
                    // reaches the loop. At i=0 the test 1<=1 holds, so the single operand is
                    // always checked, null or not.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);

                        if (errorInfo != null)
                        {
                            // Stops at the first failure, leaving that error in errorInfo.
                            break;
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Reached only when no check set errorInfo. The new function is given this info
                // object alongside the wrapper, the channel and the operands.
                function = new RTToAsyncBooleanFunction(mf, channel, operands, this);
            }

            // Null whenever errorInfo is set.
            return function;
        }
        /// <sum>
        /// Category of the function.
        /// </sum>
        public string Category
        {
            get { return RTFDB.Properties.Resources.IDSCategoryBoolean; }
        }

        /// <sum>
        /// Returns an example.
        /// </sum>
        public string Example
        {
            get { return string.Format(RTFDB.Properties.Resources.IDSExampleToAsyncBoolean, Name); }
        }
    }

    /// <sum>
    /// Represents a single RTToAsyncBooleanFunction.
    /// </sum>
    public class RTToAsyncBooleanFunction : RTFunctionBase
    {
        /// <inheritdoc />
        internal RTToAsyncBooleanFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <inheritdoc />
        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            // Supplies the ToAsyncBoolean engine operation constant, and nothing else is
            // overridden here.
            get { return ILO.Engine.CtrlRTFormulaDBOperation.CRTFDB_OPERATION_TO_ASYNC_BOOLEAN; }
        }
    }
}
