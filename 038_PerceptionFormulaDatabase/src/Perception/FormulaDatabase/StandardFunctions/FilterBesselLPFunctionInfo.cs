namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The post-processing function FilterBesselLP: its name in formulas.
    /// </summary>
    public static class FilterBesselLPFunctionInfo
    {
        public static string Name
        {
            get { return "FilterBesselLP"; }
        }
    }
}
