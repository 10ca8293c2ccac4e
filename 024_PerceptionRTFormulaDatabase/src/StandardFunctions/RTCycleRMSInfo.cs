/*
 * Defines CycleRMS on top of RTCycleParamBaseInfo, which validates the sample input and the cycle
 * source. This class supplies the name, the texts and the factory for RTCycleRMS, whose only
 * addition is the engine operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleRMSInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Reached from the base class's public CreateRTFunction only when validation produced no
        /// error.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands)
        {
            return new RTCycleRMS(mf, channel, operands, this);
        }

        public static string Name { get { return "CycleRMS"; } }
        internal override string FunctionName { get { return Name; } }
        /// <summary>
        /// Both texts use the inherited ParameterNames; the example lowercases the cycle detect
        /// signal name.
        /// </summary>
        public override string Description { get { return string.Format(Properties.Resources.IDSDescriptionCycleRMS, ParameterNames[0], ParameterNames[1]); } }
        public override string Example { get { return string.Format(Properties.Resources.IDSExampleCycleRMS, Name, ParameterNames[1]?.ToLower()); } }
    }

    public class RTCycleRMS : RTFunctionBase
    {
        internal RTCycleRMS(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cyclerms; }
        }
    }
}
