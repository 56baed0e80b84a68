/*
 * Pushes changed monitor values to one subscribed client from a background loop that runs for the
 * proxy's lifetime. The constructor starts an optional timer, sized from the client's push
 * interval, and launches WaitForData on a pool task. Each timer tick only signals canContinue. The
 * loop drains the pending set, reads current values from the monitor cache, pings the client and
 * sends them, then waits for the next tick or for the timer's interval. A socket failure marks the
 * client invalid, which slows the timer to 5000 ms and holds back pending data until a ping
 * succeeds. Dispose wakes the loop, waits for any send in progress to finish, then tears down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Timer = System.Timers.Timer;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging]
    [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body", Justification = "")]
    public class PushTypeMonitorClientProxy : PullTypeMonitorClientProxy
    {
        private static ILogger<PushTypeMonitorClientProxy> Log => BelridorLogging<PushTypeMonitorClientProxy>.Log;

        #region "Private Event Handlers"

        /// <summary>
        /// Runs on a timer thread and only releases the wait at the end of the WaitForData loop, so
        /// the sending itself never happens on the timer thread.
        /// </summary>
        private void timer_Elapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                Thread.CurrentThread.Name = "inside PushTypeMoitorCLient proxy thread";
                canContinue.Set();
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
            }
        }
        #endregion

        #region "Instance Variables"

        private Timer timer;
        /// <summary>
        /// Wakes the loop early: it is set by each tick and by Dispose, and the loop resets it at
        /// the start of every pass.
        /// </summary>
        private ManualResetEvent canContinue = new ManualResetEvent(true);
        /// <summary>
        /// Signalled whenever the loop is not in the middle of a send. Dispose waits on it so base
        /// resources are not released during a send; it starts signalled so Dispose does not block
        /// before the first send.
        /// </summary>
        private ManualResetEvent canAbort = new ManualResetEvent(true);
        private CancellationTokenSource tokenSource;
        private bool stopRequested;
        private int timeIntervalForValidClients;

        #endregion "Instance Variables"

        #region Public Function

        public PushTypeMonitorClientProxy(IMonitorObserver monitorClient) : base(monitorClient)
        {
            if (monitorClient.GetSubscriptionPolicy().PushTimerInterval != 0)
            {
                timeIntervalForValidClients = monitorClient.GetSubscriptionPolicy().PushTimerInterval;
                timer = new Timer(timeIntervalForValidClients);
            }
            // StartTimer does nothing when no timer was created, but the loop is started in both
            // cases.
            StartTimer();
            // An async void method returns at its first await, so the constructor does not block
            // on the loop.
            WaitForDataAsync();
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion "Public Function"

        #region Private Functions

        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Wakes the loop if it is waiting, then blocks until the current pass has finished
                // sending.
                canContinue.Set();
                lock (canAbort)
                {
                    stopRequested = true;
                }
                canAbort.WaitOne();
                base.Dispose();
                StopTimer();
                timer?.Dispose();
                try
                {
                    if (tokenSource != null)
                    {
                        // The loop itself checks pendingDataSet.IsDisposed, not this token, so
                        // cancelling only matters for a task that has not started yet.
                        tokenSource.Cancel();
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (AggregateException)
                {
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catching exceptions globally must be disposed silently")]
        [SuppressMessage("Microsoft.Reliability", "CA2007:DoNotDirectlyAwaitATask", Justification = "False Alarm")]
        private async void WaitForDataAsync()
        {
            tokenSource = new CancellationTokenSource();
            try
            {
                // Task.Run observes the token only before the delegate starts; a cancel at that
                // point surfaces here as TaskCanceledException.
                await Task.Run(() => WaitForData(), tokenSource.Token);
            }
            catch (TaskCanceledException tc)
            {
                // Setting canAbort releases any Dispose waiting on it; the exception is reported
                // only if Set returns false.
                if (!canAbort.Set())
                { ExceptionProcessor.ProcessException(tc, ExceptionSeverity.Medium); }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catching exceptions globally must be disposed silently")]
        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", Justification = "")]
        private void WaitForData()
        {
            try
            {
                // Every pass either sends or pings, so the client's validity is refreshed on each
                // tick even when there is nothing to push.
                while (!pendingDataSet.IsDisposed)
                {
                    // The event is reset before the work rather than after it. A tick that arrives
                    // while this pass is sending leaves it set, so the next wait returns at once
                    // instead of losing that tick.
                    canContinue.Reset();
                    // A requested stop ends the loop; otherwise Dispose waits from here until the
                    // Set after this pass.
                    lock (canAbort)
                    {
                        if (stopRequested)
                        {
                            break;
                        }
                        canAbort.Reset();
                    }
                    // Pending identifiers stay queued while the client is invalid. They are all
                    // sent together on the first pass after a ping has marked it valid again.
                    if (pendingDataSet.Count > 0 && MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId))
                    {
                        var monitorIdentifiers = pendingDataSet.DequeueAll();
                        var texts = new List<MonitorValue>();

                        foreach (MonitorIdentifier monitorId in monitorIdentifiers)
                        {
                            // Identifiers whose cached value or parameter value is null are
                            // dropped, so the client may get fewer values than were pending, or
                            // none.
                            MonitorValue value = MonitorCache.Instance.GetOutOfToleranceValueOrLastUpdatedValue(this, monitorId);
                            if (value != null && value.ParameterValue != null)
                            {
                                texts.Add(value);
                            }
                        }

                        try
                        {
                            // The ping comes before the update, so a dead connection is found
                            // before the batch is sent; an empty list still gets a ping and a
                            // validity mark.
                            realMonitorClient.Ping();

                            if (texts.Count > 0)
                            {
                                realMonitorClient.Update(texts); 
                            }

                            MarkAsValid();
                        }
                        catch (SocketException)
                        {
                            // Only SocketException changes validity; other exceptions end the loop
                            // through the outer handlers.
                            MarkAsInvalid();
                        }
                    }
                    else
                    {
                        try
                        {
                            realMonitorClient.Ping();
                            MarkAsValid();
                        }
                        catch (SocketException)
                        {
                            MarkAsInvalid();
                        }
                    }
                    canAbort.Set();
                    // Waits until a tick or Dispose sets canContinue, or at most the timer's
                    // current interval in ms when there is a timer. Example: with a 1000 ms policy,
                    // once MarkAsInvalid raises the interval an invalid client is polled every 5000 ms.
                    canContinue.WaitOne(timer != null ? (int)timer.Interval : Timeout.Infinite, false);
                }
            }
            catch (ObjectDisposedException ef)
            {
                // Reached when pendingDataSet is disposed while in use; the loop ends with a log
                // entry.
                Log.LogError(ef, $"PushTypeMonitorClientProxy : ReadAllReaderWriterQueue is disposed ");
            }
            catch (ThreadAbortException tae)
            {
                if (!canAbort.Set())
                { ExceptionProcessor.ProcessException(tae, ExceptionSeverity.Medium); }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
            }
            finally
            {
                canAbort.Set();
            }
        }

        public override void MarkAsInvalid()
        {
            // Set to 5000 ms only on a valid-to-invalid transition. This lengthens both the tick
            // period and the loop's wait timeout.
            if (timer != null && MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId))
            {
                timer.Interval = 5000;
            }
            MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
        }

        public override void MarkAsValid()
        {
            if (!MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId))
            {
                // Restores the policy period on an invalid-to-valid transition; a zero policy
                // interval leaves it unchanged.
                if (timeIntervalForValidClients != 0)
                {
                    timer.Interval = timeIntervalForValidClients;
                }
            }
            MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= timer_Elapsed;
            }
            // Reset after the handler is detached, so with no more ticks the loop waits its full
            // timeout instead of running again at once.
            canContinue.Reset();
        }

        private void StartTimer()
        {
            if (timer != null)
            {
                timer.Elapsed += timer_Elapsed;
                timer.Start();
            }
        }
        #endregion "Private Functions"
    }
}
