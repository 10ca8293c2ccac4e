namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// One symbol of a formula text (an operator, a bracket, the argument separator ';', or a
    /// character no formula may hold) and the base of the named and numerical tokens.
    /// </summary>
    public class Token
    {
        public Token(string tokenText, int position)
        {
            TokenText = tokenText;
            Position = position;
        }

        public string TokenText { get; private set; }

        /// <summary>0-based position of the token in the formula text.</summary>
        public int Position { get; private set; }

        public override string ToString()
        {
            return TokenText;
        }
    }
}
