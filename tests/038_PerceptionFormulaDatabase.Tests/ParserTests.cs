/*
 * Runs FormulaParseStack over formula texts with a factory that builds text nodes, so every parse
 * tree reads back as a bracketed string showing precedence and grouping. Parse sets the formula,
 * calls DoParse, and returns three things: the top node's text, the errors DoParse returned, and
 * the factory. The factory's Made list records every node built, so a test can check that a failed
 * parse disposed all of them. TokenList is also checked on its own for how it splits a formula
 * into tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;
using Xunit;

namespace Perception.FormulaDatabase.Tests
{
    /// <summary>
    /// The parse stack on given texts, with a factory that writes each node as text (as 024's real-time
    /// parse stack builds calculation nodes from the same calls).
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// A node is either a leaf with Text, or a list whose Parts print joined by ";", as a
        /// function's argument list does.
        /// </summary>
        class Node : IParseStackItemArguments
        {
            internal readonly List<Node> Parts = new List<Node>();
            internal string Text;
            internal bool Disposed;
            public ErrorInfos ErrorInfos { get; } = new ErrorInfos();
            /// <summary>
            /// The cast throws InvalidCastException if the parser adds an item this Factory did not
            /// make.
            /// </summary>
            public void Add(IParseStackItem item) => Parts.Add((Node)item);
            public void Dispose() => Disposed = true;
            public override string ToString() => Text ?? string.Join(";", Parts);
        }

        class Factory : IParseStackItemFactory
        {
            /// <summary>
            /// Holds every node made, in creation order, including intermediate ones, so the
            /// syntax-error test can check that each was disposed.
            /// </summary>
            internal readonly List<Node> Made = new List<Node>();
            Node N(string text) { var n = new Node { Text = text }; Made.Add(n); return n; }
            /// <summary>
            /// Binary operators are fully bracketed, so "(1+(2*x))" shows that * was applied before
            /// +.
            /// </summary>
            Node Op(string op, IParseStackItem l, IParseStackItem r) => N("(" + l + op + r + ")");
            public IParseStackItem CreateAdd(IParseStackItem l, IParseStackItem r) => Op("+", l, r);
            public IParseStackItem CreateSubtract(IParseStackItem l, IParseStackItem r) => Op("-", l, r);
            public IParseStackItem CreateMultiply(IParseStackItem l, IParseStackItem r) => Op("*", l, r);
            public IParseStackItem CreateDivide(IParseStackItem l, IParseStackItem r) => Op("/", l, r);
            public IParseStackItem CreateUnaryMinus(IParseStackItem l) => N("-" + l);
            public IParseStackItem CreateFunction(IParseStackItem l, IParseStackItem v) => N(l + "[" + v + "]");
            /// <summary>
            /// A list starts with its first argument; later arguments reach it through Add.
            /// </summary>
            public IParseStackItem CreateVarlist(IParseStackItem l) { var n = new Node(); n.Add(l); Made.Add(n); return n; }
            public IParseStackItem CreateStart() => N("start");
            /// <summary>
            /// Invariant culture makes 0.0025 print with a dot whatever the machine's culture is.
            /// </summary>
            public IParseStackItem CreateNumerical(Token t) => N(((TokenNumericalValue)t).Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            public IParseStackItem CreateFunctionName(Token t) => N("@" + t.TokenText);
            public IParseStackItem CreateString(Token t) => null;
            /// <summary>
            /// A variable spelled "bad" gets an error on its node. DoParse returns that error even
            /// though the tree is built.
            /// </summary>
            public IParseStackItem CreateVariable(Token t) { var n = N(((TokenVariableName)t).VarName); if (t.TokenText == "bad") n.ErrorInfos.SetErrorNoEvent(ErrorStatus.Error, ErrorType.InvalidParameter, "undefined"); return n; }
            public IParseStackItem CreateTokern(Token t) => N(t.TokenText);
            public IParseStackItem CreateEmptyArgument() => N("_");
        }

        static (string, ErrorInfos, Factory) Parse(string text)
        {
            var factory = new Factory();
            var stack = new FormulaParseStack(factory);
            stack.SetFormula(text);
            var errors = stack.DoParse();
            // TopOfStack is null after a syntax error, so ?. yields a null text instead of
            // throwing.
            return (stack.TopOfStack?.ToString(), errors, factory);
        }

        [Fact]
        public void Parse_FollowsPrecedenceBracketsAndUnaryMinus()
        {
            Assert.Equal("((1+(2*x))-(y/4))", Parse("1 + 2*x - y / 4").Item1);
            // Unary minus binds tighter than *, and a variable name may contain "_" and ".".
            Assert.Equal("((1+2)*-Rec_A.U1)", Parse("(1+2) * -Rec_A.U1").Item1);
            Assert.Equal("(-0.0025*a)", Parse("-2.5e-3*a").Item1);
            // For blank text, the start node is the top of the stack.
            Assert.Equal("start", Parse("  ").Item1);
        }

        [Fact]
        public void Parse_FunctionCallsTakeArgumentListsWithEmptyArguments()
        {
            Assert.Equal("@Add[(a+1);b]", Parse("@Add ( a + 1 ; b )").Item1);
            // Empty places before, between or after semicolons become "_" arguments, while "@Pi()"
            // gets an empty list with no arguments at all.
            Assert.Equal("@F[_;x;_]", Parse("@F(;x;)").Item1);
            Assert.Equal("@Pi[]", Parse("@Pi()").Item1);
            Assert.Equal("(@Cosine[@Sqrt[u]]*2)", Parse("@Cosine(@Sqrt(u))*2").Item1);
        }

        [Fact]
        public void Parse_SyntaxErrorsNameTheSymbolAndFreeTheNodesMade()
        {
            var (top, errors, factory) = Parse("1 + * 2");
            Assert.Null(top);
            var error = Assert.Single(errors.GetErrors());
            Assert.Equal(ErrorType.SyntaxError, error.ErrorType);
            // In "1 + * 2", '*' is the fifth character, so the reported position counts from 1.
            Assert.Contains("'*' at position 5", error.ErrorMessage);
            Assert.All(factory.Made, n => Assert.True(n.Disposed));

            // An unclosed call is reported at the end of the formula, and a name right after a
            // number is reported by name. A function name without "@" is also an error.
            Assert.Contains("end of the formula", Parse("@Add(1; 2").Item2.GetErrors().Single().ErrorMessage);
            Assert.Contains("'x'", Parse("2x").Item2.GetErrors().Single().ErrorMessage);
            Assert.True(Parse("Add(1)").Item2.ContainsError());
        }

        [Fact]
        public void Parse_ReturnsTheErrorsOfTheNodes()
        {
            var (top, errors, _) = Parse("bad");
            Assert.NotNull(top);
            Assert.Equal(ErrorType.InvalidParameter, errors.GetErrors().Single().ErrorType);
        }

        [Fact]
        public void TokenList_SplitsNamesNumbersFunctionsAndSymbols()
        {
            var tokens = new TokenList();
            tokens.SetFormula("@Max(Rec_A.U1;-.5)");
            // The "@" is dropped from the function token's text, "-" is a token of its own, and
            // ".5" is read as 0.5 even without a leading digit.
            Assert.Equal(new[] { "Max", "(", "Rec_A.U1", ";", "-", ".5", ")" }, tokens.Select(t => t.TokenText));
            Assert.IsType<TokenFunction>(tokens.First());
            Assert.Equal(0.5, Assert.IsType<TokenNumericalValue>(tokens.ElementAt(5)).Value);
            Assert.Equal("Rec_A.U1", Assert.IsType<TokenVariableName>(tokens.ElementAt(2)).VarName);
        }
    }
}
