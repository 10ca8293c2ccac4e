namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The post-processing function EfficiencyValue: its name in formulas.
    /// </summary>
    public static class EfficiencyValueFunctionInfo
    {
        public static string Name
        {
            get { return "EfficiencyValue"; }
        }
    }
}
