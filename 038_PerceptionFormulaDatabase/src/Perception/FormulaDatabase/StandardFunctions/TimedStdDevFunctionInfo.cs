namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function TimedStdDev: its name in formulas.
    /// </summary>
    public static class TimedStdDevFunctionInfo
    {
        public static string Name
        {
            get { return "TimedStdDev"; }
        }
    }
}
