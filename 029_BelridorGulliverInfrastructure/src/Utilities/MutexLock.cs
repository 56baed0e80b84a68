/*
 * Holds a named system mutex, which other processes can open by the same name, from construction
 * until Dispose; the constructor blocks with no timeout until ownership is gained.
 */
using System;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public sealed class MutexLock : IDisposable
    {
        private readonly Mutex _mutex;
        private bool _acquired;

        public MutexLock(string mutexName)
        {
            // A named mutex elsewhere than on Windows is a file, whose name takes no '/' (callers name it by a path).
            this._mutex = new Mutex(false, OperatingSystem.IsWindows() ? mutexName : mutexName.Replace('/', '_'));

            try
            {
                this._mutex.WaitOne();
                this._acquired = true;
            }
            catch (AbandonedMutexException)
            {
                // apparently another thread did not release this
                // mutex explicitly before exiting, but we acquired it
                // anyway
                this._acquired = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (this._acquired)
            {
                // ReleaseMutex must run on the thread that acquired the mutex, so dispose on the
                // constructing thread; resetting _acquired keeps a second Dispose from releasing
                // again.
                this._mutex.ReleaseMutex();
                this._acquired = false;
            }

            this._mutex.Close();
        }

        #endregion
    }
}
