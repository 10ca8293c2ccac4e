/*
 * Registers the CycleHarmonicRMS formula function. RTCycleHarmonicRMSInfo declares four inputs (a
 * synchronous sample input, a cycle source and two scalars) and an asynchronous sample result. Its
 * CreateRTFunction checks the parsed operands before it builds an RTCycleHarmonicRMS channel, and
 * that channel only names the engine operation to run. ParameterTypes, ParameterNames and
 * ParameterDescriptions are parallel arrays read by the same operand index, so their order must
 * stay in step.
 */
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
	public sealed class RTCycleHarmonicRMSInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static so the name can be read without an instance; the explicit interface member below
        /// forwards to it, so both paths give the same text.
        /// </summary>
        public static string Name { get { return "CycleHarmonicRMS"; } }
        string IRTFunctionInfo.Name { get { return Name; } }

        public string Description
        {
            get
            {
                // Fills the resource template with the first two parameter names, the input and
                // the cycle detect signal.
                return string.Format(Properties.Resources.IDSDescriptionCycleHarmonicRMS, ParameterNames[0],
                    ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Entry i must describe operand i, because CreateRTFunction passes
                // ParameterTypes[i] to the check for operand i; a new array is built on each read.
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.Cycles,
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar,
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
                    Properties.Resources.IDSParamInput, Properties.Resources.IDSParamCycleSource,
                    Properties.Resources.IDSParamHarmonic, Properties.Resources.IDSParamMinCycleFrequency
                };
            }
        }

        public int MinimumParameterCount
        {
            // Equal to the length of ParameterNames, so exactly four operands are accepted: three
            // give the too-few error with 4 and 3, and five give the too-many error with 4 and 5.
            get { return 4; }
        }

        public RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            errorInfo = null;

            // A null operand array is reported with the counts 1 and 0 in the message rather than
            // with MinimumParameterCount.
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
                    // Operands below MinimumParameterCount are always checked, even when null, so
                    // a missing required operand is reported; later null operands count as
                    // omitted. With four required parameters, every operand of this function is
                    // checked.
                    if ((i + 1) <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
                            ParameterNames[i], Name);
                        // Stops at the first failing operand, so only that operand's error is
                        // returned.
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // res stays null whenever a check set errorInfo, so the caller receives either a
            // channel or an error.
            if (errorInfo == null)
                res = new RTCycleHarmonicRMS(mf, channel, operands, this);

            return res;
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryCycle; }
        }

        public string Example
        {
            // The null-conditional keeps a missing resource from throwing; ToLower uses the
            // current culture.
            get { return string.Format(Properties.Resources.IDSExampleCycleHarmonicRMS, Name, ParameterNames[1]?.ToLower()); }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[]
                {
                    Properties.Resources.IDSParamNameInput1, Properties.Resources.IDSParamNameCycleDetectSignal,
                    Properties.Resources.IDSParamNameHarmonic, Properties.Resources.IDSParamNameMinCycleFrequency
                };
            }
        }
	}

    /// <summary>
    /// Supplies only the engine operation code; all other behaviour is inherited from
    /// RTFunctionBase.
    /// </summary>
    public class RTCycleHarmonicRMS : RTFunctionBase
    {
        internal RTCycleHarmonicRMS(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, 
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : 
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cycleharmonicrms; }
        }
    }
}
