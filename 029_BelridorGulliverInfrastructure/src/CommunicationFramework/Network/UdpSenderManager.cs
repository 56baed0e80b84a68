/*
 * Routes outgoing network messages over UDP, keeping one UdpSender per system id, which is created
 * the first time that id sends. The destination port is the system id plus the topology's port.
 * Unicast messages go to the receiving processor's address at that port, and other messages go to
 * the sender's fixed endpoint. HandleMessage runs entirely under one lock, so sender creation and
 * sends are serialised across callers. Dispose disposes every cached sender.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    [BelridorLogging]
    public class UdpSenderManager : Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler.IMessageHandler, IDisposable
    {
        private readonly object locker = new object();
        /// <summary>
        /// Keyed by the system id from the message header. Each entry owns its socket until this
        /// manager is disposed.
        /// </summary>
        private Dictionary<ushort, UdpSender> senders;
        private bool disposed;

        public UdpSenderManager()
        {
            senders = new Dictionary<ushort, UdpSender>();
        }

        //
        // Function: HandleMessage
        //
        // Description: This function receives a NetworkMessage and sends it out via a Udp MulticastSender.
        //              It attempts to send the message out through every sender it has created
        //

        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default)
        {
            // The lock covers both the dictionary lookup and the send, so two threads cannot
            // create a sender for the same system id.
            lock (locker)
            {
                // First, find the sender that handles this sender's System ID
                ushort senderSystemId = msg.Header.SystemId;
                // Combined with the system id, this gives the destination port. For example,
                // system id 3 and port 5000 give 5003.
                int portNumber = CommunicationManager.Instance.Topology.Port;

                if (!senders.ContainsKey(senderSystemId))
                {
                    // This is the first UDP packet we are sending to this system Id, so we need to create a UDP sender object to manage that
                    try
                    {
                        IPAddress addressToSend = CommunicationManager.Instance.Topology.GetAddress(senderSystemId, CommunicationProtocolType.Udp);
                        // An entry is added only when construction succeeds. After a failure, the
                        // next message for the same id tries again.
                        senders.Add(senderSystemId, new UdpSender(addressToSend, Convert.ToInt32(senderSystemId + portNumber)));
                    }
                    catch (ArgumentException)
                    {
                        // GetAddress does not know the system id. The message is logged and not
                        // sent.
                        Log.LogInformation(
                            "Unable to find system id in database; so unable to send message out. {Message}",
                            msg.ToString());
                        //Dump the exception for now.
                    }
                    catch (SocketException socketException)
                    {
                        // Socket creation or binding failed. It is only logged, so no sender
                        // exists and nothing is sent.
                        Log.LogError(socketException);
                    }
                }

                // Then, send the message out via the sender that talks to this System Id
                if (senders.ContainsKey(senderSystemId))
                {
                    try
                    {
                        UdpSender sender = senders[senderSystemId];

                        // Unicast messages go to one processor's recorded address instead of the
                        // sender's fixed endpoint.
                        if (msg.UnicastMessage)
                        {
                            // If the receiver id is not a processor of this system, the unicast
                            // message is silently not sent.
                            if (CommunicationManager.Instance.Topology.IsProcessor(msg.Header.ReceiverId, senderSystemId))
                            {
                                var endPoint = new IPEndPoint(
                                    CommunicationManager.Instance.Topology.GetProcessorIPAddress(msg.Header.ReceiverId, senderSystemId),
                                    Convert.ToInt32(senderSystemId + portNumber)
                                    );
                                sender.SendMessageToEndPoint(msg.FullBuffer, endPoint);

                                Log.LogInformation(
                                    "MessageId: {MessageId} sent over Udp from Local endpoint: {LocalEndPoint} to unicast endpoint: {RemoteEndPoint}",
                                    msg.Header.MessageId.ToString("X4"),
                                    sender.UdpClient.Client.LocalEndPoint,
                                    endPoint);
                            }
                        }
                        else
                        {
                            // Non-unicast messages go to the endpoint fixed when the sender was
                            // created: the address from the topology at system id plus port.
                            sender.SendMessage(msg.FullBuffer);
                            Log.LogInformation(
                                "MessageId: {MessageId} sent over Udp from Local endpoint: {LocalEndPoint} to multi-cast endpoint: {RemoteEndPoint}",
                                msg.Header.MessageId.ToString("X4"),
                                sender.UdpClient.Client.LocalEndPoint,
                                sender.RemoteEndPoint);
                        }
                    }
                    catch (SocketException socketException)
                    {
                        // A socket failure during a send is wrapped as a communication timeout
                        // carrying the receiver id and the system id, with the socket exception
                        // attached.
                        throw new BelridorCommunicationTimeoutOccurredException(
                            (I18NStringKey)7673,
                            msg.Header.ReceiverId,
                            senderSystemId,
                            socketException,
                            msg.Header.ReceiverId,
                            senderSystemId);
                    }
                }
            }
        }

        private static ILogger<UdpSenderManager> Log => BelridorLogging<UdpSenderManager>.Log;

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //
        // Function: Dispose
        //
        // Description: Disposes of the system sender and all our senders across systems. This should only be called when shutting our Application
        //

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (senders != null)
                    {
                        foreach (ushort systemId in senders.Keys)
                        {
                            // Disposes each sender, which leaves its multicast group when
                            // multicast is configured and closes its socket.
                            senders[systemId].Dispose();
                        }
                    }
                    senders.Clear();
                }
            }

            // Set on every call, so repeated Dispose calls skip cleanup.
            disposed = true;
        }

        #endregion
    }
}
