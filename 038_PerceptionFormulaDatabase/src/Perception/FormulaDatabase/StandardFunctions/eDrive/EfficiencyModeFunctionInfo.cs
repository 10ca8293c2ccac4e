namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The post-processing function EfficiencyMode: its name in formulas.
    /// </summary>
    public static class EfficiencyModeFunctionInfo
    {
        public static string Name
        {
            get { return "EfficiencyMode"; }
        }
    }
}
