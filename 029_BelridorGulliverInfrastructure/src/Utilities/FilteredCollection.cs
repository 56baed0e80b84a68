/*
 * Merges one or more source sequences into one list of the items that pass an optional predicate,
 * ordered by an optional in-place sort, and builds that list lazily. The list stays cached until a
 * source implementing INotifyPropertyChanged raises a change or UpdateProperties or RefreshValues
 * clears it; the next read of Values or Count, or the next enumeration, rebuilds it. Change
 * notices are passed on to this collection's own listeners, and Dispose detaches from the sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// This class adapts one or more ordered collections of items into a single collection filtered by a single
    /// predicate and sorted by a single sorter.
    /// </summary>
    /// <typeparam name="T">The generic type of the filtered collection.</typeparam>
    public class FilteredCollection<T> : ICountable, IEnumerable<T>
    {
        protected bool disposed;

        /// <summary>
        /// One shared static instance per T, with no filter and no sorter, built over
        /// Collections&lt;IEnumerable&lt;T&gt;&gt;.EMPTY_ARRAY; every user of it shares its
        /// listeners.
        /// </summary>
        public static readonly FilteredCollection<T> DUMMY_FILTERED_COLLECTION =
            new FilteredCollection<T>(null, null, Collections<IEnumerable<T>>.EMPTY_ARRAY);

        // Optional filter - only matching objects appear in filtered collection.
        private readonly Predicate<T> filter;

        // Optional sorter - rearranges original collection to the specified order.
        private readonly Action<List<T>> sortCriteria;

        // List of collections that feed into this collection
        private IEnumerable<T>[] collections;

        // Standard INotifyPropertyChanged event.
        private event PropertyChangedEventHandler Propertychanged;

        // List of values that match filtering criteria and have been sorted if specified.
        private List<T> values;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filter">The filtering predicate.</param>
        /// <param name="sortCriteria">Optional sorting criteria.</param>
        /// <param name="collections">The originating collections.</param>
        public FilteredCollection(Predicate<T> filter, Action<List<T>> sortCriteria, params IEnumerable<T>[] collections)
        {
            this.collections = collections;
            this.filter = filter;
            this.sortCriteria = sortCriteria;

            foreach (IEnumerable<T> collection in this.collections)
            {
                // Only sources implementing INotifyPropertyChanged are observed, such as
                // ObservableCollection, which raises Count on add and remove; other sources never
                // clear the cache by themselves.
                if (collection is INotifyPropertyChanged notifyList)
                    notifyList.PropertyChanged += OnCollectionPropertyChanged;
            }
        }

        /// <summary>
        /// Filter-only overload; it passes a null sorter, so items keep source order.
        /// </summary>
        public FilteredCollection(Predicate<T> filter, params IEnumerable<T>[] collections) : this(filter, null, collections)
        {
        }


        /// <summary>
        /// This property returns the number of items in the filtered collection.
        /// </summary>
        public int Count => Values.Count;

        public List<T> Values
        {
            get
            {
                // Sources are read in array order, each item is kept when MatchesFilter accepts
                // it, and sortCriteria then reorders the list in place. Example: sources {3, 1}
                // and {4, 2} with filter x > 1 and an ascending sort give 3, 4, 2 before sorting
                // and 2, 3, 4 after.
                if (values == null)
                {
                    values = new List<T>();
                    foreach (var collection in collections)
                        foreach (T item in collection)
                            if (MatchesFilter(item))
                                values.Add(item);
                    if (sortCriteria != null) sortCriteria(values);
                }

                return values;
            }
        }

        /// <summary>
        /// This method handles notification that one or more items one of the collections within this filtered 
        /// collection has changed.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">The property changed event args.</param>
        private void OnCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cache is cleared even when nobody listens. A source's Count change is reported
            // as both Values and Count; any other property name is passed on with the source's own
            // event args but this collection as sender.
            values = null;
            if (Propertychanged != null)
            {
                if (e.PropertyName == "Count")
            {
                Propertychanged(this, new PropertyChangedEventArgs("Values"));
                    Propertychanged(this, new PropertyChangedEventArgs("Count"));
                }
                else
                    Propertychanged(this, e);
            } 
        }

        /// <summary>
        /// This method checks whether a specific item belongs in the filtered collection.
        /// </summary>
        /// <param name="obj">The object to be evaluated.</param>
        /// <returns>True if the object should appear in the filtered collection.</returns>
        private bool MatchesFilter(T obj) => filter == null || filter(obj);

        public void UpdateProperties()
        {
            values = null;
        }

        public void RefreshValues()
        {
            // Without listeners nothing is cleared, so the cached list stays as it was.
            if (Propertychanged != null)
            {
                UpdateProperties();
                Propertychanged(this, new PropertyChangedEventArgs("Values"));
            }
        }

        /// <summary>
        /// Standard INotifyPropertyChanged interface implementation.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                Propertychanged += value;
            }
            remove
            {
                Propertychanged -= value;
            }
        }

        /// <summary>
        /// Enumerates the cached list itself; a rebuild during enumeration makes a new list instead
        /// of changing the one being walked.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Unhooks every observed source, then drops the source array.
                if (disposing)
                {
                    // Unhook the list observations.
                    foreach (IEnumerable<T> collection in collections)
                    {
                        if (collection is INotifyPropertyChanged notifyList)
                            notifyList.PropertyChanged -= OnCollectionPropertyChanged;
                    }
                    // Clear the list references.
                    collections = null;
                }

                disposed = true;
            }
        }
    }
}
