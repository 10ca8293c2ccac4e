/*
 * Defines CycleRPM on top of RTCycleParamBaseInfo. It differs from its siblings only in the type
 * expected for the first operand. Validation, the result type and the parameter names come from
 * the base class, and RTCycleRPM adds just its engine operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleRPMInfo : RTCycleParamBaseInfo
    {
        internal override RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands)
        {
            return new RTCycleRPM(mf, channel, operands, this);
        }

		/// <summary>
		/// Replaces the inherited first type, SyncSamples, with TcAngle and keeps the cycle source
		/// second, so the first operand is checked against TcAngle. The array keeps two entries to
		/// stay parallel with the inherited ParameterNames.
		/// </summary>
		public override RTFunctionInputParameterType[] ParameterTypes
		{
			get
            {
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.TcAngle,
                    RTFunctionInputParameterType.Cycles
                };
            }
		}

		public static string Name { get { return "CycleRPM"; } }
        internal override string FunctionName { get { return Name; } }
        /// <summary>
        /// The texts use the inherited input and cycle detect signal names, even though the first
        /// operand is an angle input here.
        /// </summary>
        public override string Description { get { return string.Format(Properties.Resources.IDSDescriptionCycleRPM, ParameterNames[0], ParameterNames[1]); } }
        public override string Example { get { return string.Format(Properties.Resources.IDSExampleCycleRPM, Name, ParameterNames[1]?.ToLower()); } }
    }

    public class RTCycleRPM : RTFunctionBase
    {
        internal RTCycleRPM(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cyclerpm; }
        }
    }
}
