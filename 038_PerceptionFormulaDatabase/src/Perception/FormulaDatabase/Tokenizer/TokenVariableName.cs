namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// A name of a source in a formula: letters, digits and '_', parts joined by '.'.
    /// </summary>
    public class TokenVariableName : Token
    {
        public TokenVariableName(string tokenText, int position)
            : base(tokenText, position)
        {
        }

        public string VarName
        {
            get { return TokenText; }
        }
    }
}
