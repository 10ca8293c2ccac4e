namespace Perception.Interfaces.RTFormulas
{
    /// <summary>
    /// A formula table as the program's scripts and tools look formulas up in it.
    /// </summary>
    public interface IFormulas
    {
        IFormula GetFormulaByName(string name);
        /// <summary>The formula of that name on a line up to maxIndex; null otherwise.</summary>
        IFormula GetFormulaByName(string name, int maxIndex);
    }
}
