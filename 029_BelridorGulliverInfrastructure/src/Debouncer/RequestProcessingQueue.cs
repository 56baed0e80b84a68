/*
 * Keeps a deduplicated queue of DebouncerKey values, ordered by priority, that several threads can
 * share. Every operation takes syncLock and updates the hash set and the per-priority linked lists
 * together, so membership in the set always matches membership in some list. Enqueue appends a key
 * to the tail of its priority group, first moving it out of any other group it sits in. Dequeue
 * takes the head of the first group in the sorted dictionary. Groups that become empty are
 * dropped, so every group left in the dictionary holds at least one key.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Represents a thread-safe priority queue of <see cref="DebouncerKey"/>s for requests. Keys are grouped by <see cref="DebouncePriority"/>, and each key is held at most once in the queue.
    /// The queue supports enqueue, dequeue, remove and clear operations.
    /// </summary>
    /// <typeparam name="T">The request type.</typeparam>
    public class RequestProcessingQueue<T> : IRequestProcessingQueue<T> where T : IRequest
    {
        /// <summary>
        /// Provides a way to quickly search within the queue
        /// </summary>
        private readonly HashSet<DebouncerKey> objInfoLookup = [];
        /// <summary>
        /// This priority queue is keyed by <see cref="DebouncePriority"/> in sorted order. Each group holds the <see cref="DebouncerKey"/>s queued with that priority.
        /// </summary>
        private readonly SortedDictionary<DebouncePriority, LinkedList<DebouncerKey>> priorityQueue = [];
        /// <summary>
        /// Guards both collections. A C# lock can be taken again by the thread that holds it, which
        /// lets Enqueue call TryRemove, and TryRemove call the cleanup helper, while the lock is
        /// already held.
        /// </summary>
        private readonly object syncLock = new();

        /// <summary>
        /// Enqueues the specified request. If the request is already queued with the same priority, nothing changes. If it is queued with another priority,
        /// it is removed first and then added to the end of the group for the specified priority.
        /// </summary>
        /// <param name="key">The <see cref="DebouncerKey"/> key.</param>
        /// <param name="priority">The associated <see cref="DebouncePriority"/> for the request.</param>
        public void Enqueue(DebouncerKey key, DebouncePriority priority)
        {
            lock (syncLock)
            {
                // The set check is cheap and rules out most new keys before the slower
                // LinkedList.Contains scan of the target group.
                if (objInfoLookup.Contains(key))
                {
                    //If the object is already waiting in the queue, and the priority is the same, we don't need to requeue it with the same priority
                    if (priorityQueue.TryGetValue(priority, out LinkedList<DebouncerKey>? groupList) && groupList?.Contains(key) is true)
                    {
                        return;
                    }

                    // Removing the key from its old group before adding it again keeps each key in
                    // exactly one group. Example: a key queued under priority P1 and enqueued
                    // again under P2 is taken out of P1, which is dropped if that empties it, and
                    // appended at the tail of P2, losing its former place.
                    this.TryRemove(key);
                }

                //Once we have verified that it is not already in the queue, or we removed it,  we add it to the appropriate priority group
                if (!priorityQueue.ContainsKey(priority))
                {
                    // Groups exist only while they hold keys, so the first enqueue for a priority
                    // creates its list again.
                    priorityQueue[priority] = [];
                }

                priorityQueue[priority].AddLast(key);
                objInfoLookup.Add(key);
            }
        }

        /// <summary>
        /// Dequeues the first available request from the queue, if any. This will grab the first entry from the first priority group.
        /// </summary>
        /// <returns>The dequeued <see cref="DebouncerKey"/>, or <c>null</c> if the queue is empty.</returns>
        public DebouncerKey? Dequeue()
        {
            lock (syncLock)
            {
                if (priorityQueue.Count == 0)
                {
                    return null;
                }

                // SortedDictionary enumerates keys in ascending order under the DebouncePriority
                // comparer, so First() yields the group that sorts lowest; within that group, keys
                // come out in insertion order.
                var (priority, groupList) = priorityQueue.First();
                // Emptied groups are removed by the cleanup helper, so this branch only guards
                // against an empty list, and it returns null without touching the set.
                if (groupList.First is null)
                {
                    return null;
                }

                var value = groupList.First.Value;
                groupList.RemoveFirst();
                // Called after RemoveFirst so the helper sees the group's new count and drops the
                // group when this was its last key.
                this.RemoveFromLookupAndClearGroupIfRequired(priority, value);
                return value;
            }
        }

        /// <summary>
        /// Removes the specified request from the queue.
        /// </summary>
        /// <param name="key"><see cref="DebouncerKey"/>The key associated with the request to remove.</param>
        /// <returns><c>true</c> if the request was found and removed; otherwise, <c>false</c>.</returns>
        public bool TryRemove(DebouncerKey key)
        {
            lock (syncLock)
            {
                // Scans every group because the set records only membership, not priority. The
                // loop returns right after the helper may remove a dictionary entry, so the
                // enumerator is never advanced after the dictionary has changed.
                foreach (KeyValuePair<DebouncePriority, LinkedList<DebouncerKey>> keyValuePair in priorityQueue)
                {
                    if (keyValuePair.Value?.Remove(key) is true)
                    {
                        this.RemoveFromLookupAndClearGroupIfRequired(keyValuePair.Key, key);
                        return true;
                    }
                }

                // Also returned for a key that was never queued; the set is left unchanged in that
                // case.
                return false;
            }
        }

        /// <summary>
        /// Clears all requests in the queue.
        /// </summary>
        public void Clear()
        {
            lock (syncLock)
            {
                this.objInfoLookup.Clear();
                this.priorityQueue.Clear();
            }
        }

        /// <summary>
        /// Removes the specified request from the lookup set, and if the group for the priority is empty, removes that group from the priority queue.
        /// </summary>
        /// <param name="priority">The <see cref="DebouncePriority"/> of the group.</param>
        /// <param name="objectInfo">The <see cref="DebouncerKey"/> object info object.</param>
        private void RemoveFromLookupAndClearGroupIfRequired(DebouncePriority priority, DebouncerKey objectInfo)
        {
            lock (syncLock)
            {
                this.objInfoLookup.Remove(objectInfo);

                // Indexing the dictionary assumes the priority group still exists. Both callers
                // meet this, since each has just removed a key from that same group.
                if (this.priorityQueue[priority].Count is 0)
                {
                    //Cleaning up once we know it is empty
                    this.priorityQueue.Remove(priority);
                }
            }
        }
    }
}
