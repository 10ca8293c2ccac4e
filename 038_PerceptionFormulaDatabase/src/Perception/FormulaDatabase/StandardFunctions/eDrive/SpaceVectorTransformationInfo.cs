namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The post-processing function SpaceVectorTransformation: its name in formulas.
    /// </summary>
    public static class SpaceVectorTransformationInfo
    {
        public static string Name
        {
            get { return "SpaceVectorTransformation"; }
        }
    }
}
