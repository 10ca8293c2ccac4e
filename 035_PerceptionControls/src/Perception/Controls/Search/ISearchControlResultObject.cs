namespace Perception.Controls.Search
{
    /// <summary>
    /// One hit a search control lists; ToString gives the text shown.
    /// </summary>
    public interface ISearchControlResultObject
    {
        /// <summary>
        /// The name that identifies the hit (the shown text may be shorter).
        /// </summary>
        string UniqueName { get; }

        /// <summary>
        /// The group the hit is listed under; empty for none.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Kept at the top of the list, before the sorted hits.
        /// </summary>
        bool OnTop { get; }
    }
}
