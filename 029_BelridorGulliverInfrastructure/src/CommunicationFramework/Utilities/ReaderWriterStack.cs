/*
 * Blocking last-in, first-out store shared between threads. Writers Push under stacklock and set
 * the manual-reset event canRead; readers wait on the event and then Pop the newest item. The
 * event is reset whenever a reader finds or leaves the stack empty, so later readers block until
 * the next Push. An optional HighWaterMarkTracker receives the count after each push and each
 * single pop. Reset and Dispose discard all items and return the event to its blocking state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    /// <summary>
    /// Class functions as a stack of items seralized by multiple reader / writer threads.
    /// Thread safety is achieved by using thread safe types and locks if necessary.
    /// </summary>
    /// <typeparam name="T">The type of items to store in the stack.</typeparam>
    public class ReaderWriterStack<T> : IDisposable
    {
        /// <summary>
        /// Used to notify threads that may be blocked in Pop/PopAll
        /// that there are items that can be read.
        /// </summary>
        private ManualResetEvent canRead = null;

        /// <summary>
        /// Set once the instance has been disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The internal stack to store T items.
        /// </summary>
        private Stack<T> stack = null;

        /// <summary>
        /// Lock object to use.
        /// </summary>
        private object stacklock = null;

        /// <summary>
        /// Optionally track the high-water mark for the queue.
        /// </summary>
        private HighWaterMarkTracker<int> highWaterMarkTracker = null;

        /// <summary>
        /// Constructor for ReaderWriterStack.
        /// </summary>
        public ReaderWriterStack() : base()
        {
            // Unsignaled at start, so Pop and PopAll block until the first Push.
            canRead = new ManualResetEvent(false);
            stack = new Stack<T>();
            stacklock = new object();
        }

        /// <summary>
        /// Attaches a tracker at construction; the HighWaterMarkTracker property can replace it
        /// later.
        /// </summary>
        public ReaderWriterStack(HighWaterMarkTracker<int> highWaterMarkTracker) : this()
        {
            this.highWaterMarkTracker = highWaterMarkTracker;
        }

        /// <summary>
        /// Permit setting of the High-Water mark tracker.
        /// </summary>
        public HighWaterMarkTracker<int> HighWaterMarkTracker { get => highWaterMarkTracker; set => highWaterMarkTracker = value; }

        /// <summary>
        /// Adds an object to the top of the Stack.
        /// </summary>
        /// <param name="msg">The message to add to the top of the stack.</param>
        public void Push(T msg)
        {
            // The push, the tracker update and the Set all share the lock taken around Pop's final
            // Reset, so the event is set whenever the stack holds an item.
            lock (stacklock)
            {
                stack.Push(msg);
                if (highWaterMarkTracker != null)
                {
                    highWaterMarkTracker.SetValue(stack.Count);
                }

                canRead.Set();
            }
        }

        /// <summary>
        /// Removes and returns the object at the top of the Stack.
        /// Should only be used if the Stack is guaranteed to have a message there.
        /// Otherwise the code will block/hang until a message is placed on the Stack.
        /// </summary>
        /// <returns>The message (T) at the head of the Stack.</returns>
        public T Pop()
        {
            T item = default(T);

            // Block until the next item.
            canRead.WaitOne();

            // This first count check runs without the lock. A reader woken after another has taken
            // the last item resets the event here, under the lock if the stack is still empty, and
            // returns default(T).
            if (stack.Count == 0)
            {
                lock (stacklock)
                {
                    if (stack.Count == 0)
                    {
                        canRead.Reset();
                    }
                }
            }
            else
            {
                // The count is checked again under the lock, because another reader can pop
                // between the unlocked check and this point.
                lock (stacklock)
                {
                    // Check count before calling Pop to reduce the number of expceptions
                    // being logged.
                    if (stack.Count > 0)
                    {
                        item = stack.Pop();
                        if (highWaterMarkTracker != null)
                        {
                            highWaterMarkTracker.SetValue(stack.Count);
                        }

                        // If there are no items left, reset the block
                        if (stack.Count == 0)
                        {
                            canRead.Reset();
                        }
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Removes and returns an object at the top of the Stack with a timeout.
        /// Default if timeout expires is null/default.
        /// </summary>
        /// <param name="timeout">The time, in milliseconds, to wait for an item.</param>
        /// <returns>The item (T) that was removed, or default if a timeout occurs.</returns>
        public T Pop(int timeout)
        {
            // Follows the same steps as Pop() after a bounded wait. It returns default(T) when the
            // wait times out or when another reader emptied the stack first.
            T item = default(T);

            // Block until the next item.
            if (canRead.WaitOne(timeout, false))
            {
                if (stack.Count == 0)
                {
                    lock (stacklock)
                    {
                        if (stack.Count == 0)
                        {
                            canRead.Reset();
                        }
                    }
                }
                else
                {
                    lock (stacklock)
                    {
                        // Check count before calling Pop to reduce the number of expceptions
                        // being logged.
                        if (stack.Count > 0)
                        {
                            item = stack.Pop();
                            if (highWaterMarkTracker != null)
                            {
                                highWaterMarkTracker.SetValue(stack.Count);
                            }

                            // If there are no items left, reset the block
                            if (stack.Count == 0)
                            {
                                canRead.Reset();
                            }
                        }
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Remove all items currently stored in the stack.
        /// Block while waiting for an item to be added to the stack.
        /// </summary>
        /// <returns>
        /// The items that have been removed.</returns>
        public List<T> PopAll()
        {
            // Items come out newest first: after Push(A), Push(B), Push(C) the list is [C, B, A].
            // If the stack was emptied between waking and taking the lock, the list is empty.
            List<T> items = new List<T>();

            // Block until an item is ready.
            canRead.WaitOne();

            lock (stacklock)
            {
                while (stack.Count > 0)
                {
                    items.Add(stack.Pop());
                    // If there are no items left, reset the block
                    if (stack.Count == 0)
                    {
                        canRead.Reset();
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Resets the stack
        /// </summary>
        internal void Reset()
        {
            // Clearing and resetting under the lock means no Push can fall between them and leave
            // an item behind a reset event.
            lock (stacklock)
            {
                stack.Clear();
                canRead.Reset();
            }
        }

        /// <summary>
        /// Gets the number of items in the stack.
        /// </summary>
        public int Count
        {
            get
            {
                // Read under stacklock, so the value reflects a completed Push or Pop, though it
                // may change once the lock is released.
                lock (stacklock)
                {
                    return stack.Count;
                }
            }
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
            if (disposing && !disposed)
            {
                disposed = true;

                // Empties the stack before closing the event. Afterwards, any call that waits on
                // or sets the closed event throws ObjectDisposedException.
                Reset();
                canRead.Close();
            }
        }

    }
}
