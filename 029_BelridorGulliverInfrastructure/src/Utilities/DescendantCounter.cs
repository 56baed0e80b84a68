/*
 * Keeps a running total of descendant counts across the root items of an observable collection and
 * raises a Count change whenever that total may have moved. Each root item maps, through the
 * evaluator, to an ICountable whose Count is cached in a dictionary. The counter listens to the
 * root collection, to each root for the observed property, and to each descendant for Count.
 * AddItem and RemoveItem keep subscriptions and cache entries paired, and Dispose undoes all of
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// This utility class encapsulates behavior necessary to track and respond to changes in the count of 
    /// a collection of items in an object tree.
    /// </summary>
    public class DescendantCounter<T> : ICountable, IDisposable where T : INotifyPropertyChanged
    {
        protected bool disposed = false;

        // The root items in the domain object tree we're watching.
        private ObservableCollection<T> items;

        // The function that evaluates the descendant of a root item.
        private Func<T, ICountable> descendantEvaluator;

        // The name of the property to watch on the root object or descendant object.
        private string observedPropertyName;

        // Maps root objects to their descendant counts.
        private IDictionary<T, int> descendantCounts = new Dictionary<T, int>();

        // Maps root objects to the descendant objects whose Count changes are followed.
        private IDictionary<T, ICountable> descendants = new Dictionary<T, ICountable>();

        // Standard INotifyPropertyChanged event.
        private event PropertyChangedEventHandler Propertychanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="items">The list of root items in the domain object tree containing descendants whose counts we track.</param>
        /// <param name="descendantEvaluator">The function that evaluates the descendant of a root item.</param>
        /// <param name="propertyName">The name of the property on the root items or descendant objects to watch for changes.</param>
        public DescendantCounter(ObservableCollection<T> items, Func<T, ICountable> descendantEvaluator, string propertyName)
        {
            this.items = items;
            this.items.CollectionChanged += OnItemsCollectionChanged;
            this.descendantEvaluator = descendantEvaluator;
            observedPropertyName = propertyName;
            // Existing roots are registered one by one; a root that appears twice in items makes
            // Dictionary.Add throw ArgumentException.
            foreach (T item in items)
                AddItem(item);
        }

        /// <summary>
        /// This method returns the total count of descendants.
        /// </summary>
        /// <returns>The total count of descendants.</returns>
        public int Count => descendantCounts.Values.Sum();


        /// <summary>
        /// This method handles the case where the root collection containing items changes.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The arguments specifying the kind of collection change.</param>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove update only the affected roots and then raise Count. Replace, Move,
            // Reset and any other action detach every cached root, register the current roots
            // again and then raise Count.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A null NewItems list skips both the update and the notification.
                    if (e.NewItems != null)
                    {
                        foreach (T item in e.NewItems)
                            AddItem(item);
                        OnPropertyChanged("Count");
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (T item in e.OldItems)
                            RemoveItem(item);
                        OnPropertyChanged("Count");
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Move:
                default:
                    while (descendantCounts.Count > 0)
                        RemoveItem(descendantCounts.Keys.First());
                    foreach (T item in items)
                        AddItem(item);
                    OnPropertyChanged("Count");
                    break;
            }
        }

        /// <summary>
        /// This method raises the standard INotifyPropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (Propertychanged != null)
                Propertychanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This method adds an item to the descendant count mapping.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        private void AddItem(T item)
        {
            // The evaluator is called twice: once for the starting count in the cache and once for
            // the object whose Count changes are followed. It must return the same descendant each
            // time for GetOwner to find it again.
            ICountable descendant = descendantEvaluator(item);
            descendantCounts.Add(item, descendant.Count);
            item.PropertyChanged += OnItemPropertyChanged;
            var notifyDescendant = descendantEvaluator(item);
            if (notifyDescendant != null)
                notifyDescendant.PropertyChanged += OnDescendantPropertyChanged;
            descendants[item] = notifyDescendant;
        }

        /// <summary>
        /// This method removes an item from the descendant count mapping.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        private void RemoveItem(T item)
        {
            // Mirrors AddItem by detaching both handlers and dropping the cache entry; removing a
            // root that is not in the map is harmless because Dictionary.Remove just returns
            // false.
            ICountable descendant;
            descendants.TryGetValue(item, out descendant);
            if (descendant != null)
                descendant.PropertyChanged -= OnDescendantPropertyChanged;
            item.PropertyChanged -= OnItemPropertyChanged;
            descendantCounts.Remove(item);
            descendants.Remove(item);
        }

        /// <summary>
        /// This method handles observed property changes of a root item.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the observed property matters here, for example when a root replaces its
            // descendant object; the count is re-read through the evaluator, and roots no longer
            // in the cache are ignored.
            if (e.PropertyName == observedPropertyName && sender is T)
            {
                T item = (T)sender;
                if (descendantCounts.ContainsKey(item))
                {
                    ICountable evaluator = descendantEvaluator(item);
                    ICountable previous;
                    if (descendants.TryGetValue(item, out previous) && previous != null)
                        previous.PropertyChanged -= OnDescendantPropertyChanged;
                    evaluator.PropertyChanged += OnDescendantPropertyChanged;
                    descendants[item] = evaluator;
                    descendantCounts[item] = evaluator.Count;
                    OnPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// This method handles observed property changes of a descendant item.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDescendantPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A descendant's Count change updates one cache entry. Example: roots A and B whose
            // descendants count 3 and 2 give Count 5; if B's descendant grows to 4 and raises
            // Count, GetOwner returns B, the entry becomes 4 and Count reads 7.
            if (e.PropertyName == "Count")
            {
                var source = sender as ICountable;
                if (source != null)
                {
                    var item = GetOwner(source);
                    if (item != null)
                    {
                        descendantCounts[item] = source.Count;
                        OnPropertyChanged("Count");
                    }
                }
            }
        }

        /// <summary>
        /// This method finds the root item for a specific descendant.
        /// </summary>
        /// <param name="source">The descendant object whose root item is to be found.</param>
        /// <returns>The root item of the specified descendant.</returns>
        private T GetOwner(ICountable source)
        {
            // Linear search that re-runs the evaluator for every cached root and compares with
            // Equals, so each descendant change costs one evaluator call per root; default(T)
            // means no root owns the source.
            foreach (T item in descendantCounts.Keys)
            {
                var descendant = descendantEvaluator(item);
                if (descendant.Equals(source))
                    return item;
            }
            return default(T);
        }

        /// <summary>
        /// This method returns an enumerator to iterate over all counted objects.
        /// </summary>
        /// <returns>An enumerator to iterate over all objects.</returns>
        public IEnumerator GetEnumerator() => new DescendantEnumerator(this);

        /// <summary>
        /// Standard INotifyPropertyChanged interface implementation.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Explicit add and remove forward to the private Propertychanged delegate, which is
            // what OnPropertyChanged raises.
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
        /// Count is always summed from the cache on read, so there is nothing to refresh here.
        /// </summary>
        public void UpdateProperties()
        {
            // No-op 
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                // Detaches from the root collection first so no collection change can touch the
                // cache while it drains; keys are removed one at a time through RemoveItem because
                // the dictionary cannot change while its keys are enumerated.
                items.CollectionChanged -= OnItemsCollectionChanged;
                while (descendantCounts.Count > 0)
                    RemoveItem(descendantCounts.Keys.First());
            }

            disposed = true;
        }

        /// <summary>
        /// Walks the descendants of every root item in turn; when the current element is itself an
        /// ICountable it switches to that element's enumerator, so nested countables are entered
        /// rather than yielded, and resumes the outer enumerator once the nested one is exhausted.
        /// </summary>
        private class DescendantEnumerator : IEnumerator
        {
            private readonly DescendantCounter<T> descendantCounter;
            private IEnumerator enumerator;
            private readonly Stack<IEnumerator> outer = new Stack<IEnumerator>();
            private int rootIndex;
            public DescendantEnumerator(DescendantCounter<T> descendantCounter) => this.descendantCounter = descendantCounter;

            public object Current => enumerator?.Current;

            public bool MoveNext()
            {
                while (true)
                {
                    if (enumerator == null)
                    {
                        // With no root items left the walk ends and the inner enumerator stays null, so
                        // Current returns null.
                        if (rootIndex >= descendantCounter.items.Count)
                            return false;
                        else
                            enumerator = descendantCounter.descendantEvaluator( descendantCounter.items[rootIndex++] ).GetEnumerator();
                    }
                    if (!enumerator.MoveNext())
                    {
                        enumerator = outer.Count > 0 ? outer.Pop() : null;
                        continue;
                    }
                    if (enumerator.Current is ICountable)
                    {
                        outer.Push(enumerator);
                        enumerator = ((ICountable)enumerator.Current).GetEnumerator();
                        continue;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Reset rewinds only whichever enumerator is current, which may be a nested one, and
            /// does nothing before the first MoveNext.
            /// </summary>
            public void Reset() => enumerator?.Reset();
        }
    }
}
