namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleFrequency: its name in formulas.
    /// </summary>
    public static class CycleFrequencyFunctionInfo
    {
        public static string Name
        {
            get { return "CycleFrequency"; }
        }
    }
}
