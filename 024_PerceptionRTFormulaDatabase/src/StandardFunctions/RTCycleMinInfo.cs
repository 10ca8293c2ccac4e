/*
 * Defines CycleMin on top of RTCycleParamBaseInfo, which validates the sample input and the cycle
 * source. This class supplies the name, the texts and the factory for RTCycleMin, whose only
 * addition is the engine operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleMinInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Reached from the base class's public CreateRTFunction only when validation produced no
        /// error.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands)
        {
            return new RTCycleMin(mf, channel, operands, this);
        }

        public static string Name { get { return "CycleMin"; } }
        internal override string FunctionName { get { return Name; } }
        /// <summary>
        /// Both texts use the inherited ParameterNames; the example lowercases the cycle detect
        /// signal name.
        /// </summary>
        public override string Description { get { return string.Format(Properties.Resources.IDSDescriptionCycleMin, ParameterNames[0], ParameterNames[1]); } }
        public override string Example { get { return string.Format(Properties.Resources.IDSExampleCycleMin, Name, ParameterNames[1]?.ToLower()); } }
    }

    public class RTCycleMin : RTFunctionBase
    {
        internal RTCycleMin(ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            ParseStackItems.RTParseStackItem[] operands, IRTFunctionInfo functionInfo) :
            base(mf, channel, operands, functionInfo)
        {
        }

        protected override ILO.Engine.CtrlRTFormulaDBOperation Operation
        {
            get { return ILO.Engine.CtrlRTFormulaDBOperation.cv2_rt_cyclemin; }
        }
    }
}
