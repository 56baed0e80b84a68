/*
 * Delivers monitor values to one client on request. The queue inherited from MonitorClientProxy
 * holds monitor ids. UpdateRealMonitorClient dequeues them all, looks up each id's value in
 * MonitorCache, pings the client and sends the values that exist. With an empty queue it only
 * pings the client.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging()]
    public class PullTypeMonitorClientProxy : MonitorClientProxy
    {
        private static ILogger<PullTypeMonitorClientProxy> Log =>
            BelridorLogging<PullTypeMonitorClientProxy>.Log;
        /// <summary>
        /// Named with a fresh Guid so each proxy instance has its own tracker. It receives the
        /// number of values in each send.
        /// </summary>
        HighWaterMarkTracker<int> monValueCountHighWaterMark =
           DiagnosticDataManager.RegisterHighWaterMarkTracker<int>(
               nameof(PullTypeMonitorClientProxy),
               @"Monitor Value High Watermark Counter " + Guid.NewGuid().ToString());

        #region constructor
        public PullTypeMonitorClientProxy(IMonitorObserver monitorClient)
            : base(monitorClient)
        {            
        }
        #endregion constructor

        #region public methods

        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region protected methods
        protected void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                base.Dispose();
            }

        }
        #endregion

        #region public methods

        /// <summary>
        /// Values are resolved from the cache at send time, so the client gets the value the cache
        /// picks for this proxy now, not the value held when the id was queued.
        /// </summary>
        public void UpdateRealMonitorClient()
        {
            // Return without checking isdisposed. In NIC 2 basic block mode of operation, we will not have any specific events, ping is replacement of isdisposed.
            if (pendingDataSet.Count > 0)
            {
                List<MonitorValue> pendingData = new List<MonitorValue>();

                // Ids leave the queue here, before the client is pinged, so a ping or send that
                // throws SocketException means this batch is not delivered.
                foreach (MonitorIdentifier nextId in pendingDataSet.DequeueAll())
                {
                    MonitorValue value =
                        MonitorCache.Instance.GetOutOfToleranceValueOrLastUpdatedValue(
                        this, nextId);
                    // Ids with no cached value, or with a null value, are dropped. If every id is
                    // dropped, the client still receives an empty list.
                    if (value != null && value.ParameterValue != null)
                    {
                        pendingData.Add(value);
                    }
                }

                try
                {

                    ((IPingable)realMonitorClient).Ping();
                    if(monValueCountHighWaterMark != null)
                    {
                        // The tracker sees the count after dropping, not the number of ids
                        // dequeued.
                        monValueCountHighWaterMark.SetValue(pendingData.Count);
                    }
                    realMonitorClient.Update(pendingData);
                }
                catch (SocketException)
                {
                    return;
                }
            }
            else
            {
                try
                {
                    ((IPingable)realMonitorClient).Ping();
                }
                catch (SocketException)
                {
                    return;
                }
            }
        }
        #endregion public methods
    }
}
