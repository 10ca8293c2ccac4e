/*
 * Constant-number leaf of the parse tree: its value comes from a numerical token, it always
 * reports itself deployable, and deploying it adds a single scalar node carrying the value.
 */
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemNumerical : RTParseStackItem
    {
        TokenNumericalValue m_Token;
        public RTParseStackItemNumerical(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, Token NumToken)
            : base(mf, sources, channel, null)
        {
            m_Token = NumToken as TokenNumericalValue;
        }
        /// <summary>
        /// Virtual so subclasses can change the value; GetInputSourceInfo and AddNodesToMainframe
        /// both read through it.
        /// </summary>
        public virtual double Value { get { return m_Token.Value; } }
        public TokenNumericalValue Token { get { return m_Token; } private set { m_Token = value; } }
        public override Perception.ILO.Engine.CtrlRTFormulaDBResult GetInputSourceInfo(out CtrlRTFormulaDBSourceType sourceTypeIn, out int recorderIdIn, out int channelIdIn, out int bitIdIn, out double constVal)
        {
            // A constant has no recorder, channel or bit, so all three ids are -1 and only
            // constVal carries data.
            sourceTypeIn = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_CONSTANT;
            recorderIdIn = -1;
            channelIdIn = -1;
            bitIdIn = -1;
            constVal = Value;
            return CtrlRTFormulaDBResult.ok;
        }
        public override bool CanDeployToMainframe()
        {
            return true;
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            int mainframeFormulaId = FormulaID;
            int mainframeNodeId = NodeId;

            double constVal = Value;

            return MainFrame.RTFDBAddScalarNode(mainframeFormulaId, mainframeNodeId, constVal);
        }
    }
}
