namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function NumSamplesMean: its name in formulas.
    /// </summary>
    public static class NumSamplesMeanFunctionInfo
    {
        public static string Name
        {
            get { return "NumSamplesMean"; }
        }
    }
}
