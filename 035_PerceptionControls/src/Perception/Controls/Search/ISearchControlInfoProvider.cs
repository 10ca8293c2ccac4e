namespace Perception.Controls.Search
{
    using System.Collections.Generic;

    /// <summary>
    /// What a search control searches in, and who hears what the user picks.
    /// </summary>
    public interface ISearchControlInfoProvider
    {
        /// <summary>
        /// The hits for the query (an empty query lists everything); null for none.
        /// </summary>
        List<ISearchControlResultObject> GetObjects(string query);

        /// <summary>
        /// The hit the user moved to in the list.
        /// </summary>
        ISearchControlResultObject SelectedListObject { set; }

        /// <summary>
        /// The hit the user chose (Enter or click).
        /// </summary>
        ISearchControlResultObject SelectedObject { set; }
    }
}
