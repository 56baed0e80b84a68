/*
 * The acquire and release helpers that the scoped lock wrappers in ReaderWriterLockSlim.cs call:
 * the first commit names Locks but holds no declaration. A read lock is taken as an upgradeable
 * read, so its holder may also take the write lock; a read-only lock is a plain shared read.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    internal static class Locks
    {
        public static void GetReadLock(System.Threading.ReaderWriterLockSlim locks) => locks.EnterUpgradeableReadLock();

        public static void ReleaseReadLock(System.Threading.ReaderWriterLockSlim locks) => locks.ExitUpgradeableReadLock();

        public static void GetReadOnlyLock(System.Threading.ReaderWriterLockSlim locks) => locks.EnterReadLock();

        public static void ReleaseReadOnlyLock(System.Threading.ReaderWriterLockSlim locks) => locks.ExitReadLock();

        public static void GetWriteLock(System.Threading.ReaderWriterLockSlim locks) => locks.EnterWriteLock();

        public static void ReleaseWriteLock(System.Threading.ReaderWriterLockSlim locks) => locks.ExitWriteLock();
    }
}
