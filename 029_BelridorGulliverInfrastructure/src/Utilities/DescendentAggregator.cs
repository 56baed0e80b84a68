/*
 * Builds totals that follow a tree of notifying objects. A DescendentAggregator watches an
 * observable collection of items and, for each item, asks an evaluator for that item's own inner
 * aggregator. It caches the inner aggregator's current value per item, and Aggregate in a derived
 * class combines the cached values; DescendantCounterAggregator sums them. Changes flow upward:
 * when an inner aggregator raises PropertyChanged under the same property name, the cached value
 * is refreshed and this aggregator raises its own event. Added or removed items subscribe or
 * unsubscribe. Dispose removes all subscriptions, so call it before dropping the aggregator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// This is the default or base class of aggregator that will be used for all cases where the inner aggregator is of same type as the outer aggregator. 
    /// The generics are designed so that each object can be independently evaluated using the funciton IAggregator descendentEvaluator
    /// That function, when called for a given instance controls the behavior.
    ///
    /// It extends on Aggregator<T> which implements INotifyPropertyChanged and raises PropertyChanged event whenever the aggregated value changes. 
    /// So if x1 is the aggregator on the Buttons of a Device which has a property Count, and then x2 is the aggregator on the Devices on an Engraving
    /// where the x1 or its derived Device aggregator will be passed as IAggregator descendentEvaluator. Now if the Count property changes in 
    /// Device, we get a property change event in x1, in response to which DescendantAggregator checks which if its items has triggered property
    /// change event and passed the notification along. So in this case x1 will raise PropertyChanged event, which will notify x2, in response to 
    /// which x2 can raise another PropertyChanged notification to UI and thus update the labels. If it is not clear at this point take a look
    /// at ButtonSelectionPresentation, Add an Engraving there, add a device, and then add a button and you can see what is happening. So 
    /// property change notification is propagted from top to bottom.
    ///
    /// Pass the collection typed T for which to find the count, the property name to which descendantEvaluator will append
    /// the Aggregator aggregated value (objects having that property will be counted): call it X, and for every object in the collection, which returns an Aggregator of type T, we will find the sum of X for the aggregated collection.
    /// The object must have X and must inherit INotifyPropertyChanged i.e. NotifyPropertyChange must be defined on X on it's associated
    /// Aggregator. If that is not intended then call the second constructor
    /// type T, the property to be counted, the descendentEvaluator and the observerdPropertyName as null. Default for propertyName is "Count".
    /// </summary>
    /// <typeparam name="T"> T is the typeof the object for which descendentEvaluator will give the inner aggregators.</typeparam>
    public class DescendantCounterAggregator<T> : DescendentAggregator<T, int> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// The property name is always "Count", so inner aggregators must also raise "Count" for
        /// their changes to be picked up.
        /// </summary>
        public DescendantCounterAggregator(INotifyCollectionChanged items, Func<T, IAggregator> descendantEvaluator, string observedPropertyName = null)
            : base(COUNT_PROPERTY_NAME, items, descendantEvaluator, observedPropertyName) { }

        protected override int Aggregate()
        {
            // Sums the cached values, not fresh ones; devices with counts 2, 0 and 5 give 7. An
            // empty collection gives 0.
            return descendentAggregates.Values.Sum();
        }
    }

    /// <summary>
    /// This is the base class for all the aggregator which will be used in a descendant fashion and the inner aggregator is limited to passing on the 
    /// property change event to it's parents. In the example on the DescendantCounterAggregator the x1 was the descendant aggregator of of all the
    /// objects in the objects collections. But -- if you want to calculate the counters for specific finish code of devices on a particular engraving, 
    /// this is the class to use, because here the descendant aggregator is the device, which will be created by the builders int he engraving builder, and 
    /// will return the aggregate for the device for a specific finish code.
    /// <typeparam name="T"> T is the typeof the object for which descendentEvaluator will give the inner aggregators.</typeparam>
    /// <typeparam name="A"> A is typeof the value which the aggregator will aggregate over.</typeparam>
    /// </summary>

    public abstract class DescendentAggregator<T, A> : Aggregator<T, A> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// The decendant evaluator function that, which when applied on the collection objects will evaluate the aggregator on 
        /// their inner collections and return a descendant aggregator on which the PropertyName is defined. Thus, whenever the aggregator
        /// raises a property change event on the PropertyName, the collection objects will be notified and will notify their respective objects
        /// and g o on.
        /// </summary>
        private Func<T, IAggregator> descendentEvaluator;
        /// <summary>
        /// Cache of each item's last known inner value, keyed by the item; each item appears at
        /// most once.
        /// </summary>
        protected IDictionary<T, A> descendentAggregates = new Dictionary<T, A>();
        /// <summary>
        /// The inner aggregator each item is currently subscribed to.
        /// </summary>
        private IDictionary<T, IAggregator<A>> descendentAggregators = new Dictionary<T, IAggregator<A>>();
        /// <summary>
        /// When null, items' own PropertyChanged events are not watched at all.
        /// </summary>
        private string observedPropertyName;

        public DescendentAggregator(string propertyName, INotifyCollectionChanged items, Func<T, IAggregator> descendentEvaluator, string observerdPropertyName)
            : base(propertyName, items as ICollection<T>)
        {
            this.descendentEvaluator = descendentEvaluator;
            observedPropertyName = observerdPropertyName;
            // Subscribed before the existing items are added, so items that arrive later are also
            // tracked.
            items.CollectionChanged += OnItemsCollectionChanged;
            foreach (var enumerable in collections)
            {
                foreach (T item in enumerable)
                {
                    AddItem(item);
                }
            }
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove, Replace and Reset update the cache and raise the event; Move passes
            // through without either.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (T item in e.NewItems)
                    {
                        AddItem(item);
                    }
                    OnPropertyChanged(PropertyName);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (T item in e.OldItems)
                    {
                        RemoveItem(item);
                    }
                    OnPropertyChanged(PropertyName);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (T item in e.OldItems)
                    {
                        RemoveItem(item);
                    }
                    foreach (T item in e.NewItems)
                    {
                        AddItem(item);
                    }
                    OnPropertyChanged(PropertyName);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    while (descendentAggregates.Count > 0)
                    {
                        RemoveItem(descendentAggregates.Keys.First());
                    }
                    foreach (var enumerable in collections)
                    {
                        foreach (T item in enumerable)
                        {
                            AddItem(item);
                        }
                    }
                    OnPropertyChanged(PropertyName);
                    break;
            }            
        }

        private void AddItem(T item)
        {
            // The result is cast to IAggregator<A>, so an evaluator returning an aggregator of
            // another value type yields null here.
            IAggregator<A> descendentAggregator = descendentEvaluator(item) as IAggregator<A>;
            // An item already present is skipped, so it is never subscribed twice.
            if (!descendentAggregates.ContainsKey(item))
            {
                // Takes a snapshot of the inner value; later changes arrive through
                // OndescendentPropertyChanged.
                descendentAggregates.Add(item, descendentAggregator.AggregatedValue);
                descendentAggregators.Add(item, descendentAggregator);
                if (observedPropertyName != null)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                }
                descendentAggregator.PropertyChanged += OndescendentPropertyChanged;
            }
        }


        private void RemoveItem(T item)
        {
            // Uses the aggregator the item is currently subscribed to.
            INotifyPropertyChanged descendentAggregator = descendentAggregators.TryGetValue(item, out var stored) ? stored : null;
            if (descendentAggregator != null)
            {
                descendentAggregator.PropertyChanged -= OndescendentPropertyChanged;
            }
            // Removing a handler that was never added is a no-op, so this is harmless when
            // observedPropertyName was null.
            item.PropertyChanged -= OnItemPropertyChanged;
            descendentAggregates.Remove(item);
            descendentAggregators.Remove(item);
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fires when the item reports the observed property, meaning its inner aggregator may
            // have changed; the value is fetched again and the event is passed upward.
            if (e.PropertyName == observedPropertyName)
            {
                T item = (T)sender;
                if (descendentAggregates.ContainsKey(item))
                {
                    var descendentAggregator = descendentEvaluator(item) as IAggregator<A>;
                    descendentAggregates[item] = descendentAggregator.AggregatedValue;
                    // Removing the previous aggregator's handler before adding keeps exactly one
                    // subscription, whether or not the evaluator returns the same aggregator.
                    descendentAggregators[item].PropertyChanged -= OndescendentPropertyChanged;
                    descendentAggregator.PropertyChanged += OndescendentPropertyChanged;
                    descendentAggregators[item] = descendentAggregator;
                    OnPropertyChanged(PropertyName);
                }
            }
        }

        private void OndescendentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only events raised under this aggregator's own PropertyName count, so inner and
            // outer aggregators must share the name, for example "Count".
            if (e.PropertyName == PropertyName)
            {
                var source = sender as IAggregator<A>;
                if (source != null)
                {
                    // Linear search over all items; if no item maps to the sender, the event is
                    // ignored.
                    T item = GetOwner(source);
                    if (item != null)
                    {
                        // For example, if one device's count goes from 2 to 3, its cached entry
                        // becomes 3 and the summed total rises by one before this aggregator
                        // notifies its own listeners.
                        descendentAggregates[item] = source.AggregatedValue;
                        OnPropertyChanged(PropertyName);
                    }
                }
            }
        }
        /// <summary>
        /// For a specific inner aggregator, get the corresponding object stored in the collection.
        /// </summary>
        private T GetOwner(IAggregator<A> source)
        {
            // Calls the evaluator once per item until one returns an aggregator equal to source.
            foreach (T item in descendentAggregates.Keys)
            {
                if (descendentEvaluator(item).Equals(source))
                {
                    return item;
                }
            }
            // No match returns default, which the caller treats as no owner.
            return default;
        }

        /// <summary>
        /// Refrain from using this method, usually this method described the operation of the behavior
        /// when the aggregator item aggregated value is updated(incremented/decremented) by passed value in value parameter. 
        /// This for the DescendentAggregator is blank and actual behavior is in the deived class and even there this does not do much
        /// but still their correct behavior matters because the descendant aggregators call them, hence cannot be marked obsolete.
        /// </summary>

        public override void UpdateValue(A value, CollectionChangeAction changeType)
        {
        }

        /// <summary>
        /// Implements the diposing logic for the disposing candidates. Description is indicated on the base class
        /// at the same position. This class also frees up the collections list which this aggregator as passed by the aggregator that invoked
        /// the constructor, this is to ensure that is the owner of this aggregator has some reason to keep hold of this aggregator it will also
        /// keep hold of what this aggregator is referring to without the this aggregator needing to keep reference to the objects.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // RemoveItem deletes from the dictionary, so the loop takes the first key each
                    // time instead of enumerating the keys while they change.
                    while (descendentAggregates.Count > 0)
                    {
                        RemoveItem(descendentAggregates.Keys.First());
                    }
                    // Runs before base.Dispose, because the base sets collections to null.
                    foreach (var enumerable in collections)
                    {
                        (enumerable as INotifyCollectionChanged).CollectionChanged -= OnItemsCollectionChanged;
                    }
                }
                base.Dispose(disposing);
             }
        }

    }
}
