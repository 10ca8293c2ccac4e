/*
 * Parse item that just holds a raw token; it is never deployable, and adding it to the mainframe
 * does nothing and returns NotSet.
 */
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemToken : RTParseStackItem
    {
        Token m_Token;
        public RTParseStackItemToken(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Token token)
            : base(mf, null, channel, null)
        {
            m_Token = token;
        }

        public override bool CanDeployToMainframe()
        {
            return false;
        }
        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            return CtrlRTFormulaDBResult.NotSet;
        }
    }
}
