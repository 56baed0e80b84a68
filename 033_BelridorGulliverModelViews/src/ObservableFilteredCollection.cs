/*
 * Declared nowhere in the first commit; written from its callers. A live view of a source
 * collection holding the items that pass a filter, in source order. It follows the source's
 * additions and removals, and filters an item again when it raises a change of one of the named
 * properties (all properties when none are named).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class ObservableFilteredCollection<T> : ObservableCollection<T>, IDisposable
    {
        private readonly Predicate<T> filter;
        private readonly IEnumerable<T> source;
        private readonly string[] propertyNames;

        /// <summary>
        /// One shared empty view (of an empty source), for the lists a base class does not hold.
        /// </summary>
        public static readonly ObservableFilteredCollection<T> DUMMY_FILTERED_COLLECTION = new ObservableFilteredCollection<T>(null, new List<T>());

        public ObservableFilteredCollection(Predicate<T> filter, IEnumerable<T> source, params string[] propertyNames)
        {
            this.filter = filter;
            this.source = source;
            this.propertyNames = (propertyNames ?? Array.Empty<string>()).Where(name => name != null).ToArray();
            foreach (T item in source)
            {
                Watch(item);
            }
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged += OnSourceChanged;
            }
            Refresh();
        }

        /// <summary>Filters every source item again.</summary>
        public void Refresh()
        {
            List<T> passing = source.Where(item => filter == null || filter(item)).ToList();
            for (int i = Count - 1; i >= 0; i--)
            {
                if (!passing.Contains(this[i]))
                {
                    RemoveAt(i);
                }
            }
            for (int i = 0; i < passing.Count; i++)
            {
                int at = IndexOf(passing[i]);
                if (at < 0)
                {
                    Insert(i, passing[i]);
                }
                else if (at != i)
                {
                    Move(at, i);
                }
            }
        }

        /// <summary>Stops following the source and its items (the view keeps what it holds).</summary>
        public void Dispose()
        {
            if (source is INotifyCollectionChanged notifying)
            {
                notifying.CollectionChanged -= OnSourceChanged;
            }
            foreach (T item in source)
            {
                if (item is INotifyPropertyChanged notifyingItem)
                {
                    notifyingItem.PropertyChanged -= OnItemPropertyChanged;
                }
            }
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    if (item is INotifyPropertyChanged notifying)
                    {
                        notifying.PropertyChanged -= OnItemPropertyChanged;
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    Watch(item);
                }
            }
            Refresh();
        }

        private void Watch(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (propertyNames.Length == 0 || propertyNames.Contains(e.PropertyName))
            {
                Refresh();
            }
        }
    }
}
