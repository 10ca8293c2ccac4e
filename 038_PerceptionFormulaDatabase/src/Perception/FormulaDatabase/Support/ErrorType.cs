namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// What an error info is about.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>The text does not parse: an unexpected symbol, a missing bracket.</summary>
        SyntaxError,
        /// <summary>A function call with the wrong number or kind of arguments.</summary>
        WrongArgument,
        /// <summary>A name that stands for no source.</summary>
        InvalidParameter,
        /// <summary>A function that is not known (or not licensed).</summary>
        UnknownFunction,
        /// <summary>The formula depends on itself.</summary>
        DetectCyclic,
        /// <summary>The engine did not deploy a node of the formula.</summary>
        DePloymentFaild,
        /// <summary>The engine used another value for a function parameter than the one given.</summary>
        FUNCTION_PARAMETER_ADJUSTED
    }
}
