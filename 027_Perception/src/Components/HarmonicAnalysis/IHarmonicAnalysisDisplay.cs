namespace Perception.Components.HarmonicAnalysis
{
    /// <summary>
    /// A display of the harmonics of its channels (the harmonics result sheet).
    /// </summary>
    public interface IHarmonicAnalysisDisplay : ISheetComponent
    {
    }
}
