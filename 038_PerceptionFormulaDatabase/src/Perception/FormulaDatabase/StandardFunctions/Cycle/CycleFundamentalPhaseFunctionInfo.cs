namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleFundamentalPhase: its name in formulas.
    /// </summary>
    public static class CycleFundamentalPhaseFunctionInfo
    {
        public static string Name
        {
            get { return "CycleFundamentalPhase"; }
        }
    }
}
