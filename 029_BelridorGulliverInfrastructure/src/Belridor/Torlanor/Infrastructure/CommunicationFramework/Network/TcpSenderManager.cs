/*
 * Acts as a communication-manager handler that delivers each outgoing NetworkMessage to its remote
 * system. It holds a lock so that only one message is processed at a time. It waits until
 * TCPClientManager is not reconnecting, looks up the target's TCP address and port in the topology
 * by the header's SystemId, and sends the full buffer through the TcpSender the manager returns.
 * If the send fails with an IOException caused by a socket error, it starts a reconnect and drops
 * the message without error. Any other failure is wrapped in
 * BelridorCommunicationTimeoutOccurredException.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

#endregion


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    ///     A class that owns TCPSender objects and dispatches message for SEND action over the network to the proper one
    /// </summary>
    /// <remarks>
    /// It acts as a handler for the communication manager and relies of the singleton nature
    /// of the communication to work properly it will find the proper ids to send the requested messages to.
    /// </remarks>
    public class TcpSenderManager : IMessageHandler
    {
        /// <summary>
        /// Raised from the callback passed to ReconnectAsync. Subscribers receive empty event args.
        /// </summary>
        public event EventHandler<DisconnectionEventArgs> DisconnectionEvent;

        /// <summary>
        /// Serializes the reconnect wait and the send, so that only one message from this handler
        /// is written to the network at a time.
        /// </summary>
        private object locker = new object();

        public TcpSenderManager()
        {
            // If the Communication Manager hasn't been constructed yet then the TcpManager won't have been either
            var _ = CommunicationManager.Instance.Topology;
        }

        /// <summary>
        /// Handler for the message communication manager
        /// </summary>
        /// <param name="msg">the incoming message</param>
        public void HandleMessage(NetworkMessage msg, System.Threading.CancellationToken cancellationToken = default)
        {
            lock (locker)
            {
                // We don't want to attempt to send until the client has finished reconnecting, otherwise messages go to /dev/null
                TCPClientManager.Instance.ReconnectionEvent.WaitOne();
                try
                {
                    // Cancellation is checked only after the reconnect wait; a cancelled message
                    // is returned without being sent.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // The endpoint is resolved from the topology on every call, so a topology
                    // change affects the next message sent.
                    TCPClientManager.Instance.GetTCPSender(new IPEndPoint(CommunicationManager.Instance.Topology.GetTcpAddress(msg.Header.SystemId),
                                                                          CommunicationManager.Instance.Topology.GetTcpPort(msg.Header.SystemId)),
                                                                          msg.Header.SystemId
                                                                          ).SendMessage(msg.FullBuffer, cancellationToken);
                }
                catch (IOException e)
                {
                    // Only an IOException wrapping a SocketException starts a reconnect to the
                    // same resolved endpoint. The message is lost and the caller sees no
                    // exception.
                    if (e.InnerException is SocketException)
                    {
                        // If the remote endpoint goes down we can't stop the caller form calling us... so just eat the exception and reconnect
                        TCPClientManager.Instance.ReconnectAsync(new IPEndPoint(CommunicationManager.Instance.Topology.GetTcpAddress(msg.Header.SystemId),
                                                                                CommunicationManager.Instance.Topology.GetTcpPort(msg.Header.SystemId)),
                                                                 this.HandleDisconnectionException, msg.Header.SystemId);
                    }
                    else
                    {
                        // This exception is thrown from a sibling catch block, so the general
                        // catch below does not wrap it a second time.
                        throw new BelridorCommunicationTimeoutOccurredException(I18NStrings.BelridorCommunicationManagerHandlerExceptionX, msg.Header.ReceiverId, msg.Header.SystemId, e, msg.Header.ReceiverId, msg.Header.SystemId);
                    }
                }
                catch (Exception e)
                {
                    // Covers every other failure, including DisconnectionException from an
                    // unconnected client and lookup errors from the topology. All of them reach
                    // the caller as a timeout exception carrying the receiver and system IDs.
                    throw new BelridorCommunicationTimeoutOccurredException(I18NStrings.BelridorCommunicationManagerHandlerExceptionX, msg.Header.ReceiverId, msg.Header.SystemId,
                                                                          e, msg.Header.ReceiverId, msg.Header.SystemId);
                }
            }
        }

        private void HandleDisconnectionException(DisconnectionException ex)
        {
            DisconnectionEvent?.Invoke(this, new DisconnectionEventArgs());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is nothing to release, because the connections and senders are obtained from
        /// TCPClientManager for each message.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // nothing to do here
        }
    }
}
