using System;
using System.Collections.Generic;

namespace Perception
{
    /// <summary>
    /// Event Implementation for a Generic List
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    [Serializable]
    internal abstract class EventListBase<TItem> : List<TItem>, IEventList<TItem>
    {
        [field: NonSerialized]
        public event EventHandler Cleared;
        [field: NonSerialized]
        public event EventHandler<GenericEventArgs<TItem>> ItemAdded;
        [field: NonSerialized]
        public event EventHandler<GenericEventArgs<TItem>> ItemRemoved;

        #region Constructors / Destructors
        /// <summary>
        /// The initial capacity is 10; the list grows as needed.
        /// </summary>
        public EventListBase() : base(10)
        {
        }
        public EventListBase(IEnumerable<TItem> collection) : base(collection)
        {
        }
        public EventListBase(int capacity) : base(capacity)
        {
        }
        #endregion

        internal void Teardown()
        {
            // Drops every subscriber. Items added or removed afterwards raise no events.
            this.Cleared = null;
            this.ItemAdded = null;
            this.ItemRemoved = null;
        }

        #region
        /// <summary>
        /// Adds or inserts a new item into the collection
        /// </summary>
        /// <param name="item"></param>
        public new virtual void Add(TItem item)
        {
            // These methods hide List<TItem> rather than override it. Calls made through a
            // List<TItem> reference bypass them and raise no events.
            base.Add(item);
            FireItemAdded(item);
        }

        /// <summary>
        /// Adds a Range or inserts a range of new items into the collection
        /// </summary>
        /// <param name="collection"></param>
        public new virtual void AddRange(IEnumerable<TItem> collection)
        {
            base.AddRange(collection);
            // Events fire only after the whole range is in the list, and the collection is
            // enumerated a second time to raise them.
            foreach (TItem item in collection)
            {
                FireItemAdded(item);
            }
        }

        public new virtual IList<TItem> AsReadOnly()
        {
            return base.AsReadOnly();
        }

        /// <summary>
        /// Clears out the collection
        /// </summary>
        public new virtual void Clear()
        {
            base.Clear();
            // Cleared does not say which items were removed.
            FireCleared();
        }

        /// <summary>
        /// Removes a given item from the collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public new virtual bool Remove(TItem item)
        {
            bool bResult = base.Remove(item);
            // No event fires when the item was not present.
            if (bResult)
                FireItemRemoved(item);
            return bResult;
        }

        /// <summary>
        /// Removes a range of items that are matched by a given predicate
        /// </summary>
        /// <param name="match">The predicate to use to apply the filter on what gets removed</param>
        /// <returns></returns>
        public new virtual int RemoveAll(Predicate<TItem> match)
        {
            int nResult = 0;

            //We need to make a copy of the pertinent items since we might
            //be looping and removing from inside the loop if we don't and
            //we'll throw an exception. So while we loop, we tally the list
            //of items that we want to remove later.
            List<TItem> tmpItems = new List<TItem>(this.Count);
            // Matches are collected first because removing while ForEach walks the list would
            // throw.
            base.ForEach(delegate(TItem Item)
                             {
                                 if (match.Invoke(Item))
                                 {
                                     tmpItems.Add(Item);
                                 }
                             });

            //Finally, we remove the items. We do this by removing them
            //through the interface so the change is tracked correctly
            foreach (TItem Item in tmpItems)
            {
                // Remove is virtual, so a derived override runs for each match. Only successful
                // removals are counted.
                if (this.Remove(Item))
                    nResult++;
            }
            return nResult;
        }

        /// <summary>
        /// Removes an item at a specified index
        /// </summary>
        /// <param name="index"></param>
        public new virtual void RemoveAt(int index)
        {
            // The bounds are checked explicitly so that an invalid index throws before any event.
            if ((index < 0) || (index >= this.Count))
            {
                throw new ArgumentOutOfRangeException(@"index", index, @"Index was out of range. Must be non-negative and less than the size of the collection.");
            }

            TItem Item = base[index];
            base.RemoveAt(index);
            FireItemRemoved(Item);
        }

        /// <summary>
        /// Removes a range of items
        /// </summary>
        /// <param name="index">The start index</param>
        /// <param name="count">The number of items to remove</param>
        public new virtual void RemoveRange(int index, int count)
        {
            // GetRange throws on an invalid range before anything is removed, so no events fire.
            List<TItem> tmpItems = this.GetRange(index, count);
            base.RemoveRange(index, count);
            foreach (var item in tmpItems)
            {
                FireItemRemoved(item);
            }
        }
        #endregion

        #region Private Methods

        private void FireCleared()
        {
            if (this.Cleared != null)
                this.Cleared(this, EventArgs.Empty);
        }

        private void FireItemAdded(TItem item)
        {
            if (this.ItemAdded != null)
                this.ItemAdded(this, new GenericEventArgs<TItem>(item));
        }

        private void FireItemRemoved(TItem item)
        {
            if (this.ItemRemoved != null)
                this.ItemRemoved(this, new GenericEventArgs<TItem>(item));
        }
        #endregion
    }
}
