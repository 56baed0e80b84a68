/*
 * Keeps one flat observable list holding the child items of every parent in a parent
 * ObservableCollection, using a selector to get each parent's child collection. The constructor
 * subscribes to the parent list, then adds each parent's current children, subscribes to that
 * child collection and records the pair in a dictionary. Later Add and Remove events on the parent
 * list or any child collection add or remove the matching items in the merged list. Dispose
 * detaches all of these handlers, after which the list stops following changes but keeps its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Represents a collection that reflects a cumulative collection of childs from all the items in a parent ObservableCollection.
    /// </summary>
    /// <typeparam name="T1">Type of the child</typeparam>
    /// <typeparam name="T2">Type of the parent</typeparam>
    public class ObservableCumulativeCollection<T1, T2> : ObservableCollection<T1>, IDisposable where T1 : INotifyPropertyChanged
    {
        /// <summary>
        /// Selector kept for parents added later, and as a fallback when a removed parent has no
        /// dictionary entry.
        /// </summary>
        private Func<T2, ObservableCollection<T1>> getChildCollection;
        /// <summary>
        /// The child collection each parent was subscribed to, keyed by the parent's own equality.
        /// The same parent must not be added twice, because Dictionary.Add throws after that
        /// parent's children have already been merged.
        /// </summary>
        private Dictionary<T2, ObservableCollection<T1>> parentToCollectionMapping;
        private ObservableCollection<T2> parentCollection;
        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Create an instance of ObservableCumulativeCollection
        /// </summary>
        /// <param name="parentCollection">The parent collection</param>
        /// <param name="getChildCollection">The selector property that gets the child collection corresponding to each parent</param>
        public ObservableCumulativeCollection(ObservableCollection<T2> parentCollection, Func<T2, ObservableCollection<T1>> getChildCollection)
        {
            parentToCollectionMapping = new Dictionary<T2, ObservableCollection<T1>>();
            this.parentCollection = parentCollection;
            this.parentCollection.CollectionChanged += ParentCollection_CollectionChanged;
            this.getChildCollection = getChildCollection;
            //For each parent, merge the child collection
            foreach (T2 parent in parentCollection)
            {
                AddChildCollectionAndSubscribe(getChildCollection, parent);
            }
        }

        private void ChildCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                //A child has been added to any parents
                case NotifyCollectionChangedAction.Add:
                    // Only the first item of an event is read, and Move actions are ignored, so
                    // child changes raised in that form are not mirrored in the merged list.
                    T1 addedItem = (T1)e.NewItems[0];
                    Add(addedItem);
                    break;

                //A child has been removed from any parents
                case NotifyCollectionChangedAction.Remove:
                    T1 removedItem = (T1)e.OldItems[0];
                    // Remove takes out the first equal item in the merged list, so a child shared
                    // by two parents leaves one copy behind when it leaves one of them.
                    Remove(removedItem);
                    break;

                //A child has been replaced in any parents
                case NotifyCollectionChangedAction.Replace:
                    Remove((T1)e.OldItems[0]);
                    Add((T1)e.NewItems[0]);
                    break;

                //A child collection has been cleared, so merge all current children again
                case NotifyCollectionChangedAction.Reset:
                    Clear();
                    foreach (var pair in parentToCollectionMapping)
                    {
                        foreach (T1 child in pair.Value)
                        {
                            Add(child);
                        }
                    }
                    break;
            }
        }

        private void ParentCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                //A parent has been added
                case NotifyCollectionChangedAction.Add:
                    T2 addedParent = (T2)e.NewItems[0];
                    AddChildCollectionAndSubscribe(getChildCollection, addedParent);
                    break;

                //A parent has been removed
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    T2 removedParent = (T2)e.OldItems[0];
                    ObservableCollection<T1> collectionToBeRemoved;
                    // Falls back to calling the selector again when the parent has no entry. Each
                    // of that collection's children is then removed from the merged list, and the
                    // handler is detached before the entry is dropped.
                    if (!parentToCollectionMapping.TryGetValue(removedParent, out collectionToBeRemoved))
                    {
                        collectionToBeRemoved = getChildCollection(removedParent);
                    }
                    foreach (var item in collectionToBeRemoved)
                    {
                        Remove(item);
                    }
                    collectionToBeRemoved.CollectionChanged -= ChildCollection_CollectionChanged;
                    parentToCollectionMapping.Remove(removedParent);
                    if (e.Action == NotifyCollectionChangedAction.Replace)
                    {
                        AddChildCollectionAndSubscribe(getChildCollection, (T2)e.NewItems[0]);
                    }
                    break;

                //The parent collection has been reset
                case NotifyCollectionChangedAction.Reset:
                    foreach (var pair in parentToCollectionMapping)
                    {
                        if (pair.Value != null)
                        {
                            pair.Value.CollectionChanged -= ChildCollection_CollectionChanged;
                        }
                    }
                    parentToCollectionMapping.Clear();
                    Clear();
                    foreach (T2 parent in parentCollection)
                    {
                        AddChildCollectionAndSubscribe(getChildCollection, parent);
                    }
                    break;
            }
        }

        private void AddChildCollectionAndSubscribe(Func<T2, ObservableCollection<T1>> getChildCollection, T2 parent)
        {
            // Existing children are appended in their current order, after the items already
            // merged from earlier parents.
            ObservableCollection<T1> childCollection = getChildCollection(parent);
            //Populate initial set of items in the child collection
            foreach (T1 child in childCollection)
            {
                Add(child);
            }
            // Map the parent to its child collection.
            parentToCollectionMapping.Add(parent, childCollection);

            //Subscribe to the child collection change that may happen in any parent
            childCollection.CollectionChanged += ChildCollection_CollectionChanged;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">True - Disposing the object. Else false</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose(false) only sets the flag. Handlers are detached only on an explicit
            // Dispose, and in both cases the merged items stay in the list.
            if (!disposed)
            {
                if (disposing)
                {
                    //Unsubscribe from all the child collection events
                    foreach (var pair in parentToCollectionMapping)
                    {
                        if (pair.Value != null)
                        {
                            pair.Value.CollectionChanged -= ChildCollection_CollectionChanged;
                        }
                    }
                    //Unsubscribe from the parent collection events
                    parentCollection.CollectionChanged -= ParentCollection_CollectionChanged;
                }
                disposed = true;
            }
        }
        #endregion
    }
}
