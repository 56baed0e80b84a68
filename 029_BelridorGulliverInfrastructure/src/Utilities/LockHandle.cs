/*
 * Reference-counted busy flag rather than a thread lock: Acquire hands out a child handle that
 * raises the owner's count, and disposing that child lowers it. IsUnlocked reports true once every
 * child has been disposed. For example two Acquire calls give a count of 2, and IsUnlocked turns
 * true only after both children are disposed.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public sealed class LockHandle : IDisposable
    {
        private int lockCount;
        private LockHandle parentLockHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="LockHandle"/> class.
        /// </summary>
        public LockHandle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LockHandle"/> class.
        /// </summary>
        /// <param name="parentLockHandle">The parentLockHandle.</param>
        private LockHandle(LockHandle parentLockHandle)
        {
            this.parentLockHandle = parentLockHandle;
            this.parentLockHandle.lockCount++;
        }

        /// <summary>
        /// Gets a value indicating whether [is unlocked].
        /// </summary>
        /// <value><c>true</c> if [is unlocked]; otherwise, <c>false</c>.</value>
        public bool IsUnlocked
        {
            get { return this.lockCount <= 0; }
        }

        /// <summary>
        /// Acquires this instance.
        /// </summary>
        /// <returns>A handle.</returns>
        public IDisposable Acquire()
        {
            return new LockHandle(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this.parentLockHandle != null)
            {
                // Only children change a count; disposing the root does nothing, and disposing one
                // child twice lowers the count twice.
                this.parentLockHandle.lockCount--;
            }
        }
    }
}
