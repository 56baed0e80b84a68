/*
 * Buffers incoming command values for one client and delivers them as a batch when
 * UpdateRealClient is called. OnIncomingCommand and UpdateRealClient share lockObject, so no
 * command can be added between the send and the clear that follows it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    public class PullTypeIncomingCommandClientProxy : IncomingCommandClientProxy
    {
        #region fields
        private List<IncomingCommandValue> pendingDataSet = new List<IncomingCommandValue>();
        private readonly object lockObject = new object();
        #endregion fields

        #region constructor
        public PullTypeIncomingCommandClientProxy(IMonitorObserver client)
            : base(client)
        {        
        }
        #endregion constructor

        #region public methods

        public List<IncomingCommandValue> PendingDataSet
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
        /// <summary>
        /// Empties the queue under the lock before disposing the base proxy, so a concurrent
        /// UpdateRealClient sees either the full batch or none of it.
        /// </summary>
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
        /// Only queues the command; nothing is sent until UpdateRealClient runs.
        /// </summary>
        public override void OnIncomingCommand(IncomingCommandValue commandValue)
        {
            lock (lockObject)
            {
                pendingDataSet.Add(commandValue);
            }
        }

        /// <summary>
        /// Unlike the activity proxy, an empty queue returns at once without pinging the client.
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
                        RealClient.Update(pendingDataSet);
                        // The batch is cleared only after Ping and Update have both returned.
                        pendingDataSet.Clear();
                    }
                    catch (SocketException)
                    {
                        // A SocketException keeps the commands queued for the next call; other
                        // exceptions reach the caller.
                        return;
                    }
                }
            }
        }
        #endregion public methods
    }
}
