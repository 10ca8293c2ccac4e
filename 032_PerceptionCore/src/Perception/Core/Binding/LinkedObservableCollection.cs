namespace Perception.Core.Binding
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// An observable collection that mirrors a source collection of the same item type: each
    /// source item gets a linked item made by CreateLinkedItem at the same index, and the
    /// collection follows every later change of the source. Linked items that leave the
    /// collection are disposed, and Dispose lets go of the source.
    /// </summary>
    public abstract class LinkedObservableCollection<T> : ConcurrentLinkedObservableCollection<T, T>
    {
        protected LinkedObservableCollection(ObservableCollection<T> source)
        {
            Attach(source);
        }
    }
}
