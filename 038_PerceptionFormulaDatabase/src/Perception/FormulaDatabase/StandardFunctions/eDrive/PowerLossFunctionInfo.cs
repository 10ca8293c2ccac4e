namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The post-processing function PowerLoss: its name in formulas.
    /// </summary>
    public static class PowerLossFunctionInfo
    {
        public static string Name
        {
            get { return "PowerLoss"; }
        }
    }
}
