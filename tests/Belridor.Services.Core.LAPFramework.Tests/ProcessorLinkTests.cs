/*
 * Connects two client types over TLS on loopback to a TlsLeapProcessor whose LeapResponder serves
 * fixed device and network resources. ProcessorLeapClient negotiates the LEAP version, reads
 * devices and network settings, pushes settings and pings. ProcessorLapClient claims and unclaims
 * the processor. Every test starts its own processor, each side gets a newly generated
 * certificate, and the clients' validation callback accepts any server certificate.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using LeapProcessor;
using Xunit;

namespace Belridor.Services.Core.LAPFramework.Tests;

/// <summary>
/// Jobs a and c against the stand-in processor on loopback (stubs/LeapProcessor): LEAP over TLS with
/// a client certificate, and claiming the processor by signing its certificate request.
/// </summary>
public class ProcessorLinkTests
{
    /// <summary>
    /// Used as the responder's serial and the first device's serial; the claim test expects the
    /// signed certificate's subject to be CN= this number.
    /// </summary>
    private const uint SerialNumber = 70123456;

    internal static X509Certificate2 NewCertificate()
    {
        // The builder returns the certificate as Key and byte data as Value; the claim test passes
        // both on.
        X509Certificate2 certificate = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384).Key;
        // reloaded from PKCS#12 so that the private key is usable by SslStream on every platform
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
    }

    private static LeapResponder NewResponder()
    {
        // The responder's 1.23 comes back as the ping's LEAPVersion, and 201 as the minor part of
        // ProcLeapVersion.
        var responder = new LeapResponder(SerialNumber.ToString(), 1.23, 201);
        // Two devices with different serials; reading by the processor's serial returns only
        // /device/1.
        responder.SetResource("/device", new
        {
            Devices = new[]
            {
                new { href = "/device/1", Name = "Processor", DeviceType = "Processor", SerialNumber, FirmwareImage = new { Firmware = new { DisplayName = "22.07.10f000" } } },
                new { href = "/device/7", Name = "Keypad", DeviceType = "Keypad", SerialNumber = 70999999u, FirmwareImage = new { Firmware = new { DisplayName = "3.1.0" } } },
            },
        });
        // Starts on DHCP so the pushed static settings can be seen to replace it.
        responder.SetResource("/networkinterface/1", new { NetworkInterface = new { IPv4Properties = new { Type = "DHCP", IP = "192.168.1.20", SubnetMask = "255.255.255.0" } } });
        return responder;
    }

    [Fact]
    public async Task TalksLeapToAProcessorAndReadsBackWhatItPushed()
    {
        using var processor = new TlsLeapProcessor(NewCertificate(), NewResponder());
        using var client = new ProcessorLeapClient(IPAddress.Loopback, processor.Port, NewCertificate(), (_, _, _, _) => true);
        // On failure the message shows the TLS status and every request the processor logged.
        Assert.True(client.IsConnected, client.SSLConnectionStatus + " " + string.Join("|", processor.Requests));

        LeapVersionResult version = client.SetLeapVersion();
        Assert.True(version.IsVersionValid);
        Assert.Equal(new Version(ProcessorLeapClient.CompatibleLeapMajorVersion, 201), version.ProcLeapVersion);

        DeviceDefinition device = Assert.Single(client.ReadDeviceDefinitions(SerialNumber.ToString()));
        Assert.Equal("/device/1", device.href);
        Assert.Equal("22.07.10f000", device.FirmwareImage.Firmware.DisplayName);

        var staticAddress = new Ipv4Properties { Type = "Static", IP = "10.0.0.42", SubnetMask = "255.255.0.0", Gateway = "10.0.0.1", DNS1 = "10.0.0.2" };
        Assert.True(client.PushNetworkSettings(staticAddress, null).IsSuccessful);
        Assert.Equal("10.0.0.42", client.ReadNetworkSettings().IP);

        // the processor refuses an address that is no address, and keeps the one it has
        var mistyped = new Ipv4Properties { Type = "Static", IP = "10.0.0.420", SubnetMask = "255.255.0.0" };
        Assert.False(client.PushNetworkSettings(mistyped, null).IsSuccessful);
        Assert.Equal("10.0.0.42", client.ReadNetworkSettings().IP);

        // a ping is only written; its answer is read from the stream afterwards
        await client.PingAsync(CancellationToken.None);
        var ping = ProcessorLeapClient.DeserializeResponse<PingCommandResponse>(await client.ReadResponseAsync(new StringBuilder(), 5000));
        Assert.Equal(1.23f, ping.Body.PingResponse.LEAPVersion);
    }

    [Fact]
    public void ClaimsAProcessorBySigningItsRequestAndFailsWhenTheProcessorAnswersAnError()
    {
        using var processor = new TlsLeapProcessor(NewCertificate(), NewResponder());
        KeyValuePair<X509Certificate2, byte[]> subsystem = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384);

        using (var client = new ProcessorLapClient(IPAddress.Loopback, processor.Port, NewCertificate(), (_, _, _, _) => true, CancellationToken.None))
        {
            // The error mark covers only the next answer: the first claim fails and leaves the
            // processor unclaimed, and the second succeeds.
            processor.Responder.MarkNextAnswerAsError("/certpool/subsystem", "500 Internal Server Error");
            Tuple<bool, X509Certificate2> refused = client.ClaimProcessor(subsystem.Key, subsystem.Value, CancellationToken.None);
            Assert.False(refused.Item1);
            Assert.Null(processor.Responder.ClaimedBy);

            Tuple<bool, X509Certificate2> claimed = client.ClaimProcessor(subsystem.Key, subsystem.Value, CancellationToken.None);
            Assert.True(claimed.Item1);
            Assert.Equal($"CN={SerialNumber}", claimed.Item2.Subject);
            // The processor records the subsystem certificate as its claimer, matched here by
            // thumbprint.
            Assert.Equal(subsystem.Key.Thumbprint, processor.Responder.ClaimedBy.Thumbprint);

            // Unclaiming clears that record.
            Assert.True(client.UnclaimProcessor());
            Assert.Null(processor.Responder.ClaimedBy);
        }
    }
}
