/*
 * Keeps items in a fixed number of FIFO queues, one per priority, where index 0 is served first.
 * Enqueue puts an item in the queue for its priority and bumps a shared total, and Dequeue scans
 * from a starting priority towards lower ones, taking the first item it finds and reducing the
 * total. No locking is done, so callers must serialize access themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    public class PriorityQueue<T>
    {
        private Queue<T>[] queues;
        private int totalCount;

        // 3 queues total (priorities 0, 1, 2), index 0 is high priority
        public PriorityQueue() : this(3) { }

        public PriorityQueue(ushort numberOfPriorities)
        {
            // The number of priorities is fixed here; a priority at or above it throws
            // IndexOutOfRangeException on any call that indexes the array.
            queues = new Queue<T>[numberOfPriorities];
            for (int index = 0; index < numberOfPriorities; index++)
            {
                queues[index] = new Queue<T>();
            }
            totalCount = 0;
        }

        public int Count
        {
            get
            {
                return totalCount;
            }
        }

        public int GetCount()
        {
            return totalCount;
        }

        public int GetCount(ushort priority)
        {
            return queues[priority].Count;
        }

        /// <summary>
        /// Items without a priority go into queue 0, the one served first.
        /// </summary>
        public void Enqueue(T item)
        {
            Enqueue(item, 0);
        }

        public void Enqueue(T item, ushort priority)
        {
            queues[priority].Enqueue(item);
            totalCount++;
        }

        public T Dequeue()
        {
            return Dequeue(0);
        }

        /// <summary>
        /// Queues with a smaller index than startingPriority are skipped, so a call starting at 1
        /// with priorities 0 to 2 never returns a queue 0 item.
        /// </summary>
        public T Dequeue(ushort startingPriority)
        {
            for (; startingPriority < queues.Length; startingPriority++)
            {
                if (queues[startingPriority].Count != 0)
                {
                    totalCount--;
                    return queues[startingPriority].Dequeue();
                }
            }
            // Reached only when every queue from startingPriority onward is empty; nothing is
            // taken and InvalidOperationException is thrown, as an empty Queue would, and
            // totalCount is not reduced on this path.
            throw new InvalidOperationException("Queue empty.");
        }

        /// <summary>
        /// Searches every queue with the element type's default equality and returns true if any
        /// holds the item.
        /// </summary>
        public bool Contains(T item)
        {
            bool contains = false;
            for (int priority = 0; priority < queues.Length; priority++)
            {
                if (queues[priority].Contains(item))
                {
                    contains = true;
                }
            }

            return contains;
        }
    }
}
