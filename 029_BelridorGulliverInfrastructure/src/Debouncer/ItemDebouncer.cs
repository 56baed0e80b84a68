/*
 * Runs one timer per key. The first StartDebounce starts a timer with a delay taken from a feature
 * flag, and further calls while it runs reset it, so the callback fires once, one delay after the
 * last call. On expiry, the active flag is cleared and the timer stopped under the lock; the
 * callback is then invoked outside the lock, so a StartDebounce made after that begins a new
 * cycle.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public class ItemDebouncer : IItemDebouncer, IDisposable
    {
        private readonly TimeSpan debounceDelay;
        private readonly Action onDebounceCompleted;
        private bool isDebounceActive;
        private readonly ITimerService timerService;
        private readonly object timerLock = new();
        private int disposed = 0;

        public ItemDebouncer(Action onDebounceCompleted, ITimerService timerService)
        {
            this.onDebounceCompleted = onDebounceCompleted ?? throw new ArgumentNullException(nameof(onDebounceCompleted));
            this.timerService = timerService ?? throw new ArgumentNullException(nameof(timerService)); ;
            // The delay is read once here; later changes to the flag do not affect an existing
            // instance.
            debounceDelay = TimeSpan.FromMilliseconds(FeatureFlagType.ItemDebouncerDebounceTimeInMilliseconds.GetFeatureFlagIntValue());            
        }

        private void OnDebounceExpired()
        {
            lock (timerLock)
            {
                isDebounceActive = false;
                timerService.Stop();
            }
            // Invoked outside timerLock, so the callback's removal and enqueue work does not hold
            // this instance's lock.
            onDebounceCompleted.Invoke();
        }

        public void StartDebounce()
        {
            // Calling StartDebounce after Dispose throws instead of touching the disposed timer.
            ObjectDisposedException.ThrowIf(disposed != 0, nameof(ItemDebouncer));            

            lock (timerLock)
            {
                if (isDebounceActive)
                {
                    timerService.Reset(debounceDelay);
                    return;
                }

                isDebounceActive = true;
                timerService.Start(debounceDelay, OnDebounceExpired);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected Dispose pattern to allow derived classes to override cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            // Only the first Dispose call disposes the timer.
            if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
            {
                if (disposing)
                    timerService.Dispose();
            }

        }

        // Finalizer
        ~ItemDebouncer()
        {
            Dispose(false);
        }
    }
}
