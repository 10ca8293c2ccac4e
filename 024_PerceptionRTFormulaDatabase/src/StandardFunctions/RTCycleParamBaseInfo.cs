/*
 * Serves as the shared base for the cycle functions that take a sample input and a cycle source.
 * The public CreateRTFunction validates the operands and, on success, calls the internal abstract
 * overload that each subclass implements to build its own channel. Subclasses supply FunctionName,
 * Description, Example and that factory, and may override the virtual parameter lists, as the RPM
 * variant does for the input type. Every subclass shares the AsyncSamples result, the cycle
 * category and the minimum of two operands.
 */
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
	public abstract class RTCycleParamBaseInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Invoked only from the public overload below after validation, so implementations can
        /// rely on the operand count and types having been checked.
        /// </summary>
        internal abstract RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands);
        internal abstract string FunctionName { get; }

        /// <summary>
        /// Routes the interface name through the abstract FunctionName, so each subclass's own name
        /// appears in the error messages below.
        /// </summary>
        string IRTFunctionInfo.Name { get { return FunctionName; } }
        public abstract string Description { get; }

        /// <summary>
        /// Must have at least as many entries as ParameterNames, because validation indexes both
        /// arrays with the same operand index.
        /// </summary>
        public virtual RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.Cycles
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.AsyncSamples; }
        }

        public virtual string[] ParameterDescriptions
        {
            get { return new string[] { Properties.Resources.IDSParamInput, Properties.Resources.IDSParamCycleSource }; }
        }

        public int MinimumParameterCount
        {
            // With the default two parameter names this means exactly two operands; a subclass
            // with a longer ParameterNames would make the extra operands optional.
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, 
            string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            errorInfo = null;

            if (operands == null)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, FunctionName, 1, 0);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, FunctionName, 
                    MinimumParameterCount, operands.Length);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, FunctionName,
                    ParameterNames.Length, operands.Length);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int i = 0; i < operands.Length; ++i)
                {
                    // Indexes 0 and 1 are always checked, even when null; an operand beyond them
                    // is checked only when it is non-null.
                    if ((i + 1) <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                            ParameterNames[i], FunctionName);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // Dispatches to the subclass factory, so the concrete channel type is decided by the
            // subclass.
            if (errorInfo == null)
                res = CreateRTFunction(mf, channel, operands);

            return res;
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryCycle; }
        }

        public virtual string[] ParameterNames
        {
            get { return new string[] { Properties.Resources.IDSParamNameInput1, Properties.Resources.IDSParamNameCycleDetectSignal }; }
        }

        public abstract string Example { get; }
    }
}
