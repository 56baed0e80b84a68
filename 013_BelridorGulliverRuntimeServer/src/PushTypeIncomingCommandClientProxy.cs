/*
 * Pushes updates to one subscribed client on a timer whose period comes from the client's
 * subscription policy. With a zero interval no timer is created and nothing is pushed. Each tick
 * calls UpdateRealClient, but a flag of each proxy lets only one of its ticks run it at a time.
 * Ticks that find the flag taken are counted, across all proxies of this type, and dropped.
 * MarkAsValid and MarkAsInvalid switch the tick period between the policy interval and 5000 ms as
 * the client's validity changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Timers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.RuntimeServer
{
    public class PushTypeIncomingCommandClientProxy : PullTypeIncomingCommandClientProxy
    {
        #region "Instance Variables"

        private Timer timer;
        private int timeIntervalForValidClients;
        /// <summary>
        /// The guard flag is kept per client; the skip count is static and shared by every proxy
        /// of this type.
        /// </summary>
        private int syncPoint;
        private static int numSkipped = 0;
        #endregion

        #region "Public Functions"
        public PushTypeIncomingCommandClientProxy(IMonitorObserver client) : base(client)
        {
            if (client.GetSubscriptionPolicy().PushTimerInterval != 0)
            {
                timeIntervalForValidClients = client.GetSubscriptionPolicy().PushTimerInterval;
                timer = new Timer(timeIntervalForValidClients);
                StartTimer();
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region "Private Functions"

        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The base is disposed first; the timer is then stopped and its handler detached,
                // so no later tick reaches timer_Elapsed.
                base.Dispose();
                StopTimer();
                timer?.Dispose();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catching exceptions globally must be disposed silently")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "")]
        private void timer_Elapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                // CompareExchange sets the flag from 0 to 1 and returns the old value, so only a
                // caller that saw 0 proceeds. Example: two ticks overlap; the first sees 0 and
                // runs UpdateRealClient, the second sees 1 and only increments numSkipped.
                if (Interlocked.CompareExchange(ref syncPoint, 1, 0) == 0)
                {
                    Thread.CurrentThread.Name = "inside PushTypeIncomingCLient proxy thread";

                    try
                    {
                        UpdateRealClient();
                    }
                    finally
                    {
                        syncPoint = 0;
                    }
                }
                else
                {
                    numSkipped++;
                }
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

        public override void MarkAsInvalid()
        {
            // Validity is checked before it is changed, so the period drops to 5000 ms only on a
            // valid-to-invalid transition; an already invalid client keeps its current period.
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
                // The policy interval is restored only on an invalid-to-valid transition; a zero
                // policy interval leaves the period as it is.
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
        }

        private void StartTimer()
        {
            if (timer != null)
            {
                timer.Elapsed += timer_Elapsed;
                timer.Start();
            }
        }


        #endregion
    }
}
