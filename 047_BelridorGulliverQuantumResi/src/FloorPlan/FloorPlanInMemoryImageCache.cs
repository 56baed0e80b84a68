/*
 * Keeps one process-wide image cache keyed by strings, built on CacheArrayInMemoryMappedFile.
 * Instance creates the object lazily under a lock. Initialize runs the base setup once and
 * subscribes to the current project's ObservableGraphicalFloorPlans, so removing a sheet evicts
 * its cached entry. Dispose clears the entries, unsubscribes and drops the static reference, so
 * the next Instance access builds a fresh cache that needs Initialize again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorPlanInMemoryImageCache : CacheArrayInMemoryMappedFile<string>, IDisposable
    {
        private bool isDisposed = false;
        /// <summary>
        /// Set by Initialize and cleared by Dispose, so the base setup and the event subscription
        /// happen at most once per cache object.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Null until the first Instance access, and null again after Dispose; locker guards both
        /// its creation and Dispose.
        /// </summary>
        private static FloorPlanInMemoryImageCache instance = null;
        private static readonly object locker = new object();

        private FloorPlanInMemoryImageCache()
            : base()
        {
        }

        /// <summary>
        /// Gets the instance of the FloorPlanCache
        /// </summary>
        public static FloorPlanInMemoryImageCache Instance
        {
            get
            {
                // Checked outside the lock so later calls skip locking, and checked again inside
                // so two threads racing on the first call still create only one cache.
                if (instance is null)
                {
                    lock (locker)
                    {
                        if (instance is null)
                        {
                            instance = new FloorPlanInMemoryImageCache();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Add/Remove the event handler on GraphicalFloorsCollection changed
        /// Needed to clean the cache when a GraphicalFloor is removed
        /// </summary>
        /// <param name="isOnlyUnhookEventHandler"></param>
        private void HookGraphicalFloorsCollectionChange(bool isOnlyUnhookEventHandler)
        {
            Project project = Project.Fetch();
            // Always unsubscribes first, so calling this twice with false leaves a single
            // subscription, and passing true only detaches.
            project.ObservableGraphicalFloorPlans.CollectionChanged -= ObservableFloorsCollectionChanged;
            if (!isOnlyUnhookEventHandler)
            {
                project.ObservableGraphicalFloorPlans.CollectionChanged += ObservableFloorsCollectionChanged;
            }
        }

        /// <summary>
        /// If the collection is changed then clean the cache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObservableFloorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // clean only if the collection is removed when the batch command is performed e.g. when the sheet is deleted, its floors will also be deleted
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Only the first removed item is read, and it must be a GraphicalSheet;
                // GetUniqueKeyForCaching turns the sheet Id into the string key under which its
                // image is stored.
                GraphicalSheet graphicalSheet = (GraphicalSheet)e.OldItems[0];
                Instance.Remove(FloorPlanRendererBase.GetUniqueKeyForCaching(graphicalSheet.Id));
            }
        }

        /// <summary>
        /// Initializes the FloorPlanCache
        /// </summary>
        public override void Initialize()
        {
            if (!isInitialized)
            {
                base.Initialize();

                // Hook GraphicalFloorsCollection changed
                HookGraphicalFloorsCollectionChange(false);

                isInitialized = true;
            }
        }

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (locker)
            {
                if (!isDisposed & disposing)
                {
                    // Entries are cleared before the handler is unhooked, and the static reference
                    // is dropped afterwards, so the next Instance access yields a new,
                    // uninitialized cache.
                    Clear();

                    // Unhook GraphicalFloorsCollection changed
                    instance.HookGraphicalFloorsCollectionChange(true);

                    instance = null;
                    GC.SuppressFinalize(this);
                    isDisposed = true;
                    isInitialized = false;
                }
            }
        }

        #endregion Dispose
    }
}
