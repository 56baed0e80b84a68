/*
 * Provides scoped wrappers over a ReaderWriterLockSlim. The constructor acquires a lock through
 * the static Locks helpers, and Dispose releases it through the matching helper. A using block
 * therefore pairs each acquire with one release, even when the body throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    internal abstract class BaseLock : IDisposable
    {
        /// <summary>
        /// The shared lock comes from the caller; the wrapper neither owns nor disposes it.
        /// </summary>
        protected System.Threading.ReaderWriterLockSlim _Locks;
        public BaseLock(System.Threading.ReaderWriterLockSlim locks)
        {
            _Locks = locks;
        }
        /// <summary>
        /// Each Dispose call performs a release, so each wrapper must be disposed exactly once.
        /// </summary>
        public abstract void Dispose();
    }

    internal class ReadLock : BaseLock
    {
        public ReadLock(System.Threading.ReaderWriterLockSlim locks) : base(locks)
        {
            Locks.GetReadLock(_Locks);
        }

        public override void Dispose()
        {
            Locks.ReleaseReadLock(_Locks);
        }
    }

    internal class ReadOnlyLock : BaseLock
    {
        public ReadOnlyLock(System.Threading.ReaderWriterLockSlim locks) : base(locks)
        {
            Locks.GetReadOnlyLock(_Locks);
        }

        public override void Dispose()
        {
            Locks.ReleaseReadOnlyLock(_Locks);
        }
    }

    internal class WriteLock : BaseLock
    {
        public WriteLock(System.Threading.ReaderWriterLockSlim locks) : base(locks)
        {
            Locks.GetWriteLock(_Locks);
        }

        public override void Dispose()
        {
            Locks.ReleaseWriteLock(_Locks);
        }
    }
}
