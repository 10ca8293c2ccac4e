namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a collection of ISignal objects.
    /// </summary>
    public interface ISignals
    {
        /// <summary>
        /// Gets the item with the specified index.
        /// </summary>
        /// <param name="index">The index of the item, which ranges from 0 to (Count - 1).</param>
        /// <returns>The <see cref="Perception.CommonApi.APIWrapper.Interfaces.ISignal">ISignal</see> instance for index. </returns>
        ISignal this[int index] { get; }

        /// <summary>
        /// Gets the number of signals in this instance.
        /// </summary>
        int Count { get; }
    }
}
