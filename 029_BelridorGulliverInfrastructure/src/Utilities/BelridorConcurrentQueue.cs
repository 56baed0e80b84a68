/*
 * First-in first-out queue that many threads can use at once, exposed through
 * IBelridorConcurrentQueue<T> so callers can depend on the interface. BelridorConcurrentQueue<T>
 * forwards every member to one ConcurrentQueue<T>, which supplies all the thread safety.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IBelridorConcurrentQueue<T>
    {

        /// <summary>
        /// Adds an object to the end of this queue.
        /// </summary>
        /// <param name="item">The object to add to the end of this queue.</param>
        void Enqueue(T item);

        /// <summary>
        /// Remove a queue item 
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>true - success else false</returns>
        bool TryDequeue(out T item);


        /// <summary>
        /// Gets object from the top of the queue.
        /// </summary>
        /// <returns>Object from the top of the queue.</returns>
        bool TryPeek(out T item);


        /// <summary>
        /// Gets the number of items in the queue.
        /// </summary>
        int Count { get; }


        /// <summary>
        /// Gets a value indicating whether the queue is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets the items of the queue, from its head, without removing them.
        /// </summary>
        IEnumerable<T> AsEnumerable();
    }

    public class BelridorConcurrentQueue<T> : IBelridorConcurrentQueue<T>
    {
        private readonly ConcurrentQueue<T> concurrentQueue = new ConcurrentQueue<T>();
        public void Enqueue(T item)
        {
            concurrentQueue.Enqueue(item);
        }

        public bool TryDequeue(out T item)
        {
            // On an empty queue returns false and sets item to default(T).
            return concurrentQueue.TryDequeue(out item);
        }

        public int Count
        {
            get
            {
                // Count and IsEmpty can be out of date as soon as they are read when other threads
                // use the queue, so check TryDequeue's result rather than relying on them.
                return concurrentQueue.Count;
            }
        }

        public bool TryPeek(out T item)
        {
            return concurrentQueue.TryPeek(out item);

        }

        public bool IsEmpty
        {
            get
            {
                return concurrentQueue.IsEmpty;
            
            }
        }

        public IEnumerable<T> AsEnumerable()
        {
            // Returns the queue itself typed as IEnumerable; enumerating it walks a moment-in-time
            // snapshot, so it removes nothing and does not see later changes.
            return concurrentQueue.AsEnumerable();
        }
    }
}
