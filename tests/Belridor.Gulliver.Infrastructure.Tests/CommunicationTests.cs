/*
 * Tests TlsClient against a one-shot TLS echo server on loopback, along with the certificate
 * helpers of X509CertificateBuilder and PendingTask. Each TLS test makes fresh ECDSA certificates,
 * and the client's validation callback decides whether it accepts the server's certificate. The
 * client's status then shows a connection, a certificate refusal or an unreachable port. The
 * signing test builds a PKCS#10 request and checks the issued certificate's names and a text
 * signature against the subsystem's public key.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Gulliver.Infrastructure.Utilities;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// A processor's TLS port on loopback: it accepts one connection, authenticates with its own
/// certificate and echoes one line.
/// </summary>
internal sealed class LoopbackTlsProcessor : IDisposable
{
    /// <summary>
    /// Port 0 lets the operating system pick a free port, which Port reads back after Start.
    /// </summary>
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public LoopbackTlsProcessor(X509Certificate2 serverCertificate)
    {
        listener.Start();
        // Serves a single connection in the background; Served completes once that exchange ends
        // or the handshake fails.
        Served = Task.Run(async () =>
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            using var ssl = new SslStream(client.GetStream(), false);
            try
            {
                // No client certificate is required and revocation is not checked, so only the
                // client's callback judges the handshake.
                await ssl.AuthenticateAsServerAsync(serverCertificate, false, false);
                using var reader = new StreamReader(ssl);
                // The echo needs a newline-terminated line, which the client's WriteLine supplies.
                string line = await reader.ReadLineAsync();
                byte[] answer = Encoding.UTF8.GetBytes(line + "\n");
                await ssl.WriteAsync(answer);
            }
            catch (Exception)
            {
                // the client refused the handshake
            }
        });
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public Task Served { get; }

    /// <summary>
    /// Stopping the listener does not wait for Served to finish.
    /// </summary>
    public void Dispose() => listener.Stop();
}

internal sealed class ProcessorTlsClient : TlsClient
{
    /// <summary>
    /// The base constructor connects, so the status is already set when construction returns, as
    /// the tests rely on.
    /// </summary>
    public ProcessorTlsClient(int port, X509Certificate2 certificate, TlsCertificateValidationCallback callback)
        : base(IPAddress.Loopback, port, certificate, callback, 5000)
    {
    }

    public string Exchange(string line)
    {
        // AutoFlush sends the line at once; a new reader is made on each call over the same TLS
        // stream.
        var writer = new StreamWriter(clientSocketStream) { AutoFlush = true };
        writer.WriteLine(line);
        return new StreamReader(clientSocketStream).ReadLine();
    }

    public void Close() => CloseConnection();
}

public class CommunicationTests
{
    private static X509Certificate2 NewCertificate()
    {
        // Key is the certificate; the byte array in Value is what the signing helpers take as the
        // signing key.
        X509Certificate2 certificate = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384).Key;
        // reloaded from PKCS#12 so that the private key is usable by SslStream on every platform
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
    }

    [Fact]
    public void ATlsClientTalksToAProcessorThatItsCallbackAccepts()
    {
        X509Certificate2 processorCertificate = NewCertificate();
        using var processor = new LoopbackTlsProcessor(processorCertificate);
        X509Certificate sawCertificate = null;

        // The callback records the certificate the server presented and accepts it.
        using var client = new ProcessorTlsClient(processor.Port, NewCertificate(), (sender, certificate, chain, errors) =>
        {
            sawCertificate = certificate;
            return true;
        });

        Assert.Equal(SSLConnectionStatusTypes.Connected, client.SSLConnectionStatus);
        Assert.True(client.IsConnected);
        // Matching thumbprints show that the callback saw the server's own certificate.
        Assert.Equal(processorCertificate.Thumbprint, new X509Certificate2(sawCertificate).Thumbprint);
        Assert.Equal("#MONITORING,255,1", client.Exchange("#MONITORING,255,1"));

        client.Close();
        // After closing, the status returns to Unknown and the client reports no connection.
        Assert.Equal(SSLConnectionStatusTypes.Unknown, client.SSLConnectionStatus);
        Assert.False(client.IsConnected);
    }

    [Fact]
    public void ATlsClientRefusesAProcessorThatItsCallbackRejectsAndReportsAClosedPort()
    {
        using var processor = new LoopbackTlsProcessor(NewCertificate());
        // A callback returning false fails the handshake on the client; the server's catch absorbs
        // the failure on its side.
        using var refused = new ProcessorTlsClient(processor.Port, NewCertificate(), (sender, certificate, chain, errors) => false);
        Assert.Equal(SSLConnectionStatusTypes.CertificateError, refused.SSLConnectionStatus);
        Assert.False(refused.IsConnected);

        // Starting and then stopping a listener yields a port with nothing listening, so the
        // connection attempt is refused.
        var closedPort = new TcpListener(IPAddress.Loopback, 0);
        closedPort.Start();
        int port = ((IPEndPoint)closedPort.LocalEndpoint).Port;
        closedPort.Stop();
        using var unreachable = new ProcessorTlsClient(port, NewCertificate(), (sender, certificate, chain, errors) => true);
        Assert.Equal(SSLConnectionStatusTypes.SocketConnectionError, unreachable.SSLConnectionStatus);
    }

    [Fact]
    public void AProcessorsSigningRequestIsSignedUnderTheIssuersLabelsAndTextBySubsystemKey()
    {
        // Value holds the subsystem key material that SignCertificate and SignTextUsingECDsa sign
        // with.
        KeyValuePair<X509Certificate2, byte[]> subsystem = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384);
        Assert.NotNull(subsystem.Value);

        using ECDsa processorKey = ECDsa.Create(ECCurve.NamedCurves.nistP384);
        var request = new CertificateRequest("CN=processor-0042", processorKey, HashAlgorithmName.SHA384);
        string csr = request.CreateSigningRequestPem();
        var issuerName = new X500DistinguishedName("CN=Subsystem, O=Belridor, C=US");

        // The request's subject becomes the issued certificate's subject, and the subsystem key
        // signs it.
        X509Certificate2 signed = X509CertificateBuilder.SignCertificate(issuerName, csr, subsystem.Value, CertificateType.SubCloudSub);

        Assert.Equal("CN=processor-0042", signed.Subject);
        // only the labels of the given name (the issuer info's ST and L are left out)
        string[] labels = signed.IssuerName.Decode(X500DistinguishedNameFlags.UseNewLines)
            .Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Select(part => part.Split('=')[0]).ToArray();
        // The labels are sorted because the test does not check the order of the decoded name
        // parts.
        Assert.Equal(new[] { "C", "CN", "O" }, labels.Order());

        using ECDsa subsystemPublicKey = subsystem.Key.GetECDsaPublicKey();
        // The signature comes as base64 of a DER sequence over SHA-384, the format the verify
        // calls name.
        byte[] signature = Convert.FromBase64String(X509CertificateBuilder.SignTextUsingECDsa("certificate text", subsystem.Value));
        Assert.True(subsystemPublicKey.VerifyData(Encoding.UTF8.GetBytes("certificate text"), signature, HashAlgorithmName.SHA384, DSASignatureFormat.Rfc3279DerSequence));
        Assert.False(subsystemPublicKey.VerifyData(Encoding.UTF8.GetBytes("other text"), signature, HashAlgorithmName.SHA384, DSASignatureFormat.Rfc3279DerSequence));
    }

    [Fact]
    public void APendingTaskHeldThroughUseStaysOpenUntilItsHandleIsDisposed()
    {
        // A Use handle taken after Complete still holds the task open, and the task finishes only
        // once that handle is disposed.
        IPendingTask locker = new PendingTask();
        locker.Complete();

        IDisposable handle = locker.Use();
        Assert.False(locker.Task.IsCompleted);
        handle.Dispose();
        Assert.True(locker.Task.IsCompleted);
    }
}
