namespace Perception
{
    /// <summary>
    /// A source of values (a channel, a formula) and the names under which the data pool and the
    /// real-time formulas know it.
    /// </summary>
    public interface ISourceNamesProvider
    {
        /// <summary>
        /// The name in the data pool; empty when it has none.
        /// </summary>
        string DataSourceName { get; }

        /// <summary>
        /// The name real-time formulas use for it; empty when it has none.
        /// </summary>
        string RealTimeFormulaSourceName { get; }
    }
}
