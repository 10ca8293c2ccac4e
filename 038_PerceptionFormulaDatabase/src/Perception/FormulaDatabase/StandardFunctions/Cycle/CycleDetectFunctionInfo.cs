namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleDetect: its name in formulas.
    /// </summary>
    public static class CycleDetectFunctionInfo
    {
        public static string Name
        {
            get { return "CycleDetect"; }
        }
    }
}
