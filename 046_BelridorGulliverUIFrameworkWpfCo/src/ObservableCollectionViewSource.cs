/*
 * Keeps a sorted or grouped WPF collection view current when bound items change a property. When
 * Source is set, it hooks the collection's CollectionChanged event and every item's
 * PropertyChanged event, after unhooking the previous source. Items added to or removed from the
 * collection gain or lose the item handler. Whenever an item reports a property that a sort
 * description uses, that a property group description uses, or that is listed in
 * PropertyChangedDescriptions, the whole view is refreshed so the item moves to its correct
 * position or group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    [BelridorLogging]
    public class ObservableCollectionViewSource : CollectionViewSource
    {
        /// <summary>
        /// Created on the first read of PropertyChangedDescriptions, so callers never see null.
        /// </summary>
        private Collection<string> propertyChangedDescriptions;

        /// <summary>
        /// Items that currently carry the item handler, so they can be unhooked after a Reset.
        /// </summary>
        private readonly List<INotifyPropertyChanged> subscribedItems = new List<INotifyPropertyChanged>();

        /// <summary>
        ///     Gets the collection that contains information about changed property.
        /// </summary>
        /// <value>
        ///     The collection that contains information about changed property.
        /// </value>
        public Collection<string> PropertyChangedDescriptions
        {
            get
            {
                if (this.propertyChangedDescriptions == null)
                {
                    this.propertyChangedDescriptions = new Collection<string>();
                }

                return this.propertyChangedDescriptions;
            }
        }

        /// <summary>
        /// Unsubscribing from the old source first stops items of a replaced collection from
        /// refreshing this view. The base call then builds the view for the new source.
        /// </summary>
        protected override void OnSourceChanged(object oldSource, object newSource)
        {
            if (oldSource != null)
            {
                this.SubscribeSourceEvents(oldSource, true);
            }

            if (newSource != null)
            {
                this.SubscribeSourceEvents(newSource, false);
            }

            base.OnSourceChanged(oldSource, newSource);
        }

        /// <summary>
        /// Compares the changed property name with the sort descriptions, then the property group
        /// descriptions, then the extra names, and stops at the first match. Example: with a sort
        /// on "Name", a change to "Name" refreshes the view; a change to "Age" refreshes it only if
        /// "Age" is in PropertyChangedDescriptions.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var shouldRefresh = false;
            foreach (var sortDescription in this.SortDescriptions)
            {
                if (sortDescription.PropertyName == e.PropertyName)
                {
                    shouldRefresh = true;
                    break;
                }
            }

            if (!shouldRefresh)
            {
                foreach (var groupDescription in this.GroupDescriptions)
                {
                    // Only PropertyGroupDescription exposes a single property name, so other group
                    // description types never match.
                    if (groupDescription is PropertyGroupDescription propertyGroupDescription &&
                        propertyGroupDescription.PropertyName == e.PropertyName)
                    {
                        shouldRefresh = true;
                        break;
                    }
                }
            }

            if (!shouldRefresh)
            {
                foreach (var propertyDescription in this.PropertyChangedDescriptions)
                {
                    if (propertyDescription == e.PropertyName)
                    {
                        shouldRefresh = true;
                        break;
                    }
                }
            }

            if (shouldRefresh)
            {
                // Refresh re-sorts and regroups every item in the view, not just the one that
                // changed.
                this.View.Refresh();
            }
        }

        /// <summary>
        /// Add, Remove, Replace and Reset change item subscriptions; Move leaves them as they are.
        /// </summary>
        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.SubscribeItemsEvents(e.NewItems, false);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.SubscribeItemsEvents(e.OldItems, true);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    this.SubscribeItemsEvents(e.OldItems, true);
                    this.SubscribeItemsEvents(e.NewItems, false);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in this.subscribedItems.ToArray())
                    {
                        this.SubscribeItemEvents(item, true);
                    }

                    if (this.Source is System.Collections.IEnumerable currentItems)
                    {
                        this.SubscribeItemsEvents(currentItems, false);
                    }

                    break;
            }
        }

        private void SubscribeItemEvents(object item, bool remove)
        {
            if (item is INotifyPropertyChanged notifyPropertyChanged)
            {
                if (remove)
                {
                    notifyPropertyChanged.PropertyChanged -= this.Item_PropertyChanged;
                    this.subscribedItems.Remove(notifyPropertyChanged);
                }
                else
                {
                    notifyPropertyChanged.PropertyChanged += this.Item_PropertyChanged;
                    this.subscribedItems.Add(notifyPropertyChanged);
                }
            }
        }

        private void SubscribeItemsEvents(System.Collections.IEnumerable items, bool remove)
        {
            foreach (var item in items)
            {
                this.SubscribeItemEvents(item, remove);
            }
        }

        /// <summary>
        /// The source must be enumerable or the cast below throws. Its current items are subscribed
        /// or unsubscribed along with the collection itself.
        /// </summary>
        private void SubscribeSourceEvents(object source, bool remove)
        {
            if (source is INotifyCollectionChanged notifyCollectionChanged)
            {
                if (remove)
                {
                    notifyCollectionChanged.CollectionChanged -= this.Source_CollectionChanged;
                }
                else
                {
                    notifyCollectionChanged.CollectionChanged += this.Source_CollectionChanged;
                }
            }

            this.SubscribeItemsEvents((System.Collections.IEnumerable)source, remove);
        }

        /// <summary>
        /// Wraps any IList in an ObservableListCollectionView and returns null for any other
        /// source.
        /// </summary>
        public static ICollectionView GetDefaultView(object source)
        {
            if (source is System.Collections.IList sourceList)
            {
                return new ObservableListCollectionView(sourceList);
            }

            return null;
        }

        private static ILogger<ObservableCollectionViewSource> Log =>
            BelridorLogging<ObservableCollectionViewSource>.Log;
    }
}
