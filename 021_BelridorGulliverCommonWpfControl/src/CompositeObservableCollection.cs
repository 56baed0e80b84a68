/*
 * Flattens one enumerable, or a CompositeCollection, into a single ObservableCollection<object>:
 * plain items are copied as they are, and each CollectionContainer contributes the items of its
 * view. The constructor fills the list with notification suspended, so no per-item notices go out
 * during the load. Every source that raises change notices is subscribed, and its later changes
 * are applied through OnSourceCollection_CollectionChanged. OnCollectionChanged hands each notice
 * to every handler in turn and posts it to the handler's dispatcher when the handler's target
 * belongs to another thread. Dispose detaches both the listeners and the source subscriptions.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// Compsite observable collection to support merging composite collection and to inform changes.
    /// </summary>
    public class CompositeObservableCollection : ObservableCollection<object>, IDisposable
    {
        #region Fields (4)

        /// <summary>
        /// Source collections
        /// </summary>
        private IEnumerable source;

        /// <summary>
        /// suspendCollectionChangeNotification flag indicates loading of collection is in progress/
        /// </summary>
        private bool suspendCollectionChangeNotification;
        #endregion
        #region Constructors (1) 

        #region Overrides 

        /// <summary>
        /// Overides the collection chaged notification.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion 

        /// <summary>
        /// Constructor that takes in the source collection that holds both the composite collection and normal observable collection
        /// </summary>
        public CompositeObservableCollection(IEnumerable newSource)
        {
            // Kept so Dispose can walk the same sources and unsubscribe from them.
            this.source = newSource;
            LoadCollection(newSource);
        }
        #endregion 

        #region Methods (9) 

        // Protected Methods (10)

        /// <summary>
        ///  Resumes suspeneded notification
        /// </summary>
        protected void ResumeCollectionChangeNotification()
        {
            this.suspendCollectionChangeNotification = false;
        }

        /// <summary>
        /// suspends change nofication.
        /// </summary>
        protected void SuspendCollectionChangeNotification()
        {
            this.suspendCollectionChangeNotification = true;
        }

        /// <summary>
        /// Loads the new source collection
        /// </summary>
        /// <param name="newSource">New source</param>
        private void LoadCollection(IEnumerable newSource)
        {
            // While suspended, Add still changes the list, but OnCollectionChanged drops the
            // notice. Nothing is replayed after ResumeCollectionChangeNotification.
            SuspendCollectionChangeNotification();

            // Inside a CompositeCollection only CollectionContainer entries are merged and
            // watched; any other entry is added as a single item.
            if (newSource is CompositeCollection)
            {
                foreach (var item in (CompositeCollection)newSource)
                {
                    if (item is CollectionContainer)
                    {
                        var collectionView = ((CollectionContainer)item).Collection;
                        AddItemsFromCollection(collectionView);
                    }
                    else
                    {
                        this.Add(item);
                    }
                }
            }
            else
            {
                AddItemsFromCollection(newSource);
            }

            ResumeCollectionChangeNotification();
        }

        /// <summary>
        /// Add item from collection
        /// </summary>
        /// <param name="newSource">New source</param>
        private void AddItemsFromCollection(IEnumerable newSource)
        {
            // Subscribing before copying lets the source's later changes reach this list.
            RegisterCollectionChangedEventHandler(newSource);

            foreach (var item in newSource)
            {
                this.Add(item);
            }
        }

        /// <summary>
        ///  Register collection change event handler
        /// </summary>
        private void RegisterCollectionChangedEventHandler(IEnumerable source)
        {
            // Removing first means registering the same source twice leaves one subscription.
            // Delegates built from the same target and method compare equal, which is also why the
            // separate new delegate in Unregister detaches the handler.
            UnregisterCollectionChangedEventHandler(source);

            if (source is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)source).CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(OnSourceCollection_CollectionChanged);
            }
        }

        /// <summary>
        /// Unregister collection changedevent handler
        /// </summary>
        private void UnregisterCollectionChangedEventHandler(IEnumerable source)
        {
            if (source is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)source).CollectionChanged -=
                    new NotifyCollectionChangedEventHandler(this.OnSourceCollection_CollectionChanged);
            }
        }

        /// <summary>
        /// Called upon collectionchanged event.
        /// </summary>
        private void OnSourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // NewStartingIndex is the position in the source, so it is shifted by the
                    // number of merged entries that come before that source.
                    AddItem(e.NewItems, GetSourceOffset(sender) + e.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveItem(e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset rebuilds the whole merged list from all sources' current items.
                    SuspendCollectionChangeNotification();
                    Clear();
                    LoadCollection(this.source);
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    break;
                case NotifyCollectionChangedAction.Move:
                    int offset = GetSourceOffset(sender);
                    MoveItem(offset + e.OldStartingIndex, offset + e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:

                    break;
            }
        }

        /// <summary>
        /// Number of merged entries that come before the given source.
        /// </summary>
        private int GetSourceOffset(object sender)
        {
            int offset = 0;
            if (this.source is CompositeCollection)
            {
                foreach (var item in (CompositeCollection)this.source)
                {
                    if (item is CollectionContainer)
                    {
                        var collection = ((CollectionContainer)item).Collection;
                        if (ReferenceEquals(collection, sender))
                        {
                            break;
                        }

                        foreach (var entry in collection)
                        {
                            offset++;
                        }
                    }
                    else
                    {
                        offset++;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Add the collection item
        /// </summary>
        private void AddItem(IEnumerable items, int startIndex)
        {
            // Items already present, as judged by Contains, are skipped, and startIndex advances
            // only for inserted items. For example, adding [a, b] at index 2 when a is already
            // present inserts b at 2.
            foreach (var item in items)
            {
                if (!this.Contains(item))
                {
                    this.InsertItem(startIndex, item);
                    startIndex++;
                }
            }
        }

        /// <summary>
        /// Remove teh collection item.
        /// </summary>
        private void RemoveItem(IEnumerable items)
        {
            // Only items found in the list are removed, the first match each time; missing items
            // are ignored.
            foreach (var item in items)
            {
                if (this.Contains(item))
                {
                    this.Remove(item);
                }
            }
        }

        /// <summary>
        /// Detectes teh collection change
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Holds the collection's reentrancy guard for as long as the handlers are running.
            using (BlockReentrancy())
            {
                if (!this.suspendCollectionChangeNotification)
                {
                    // Copying the delegate into a local keeps handlers that subscribe or
                    // unsubscribe during the loop from changing this pass.
                    NotifyCollectionChangedEventHandler collectionChangedEvent = this.CollectionChanged;
                    if (collectionChangedEvent != null)
                    {
                        Delegate[] delegates = collectionChangedEvent.GetInvocationList();
                        Boolean isExecuted = false;

                        foreach (NotifyCollectionChangedEventHandler handler in delegates)
                        {
                            isExecuted = false;

                            // Target is null for a static handler, so static handlers always run
                            // on the calling thread.
                            if (handler.Target is DispatcherObject)
                            {
                                DispatcherObject dispatcherObject = handler.Target as DispatcherObject;

                                if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                                {
                                    // The call is queued at DataBind priority and returns at once;
                                    // the handler later receives the same args object.
                                    dispatcherObject.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, handler, this, e);
                                    isExecuted = true;
                                }
                            }

                            if (!isExecuted)
                            {
                                // Handlers whose target is not tied to another thread run
                                // synchronously on the calling thread.
                                handler(this, e);
                            }
                        }
                    }
                }
            }
        }
        #endregion Methods

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(Boolean isDisposing)
        {

            // Each listener is removed one by one through the overriding event.
            if (this.CollectionChanged != null)
            {
                var delegates = this.CollectionChanged.GetInvocationList();

                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    this.CollectionChanged -= handler;
                }
            }

            // Walks the sources the same way LoadCollection did. Plain items inside a
            // CompositeCollection were never subscribed, so they are skipped.
            if (source is CompositeCollection)
            {
                foreach (var item in (CompositeCollection)source)
                {
                    if (item is CollectionContainer)
                    {
                        UnregisterCollectionChangedEventHandler(((CollectionContainer)item).Collection);
                    }
                }
            }
            else
            {
                UnregisterCollectionChangedEventHandler(source);
            }
        }

        #endregion
    }
}
