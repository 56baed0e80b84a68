/*
 * Gives each key its own one-slot semaphore so callers using the same key run one at a time; every
 * Wait must be matched by a Release for the same key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// LockProvider for locking each operations
    /// </summary>
    public class LockProvider<T>
    {
        /// <summary>
        /// Static, so all instances with the same T share one set of semaphores.
        /// </summary>
        private static readonly ConcurrentDictionary<T, SemaphoreSlim> lockDictionary = new ConcurrentDictionary<T, SemaphoreSlim>();

        /// <summary>
        /// Locks a lock.
        /// </summary>
        public void Wait(T lockId)
        {
            while (true)
            {
                SemaphoreSlim semaphoreSlim = lockDictionary.GetOrAdd(lockId, new SemaphoreSlim(1, 1));
                semaphoreSlim.Wait();
                if (lockDictionary.TryGetValue(lockId, out SemaphoreSlim current) && current == semaphoreSlim)
                {
                    return;
                }

                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Unlocks the lock.
        /// </summary>
        public void Release(T lockId)
        {
            if (lockDictionary.TryGetValue(lockId, out SemaphoreSlim semaphoreSlim))
            {
                // Releasing a key more often than it was waited on throws SemaphoreFullException,
                // since the semaphore's maximum count is 1; an unknown key is ignored.
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Releases all semaphores that are not currently held.
        /// </summary>
        public void Reset()
        {
            foreach (KeyValuePair<T, SemaphoreSlim> entry in lockDictionary)
            {
                if (entry.Value.Wait(0))
                {
                    ((ICollection<KeyValuePair<T, SemaphoreSlim>>)lockDictionary).Remove(entry);
                    entry.Value.Release();
                }
            }
        }
    }
}
