namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleRPM: its name in formulas.
    /// </summary>
    public static class CycleRPMFunctionInfo
    {
        public static string Name
        {
            get { return "CycleRPM"; }
        }
    }
}
