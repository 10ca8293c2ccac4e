/*
 * Registers the CycleInterval formula function, whose result type is Cycles, the same type the
 * other cycle functions here accept as their cycle source. It takes one or two scalar operands, an
 * interval period and an optional lead-in time. RTCycleIntervalInfo validates them and then builds
 * an RTCycleInterval channel, which only supplies the engine operation code.
 */
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
	public sealed class RTCycleIntervalInfo : IRTFunctionInfo
    {
        public static string Name { get { return "CycleInterval"; } }
        string IRTFunctionInfo.Name { get { return Name; } }

        public string Description
        {
            get
            {
                // The template receives a line break and the cycle detect signal name as its two
                // arguments.
                return string.Format(Properties.Resources.IDSDescriptionCycleInterval, System.Environment.NewLine,
                    Properties.Resources.IDSParamNameCycleDetectSignal);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Parallel to ParameterNames: the check for operand i reads entry i of both
                // arrays, so the two must keep the same length and order.
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.Cycles; }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[]
                {
                    Properties.Resources.IDSParamIntervalPeriod, Properties.Resources.IDSParamCycleIntervalLeadInTime
                };
            }
        }

        public int MinimumParameterCount
        {
            // Only the period is required. With two parameter names the accepted counts are 1 and
            // 2, and three operands fail with the too-many error quoting 2 and 3.
            get { return 1; }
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
                // Example: the operands [period, null] check index 0, which is required, and skip
                // index 1 because it lies past the minimum and is null. The lead-in time then
                // counts as omitted, and the channel is still created.
                for (int i = 0; i < operands.Length; ++i)
                {
                    if ((i + 1) <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], 
                            ParameterNames[i], Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // The operands array, including any null optional entry, is passed to RTCycleInterval
            // as it is.
            if (errorInfo == null)
                res = new RTCycleInterval(mf, channel, operands, this);

            return res;
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryCycle; }
        }

        public string Example
        {
            // Only the function name is inserted into the example; no parameter names are.
            get { return string.Format(Properties.Resources.IDSExampleCycleInterval, Name); }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[]
                {
                    Properties.Resources.IDSParamNameIntervalPeriod, Properties.Resources.IDSParamNameIntervalLeadInTime
                };
            }
        }
	}

    /// <summary>
    /// Supplies only the engine operation code; all other behaviour is inherited from
    /// RTFunctionBase.
    /// </summary>
    public class RTCycleInterval : RTFunctionBase
    {
        internal RTCycleInterval(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cycleinterval; }
        }
    }
}
