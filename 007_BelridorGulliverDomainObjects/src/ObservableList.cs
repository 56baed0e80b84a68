/*
 * Written for the build: the project keeps its preferred shade-panel widths in an ObservableList and
 * hands it out as an ObservableCollection, but the first commit declares the type nowhere. It is an
 * ObservableCollection with the AddRange, RemoveRange and ReplaceRange that its callers use.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>An observable collection that can take several items at once.</summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        public ObservableList()
        {
        }

        /// <summary>Starts with the given items in their order (033's zone layers are built from a group of zones).</summary>
        public ObservableList(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>Adds the items in their order.</summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        /// <summary>Replaces the whole content with the items in their order (047's shade palette after a reorder).</summary>
        public void ReplaceRange(IEnumerable<T> items)
        {
            List<T> newItems = items.ToList();
            Clear();
            AddRange(newItems);
        }

        /// <summary>Removes the items (each one once, where it is in the list).</summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                Remove(item);
            }
        }
    }
}
