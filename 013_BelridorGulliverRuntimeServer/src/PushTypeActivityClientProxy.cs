/*
 * Turns the pull activity proxy into a push proxy by calling UpdateRealClient from a
 * System.Timers.Timer. The timer's interval comes from the client's subscription policy. Ticks run
 * on pool threads, so an Interlocked guard skips a tick while another is still sending.
 * MarkAsInvalid slows the timer to 5000 ms, MarkAsValid restores the policy interval, and Dispose
 * stops the timer after the base proxy has been disposed.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Timers;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging()]
    public class PushTypeActivityClientProxy : PullTypeActivityClientProxy
    {
        private System.Timers.Timer timer;
        /// <summary>
        /// 0 when no tick is running and 1 while one is. The guard belongs to each instance, while
        /// numSkipped is static and shared by all instances of this class.
        /// </summary>
        private int syncPoint;
        private static int numSkipped = 0;
        /// <summary>
        /// Kept so MarkAsValid can restore the interval after MarkAsInvalid changed it.
        /// </summary>
        int timeIntervalForValidClients;
        private static ILogger<PushTypeActivityClientProxy> Log =>
            BelridorLogging<PushTypeActivityClientProxy>.Log;
        public PushTypeActivityClientProxy(IMonitorObserver client)
            : base(client)
        {
            // The interval is in milliseconds, as System.Timers.Timer takes it. With 0 no timer is
            // made, so StartTimer, StopTimer and both interval changes do nothing.
            if (client.GetSubscriptionPolicy().PushTimerInterval != 0)
            { 
                timeIntervalForValidClients = client.GetSubscriptionPolicy().PushTimerInterval;
                timer = new System.Timers.Timer(timeIntervalForValidClients);
                StartTimer();
            }
            //don't start the timer up if the pushInterval was set for 0
            //since this ActivityConfig is only one-time use
        }
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #region private Methods
        /// <summary>
        /// Base disposal empties the queue first; then the timer is stopped and its handler
        /// removed.
        /// </summary>
        private protected void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                base.Dispose();
                this.StopTimer();
                timer?.Dispose();
            }
        }

        /// <summary>
        /// Timer callback event handler
        /// </summary>
        private void timer_Elapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                // Use interlocked to determine whether we are currently in this
                // callback routine or the previous callback routine is taking a long time
                if (Interlocked.CompareExchange(ref syncPoint, 1, 0) == 0)
                {
                    try
                    {
                        System.Threading.Thread.CurrentThread.Name = "insidepushtypeactivityclientproxy thread";
                        UpdateRealClient();
                    }
                    finally
                    {
                        // Releases the guard so a later tick can send.
                        syncPoint = 0;
                    }
                }
                else
                {
                    //skip timer_Elapsed, since we are in right now
                    numSkipped++;
                    Log.LogDebug("PushType ActivityCleintProxy Number of Timer_Elapsed Skipped: " + numSkipped.ToString());
                }
            }
            catch (OutOfMemoryException)
            {
                // We'll just let the application throw this error, since we cannot recover from it anyway
                throw;
            }
            catch (StackOverflowException)
            {
                // Don't want to catch StackOverflowException
                throw;
            }
            catch (Exception exception)
            {
                // Reported as FATAL rather than rethrown, since System.Timers.Timer would
                // otherwise swallow an exception escaping the handler.
                ExceptionProcessor.ProcessException(
                    exception, ExceptionSeverity.Fatal);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Stops the timer.
        /// </summary>
        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
            }
        }

        /// <summary>
        /// Starts the timer with the push timer interval
        /// </summary>
        private void StartTimer()
        {
            if (timer != null)
            {
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timer.Start();
            }
        }


        /// <summary>
        /// Only the change from valid to invalid slows the timer to 5000 ms. The client is marked
        /// invalid in MonitorClientLifeManager either way.
        /// </summary>
        public override void MarkAsInvalid()
        {
            if(MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId))
            {
                if (timer != null)
                {
                    timer.Interval = 5000;
                }
            }

            MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
        }

        /// <summary>
        /// Only the change from invalid to valid restores the policy interval. A zero interval or
        /// missing timer leaves the interval alone, and the client is marked valid either way.
        /// </summary>
        public override void MarkAsValid()
        {
            if (!MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId))
            {
                if (timeIntervalForValidClients != 0 && timer != null)
                {
                    timer.Interval = timeIntervalForValidClients;
                }
            }

            MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
        }

        #endregion public methods
    }
}
