/*
 * Implements a one-shot, restartable delay on System.Timers.Timer. Start replaces any pending
 * timer with a new non-repeating one that invokes the callback. Reset restarts the countdown of
 * the current timer with a new delay, and Stop detaches the handler and disposes the timer. All
 * three share the timer and handler fields under one lock. Dispose marks the instance once through
 * an interlocked flag, so later Start or Reset calls throw ObjectDisposedException.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;

[BelridorLogging]
public class SystemTimerService : ITimerService, IDisposable
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Applies a lock on the <see cref="timer"> or <see cref="elapsed">.
    /// Also encompasses <see cref="disposed"/>.
    /// </summary>
    private readonly object timerLock = new object();

    /// <summary>
    /// System.Timers.Timer instance for timing operations.
    /// </summary>
    private System.Timers.Timer? timer;

    /// <summary>
    /// Retains current stated action instead of re-allocating on <see cref="Reset(TimeSpan)"/> calls.
    /// </summary>
    private System.Timers.ElapsedEventHandler? elapsed;

    /// <summary>
    /// The identifier if the instance has been disposed or not.
    /// Non-zero indicates it is disposed.
    /// </summary>
    private int disposed = 0;

    /// <inheritdoc/>
    public void Start(TimeSpan delay, Action? callback)
    {
        ObjectDisposedException.ThrowIf(disposed != 0, nameof(SystemTimerService));
        lock (timerLock)
        {
            // Monitor locks are reentrant, so calling Stop while already holding timerLock
            // discards the previous timer without deadlocking, and a Start never leaves two timers
            // pending.
            Stop();

            elapsed = new System.Timers.ElapsedEventHandler((_, _) =>
            {
                callback?.Invoke();
            });
            timer = new System.Timers.Timer(delay.TotalMilliseconds);
            timer.Elapsed += elapsed;
            // AutoReset false makes the callback run once, and Enabled true starts the countdown.
            // The handler then runs on a thread-pool thread, not under timerLock.
            timer.AutoReset = false;
            timer.Enabled = true;
        }
    }

    /// <inheritdoc/>
    public void Reset(TimeSpan newDelay)
    {
        ObjectDisposedException.ThrowIf(disposed != 0, nameof(SystemTimerService));
        lock (timerLock)
        {
            if (timer == null)
            {
                Log.LogWarning("Reset called with no active timer.");
                return;
            }
            // descheduled the pending action, update delay, and reschedule
            timer.Stop();
            // After the one-shot has fired the timer field is still set, so Reset arms it again
            // and the callback runs one more time. Only Stop or a new Start clears it.
            timer.Interval = newDelay.TotalMilliseconds;
            timer.Start();
        }
    }

    /// <inheritdoc/>
    public void Stop()
    {
        lock (timerLock)
        {
            if (timer != null)
            {
                timer.Elapsed -= elapsed;
            }
            var timerBackup = timer;
            timer = null;
            elapsed = null;
            // System.Timers.Timer does not throw if previously disposed.
            // Also a null call is a no-op.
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
        // Only the first call flips disposed from 0 to 1, so repeated Dispose calls do nothing.
        // The finalizer path passes false and skips Stop.
        if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
        {
            if (disposing)
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Finalizer for <see cref="SystemTimerService"/>.
    /// </summary>
    ~SystemTimerService()
    {
        Dispose(false);
    }
}
