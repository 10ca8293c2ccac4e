using Perception.Core.FormulaParser;

namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>
    /// Makes the nodes of a parsed formula. The parse stack calls it bottom-up: the operands first,
    /// then the operation that takes them.
    /// </summary>
    public interface IParseStackItemFactory
    {
        IParseStackItem CreateAdd(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateSubtract(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateMultiply(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateDivide(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateUnaryMinus(IParseStackItem left);
        /// <summary>A call of the function named by left; varlist is null for an empty argument list.</summary>
        IParseStackItem CreateFunction(IParseStackItem left, IParseStackItem varlist);
        /// <summary>An argument list that starts with the given argument (an IParseStackItemArguments).</summary>
        IParseStackItem CreateVarlist(IParseStackItem left);
        /// <summary>The node of an empty formula.</summary>
        IParseStackItem CreateStart();
        IParseStackItem CreateNumerical(Token token);
        IParseStackItem CreateFunctionName(Token token);
        IParseStackItem CreateString(Token token);
        IParseStackItem CreateVariable(Token token);
        IParseStackItem CreateTokern(Token token);
        /// <summary>An argument left out between separators.</summary>
        IParseStackItem CreateEmptyArgument();
    }
}
