namespace Perception.Interfaces.RTFormulas
{
    /// <summary>
    /// What a formula editor completes after a prefix character.
    /// </summary>
    public enum AutoCompletionType
    {
        /// <summary>Function names ('@').</summary>
        Functions,
        /// <summary>Source names, the first argument of a call ('(').</summary>
        NameWithFunctions,
        /// <summary>Source names, a further argument of a call (';').</summary>
        NextParameter
    }
}
