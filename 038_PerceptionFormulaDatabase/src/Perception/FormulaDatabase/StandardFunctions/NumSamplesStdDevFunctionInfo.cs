namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function NumSamplesStdDev: its name in formulas.
    /// </summary>
    public static class NumSamplesStdDevFunctionInfo
    {
        public static string Name
        {
            get { return "NumSamplesStdDev"; }
        }
    }
}
