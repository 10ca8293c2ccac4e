/*
 * Holds a function-call token and exposes its text as the function name, which
 * RTParseStackItemFunction uses for lookup, node naming and error messages.
 */
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemFunctionName : RTParseStackItem
    {
        TokenFunction m_Token;
        public RTParseStackItemFunctionName(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Token token)
            : base(mf, null, channel, null)
        {
            m_Token = token as TokenFunction;
        }
        public string FunctionName { get { return m_Token.TokenText; } }
    }
}
