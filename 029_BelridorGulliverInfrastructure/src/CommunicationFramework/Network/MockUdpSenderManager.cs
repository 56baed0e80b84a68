/*
 * Routes outgoing messages to one MockUdpSender per system id, so each sender keeps the buffers
 * sent to that system. A sender is created on first use from the topology's UDP address for the id
 * and the topology port. Only first attempts are recorded, and Dispose disposes every sender.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.NetworkFramework;
using System.Net;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    internal class MockUdpSenderManager : IMessageHandler, IDisposable
    {
        #region Private Fields
        private Dictionary<ushort, MockUdpSender> senders;
        private Object locker = new Object();
        #endregion Private Fields

        #region Constructors
        public MockUdpSenderManager()
        {
            senders = new Dictionary<ushort, MockUdpSender>();
        }
        #endregion Constructors

        /// <summary>
        /// Returns the live dictionary, not a copy, and reads through it are not guarded by locker.
        /// </summary>
        public Dictionary<ushort, MockUdpSender> UdpSenders { get { return this.senders; } }

        #region IMessageHandler Members

        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken=default(CancellationToken))
        {
            lock (locker)
            {
                ushort systemID = msg.Header.SystemId;
                // The address is looked up on every call but is used only when a new sender is
                // created.
                IPAddress address = CommunicationManager.Instance.Topology.GetAddress(systemID, CommunicationProtocolType.Udp);
                if (!senders.ContainsKey(systemID))
                { 
                    int port = CommunicationManager.Instance.Topology.Port;
                    MockUdpSender sender = new MockUdpSender(address, port);
                    senders.Add(systemID, sender);
                }
                // Retries create the sender if it is missing but add no buffer. For example, a
                // message with Attempt 2 leaves BuffersToSend unchanged.
                if (msg.Header.Attempt == 0)
                {
                    senders[systemID].SendMessage(msg.FullBuffer);
                }
            }
        }

        #endregion IMessageHandler Members

        #region IDisposable Members
        /// <summary>
        /// Performs the details required to free this instance's resources.
        /// </summary>
        public void Dispose()
        {
            //Dispose all the senders
            foreach (KeyValuePair<ushort, MockUdpSender> senderPair in senders)
            {
                // After this, a sender's buffer list is null, so LastBufferToSend and SendMessage
                // on it no longer work.
                senderPair.Value.Dispose();
            }
        }
        #endregion
    }
}
