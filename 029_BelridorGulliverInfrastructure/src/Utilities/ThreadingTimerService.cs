/*
 * Provides the same one-shot, restartable delay as the System.Timers version, built on
 * System.Threading.Timer with a single due time and an infinite period. Start stores the callback
 * in a field that the timer delegate reads when it fires. Reset moves the due time with Change.
 * Stop clears both fields and disposes the timer, and all of this happens under one lock.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

[BelridorLogging]
public class ThreadingTimerService : ITimerService, IDisposable
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }


    /// <summary>
    /// Applies a lock on the <see cref="timer">.
    /// Also encompasses <see cref="disposed"/>.
    /// </summary>
    private readonly object timerLock = new object();

    /// <summary>
    /// System.Threading.Timer instance for timing operations.
    /// </summary>
    private System.Threading.Timer? timer;

    /// <summary>
    /// Retains current stated action instead of re-allocating on <see cref="Reset(TimeSpan)"/>> calls.
    /// </summary>
    private Action? callback;

    /// <summary>
    /// The identifier if the instance has been disposed or not.
    /// Non-zero indicates it is disposed.
    /// </summary>
    private int disposed = 0;

    /// <inheritdoc/>
    public void Start(TimeSpan delay, Action? callback)
    {
        ObjectDisposedException.ThrowIf(disposed != 0, nameof(ThreadingTimerService));
        lock (timerLock)
        {
            Stop();

            this.callback = callback;
            // The callback field is set before the timer exists, so even a zero delay, which fires
            // at once, finds it in place. The infinite period keeps the timer from repeating.
            System.Threading.Timer? created = null;
            created = new System.Threading.Timer(
                _ =>
                {
                    // Reads the field rather than the captured parameter, so once Stop has set it
                    // to null, a tick already queued does nothing.
                    Action? current;
                    lock (timerLock)
                    {
                        if (!ReferenceEquals(timer, created))
                        {
                            return;
                        }

                        current = this.callback;
                    }

                    current?.Invoke();
                },
                null,
                delay,
                System.Threading.Timeout.InfiniteTimeSpan);
            timer = created;
        }
    }

    /// <inheritdoc/>
    public void Reset(TimeSpan newDelay)
    {
        ObjectDisposedException.ThrowIf(disposed != 0, nameof(ThreadingTimerService));
        lock (timerLock)
        {
            if (timer == null)
            {
                Log.LogWarning("Reset called with no active timer.");
                return;
            }
            // Change counts the new due time from now, even after the timer has already fired,
            // which schedules the callback again.
            timer.Change(newDelay, System.Threading.Timeout.InfiniteTimeSpan);
        }
    }

    /// <inheritdoc/>
    public void Stop()
    {
        lock (timerLock)
        {
            System.Threading.Timer? timerBackup = timer;
            timer = null;
            callback = null;
            timerBackup?.Dispose();
        }
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resource used by this instance.
    /// </summary>
    /// <param name="disposing">Whether the Dispose() method has been invoked.</param>
    protected virtual void Dispose(bool disposing)
    {
        // The interlocked flag means Dispose runs its work only once. The finalizer path does not
        // call Stop.
        if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
        {
            if (disposing)
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Finalizer for <see cref="ThreadingTimerService"/>.
    /// </summary>
    ~ThreadingTimerService()
    {
        Dispose(false);
    }
}
