/*
 * Passes items of type T from writer threads to reader threads in first-in, first-out order, and
 * readers block until something arrives. Every change to the inner queue happens under queuelock.
 * The manual-reset event canRead is set whenever an item is added and reset when a reader removes
 * the last one, so waiting readers get through only while items may be present. Readers wait on
 * the event outside the lock and recheck the count inside it, so several woken readers can race
 * for one item. When a HighWaterMarkTracker is attached, it receives the new count after each
 * enqueue and each single dequeue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    /// <summary>
    /// Class functions as a queue of items seralized by multiple reader / writer threads.
    /// Thread safety is achieved by using thread safe types and locks if necessary.
    /// </summary>
    /// <typeparam name="T">The type of items to store in the queue.</typeparam>
    public class ReaderWriterQueue<T> : IDisposable
    {
        /// <summary>
        /// Used to notify threads that may be blocked in Dequeue/DequeueAll
        /// that there are items that can be read.
        /// </summary>
        private ManualResetEvent canRead = null;

        /// <summary>
        /// The internal queue to store T items.
        /// </summary>
        private Queue<T> queue = null;

        /// <summary>
        /// Lock object to use.
        /// </summary>
        private object queuelock = null;

        /// <summary>
        /// Optionally track the high-water mark for the queue.
        /// </summary>
        private HighWaterMarkTracker<int> highWaterMarkTracker = null;

        /// <summary>
        /// Constructor for ReaderWriterQueue.
        /// </summary>
        public ReaderWriterQueue() : base()
        {
            // Starts unsignaled, so readers block until the first Enqueue sets it.
            canRead = new ManualResetEvent(false);
            queue = new Queue<T>();
            queuelock = new object();
        }

        /// <summary>
        /// Can be replaced at any time. Enqueue and Dequeue check it inside queuelock on each
        /// change, and while it is null no counts are reported.
        /// </summary>
        public HighWaterMarkTracker<int> HighWaterMarkTracker
        {
            get { return highWaterMarkTracker; }
            set { highWaterMarkTracker = value; }
        }

        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <param name="msg">The message (T) to queue.</param>
        public void Enqueue(T msg)
        {
            // Adding the item and setting the event happen inside the same lock that Dequeue uses
            // for its Reset, so the event stays set whenever the queue holds an item.
            lock (queuelock)
            {
                queue.Enqueue(msg);
                if (highWaterMarkTracker != null)
                {
                    highWaterMarkTracker.SetValue(queue.Count);
                }

                canRead.Set();
            }
        }

        /// <summary>
        /// Enqueue a list of messages.
        /// </summary>
        /// <param name="msgs">A list of messages (T) to queue.</param>
        public void Enqueue(List<T> msgs)
        {
            // The whole list goes in under one lock and the event is set once, after the loop. The
            // tracker sees each intermediate count: adding two items to a queue holding 3 reports
            // 4, then 5. A null list throws before anything is added.
            lock (queuelock)
            {
                foreach (T msg in msgs)
                {
                    queue.Enqueue(msg);
                    if (highWaterMarkTracker != null)
                    {
                        highWaterMarkTracker.SetValue(queue.Count);
                    }
                }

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

            // Another reader woken by the same Set may already have emptied the queue. In that
            // case this call returns default(T) and leaves the event alone.
            lock (queuelock)
            {
                // Check queue.Count before calling Dequeue 
                // to reduce the number of expceptions being logged.
                if (queue.Count > 0)
                {
                    item = queue.Dequeue();
                    if (highWaterMarkTracker != null)
                    {
                        highWaterMarkTracker.SetValue(queue.Count);
                    }

                    // If there are no items left, reset the block
                    if (queue.Count == 0)
                    {
                        // Resetting only when the count reaches zero, and only inside the lock,
                        // keeps the event set while any item remains, so other waiters still get
                        // through.
                        canRead.Reset();
                    }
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
            // WaitOne(timeout, false) returns false once the timeout elapses. A timeout of 0 polls
            // without blocking, and Timeout.Infinite (-1) waits like Dequeue(). For value types, a
            // timeout result cannot be told apart from a queued default item.
            T item = default(T);

            // Block until the next item.
            if (canRead.WaitOne(timeout, false))
            {
                lock (queuelock)
                {
                    if (queue.Count > 0)
                    {
                        item = queue.Dequeue();
                        if (highWaterMarkTracker != null)
                        {
                            highWaterMarkTracker.SetValue(queue.Count);
                        }

                        // If there are no items left, reset the block
                        if (queue.Count == 0)
                        {
                            canRead.Reset();
                        }
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Dequeue all items currently stored in the queue.
        /// Block while waiting for an item to be added to the queue.
        /// </summary>
        /// <returns>The new items.</returns>
        public List<T> DequeueAll()
        {
            // Drains everything present when the lock is taken, in FIFO order. If another reader
            // emptied the queue first, the list comes back empty rather than blocking again.
            List<T> items = new List<T>();

            // Block until the next item.
            canRead.WaitOne();

            lock (queuelock)
            {
                while (queue.Count > 0)
                {
                    items.Add(queue.Dequeue());
                    // If there are no items left, reset the block
                    if (queue.Count == 0)
                    {
                        canRead.Reset();
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Gets the number of items in the queue.
        /// </summary>
        public int Count
        {
            // A snapshot only: other threads may change the queue as soon as it is returned.
            get { return queue.Count; }
        }

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing sets the event instead of closing it, so readers blocked in Dequeue or
        /// DequeueAll wake up and, finding nothing, return default(T) or an empty list.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Let's just do a Set
                canRead.Set();
            }
        }

    }
}
