namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function Sqrt: its name in formulas.
    /// </summary>
    public static class SqrtFunctionInfo
    {
        public static string Name
        {
            get { return "Sqrt"; }
        }
    }
}
