/*
 * Defines TriggerOnLevel, grouped under the boolean category, with three inputs and a void
 * synchronous result kind. The inputs are a trigger input of synchronous, asynchronous or CAN
 * samples, a level that may be a scalar or any of those sample kinds, and a scalar trigger type.
 * The info class supplies these masks and the localized texts. CreateRTFunction rejects a wrong
 * operand count or the first operand that fails its mask, and otherwise builds
 * RTTriggerOnLevelFunction, which passes its inputs to RTFunctionBase and contributes its engine
 * operation constant.
 */
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;
using RTFDB = Perception.RTFormulaDatabase;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <sum>
    /// Function information for the TriggerOnLevel function.
    /// </sum>
    public sealed class RTTriggerOnLevelFunctionInfo : IRTFunctionInfo
    {
        /// <doc:FS name="RTTriggerOnLevelFunctionInfo.Name">
        /// The name of this function.
        /// </doc:FS>
        public static string Name
        {
            get { return "TriggerOnLevel"; }
        }

        /// <summary>
        /// The static Name cannot implement the interface's instance property, so this explicit
        /// member returns it.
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
            // Uses all three names as {0} to {2}; a higher placeholder in the resource would make
            // string.Format throw FormatException.
            get { return string.Format(RTFDB.Properties.Resources.IDSDescriptionTriggerOnLevel, ParameterNames[0], ParameterNames[1], ParameterNames[2]); }
        }

        /// <sum>
        /// Returns which input parameters are available.
        /// </sum>
        public RTFDB.Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Three masks are built fresh on each call. Slot 0 ORs the three sample kinds,
                // slot 1 adds Scalar to those, and slot 2 is Scalar alone, so slot 1 differs from
                // slot 0 only by the Scalar flag.
                return new RTFDB.Functions.RTFunctionInputParameterType[] {
                    RTFDB.Functions.RTFunctionInputParameterType.SyncSamples |
                    RTFDB.Functions.RTFunctionInputParameterType.AsyncSamples |
                    RTFDB.Functions.RTFunctionInputParameterType.CANSamples,
                    RTFDB.Functions.RTFunctionInputParameterType.Scalar |
                    RTFDB.Functions.RTFunctionInputParameterType.SyncSamples |
                    RTFDB.Functions.RTFunctionInputParameterType.AsyncSamples |
                    RTFDB.Functions.RTFunctionInputParameterType.CANSamples,
                    RTFDB.Functions.RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <sum>
        /// Returns which output parameter is available.
        /// </sum>
        public RTFDB.Functions.RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFDB.Functions.RTFunctionOutputParameterType.VoidSync; }
        }

        /// <sum>
        /// The names of the parameters used in the function.
        /// </sum>
        public string[] ParameterNames
        {
            get { return new string[] { RTFDB.Properties.Resources.IDSParamNameInput1, RTFDB.Properties.Resources.IDSParamNameInput2, RTFDB.Properties.Resources.IDSParamNameInput3 }; }
        }

        /// <sum>
        /// The description of each of the parameters used in this function.
        /// </sum>
        public string[] ParameterDescriptions
        {
            // Description indices follow the slots: trigger input, then level, then the
            // trigger-type text shared with TriggerOnBooleanChange.
            get { return new string[] { RTFDB.Properties.Resources.IDSParamTriggerInput, RTFDB.Properties.Resources.IDSParamTriggerLevel, RTFDB.Properties.Resources.IDSParamTriggerTypeInput }; }
        }

        /// <sum>
        /// Minimal number of parameters.
        /// </sum>
        public int MinimumParameterCount
        {
            // Equal to the name count, so exactly three operands are accepted.
            get { return 3; }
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

            // A null array is rejected as a wrong-count syntax error before any length is read.
            if (operands == null)
            {
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // Two operands, for example, produce expected 3 and given 2.
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Four operands produce the too-many message with expected 3 and given 4.
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name,
                    ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // With both limits at 3, the loop always sees three operands. i+1 runs 1, 2,
                    // 3, none of them above 3, so every operand, null or not, is checked against
                    // its own mask.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // CheckParameter gets the operand, its slot's mask, the parameter name and
                        // this function's name. A non-null result ends validation.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);

                        if (errorInfo != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Built only when all three checks passed. It receives the wrapper, the channel,
                // the operand array as given and this info object.
                function = new RTTriggerOnLevelFunction(mf, channel, operands, this);
            }

            // Null, with errorInfo set, on any failure.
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
            get { return string.Format(RTFDB.Properties.Resources.IDSExampleTriggerOnLevel, Name); }
        }
    }

    /// <sum>
    /// Represents a single RTTriggerOnLevelFunction.
    /// </sum>
    public class RTTriggerOnLevelFunction : RTFunctionBase
    {
        /// <inheritdoc />
        internal RTTriggerOnLevelFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <inheritdoc />
        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            // Sets the trigger-on-level engine operation constant, the only override here.
            get { return ILO.Engine.CtrlRTFormulaDBOperation.CRTFDB_OPERATION_TRIGGER_ON_LEVEL; }
        }
    }
}
