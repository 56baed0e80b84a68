/*
 * Specialises TlsClient with the TCP connect timeout read from GulliverConfiguration and exposes
 * the resulting stream to code in this assembly.
 */
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// IPL client class.
    /// Inherits from TlsClient.
    /// </summary>
    internal class IplClient : TlsClient
    {
        /// <summary>
        /// Connects over plain TCP only; no TLS handshake is attempted.
        /// </summary>
        public IplClient(IPAddress ipAddress, int portNumber, CancellationToken cancellationToken = default)
            : base(ipAddress, portNumber, GulliverConfiguration.Instance.TCPConnectionTimeout, cancellationToken)
        {
        }

        public IplClient(IPAddress ipAddress, int portNumber, X509Certificate2 certificate,
            TlsCertificateValidationCallback certificateValidationCallback, CancellationToken cancellationToken = default)
            : base(ipAddress, portNumber, certificate, certificateValidationCallback, GulliverConfiguration.Instance.TCPConnectionTimeout, cancellationToken)
        {
        }

        /// <summary>
        /// True only when the base status is Connected and the socket still reports itself
        /// connected.
        /// </summary>
        public override bool IsConnected => base.IsConnected && (tcpClient?.Connected ?? false);

        /// <summary>
        /// After a successful handshake this is the SslStream, for a plain connection the raw
        /// network stream, and null after a failed connect or handshake.
        /// </summary>
        internal Stream GetStream()
        {
            return clientSocketStream;
        }

        /// <summary>
        /// This machine's side of the connection; TcpSender reports it as its local end point.
        /// </summary>
        internal IPEndPoint LocalEndPoint => (IPEndPoint)tcpClient?.Client?.LocalEndPoint;
    }
}
