namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleRMS: its name in formulas.
    /// </summary>
    public static class CycleRMSFunctionInfo
    {
        public static string Name
        {
            get { return "CycleRMS"; }
        }
    }
}
