namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleMean: its name in formulas.
    /// </summary>
    public static class CycleMeanFunctionInfo
    {
        public static string Name
        {
            get { return "CycleMean"; }
        }
    }
}
