namespace Perception
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A list that reports additions, removals and clearing.
    /// </summary>
    public interface IEventList<TItem> : IEnumerable<TItem>
    {
        event EventHandler Cleared;

        event EventHandler<GenericEventArgs<TItem>> ItemAdded;

        event EventHandler<GenericEventArgs<TItem>> ItemRemoved;

        int Count { get; }

        void Add(TItem item);

        bool Remove(TItem item);
    }
}
