/*
 * Buffers activity values for one client so they can be delivered in batches. OnActivity appends
 * to pendingDataSet under lockObject. UpdateRealClient pings the client and sends the whole batch
 * under the same lock, clearing it only after Update returns. A SocketException leaves the batch
 * in place for the next attempt, and Dispose empties the buffer before disposing the base proxy.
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
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging()]
    public class PullTypeActivityClientProxy : ActivityClientProxy
    {
        private static ILogger<PullTypeActivityClientProxy> Log =>
            BelridorLogging<PullTypeActivityClientProxy>.Log;

        #region fields
        /// <summary>
        /// Shared between OnActivity, UpdateRealClient and Dispose, each of which takes lockObject
        /// before touching it.
        /// </summary>
        private List<ActivityValue> pendingDataSet = new List<ActivityValue>();
        private readonly object lockObject = new object();
        /// <summary>
        /// Registered under a name with a fresh Guid, so each proxy instance gets its own tracker.
        /// It is given the size of each batch just before the batch is sent.
        /// </summary>
        HighWaterMarkTracker<int> actValueCountHighWaterMark =
            DiagnosticDataManager.RegisterHighWaterMarkTracker<int
        >(
            nameof(PullTypeActivityClientProxy),
            @"Activity Value High Watermark Counter " + Guid.NewGuid().ToString());
        #endregion fields

        #region constructor
        public PullTypeActivityClientProxy(IMonitorObserver client)
            : base(client)
        {           
        }
        #endregion constructor

        #region public methods
        public List<ActivityValue> PendingDataSet
        {
            get
            {
                return pendingDataSet;
            }
        }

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
                lock (lockObject)
                {
                    pendingDataSet.Clear();
                }

                base.Dispose();
            }

        }
        #endregion

        #region public methods
        /// <summary>
        /// Only queues the value; delivery happens in UpdateRealClient.
        /// </summary>
        public override void OnActivity(ActivityValue activityValue)
        {
            lock (lockObject)
            {
                pendingDataSet.Add(activityValue);
            }
        }

        /// <summary>
        /// Holding the lock for the whole send blocks OnActivity until the client call returns. No
        /// value can then arrive between Update and Clear and be lost by the clear.
        /// </summary>
        public void UpdateRealClient()
        {
            lock (lockObject)
            {
                // Return without checking isdisposed. In NIC 2 basic block mode of operation, we will not have any specific events, ping is replacement of isdisposed.
                if (pendingDataSet.Count > 0)
                {
                    try
                    {
                        ((IPingable)RealClient).Ping();
                        if(actValueCountHighWaterMark != null)
                        {
                            actValueCountHighWaterMark.SetValue(pendingDataSet.Count);
                        }
                        
                        RealClient.Update(pendingDataSet);
                        // Clearing after Update means a failed ping or send keeps the values for
                        // the next call.
                        pendingDataSet.Clear();
                    }
                    catch (SocketException)
                    {
                        // Only socket failures are swallowed. Any other exception from Ping or
                        // Update reaches the caller with the batch still queued.
                        return;
                    }
                }
                else
                {
                    // An empty buffer still pings the client on every call.
                    try
                    {
                        ((IPingable)RealClient).Ping();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                }
            }
        }
        #endregion public methods
    }
}
