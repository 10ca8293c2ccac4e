namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleFundamentalRMS: its name in formulas.
    /// </summary>
    public static class CycleFundamentalRMSFunctionInfo
    {
        public static string Name
        {
            get { return "CycleFundamentalRMS"; }
        }
    }
}
