/*
 * Adds in-place sorting to an ObservableCollection. Each Sort overload orders the current items
 * with LINQ's stable OrderBy and passes the result to InternalSort. InternalSort rearranges the
 * existing items with Move calls rather than clearing and re-adding them, so bound views receive
 * move notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// An ObservableCollection that incorporates the ability to sort the represented items.
    /// Helpful for ObservableCollectionEx<>'s represented in View's datagrids with columns that are populated dynamically and need to be explicitly sorted.
    /// Found to be more efficient than using CollectionViewSource in this class by ~.15s for rapid sort of ~2300 items.
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Sort the base items by based upon keySelector
        /// </summary>
        /// <param name="keySelector">Function to determine sorting key</param>
        public void Sort<TKey>(System.Func<T, TKey> keySelector)
        {
            InternalSort(Items.OrderBy(keySelector));
        }

        /// <summary>
        /// Sort the base items by based upon keySelector and comparer
        /// </summary>
        /// <param name="keySelector">Function to determine sorting key</param>
        /// <param name="comparer">Instance of a class that implements IComparer</param>
        public void Sort<TKey>(System.Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            InternalSort(Items.OrderBy(keySelector, comparer));
        }

        /// <summary>
        /// Private method for sorting the base items
        /// </summary>
        /// <param name="sortedItems">The sorted IEnumerable returned from any of the above sort methods</param>
        private void InternalSort(IEnumerable<T> sortedItems)
        {
            // Materialized first because the query reads Items, which the moves below change.
            var sortedItemsList = sortedItems.ToList();

            foreach (var item in sortedItemsList)
            {
                // Walking the sorted order, each item moves from its current position to its
                // target while earlier targets are already filled: [C, A, B] becomes [A, C, B]
                // after A, then [A, B, C] after B, and C stays put.
                Move(IndexOf(item), sortedItemsList.IndexOf(item));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SortableObservableCollection() : base()
        {
        }
    }
}
