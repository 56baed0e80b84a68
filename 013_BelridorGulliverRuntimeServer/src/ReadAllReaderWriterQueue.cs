/*
 * A locked queue paired with a manual-reset event that is signaled while the queue holds items.
 * Enqueue adds an item only if it is not already queued and sets the event. DequeueAll, Dequeue
 * and ToArray wait on the event first and then take the lock. Each dequeue resets the event once
 * the queue becomes empty, so readers block again until the next Enqueue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// This class is to create a thread safe queue from which we can read all the entries in the queue in one shot
    /// This class read the queue in safe manner.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadAllReaderWriterQueue<T> : IDisposable
    {
        /// <summary>
        /// Starts unsignaled; it is set and reset only while queuelock is held, next to the queue
        /// change that makes the queue non-empty or empty.
        /// </summary>
        private ManualResetEvent canRead;
        private Queue<T> queue;
        /// <summary>
        /// Guards every read and write of queue in the methods below.
        /// </summary>
        private Object queuelock;
        public bool IsDisposed = false;
        /// <summary>
        /// Ctor
        /// </summary>
        public ReadAllReaderWriterQueue()
        {
            this.canRead = new ManualResetEvent(false);
            this.queue = new Queue<T>();
            this.queuelock = new Object();
            this.canRead.Reset();
            this.IsDisposed = false;
        }
        /// <summary>
        /// Thread safe method to push an item in cache ,
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            lock (queuelock)
            {
                // The duplicate check is a linear scan of the queue, so each enqueue costs time in
                // proportion to the number of pending items.
                if (!queue.Contains(item))
                {
                    queue.Enqueue(item);
                    canRead.Set();
                }
            }
        }

        /// <summary>
        /// Thread safe Method to pop an entry from the cache using dequeue method.
        /// </summary>
        /// <returns></returns>
        public List<T> DequeueAll()
        {
            List<T> allSet = new List<T>();

            // Blocks until at least one item has been queued. If the queue is empty again by the
            // time the lock is taken, the loop does nothing and an empty list is returned.
            canRead.WaitOne();
            lock (queuelock)
            {
                while (queue.Count > 0)
                {
                    allSet.Add(queue.Dequeue());
                    // Resetting inside the loop after the last item means the event is unsignaled
                    // when the lock is released.
                    if (queue.Count == 0)
                        canRead.Reset();
                }
            }
            return allSet;
        }

        /// <summary>
        /// Thread safe method to Dequeue a single entry from the cache
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            T tmp = default(T);

            // Waits with no time limit, the same as DequeueAll, but removes only one item.
            canRead.WaitOne();
            lock (queuelock)
            {
                tmp = queue.Dequeue();
                if (queue.Count == 0)
                    canRead.Reset();
            }
            return tmp;
        }
        /// <summary>
        /// Dequeue the queue for a porticular time
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public T Dequeue(int timeout)
        {
            T tmp = default(T);

            // If nothing arrives within timeout milliseconds, default(T) is returned, which cannot
            // be told apart from a queued default value.
            if (canRead.WaitOne(timeout, false))
            {
                lock (queuelock)
                {
                    tmp = queue.Dequeue();
                    if (queue.Count == 0)
                        canRead.Reset();
                }
            }
            return tmp;
        }

        /// <summary>
        /// Thread Safe method to get all items from the queue
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            // Waits for the queue to hold items, then returns a copy without removing anything or
            // changing the event.
            canRead.WaitOne();
            lock (queuelock)
            {
                return queue.ToArray();

            }
        }

        /// <summary>
        /// Property to get the count of item in the queue
        /// </summary>
        public int Count
        {
            get
            {
                return queue.Count;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Method to dispose the current instance.
        /// </summary>
        public void Dispose()
        {
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the 
        /// runtime from inside the finalizer and you should not reference 
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The event is closed only on the disposing path, and IsDisposed is set after it.
            if (disposing)
            {
                // Dispose managed resources.
                this.canRead.Close();
                this.IsDisposed = true;
            }
        }

        #endregion
    }
}
