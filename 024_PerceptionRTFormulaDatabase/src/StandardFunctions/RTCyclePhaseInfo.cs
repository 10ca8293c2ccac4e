/*
 * Registers CyclePhase, which takes two cycle sources, the second described as a reference, and
 * produces asynchronous samples. RTCyclePhaseInfo checks the operands and builds an RTCyclePhase
 * channel that only names its engine operation.
 */
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
	public sealed class RTCyclePhaseInfo : IRTFunctionInfo
    {
        public static string Name { get { return "CyclePhase"; } }
        string IRTFunctionInfo.Name { get { return Name; } }

        public string Description
        {
            get
            {
                // Unlike the other cycle functions here, the description inserts no parameter
                // names.
                return Properties.Resources.IDSDescriptionCyclePhase;
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both entries are Cycles, so each operand must itself be a cycle source, such as
                // the result of CycleInterval.
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.Cycles,
                    RTFunctionInputParameterType.Cycles
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.AsyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[]
                {
                    Properties.Resources.IDSParamCycleSourceInput, Properties.Resources.IDSParamReferenceCycleSourceInput
                };
            }
        }

        public int MinimumParameterCount
        {
            // Equal to the two parameter names, so exactly two operands are accepted: one gives
            // the too-few error with 2 and 1, and three give the too-many error with 2 and 3.
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            errorInfo = null;

            if (operands == null)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    MinimumParameterCount, operands.Length);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string msg = string.Format(Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name,
                    ParameterNames.Length, operands.Length);
                errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error,
                    FormulaDatabase.Support.ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int i = 0; i < operands.Length; ++i)
                {
                    // Both indexes lie below the minimum, so a null operand is still passed to the
                    // check and reported rather than skipped.
                    if ((i + 1) <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                            ParameterNames[i], Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // Reached only when neither the count checks nor any operand check set errorInfo.
            if (errorInfo == null)
                res = new RTCyclePhase(mf, channel, operands, this);

            return res;
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryCycle; }
        }

        public string Example
        {
            get
            {
                // Both parameter names are lowercased and inserted after the function name; the
                // null-conditional yields null instead of throwing when a resource is missing.
                return string.Format(Properties.Resources.IDSExampleCyclePhase, Name, ParameterNames[0]?.ToLower(), 
                    ParameterNames[1]?.ToLower());
            }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[]
                {
                    Properties.Resources.IDSParamNameCyclePhaseSignal1, Properties.Resources.IDSParamNameCyclePhaseSignal2
                };
            }
        }
	}

    /// <summary>
    /// Supplies only the engine operation code; all other behaviour is inherited from
    /// RTFunctionBase.
    /// </summary>
    public class RTCyclePhase : RTFunctionBase
    {
        internal RTCyclePhase(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cyclephase; }
        }
    }
}
