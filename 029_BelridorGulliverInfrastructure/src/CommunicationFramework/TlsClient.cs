/*
 * Opens an IPv4 TCP connection to a remote processor and can upgrade it to TLS with a client
 * certificate. All of it happens in the constructors: the connect constructor runs first, then the
 * certificate constructor performs the handshake on the stream it left. Failures never escape the
 * constructors; they are recorded in SSLConnectionStatus and leave the stream null, so callers
 * must check IsConnected or SSLConnectionStatus after construction. Dispose closes the stream and
 * the socket once.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    [BelridorLoggingAttribute]
    public abstract class TlsClient : IDisposable
    {
        protected bool disposed;
        /// <summary>
        /// Upper bound, 60000 ms, on the wait for the TLS handshake in UpgradeConnectionToSSL.
        /// </summary>
        private static readonly int SslWaitTime = 60 * 1000;
        private readonly TlsCertificateValidationCallback certificateValidationCallback;
        /// <summary>
        /// Starts as Connected so a plain TCP client that connects keeps that status; every failure
        /// path overwrites it.
        /// </summary>
        protected SSLConnectionStatusTypes sslConnectionStatus = SSLConnectionStatusTypes.Connected;
        protected TcpClient tcpClient;
        protected Stream clientSocketStream;

        /// <summary>
        /// Default connect timeout, 25000 ms, used when the constructor receives a null timeout.
        /// </summary>
        private static readonly int TCPConnectionWaitTimeInMS = 25000;

        /// <summary>
        /// A SocketException becomes SocketConnectionError, and any other exception, including
        /// cancellation through the token, becomes ConnectionFailed; a connect timeout is recorded
        /// inside Connect without throwing.
        /// </summary>
        protected TlsClient(IPAddress ipAddress, int portNumber, int? tcpConnectionTimeOut, CancellationToken cancellationToken = default)
        {
            try
            {
                Log.LogDebug("TlsClient : Before Connect : IPAdress : {IPAddress}", ipAddress);
                RemoteIpAddress = ipAddress;
                cancellationToken.ThrowIfCancellationRequested();
                Connect(ipAddress, portNumber, tcpConnectionTimeOut);
                cancellationToken.ThrowIfCancellationRequested();
                Log.LogDebug("TlsClient : After Connect : IPAdress : {IPAddress}", ipAddress);
            }
            catch (SocketException socketException)
            {
                sslConnectionStatus = SSLConnectionStatusTypes.SocketConnectionError;

                Log.LogError(socketException, "Error in creating or opening a socket | IP Address : {IPAddress}", RemoteIpAddress);
            }
            catch (Exception exception)
            {
                sslConnectionStatus = SSLConnectionStatusTypes.ConnectionFailed;
                Log.LogError(exception, "Error in creating TCP connection | IP Address : {IPAddress}", RemoteIpAddress);
            }
        }

        /// <summary>
        /// The connect constructor runs first; if it failed, clientSocketStream is null and the
        /// upgrade keeps that failure status, except that a null certificate always sets
        /// ConnectionFailed.
        /// </summary>
        protected TlsClient(IPAddress ipAddress, int portNumber, X509Certificate2 certificate,
            TlsCertificateValidationCallback certificateValidationCallback, int? tcpConnectionTimeOut, CancellationToken cancellationToken = default)
            : this(ipAddress, portNumber, tcpConnectionTimeOut, cancellationToken)
        {
            this.certificateValidationCallback = certificateValidationCallback;
            UpgradeConnectionToSSL(certificate, VerifyServerCertificate, cancellationToken);
        }

        /// <summary>
        /// Rejects the server certificate outright when no callback was given or the certificate or
        /// chain is missing; otherwise the callback decides and receives this client as sender.
        /// </summary>
        private bool VerifyServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return certificateValidationCallback != null && certificate != null && chain != null &&
                   certificateValidationCallback(this, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Races ConnectAsync against a delay and blocks on the winner, so the calling thread waits
        /// at most the timeout. With a null timeout and a host that never answers, the delay wins
        /// after 25000 ms, the status becomes Timeout and the client is disposed without a stream.
        /// </summary>
        protected virtual void Connect(IPAddress ipAddress, int portNumber, int? tcpConnectionTimeOut)
        {
            tcpClient = new TcpClient(AddressFamily.InterNetwork);
            var connectTask = tcpClient.ConnectAsync(new IPEndPoint(ipAddress, portNumber));
            var completedTask = Task.WhenAny(connectTask, Task.Delay(tcpConnectionTimeOut ?? TCPConnectionWaitTimeInMS)).Result;
            if (completedTask != connectTask)
            {
                sslConnectionStatus = SSLConnectionStatusTypes.Timeout;
                Log.LogDebug("TlsClient -> TcpClient connection status: Not Connected for remote host {IPAddress}", ipAddress);
                tcpClient.Dispose();
                return;
            }

            // Avoid repetitive exception handling at the consumer side by throwing the inner exception.
            if (completedTask.Exception != null)
            {
                // A faulted connect rethrows its SocketException when it has one, so the
                // constructor records SocketConnectionError; otherwise the whole
                // AggregateException is thrown and becomes ConnectionFailed.
                throw completedTask.Exception.InnerExceptions.FirstOrDefault(e => e is SocketException) ?? completedTask.Exception;
            }

            var tcpConnected = tcpClient.Connected ? "Connected" : "Not Connected";
            Log.LogDebug("TlsClient -> TcpClient connection status: {ConnectionStatus} for remote host {IPAddress}", tcpConnected, ipAddress);
            // Reached only when the connect task completed without a fault.
            clientSocketStream = tcpClient.GetStream();
        }

        /// <summary>
        /// Wraps the network stream in an SslStream and authenticates as a client with the given
        /// certificate, an empty target host and revocation checking on; success is judged by
        /// IsAuthenticated, not by whether the wait finished.
        /// </summary>
        protected virtual void UpgradeConnectionToSSL(X509Certificate2 certificate, RemoteCertificateValidationCallback verifyServerCertificateCallback, CancellationToken cancellationToken = default)
        {
            if (certificate == null)
            {
                sslConnectionStatus = SSLConnectionStatusTypes.ConnectionFailed;
                return;
            }

            try
            {

                Log.LogDebug("TlsClient : UpgradeConnectionToSSL : Before AuthenticateAsClientAsync : ClientSocketStream : {ClientSocketStream}", clientSocketStream);

                if (clientSocketStream != null)
                {
                    // With leaveInnerStreamOpen false, closing the SslStream also closes the
                    // network stream.
                    var sslSocket = new SslStream(clientSocketStream, false, verifyServerCertificateCallback, null);

                    cancellationToken.ThrowIfCancellationRequested();

                    // dotnet 5 doesn't respect the parameter 'cancellationToken'
                    var isConnected =
                        sslSocket.AuthenticateAsClientAsync(string.Empty, new X509CertificateCollection
                        {
                            certificate
                        }, true).Wait(SslWaitTime);

                    // Wait returns false when 60 seconds pass without completion; the stream is
                    // then still unauthenticated and is marked CertificateError below.
                    if (!isConnected)
                    {
                        Log.LogDebug("The timeout for processor with IP {RemoteIPAddress} has ended.", RemoteIpAddress);
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    if (sslSocket.IsAuthenticated)
                    {
                        clientSocketStream = sslSocket;
                        sslConnectionStatus = SSLConnectionStatusTypes.Connected;
                    }
                    else
                    {
                        clientSocketStream = null;
                        sslConnectionStatus = SSLConnectionStatusTypes.CertificateError;
                    }

                    Log.LogDebug("TlsClient : UpgradeConnectionToSSL : {SslConnectionStatus}", sslConnectionStatus);
                }
            }
            catch (Exception exception)
            {
                clientSocketStream = null;
                
                // Wait wraps handshake failures in an AggregateException, so the innermost
                // exception is checked too; an AuthenticationException at either level becomes
                // CertificateError, InvalidOperationException becomes Timeout, and everything
                // else, including cancellation, becomes ConnectionFailed.
                if (exception is AuthenticationException)
                {
                    sslConnectionStatus = SSLConnectionStatusTypes.CertificateError;
                }
                else if (exception.GetBaseException() is AuthenticationException)
                {
                    exception = exception.GetBaseException();
                    sslConnectionStatus = SSLConnectionStatusTypes.CertificateError;
                }
                else if (exception is InvalidOperationException)
                {
                    sslConnectionStatus = SSLConnectionStatusTypes.Timeout;
                }
                else
                {
                    sslConnectionStatus = SSLConnectionStatusTypes.ConnectionFailed;
                }
                Log.LogError(exception, "Error in authenticating TLSClient ");
                Log.LogDebug("Error in authenticating TLSClient- SSlConnectionStatus: {SslConnectionStatus} \n{Exception}", sslConnectionStatus, exception.ToString());
            }
        }

        /// <summary>
        /// Closing the SslStream also closes the network stream beneath it; the status becomes
        /// Unknown, so IsConnected reports false from then on.
        /// </summary>
        protected virtual void CloseConnection()
        {
            // dispose Tls
            clientSocketStream?.Close();
            // Dispose the tcp client
            tcpClient?.Close();
            sslConnectionStatus = SSLConnectionStatusTypes.Unknown;
        }

        public IPAddress RemoteIpAddress { get; private set; }

        /// <summary>
        /// Needs both the recorded status and a live socket, so a dropped connection reads false
        /// even while the status is still Connected.
        /// </summary>
        public virtual bool IsConnected => sslConnectionStatus == SSLConnectionStatusTypes.Connected && (tcpClient?.Connected ?? false);

        public SSLConnectionStatusTypes SSLConnectionStatus => sslConnectionStatus;

        /// <summary>
        /// Dispose(false) closes nothing; it only marks the object disposed.
        /// </summary>
        ~TlsClient()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the connection only on the first explicit Dispose; later calls, and any call
        /// after the finalizer has run, do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                CloseConnection();
            }

            disposed = true;
        }

        private static ILogger<TlsClient> Log => BelridorLogging<TlsClient>.Log;
    }
}
