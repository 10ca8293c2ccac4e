/*
 * Defines CycleMax as a two-operand cycle function. RTCycleMaxInfo takes its parameter lists and
 * operand validation from RTCycleParamBaseInfo and adds only its name, its texts and the factory
 * that builds an RTCycleMax channel, which names its engine operation.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
	public sealed class RTCycleMaxInfo : RTCycleParamBaseInfo
	{
		/// <summary>
		/// Called by the base class only after every operand has passed validation.
		/// </summary>
		internal override RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands)
		{
			return new RTCycleMax(mf, channel, operands, this);
		}

		public static string Name { get { return "CycleMax"; } }
		internal override string FunctionName { get { return Name; } }

		public override string Description { get { return string.Format(Properties.Resources.IDSDescriptionCycleMax, ParameterNames[0], ParameterNames[1]); } }

		public override string Example { get { return string.Format(Properties.Resources.IDSExampleCycleMax, Name, ParameterNames[1]?.ToLower()); } }
	}

    public class RTCycleMax : RTFunctionBase
    {
        internal RTCycleMax(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cyclemax; }
        }
    }
}
