/*
 * Splits a formula text into tokens in one left-to-right pass, and each token records where it
 * starts. The first character decides the kind of token. Numbers are parsed to double with the
 * invariant culture, and names and function names keep their text. Every other character that is
 * not white space becomes a symbol token of its own. SetFormula replaces the whole list each time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// The tokens of a formula text, in order: numbers, names (parts joined by '.'), function names
    /// ('@' and a name) and single-character symbols; white space separates them.
    /// </summary>
    public class TokenList : IEnumerable<Token>
    {
        readonly List<Token> m_Tokens = new List<Token>();

        public void SetFormula(string formula)
        {
            m_Tokens.Clear();
            string text = formula ?? string.Empty;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    i = SkipDigits(text, i);
                    if (i < text.Length && text[i] == '.')
                        i = SkipDigits(text, i + 1);
                    // The exponent is taken only when digits follow 'e' and an optional sign. In
                    // "2e" or "2e+", the 'e' is left behind and starts a name token.
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        int exponent = i + 1;
                        if (exponent < text.Length && (text[exponent] == '+' || text[exponent] == '-'))
                            exponent++;
                        if (exponent < text.Length && char.IsDigit(text[exponent]))
                            i = SkipDigits(text, exponent);
                    }
                    string number = text.Substring(start, i - start);
                    // E.g. "1.5e-3" is kept as text and as the value 0.0015.
                    m_Tokens.Add(new TokenNumericalValue(number, start, double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture)));
                }
                else if (IsNameChar(c) && !char.IsDigit(c))
                {
                    i = SkipName(text, i);
                    m_Tokens.Add(new TokenVariableName(text.Substring(start, i - start), start));
                }
                else if (c == '@' && i + 1 < text.Length && IsNameChar(text[i + 1]))
                {
                    i = SkipName(text, i + 1);
                    m_Tokens.Add(new TokenFunction(text.Substring(start + 1, i - start - 1), start));
                }
                else
                {
                    // Everything else is a single-character token, including operators, brackets,
                    // ';' and a lone '@' or '.'.
                    m_Tokens.Add(new Token(c.ToString(), start));
                    i++;
                }
            }
        }

        public int Count
        {
            get { return m_Tokens.Count; }
        }

        public Token this[int index]
        {
            get { return m_Tokens[index]; }
        }

        public IEnumerator<Token> GetEnumerator()
        {
            return m_Tokens.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        static int SkipDigits(string text, int i)
        {
            while (i < text.Length && char.IsDigit(text[i]))
                i++;
            return i;
        }

        /// <summary>Name parts joined by single dots: "Recorder_A.U1".</summary>
        static int SkipName(string text, int i)
        {
            while (true)
            {
                while (i < text.Length && IsNameChar(text[i]))
                    i++;
                // A dot continues a name only between name characters. "A.B" is one name, while
                // "A..B" gives A, two '.' symbols and B.
                if (i + 1 < text.Length && text[i] == '.' && IsNameChar(text[i + 1]))
                    i++;
                else
                    return i;
            }
        }
    }
}
