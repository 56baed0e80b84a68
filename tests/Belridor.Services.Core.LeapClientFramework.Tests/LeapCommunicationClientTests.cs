using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Services.Core.LAPFramework;
using LeapProcessor;
using Xunit;

namespace Belridor.Services.Core.LeapClientFramework.Tests;

/// <summary>
/// 032's job and 042's job b against the stand-in processor on loopback (stubs/LeapProcessor): one
/// TLS connection that sets the LEAP version when it opens and raises each answer line, and the
/// communication manager that matches answers to requests over it.
/// </summary>
public class LeapCommunicationClientTests
{
    static LeapCommunicationClientTests()
    {
        // The settings file an installation puts beside the program; the manager reads its answer wait from it.
        File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "Belridor.Gulliver.Core.Configuration.dll.config"),
            "<configuration><appSettings><add key=\"LeapCommunicationResponseWaitTimeout\" value=\"5000\" /></appSettings></configuration>");
    }

    private static X509Certificate2 NewCertificate()
    {
        X509Certificate2 certificate = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384).Key;
        // reloaded from PKCS#12 so that the private key is usable by SslStream on every platform
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
    }

    [Fact]
    public void KeepsOneConnectionThatSetsTheLeapVersionAndRaisesEachAnswerLine()
    {
        var responder = new LeapResponder("70123456", 1.23, 201);
        using var processor = new TlsLeapProcessor(NewCertificate(), responder);
        using var client = new LeapCommunicationClient(IPAddress.Loopback, processor.Port, NewCertificate(), (_, _, _, _) => true, new TaskWorkSequencer());

        Assert.True(client.IsConnected);
        Assert.Equal(3, (int)responder.GetResource("/clientsetting")["ClientSetting"]["ClientMajorVersion"]);

        var lines = new BlockingCollection<string>();
        client.ResponseReceived += (_, answer) => lines.Add(answer.Response);
        Assert.True(client.SendRequest(new PingCommandRequest()));
        Assert.True(client.SendRequest(LeapCommandRequestProvider.GetSupportedProtocolsRequest()));

        Assert.True(lines.TryTake(out string ping, 5000));
        Assert.Contains("\"LEAPVersion\":1.23", ping);
        Assert.True(lines.TryTake(out string server, 5000));
        Assert.Contains("404 Not Found", server);
        Assert.Equal(1, processor.ConnectionCount);
    }

    [Fact]
    public void MatchesEachAnswerToItsRequestAndHandsBackAnErrorAnswer()
    {
        var responder = new LeapResponder("70123456", 1.23, 201);
        using var processor = new TlsLeapProcessor(NewCertificate(), responder);
        var sequencer = new TaskWorkSequencer();
        using var client = new LeapCommunicationClient(IPAddress.Loopback, processor.Port, NewCertificate(), (_, _, _, _) => true, sequencer);
        using var manager = new LeapCommunicationManager(client) { WorkSequencer = sequencer };

        PingCommandResponse ping = manager.SendRequestAndGetBackResponse<PingCommandResponse>(new PingCommandRequest(), 5000);
        Assert.True(ping.IsValid());
        Assert.Equal(1.23f, ping.Body.PingResponse.LEAPVersion);

        responder.MarkNextAnswerAsError("/server/status/ping", "503 Service Unavailable");
        PingCommandResponse refused = manager.SendRequestAndGetBackResponse<PingCommandResponse>(new PingCommandRequest(), 5000);
        Assert.False(refused.IsValid());
        Assert.Equal("503 Service Unavailable", refused.Header.StatusCode);
    }
}
