namespace Perception
{
    using Perception.Sheets;

    /// <summary>
    /// The sheet that holds the real-time formulas.
    /// </summary>
    public interface IFormulaSheet : ISheet
    {
    }
}
