/*
 * Declares the outcome codes for a TLS connection and the delegate that decides whether a server
 * certificate is accepted. The delegate has the same parameters as .NET's
 * RemoteCertificateValidationCallback, except that the sender is the TlsClient; returning true
 * accepts the certificate.
 */
using System.Net.Sockets;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework;

public enum SSLConnectionStatusTypes
{
    Unknown,
    Connected,
    ConnectionFailed,
    Timeout,
    CertificateError,
    SocketConnectionError,
    NotConnectedAuthorizationFailed,
    ConnectionTerminated,
    // named by 033 (ModelViews), written here; numbers not in the first commit
    ConnectionReset = 9,
    Failure = 10,
    GeneralFailure = 11,
    NoUsableCertificateFound = 12,
    SSLProtocolError = 13,
    ServicesOverMulticast = 14,
    Success = 15,
    WebSocketHandshakeFailure = 17
}

/// <summary>
/// Represents a callback method that is called when the server's certificate is validated.
/// </summary>
/// <param name="sender"></param>
/// <param name="certificate"></param>
/// <param name="chain"></param>
/// <param name="sslPolicyErrors"></param>
/// <returns></returns>
public delegate bool TlsCertificateValidationCallback(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);
