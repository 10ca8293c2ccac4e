namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function Cosine: its name in formulas.
    /// </summary>
    public static class CosFunctionInfo
    {
        public static string Name
        {
            get { return "Cosine"; }
        }
    }
}
