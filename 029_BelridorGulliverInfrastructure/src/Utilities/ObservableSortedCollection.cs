/*
 * Keeps a sorted mirror of a source ObservableCollection. The constructor copies and sorts the
 * source items. After that, the class follows the source's Add and Remove events, and re-sorts
 * itself whenever an item raises PropertyChanged for one of the watched property names. The
 * caller's sort action does the sorting and must reorder the collection it is given in place. The
 * item and source subscriptions hold this instance until Dispose removes them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class ObservableSortedCollection<T> : ObservableCollection<T>, IDisposable where T : INotifyPropertyChanged
    {
        private string[] propertiesName;
        private Action<ObservableCollection<T>> sortCriteria;
        private readonly ObservableCollection<T> sourceCollection;
        private bool disposed = false;
        public ObservableSortedCollection(ObservableCollection<T> collection, Action<ObservableCollection<T>> sortCriteria, params string[] properties) : base()
        {

            // The source is copied and sorted in a separate collection first, so this collection
            // receives its items already in order and the sort action never runs against the live
            // source.
            var sortableList = new ObservableCollection<T>(collection.ToList<T>());
            collection.CollectionChanged += new NotifyCollectionChangedEventHandler(Collection_CollectionChanged);
            sourceCollection = collection;
            this.sortCriteria = sortCriteria;
            sortCriteria(sortableList);
            propertiesName = properties;
            foreach (T newItem in sortableList)
            {
                newItem.PropertyChanged += Item_PropertyChanged;
                Add(newItem);
            }
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // ObservableCollection's Add raises one event per item, so the first new item
                    // is the whole change; it is appended at the end and the full collection is
                    // then re-sorted into place.
                    T newItem = (T)e.NewItems[0];
                    Add(newItem);
                    newItem.PropertyChanged += Item_PropertyChanged;
                    sortCriteria(this);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removing an item keeps the remaining items in their relative order, so no
                    // re-sort is needed here.
                    T removeItem = (T)e.OldItems[0];
                    removeItem.PropertyChanged -= Item_PropertyChanged;
                    Remove(removeItem);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    T oldItem = (T)e.OldItems[0];
                    oldItem.PropertyChanged -= Item_PropertyChanged;
                    Remove(oldItem);
                    T replacementItem = (T)e.NewItems[0];
                    replacementItem.PropertyChanged += Item_PropertyChanged;
                    Add(replacementItem);
                    sortCriteria(this);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    foreach (T item in this)
                        item.PropertyChanged -= Item_PropertyChanged;
                    Clear();
                    foreach (T item in sourceCollection)
                    {
                        item.PropertyChanged += Item_PropertyChanged;
                        Add(item);
                    }
                    sortCriteria(this);
                    break;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null name list means property changes never trigger a re-sort; otherwise only the
            // listed names do, and other property updates leave the order untouched.
            if (propertiesName is not null && propertiesName.Contains(e.PropertyName))
            {
                sortCriteria(this);
            }
        }

        public void RefreshValues()
        {
            sortCriteria(this);
        }

        /// <summary>
        /// Implement IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose() calls Dispose(true)
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (var item in this)
                        item.PropertyChanged -= Item_PropertyChanged;

                    this.CollectionChanged -= Collection_CollectionChanged;
                    sourceCollection.CollectionChanged -= Collection_CollectionChanged;
                }

                disposed = true;
            }
        }
    }
}
