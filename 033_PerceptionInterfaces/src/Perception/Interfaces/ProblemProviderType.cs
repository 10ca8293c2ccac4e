namespace Perception.Interfaces
{
    /// <summary>
    /// What a problem provider is.
    /// </summary>
    public enum ProblemProviderType
    {
        Formulas,
    }
}
