using System;
using System.Collections.ObjectModel;

namespace Perception.SpectralDisplay.Data
{
    internal static class Extensions
    {
        /// <summary>
        /// Inserts before the first element greater than the item, so equal items keep insertion
        /// order; the list is assumed already sorted.
        /// </summary>
        public static void InsertSorted<T>(this ObservableCollection<T> collection, T item, Comparison<T> comparison)
        {
            // There are no elements in the collection, so we don't need to compare.
            if (collection.Count == 0)
            {
                collection.Add(item);
                return;
            }

            // Keeps track of whether the new item still has to be added.
            bool added = true;

            // Linear scan; cost grows with collection size.
            for (int i = 0; i < collection.Count; i++)
            {
                // Compare the current item in the list to the new item.
                int comparisonResult = comparison(collection[i], item);

                // New item is greater or equal.
                if (comparisonResult <= 0)
                    continue;

                // Insert it into the collection.
                collection.Insert(i, item);
                added = false;
                break;
            }

            // It wasn't added within the for loop, so it is the largest value.  Add it to the end.
            if (added)
                collection.Add(item);
        }
    }
}
