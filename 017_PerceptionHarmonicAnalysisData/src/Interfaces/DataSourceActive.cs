namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    /// <summary>
    /// The name a trace shows while its pool entry has no data source.
    /// </summary>
    internal static class DataSourceActive
    {
        public const string No = "---";
    }
}
