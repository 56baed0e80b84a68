/*
 * Blocking queue of items ordered by a PriorityQueue<T> with a fixed number of priority levels;
 * that class decides which item comes out next. Writers add under queuelock and set canRead.
 * Readers wait on canRead, take one item under the lock and reset the event once the count reaches
 * zero. There is no high-water tracking and no bulk dequeue.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    public class ReaderWriterPriorityQueue<T> : IDisposable
    {
        /// <summary>
        /// Used to notify threads that may be blocked in Dequeue/DequeueAll
        /// that there are items that can be read.
        /// </summary>
        private ManualResetEvent canRead = null;


        /// <summary>
        /// The internal queue to store T items.
        /// </summary>
        private PriorityQueue<T> queue = null;

        /// <summary>
        /// Lock object to use.
        /// </summary>
        private object queuelock = null;

        /// <summary>
        /// Defaults to three priority levels, a count that is passed unchanged to
        /// PriorityQueue&lt;T&gt;.
        /// </summary>
        public ReaderWriterPriorityQueue() : this((ushort)3)
        {
        }

        public ReaderWriterPriorityQueue(ushort numberOfPriorities) : base()
        {
            canRead = new ManualResetEvent(false);
            queue = new PriorityQueue<T>(numberOfPriorities);
            queuelock = new object();
        }

        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <param name="msg">The message (T) to queue.</param>
        public void Enqueue(T msg)
        {
            // Items without an explicit priority go in at level 0.
            Enqueue(msg, (ushort)0);
        }

        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <param name="msg">The message (T) to queue.</param>
        public void Enqueue(T msg, ushort priority)
        {
            // Adding and setting share the lock with the reset in Dequeue, so the event is never
            // left reset while an item is waiting.
            lock (queuelock)
            {
                queue.Enqueue(msg, priority);
                canRead.Set();
            }
        }

        /// <summary>
        /// Dequeue a message, blocking until a message is available.  
        /// Should only be used if the queue is guarenteed to have a message there.
        /// Otherwise the code will block/hang until a messages is placed on the queue.
        /// </summary>
        /// <returns>The message (T) at the head of the queue.</returns>
        public T Dequeue()
        {
            T item = default(T);

            // Block until the next item.
            canRead.WaitOne();

            lock (queuelock)
            {
                // The count is not checked before this call. Which item is returned, and what an
                // empty queue yields, both come from PriorityQueue<T>.
                item = queue.Dequeue();
                // If there are no items left, reset the block
                if (queue.Count == 0)
                {
                    canRead.Reset();
                }
            }

            return item;
        }


        /// <summary>
        /// Dequeue an item with a timeout.
        /// Default if timeout expires is null/default.
        /// </summary>
        /// <param name="timeout">The time, in milliseconds, to wait for an item.</param>
        /// <returns>The item (T) that was dequeued, or default if a timeout occurs.</returns>
        public T Dequeue(int timeout)
        {
            // Stays default(T) when WaitOne times out without the event being set.
            T item = default(T);

            // Block until the next item.
            if (canRead.WaitOne(timeout, false))
            {
                lock (queuelock)
                {
                    item = queue.Dequeue();
                    // If there are no items left, reset the block
                    if (queue.Count == 0)
                    {
                        canRead.Reset();
                    }
                }
            }

            return item;
        }


        public bool Contains(T item)
        {
            bool contains = false;

            // Delegates to PriorityQueue<T>.Contains outside queuelock, so the answer can change
            // as soon as other threads enqueue or dequeue.
            if (queue.Contains(item))
            {
                contains = true;
            }

            return contains;

        }

        
        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing releases the event's handle. Any later Enqueue or Dequeue that sets or
                // waits on it throws ObjectDisposedException.
                canRead.Close();
            }
        }

    }
}
