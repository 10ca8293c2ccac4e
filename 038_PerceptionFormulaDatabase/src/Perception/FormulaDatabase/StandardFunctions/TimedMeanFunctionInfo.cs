namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function TimedMean: its name in formulas.
    /// </summary>
    public static class TimedMeanFunctionInfo
    {
        public static string Name
        {
            get { return "TimedMean"; }
        }
    }
}
