namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The post-processing function CycleHarmonicRMS: its name in formulas.
    /// </summary>
    public static class CycleHarmonicRMSFunctionInfo
    {
        public static string Name
        {
            get { return "CycleHarmonicRMS"; }
        }
    }
}
