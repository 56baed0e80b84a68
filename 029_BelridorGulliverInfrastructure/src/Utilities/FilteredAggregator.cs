/*
 * Adds a filter predicate to the aggregator base: the parameterless Aggregate required by the base
 * forwards to Aggregate(Predicate<T>), which a derived class implements by walking the collections
 * and including only items accepted by the filter. MatchesFilter lets a derived class test one
 * item.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// This is the base class of an aggregator. An aggregator defines how a value will be aggregated for all the 
    /// objects in a collection that matches a particular criteria. This particular constructor is used when the filtering is on the object 
    /// objects in the collections though which the aggregation is occurring. 
    /// Base class of all the aggregators, contains all basic implementation. Use in cases where filtering is on collection objects.
    /// <typeparam name="T"> The object type of the collections on which the aggregator will be applied. The filter must work on this type.</typeparam>
    /// <typeparam name="A"> The type of aggregated value.For example CounterAggregator will have a value of int </typeparam>
    /// </summary>

    public abstract class FilteredAggregator<T, A> : Aggregator<T, A>
    { 
        ///<summary> This the filter criteria that must be true for the aggregation calculation
        /// to be aggregated for a given object. Defines the condition for inclusion of the object for the purpose of 
        /// aggragting the values. Predicate<T> is a special function object which can be treated as a func returning a bool, which is 
        /// passed T as an argument.
        /// </summary>
        protected readonly Predicate<T> filter;

        /// <summary>
        /// Abstract method that must be implmented in derived classes which calculates the aggregated value.
        /// </summary>
        public abstract A Aggregate(Predicate<T> filter);

        public FilteredAggregator(string propertyName, Predicate<T> filter, params IEnumerable<T>[] collections)
            : base(propertyName, collections)
        {
            this.filter = filter;
        }

        protected override A Aggregate()
        {
            // Every read of AggregatedValue ends here, so the stored filter applies to each
            // recomputation.
            return Aggregate(filter);
        }
        /// <summary>
        /// Checks whether the object passed in obj matches the filter.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <param name="filter">The filter to check it against.</param> 
        /// <returns>If the filter is null, returns true else delegates to the filter.</returns>
        protected bool MatchesFilter(T obj, Predicate<T> filter = null)
        {
            // The filter argument defaults to null, so calling MatchesFilter without passing the
            // stored filter accepts every object.
            return filter == null || filter(obj);
        }
    }
}
