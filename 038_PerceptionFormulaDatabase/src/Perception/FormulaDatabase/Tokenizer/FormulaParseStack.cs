/*
 * Parses a formula by recursive descent over the tokens of TokenList, with one method for each
 * grammar rule; each method asks the factory for a node and passes it the children it consumes.
 * Made records every node not yet owned by a parent in m_Loose, so a syntax error part way through
 * disposes exactly the orphaned subtrees. Call SetFormula and then DoParse; DoParse rebuilds the
 * tokens, the position and the loose list each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;

namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// Parses a formula text into nodes that the item factory makes:
    /// <code>
    /// formula   := [ sum ]
    /// sum       := product { ('+' | '-') product }
    /// product   := unary { ('*' | '/') unary }
    /// unary     := ('-' | '+') unary | primary
    /// primary   := number | name | '(' sum ')' | '@' name '(' [ argument { ';' argument } ] ')'
    /// argument  := [ sum ]            (left out: an empty argument)
    /// </code>
    /// A text that does not parse gives a syntax error and no top of stack; otherwise the errors
    /// are those of the top node (unknown names, functions, wrong arguments).
    /// </summary>
    public class FormulaParseStack
    {
        readonly IParseStackItemFactory m_Factory;
        readonly TokenList m_Tokens = new TokenList();
        /// <summary>
        /// Nodes made but not yet taken into a parent; after a complete parse, only the top node
        /// remains here.
        /// </summary>
        readonly List<IParseStackItem> m_Loose = new List<IParseStackItem>();
        string m_Formula = string.Empty;
        /// <summary>
        /// Index in m_Tokens of the next token to read.
        /// </summary>
        int m_Position;

        public FormulaParseStack(IParseStackItemFactory factory)
        {
            m_Factory = factory;
        }

        /// <summary>The node of the whole formula after a successful parse, else null.</summary>
        public IParseStackItem TopOfStack { get; private set; }

        public void SetFormula(string formula)
        {
            m_Formula = formula ?? string.Empty;
            TopOfStack = null;
        }

        public ErrorInfos DoParse()
        {
            var errors = new ErrorInfos();
            // Resets whatever a previous parse left, so DoParse can run again on the same formula
            // or a new one.
            TopOfStack = null;
            m_Tokens.SetFormula(m_Formula);
            m_Position = 0;
            m_Loose.Clear();
            try
            {
                IParseStackItem top;
                if (m_Tokens.Count == 0)
                {
                    // An empty formula, or one made only of white space, gives the start node
                    // instead of a syntax error.
                    top = Made(m_Factory.CreateStart(), null);
                }
                else
                {
                    top = ParseSum();
                    // ParseSum stops at the first token it cannot use, so leftovers are an error.
                    // E.g. "1 2" fails at '2', position 3.
                    if (m_Position < m_Tokens.Count)
                        throw Unexpected();
                }
                TopOfStack = top;
                if (top != null)
                    errors.SetErrorsNoEvent(top.ErrorInfos, true);
            }
            catch (SyntaxException ex)
            {
                // The nodes made so far belong to no formula: free them (a node frees those below it).
                foreach (var item in m_Loose)
                    item.Dispose();
                errors.SetErrorNoEvent(ErrorStatus.Error, ErrorType.SyntaxError, ex.Message);
            }
            // Drops the references kept for disposal; after success, the top node lives on in
            // TopOfStack.
            m_Loose.Clear();
            return errors;
        }

        IParseStackItem ParseSum()
        {
            // Left-associative: 1 - 2 - 3 builds Subtract(Subtract(1, 2), 3), with each loop turn
            // wrapping the tree built so far.
            var left = ParseProduct();
            while (Is("+") || Is("-"))
            {
                bool add = Next().TokenText == "+";
                var right = ParseProduct();
                left = Made(add ? m_Factory.CreateAdd(left, right) : m_Factory.CreateSubtract(left, right), null, left, right);
            }
            return left;
        }

        IParseStackItem ParseProduct()
        {
            var left = ParseUnary();
            // Products bind tighter than sums because ParseSum reads its operands through this
            // method, so 1 + 2 * 3 gives Add(1, Multiply(2, 3)).
            while (Is("*") || Is("/"))
            {
                bool multiply = Next().TokenText == "*";
                var right = ParseUnary();
                left = Made(multiply ? m_Factory.CreateMultiply(left, right) : m_Factory.CreateDivide(left, right), null, left, right);
            }
            return left;
        }

        IParseStackItem ParseUnary()
        {
            // Unary minus recurses, so "--2" gives UnaryMinus(UnaryMinus(2)). It sits below '*',
            // so -2 * 3 gives Multiply(UnaryMinus(2), 3).
            if (Is("-"))
            {
                Next();
                var operand = ParseUnary();
                return Made(m_Factory.CreateUnaryMinus(operand), null, operand);
            }
            if (Is("+"))
            {
                // Unary plus is consumed and makes no node.
                Next();
                return ParseUnary();
            }
            return ParsePrimary();
        }

        IParseStackItem ParsePrimary()
        {
            // Reached when an operator or '(' ends the text, as in "1 +".
            if (m_Position >= m_Tokens.Count)
                throw Unexpected();
            var token = m_Tokens[m_Position];
            if (token is TokenNumericalValue)
            {
                Next();
                return Made(m_Factory.CreateNumerical(token), token);
            }
            if (token is TokenVariableName)
            {
                Next();
                return Made(m_Factory.CreateVariable(token), token);
            }
            if (token is TokenFunction)
            {
                Next();
                // A function name must be followed by its argument list.
                return ParseCall(Made(m_Factory.CreateFunctionName(token), token));
            }
            if (Is("("))
            {
                Next();
                var inner = ParseSum();
                Expect(")");
                // Parentheses only group: the inner node is returned without a node of its own.
                return inner;
            }
            throw Unexpected();
        }

        IParseStackItem ParseCall(IParseStackItem name)
        {
            Expect("(");
            IParseStackItem arguments = null;
            // For "@f()" no list node is made, and the factory receives null arguments.
            if (Is(")"))
            {
                Next();
            }
            else
            {
                while (true)
                {
                    // A left-out argument, as in "@f(;2)" or "@f(1;)", becomes an empty-argument
                    // node.
                    var argument = Is(";") || Is(")") ? Made(m_Factory.CreateEmptyArgument(), null) : ParseSum();
                    if (arguments == null)
                    {
                        // The first argument starts the list node, which takes it over from
                        // m_Loose.
                        arguments = Made(m_Factory.CreateVarlist(argument), null, argument);
                    }
                    else
                    {
                        ((IParseStackItemArguments)arguments).Add(argument);
                        // Add does not go through Made, so the argument leaves the loose nodes
                        // here; otherwise an error would dispose it both alone and through its
                        // list.
                        m_Loose.Remove(argument);
                    }
                    if (Is(";"))
                    {
                        Next();
                        continue;
                    }
                    // Each argument must be followed by ';' or the closing ')'; anything else is a
                    // syntax error naming ')'.
                    Expect(")");
                    break;
                }
            }
            return Made(m_Factory.CreateFunction(name, arguments), null, name, arguments);
        }

        /// <summary>Keeps a new node among the loose ones in place of the nodes it took.</summary>
        IParseStackItem Made(IParseStackItem item, Token token, params IParseStackItem[] taken)
        {
            // The children now belong to the new node, so they leave the loose list.
            foreach (var t in taken)
                m_Loose.Remove(t);
            // A null from the factory becomes a syntax error naming the token; a node without a
            // token is reported at position 1 with an empty symbol.
            if (item == null)
                throw new SyntaxException(string.Format(CultureInfo.InvariantCulture, "Unexpected symbol '{0}' at position {1}.",
                    token?.TokenText, (token?.Position ?? 0) + 1));
            m_Loose.Add(item);
            return item;
        }

        bool Is(string symbol)
        {
            if (m_Position >= m_Tokens.Count)
                return false;
            var token = m_Tokens[m_Position];
            // Only plain Token instances are symbols; numbers, names and function names are
            // subclasses and never match, even with equal text.
            return token.GetType() == typeof(Token) && token.TokenText == symbol;
        }

        Token Next()
        {
            // Every caller checks the position first, through Is or a bounds test, so this never
            // reads past the end.
            return m_Tokens[m_Position++];
        }

        void Expect(string symbol)
        {
            if (!Is(symbol))
                throw Unexpected(symbol);
            Next();
        }

        SyntaxException Unexpected(string expected = null)
        {
            string message;
            // At the end there is no token to name, e.g. "Unexpected end of the formula: ')'
            // expected."
            if (m_Position >= m_Tokens.Count)
                message = "Unexpected end of the formula" + (expected == null ? "." : string.Format(": '{0}' expected.", expected));
            else
                message = string.Format(CultureInfo.InvariantCulture, "Unexpected symbol '{0}' at position {1}{2}",
                    m_Tokens[m_Position].TokenText, m_Tokens[m_Position].Position + 1,
                    expected == null ? "." : string.Format(": '{0}' expected.", expected));
            return new SyntaxException(message);
        }

        class SyntaxException : Exception
        {
            internal SyntaxException(string message)
                : base(message)
            {
            }
        }
    }
}
