using System.Linq;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a collection of IConnector objects.
    /// </summary>
    public interface IConnectors
    {
        /// <summary>
        /// Gets the item with the specified index.
        /// </summary>
        /// <param name="index">The index of the item, which ranges from 0 to (Count - 1).</param>
        /// <returns>The <see cref="Perception.CommonApi.APIWrapper.Interfaces.IConnector">IConnector</see> instance for index. </returns>
        IConnector this[int index] { get; }

        /// <summary>
        /// Gets the number of connectors in this instance.
        /// </summary>
        int Count { get; }
    }
}
