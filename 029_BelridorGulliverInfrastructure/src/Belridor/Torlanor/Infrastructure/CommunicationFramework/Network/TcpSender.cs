/*
 * Sends raw message bytes to one remote system identified by an endpoint and system ID. The sender
 * opens and holds no connection itself. Each send asks TCPClientManager for the shared IplClient,
 * writes to its stream synchronously, and throws DisconnectionException if the client is not
 * connected. Write failures such as IOException go straight back to the caller, for example
 * TcpSenderManager, which decides whether to reconnect. Because there is nothing to release,
 * Dispose does nothing.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

#endregion

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    ///<summary>
    /// A class that represents a sender for TCP connections.
    /// This class currently only excepts messages that conform to the System interface spec
    ///</summary>
    public class TcpSender : ITcpSender
    {
        #region Class Interface

        /// <summary>
        /// Create a new TCPSender.
        /// </summary>
        /// <param name="remote">The IP address of the remote end of the connection</param>
        /// <param name="systemId">The unique id of the remote system</param>
        public TcpSender(IPEndPoint remote, uint systemId)
        {
            // Only stores the target; no connection is opened at construction.
            this.RemoteEndPoint = remote;
            this.SystemId = systemId;
        }

        #endregion

        #region public Members

        /// <summary>
        /// Returns the local-side of the connection that the manager holds for this endpoint
        /// (DeviceIP discovery through a processor reports its devices on that address).
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get { return TCPClientManager.Instance.GetIPLClient(RemoteEndPoint, SystemId, VerifyIPLConnection).LocalEndPoint; }
        }

        /// <summary>
        /// Returns the remote side of the connection
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            get; private set;
        }

        /// <summary>
        /// Returns a unique id for the remote system that this object is sending messages to
        /// </summary>
        public uint SystemId
        {
            get; private set;
        }

        #endregion

        #region ITcpSender implementation

        /// <summary>
        /// Writes a message to the connected receiver without waiting for a response.
        /// </summary>
        /// <param name="buffer">
        ///		A buffer containing the message to send and where the data came from
        ///	</param>
        public void SendMessage(CLBuffer buffer, CancellationToken cancellationToken = default)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStrings.InvalidArgument,
                                                               "buffer");
            }
            // The CLBuffer overload forwards the buffer's First and LastPlusOne bounds to the
            // byte-array overload.
            SendMessage(buffer.Buffer, buffer.First, buffer.LastPlusOne, cancellationToken);
        }

        /// <summary>
        /// Writes a message to the connected receiver without waiting for a response.
        /// </summary>
        /// <param name="buffer">
        ///		The buffer containing the data to send.
        ///	</param>
        /// <param name="first">
        ///		The first position of the message data.
        ///	</param>
        /// <param name="lastPlusOne">
        ///		The first position after the end of the message data.
        ///	</param>
        public void SendMessage(Byte[] buffer, int first, int lastPlusOne, CancellationToken cancellationToken = default)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStrings.InvalidArgument,
                                                               "buffer");
            }
            // A cancelled token makes the call return without sending anything and without an
            // error, so the caller cannot tell it apart from a completed send.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // The client is looked up on every call, so the sender always writes to whatever
            // connection the manager currently holds for this endpoint.
            IplClient iplClient = TCPClientManager.Instance.GetIPLClient(RemoteEndPoint, SystemId, VerifyIPLConnection, cancellationToken);
            if (iplClient.IsConnected)
            {
                // The range is half-open: for example, first 4 and lastPlusOne 20 write the 16
                // bytes at indexes 4 to 19. This method does not check the bounds; the stream's
                // Write rejects an invalid range.
                int count = lastPlusOne - first;
                iplClient.GetStream().Write(buffer, first, count);
            }
            else
            {
                // A client that is not connected is reported as a disconnection. The manager is
                // not asked to reconnect here.
                throw new DisconnectionException(I18NStrings.TCPClientNotConnected);
            }
        }
        #endregion

        private bool VerifyIPLConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Delegates certificate checking to the shared verifier, passing this sender's system
            // ID.
            return TCPClientManager.VerifyIPLConnection(this.SystemId, sender, certificate, chain, sslPolicyErrors);
        }

        #region IDisposable implementation

        /// <summary>
        /// Disconnects and releases the OS resources associated with this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnects and releases the OS resources associated with this object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // nothing to do here
        }

        #endregion
    }
}
