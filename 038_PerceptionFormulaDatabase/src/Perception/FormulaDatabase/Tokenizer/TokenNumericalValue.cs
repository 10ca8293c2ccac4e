namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// A number in a formula ('.' as the decimal point, an optional exponent).
    /// </summary>
    public class TokenNumericalValue : Token
    {
        public TokenNumericalValue(string tokenText, int position, double value)
            : base(tokenText, position)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }
}
