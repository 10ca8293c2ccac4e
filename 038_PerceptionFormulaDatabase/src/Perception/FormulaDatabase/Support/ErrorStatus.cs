namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// How serious an error info is, from the least to the most serious.
    /// </summary>
    public enum ErrorStatus
    {
        WARNING,
        Error,
        Fatal
    }
}
