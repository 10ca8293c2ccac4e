namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// A function name, written '@Name' in a formula; the token text is the name without the '@'.
    /// </summary>
    public class TokenFunction : Token
    {
        public TokenFunction(string functionName, int position)
            : base(functionName, position)
        {
        }
    }
}
