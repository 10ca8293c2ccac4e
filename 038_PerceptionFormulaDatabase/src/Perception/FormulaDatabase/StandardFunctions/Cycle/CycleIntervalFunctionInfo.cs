namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleInterval: its name in formulas.
    /// </summary>
    public static class CycleIntervalFunctionInfo
    {
        public static string Name
        {
            get { return "CycleInterval"; }
        }
    }
}
