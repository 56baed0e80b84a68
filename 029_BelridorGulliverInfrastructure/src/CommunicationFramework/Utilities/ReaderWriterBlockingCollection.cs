/*
 * Wraps a BlockingCollection that callers add to through Enqueue, alongside a cancellation token
 * source that Dispose cancels for derived classes to watch. Items added after the underlying
 * collection is disposed are silently dropped instead of raising an error.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    /// <summary>
    /// Thread-safe collection wrapping a BlockingCollection. Items are added
    /// through Enqueue; disposing the collection cancels the token source
    /// that derived classes can observe.
    /// </summary>
    public class ReaderWriterBlockingCollection<T> : IDisposable
    {
        private readonly BlockingCollection<T> collection = new BlockingCollection<T>();
        /// <summary>
        /// Protected so derived classes can pass its token to their own blocking waits and stop
        /// when Dispose cancels it.
        /// </summary>
        protected readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Constructor
        /// </summary>
        public ReaderWriterBlockingCollection()
        {
        }

        /// <summary>Gets the count of elements in the underlying collection</summary> 
        public int Count { get { return collection.Count; } }

        /// <summary>
        /// Enqueue a single item to the collection.
        /// </summary> 
        /// <remarks>Adding elements does not require users to lock the collection.
        /// If the underlying collection has been disposed, the item is dropped.</remarks>
        /// <param name="item">T item</param> 
        public void Enqueue(T item)
        {
            try
            {
                collection.Add(item);
            }
            catch (ObjectDisposedException)
            {
                // The collection has been disposed; the item is dropped.
            }
        }

        /// <summary>
        /// Enqueue items in a collection to the collection.
        /// </summary>
        /// <param name="msgs">A collection of items to add to underlying collection.</param>
        public void Enqueue(IEnumerable<T> msgs)
        {
            // Each item is added separately, so items that cannot be added are dropped one by one
            // and the rest still go in.
            foreach (T item in msgs)
            {
                this.Enqueue(item);
            }
        }

        /// <summary>
        /// Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) so finalization is skipped for this instance.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose pattern, cancels the token source when disposing.
        /// </summary>
        /// <param name="disposing">Bool</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the token source is cancelled; the underlying collection is not disposed
                // here.
                cancelTokenSource.Cancel();
            }
        }
    }
}
