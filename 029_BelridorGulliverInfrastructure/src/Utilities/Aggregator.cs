/*
 * Keeps a value aggregated over one or more collections of T and tells bound UI when to re-read it
 * through PropertyChanged with a configurable property name. Derived classes supply Aggregate,
 * which the AggregatedValue getter calls on every read, so no value is cached here. Assigning
 * AggregatedValue ignores the assigned value and only raises the change event; that is how
 * UpdateCollections and derived classes signal a new result. Dispose drops the collection list and
 * marks the instance as disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// This is the base class of an aggregator. An aggregator defines how a value will be aggregated for all the 
    /// objects in a collection. Also whenever the object changes, the AggregatedValue will be updated. This class
    /// implements INotifyPropertyChanged, and hence all the UI objects which are bound to a specified property of 
    /// this class will get updated whenever the value changes (property PropertyName).
    /// 
    /// This class is abstract because while the Aggregate method will need to iterate through the items of children
    /// objects and that will in turn be dependent on what are the inner collections. So this class asks that the derived
    /// classes implement how will the value be returned in the Aggregate() method.
    /// Base class of all the aggregators, contains all basic implementation
    /// <typeparam name="T"> The object type of the collections on which the aggregator will be applied </typeparam>
    /// <typeparam name="A"> The type of aggregated value.For example CounterAggregator will have a value of int </typeparam>
    /// </summary>
    public abstract class Aggregator<T, A> : IAggregator<A>, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so that repeated Dispose calls do nothing.
        /// </summary>
        protected bool disposed;
        /// <summary>
        /// Property name a derived aggregator can pass to the constructor so change events name
        /// AggregatedValue.
        /// </summary>
        protected const string DEFAULT_PROPERTY_NAME = "AggregatedValue";
        /// <summary>
        /// Property name that DescendantCounterAggregator passes, so its change events are raised
        /// as "Count".
        /// </summary>
        protected const string COUNT_PROPERTY_NAME = "Count";


        /// <summary>
        /// The collection of collection which are used for aggregation. Here passed collection argument must an enumerable typed of T.
        /// </summary>
        protected ICollection<IEnumerable<T>> collections;


        /// <summary>
        /// Defines the property name on which the aggregator event of property changed would be run. For example -- ControlTypeCounterAggregator
        /// would have a propert name DEFAULT_PROPERTY_NAME
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Calls the property change event and the concreate implementation of calculation of the new aggregated
        /// value. Implemented in derived classes.
        /// </summary>
        protected abstract A Aggregate();

        /// <summary>
        /// This method is used to update any value in the collection. For example, 
        /// if you need to increment the counter by x number, then pass the x in "value" parameter 
        /// and pass CollectionHasChanged as changeType. Currently, the items are removed but 
        /// not implemented in any class, so even if you pass CollectionHasReset, nothing would happen.
        /// </summary>

        public abstract void UpdateValue(A value, CollectionChangeAction changeType);

        /// <summary>
        /// Gets the aggregated vlaue. If any value is set, it does nothing. Call the Aggregate method to calculate
        /// the aggregated value. So countAggregator.CountAggregator returns the number of items which match the 
        /// condition in the inner collections.
        /// </summary>
        public virtual A AggregatedValue
        {
            // Recomputed on each read, so every PropertyChanged notification makes bound views run
            // Aggregate again.
            get { return Aggregate();}
            // The incoming value is discarded; only the notification happens.
            protected set { OnPropertyChanged(PropertyName); }
        }
        public Aggregator(string propertyName, params IEnumerable<T>[] collections)
        {
            PropertyName = propertyName;
            // The params array is copied into a resizable list, so collections passed later through
            // UpdateCollections go into this same object.
            this.collections = new List<IEnumerable<T>>(collections);
        }

        /// <summary>
        /// Used to add or remove or clear the collection collection, but no validation is do ne on live colelctions
        /// For example -- you can remove a saved collection, if deemed necessary, but what if a part of your program is 
        /// referring tothat collections still. The behavior is not assured. This is like developer's remorse API,
        /// and serves no practical purpose.
        /// </summary>

        public virtual void UpdateCollections(ICollection<T> value, CollectionChangeAction collectionChangeAction)
        {
            // Add and Remove change one entry; Refresh replaces the whole list with the single
            // given collection.
            switch(collectionChangeAction)
            {
                case CollectionChangeAction.Add:
                    collections.Add(value);
                    break;
                case CollectionChangeAction.Remove:
                    collections.Remove(value);
                    break;
                case CollectionChangeAction.Refresh:
                    collections.Clear();
                    collections.Add(value);
                    break;
            }
            
            // Recomputes and then raises PropertyChanged for PropertyName through the setter.
            AggregatedValue = Aggregate();
        }

        /// <summary>
        /// The event that triggers update of the UI. Try to minimize the calling of this method, overuse in displaying complex behaviors
        /// can lead to bugs. This is class is supposed to be used to broadcast scalar values, such as the number of buttons in a collection
        /// or the finish codes of Buttons in a Group in an Engraving.
        /// </summary>

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PrperyChange event.
        /// </summary>
        /// <param name ="propertyName"> The name of the property that needs to be raised.
        /// So if the count of the button buttonCollection is changed, the control type aggregator here would be 
        /// called with PropertyName "Count". In the UI, the binding to the count property of this ControlTypeCounterAggregator class
        /// should be such that it has Binding.PropertyChanged set to called on PropertyChanged event. </param>
        protected void OnPropertyChanged(string propertyName)

        {
            // Listeners receive this aggregator as sender; descendant aggregators rely on that to
            // find which item's value changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called for deterministically cleaning up resources used by this aggregator.
        /// We should delete all the event subscriptions.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class; suppressing finalization only matters for
            // derived types that add one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the aggregator
        /// </summary>
        /// <param name="disposing">Specifies whether managed resources should be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call does work; later calls return at once.
            if (!disposed)
            {
                if (disposing)
                {
                   // Releases the references to the observed collections; enumerating collections
                   // after this fails.
                   collections = null;
                }
                disposed = true;
            }
        }
    }
}
