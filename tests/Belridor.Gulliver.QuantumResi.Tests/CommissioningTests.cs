/*
 * Drives four commissioning checks through their production APIs, using resources each test makes
 * itself: a loopback TLS listener with a self-signed certificate, a zip archive in a temporary
 * folder, a startup argument list and a set of session outcomes. Each test follows the path that
 * succeeds and asserts the parsed result. It then gives one refused input and asserts the refusal
 * as an exception, a null or an empty result. The tests share no state, and each one disposes or
 * deletes what it created.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Gulliver.QuantumResi.Transfer;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The checks under the diagnostics screens, run against loopback and files made here.</summary>
public class CommissioningTests
{
    [Fact]
    public async Task TheServerDiagnosticReadsALoopbackServersCertificateAndRefusesAClosedPort()
    {
        // The site server: a TLS listener on loopback with a self-signed certificate naming its revocation addresses.
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest("CN=site-server", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // These revocation addresses come back in the certificate info in extension order,
        // distribution point before authority access, as the assertion further down expects.
        request.CertificateExtensions.Add(CertificateRevocationListBuilder.BuildCrlDistributionPointExtension(["http://127.0.0.1:9/site.crl"]));
        request.CertificateExtensions.Add(new X509AuthorityInformationAccessExtension(["http://127.0.0.1:9/ocsp"], null));
        using X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        using X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
        // Port 0 has the operating system choose a free port, which is read back from the bound
        // endpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The server task accepts exactly two connections in order: the first is closed at once,
        // and the second gets the TLS handshake. The two validator calls below must run in the
        // same order, or the certificate read gets the connection that is dropped.
        Task server = Task.Run(async () =>
        {
            (await listener.AcceptTcpClientAsync()).Dispose(); // the connection step's probe
            using TcpClient client = await listener.AcceptTcpClientAsync();
            using var ssl = new SslStream(client.GetStream());
            await ssl.AuthenticateAsServerAsync(certificate);
        });

        var validator = new DesignerToServerNetworkValidator();
        await validator.OpenTcpConnectionAsync(IPAddress.Loopback, port);
        DesignerToServerCertificateInfo info = await validator.ReadServerCertificateAsync("127.0.0.1", port);
        // Awaiting the task raises any failure from the accepts or the handshake. Stopping the
        // listener afterwards frees the port, so the final connection attempt is refused.
        await server;
        listener.Stop();

        Assert.Equal("site-server", info.Issuer);
        // The certificate is self-signed and in no trust store, so chain building ends at an
        // untrusted root.
        Assert.True(info.PolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors));
        Assert.True(info.ChainStatus.HasFlag(X509ChainStatusFlags.UntrustedRoot));
        Assert.Equal(["http://127.0.0.1:9/site.crl", "http://127.0.0.1:9/ocsp"], info.RevocationUrls);

        // Refused: nothing listens on the port any more.
        await Assert.ThrowsAnyAsync<SocketException>(() => validator.OpenTcpConnectionAsync(IPAddress.Loopback, port));
    }

    [Fact]
    public void TheActivityReportReadsAProcessorsLogArchiveAndRefusesOthers()
    {
        // Each run gets its own new directory, and the finally block deletes it recursively even
        // when an assertion fails.
        string folder = Directory.CreateTempSubdirectory("activity-report").FullName;
        try
        {
            // A processor's diagnostic archive, as the activity report opens it.
            string archive = Path.Combine(folder, "diagnostics.zip");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("logs/processor_1.txt").Open()))
            {
                // The log holds two table rows. The filter passed to the fetch keeps only the
                // Event type, so the Debug row yields no log, and neither do the header, separator
                // or trailing lines.
                writer.Write("""
                    Mac Address: 00:0F:E7:01:02:03
                    Serial Number: 12345678
                    INDEX | DATE | TIME | OS TIME | TASK | REPEATS | TYPE | INFORMATION
                    ----------------------------------------------------------------
                    1 | 03/04/2021 | 14:00:59 | 1234 | R05 | 1 | Event | ID=0AB Button pressed
                    2 | 03/04/2021 | 14:01:00 | 1235 | R05 | 1 | Debug | not asked for
                    Printed on 03/04/2021
                    """);
            }

            ILogStrategy strategy = new LogStrategyFactory().GetLogStrategy(archive);
            Assert.Equal(ProcessorLogType.Gulliver, strategy.GetLogType());
            ZipResult parsed = strategy.ParseFiles(archive);
            Assert.True(parsed.Success);
            List<ProcessorLogBase> logs = strategy.FetchProcessorLogs(strategy.GetProcessorLogFilePaths(parsed.FilePaths), new() { ["Event"] = "Button" });
            // Cleanup runs once the logs are read, so the assertions below only inspect objects
            // already in memory.
            strategy.CleanDecompressedFileDirectory();

            var log = Assert.IsType<GulliverProcessorLog>(Assert.Single(logs));
            // The row's date 03/04/2021 reads as 4 March, month first, combined with the TIME
            // column 14:00:59.
            Assert.Equal(new DateTime(2021, 3, 4, 14, 0, 59), log.DateTime);
            Assert.Equal(("12345678", "00:0F:E7:01:02:03", "ID=0AB", "Button pressed", "Button"), (log.SerialNumber, log.MACAddress, log.DeviceId, log.Information, log.EventActivity));

            // Refused: an archive without a processor log has no strategy.
            string other = Path.Combine(folder, "other.zip");
            using (ZipArchive zip = ZipFile.Open(other, ZipArchiveMode.Create))
                zip.CreateEntry("readme.txt");
            // A fresh factory is used, so nothing carries over from the archive read above.
            Assert.Null(new LogStrategyFactory().GetLogStrategy(other));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TheOnPremisesUploadRunReadsItsRoomArgumentsAndRefusesAnIdThatIsNoGuid()
    {
        // As the on-premises upload (-rop) is started, the package path quoted because it holds a space.
        Guid system = Guid.NewGuid(), place = Guid.NewGuid();
        // The quoted path containing a space arrives as one argument, and the parsed result holds
        // it with the quotes stripped.
        RoomMigrationArguments room = OnPremRoomMigrationHelper.ParseArguments(new DesignerAsBackgroundServiceStartupArgument(
            ["-rop", $"-SystemId={system}", $"-PlaceId={place}", "-localPackagePath=\"/tmp/site pkg/rooms.zip\""]));
        Assert.Equal(new RoomMigrationArguments(system, place, "/tmp/site pkg/rooms.zip", ""), room);

        // Refused: a cluster id that is no Guid.
        Assert.ThrowsAny<FormatException>(() => OnPremRoomMigrationHelper.ParseArguments(new DesignerAsBackgroundServiceStartupArgument(["-rop", "-SystemId=room-7"])));
    }

    [Fact]
    public void TheProcessorConnectionToolSummarisesTestAllWithALinkPerFailedSessionAndNothingWithoutResults()
    {
        // Separate object instances let the link assertions check that each link carries its own
        // session by identity.
        object b = new(), c = new(), d = new();
        var parts = NetworkDiagnosticsStartAllSummary.Build(
        [
            ("Processor A", NetworkDiagnosticsSessionOutcome.Passed, true, new object()),
            ("Processor B", NetworkDiagnosticsSessionOutcome.Failed, true, b),
            ("Processor C", NetworkDiagnosticsSessionOutcome.Failed, false, c),
            ("Processor D", NetworkDiagnosticsSessionOutcome.Failed, true, d),
        ]);

        // The sessions with problems first, then those that could not start, each name a link to its session.
        Assert.Equal([("Processor B", b), ("Processor D", d), ("Processor C", c)], parts.Where(part => part.IsLink).Select(part => (part.Text, part.Session)));
        // Seven parts alternate text and link. B, D and C are the three links, ", " separates the
        // first two, ")" closes the list, and the passed session A gets no part of its own.
        Assert.Equal([false, true, false, true, false, true, false], parts.Select(part => part.IsLink));
        Assert.Equal(", ", parts[2].Text);
        Assert.Equal(")", parts[^1].Text);

        // Refused: sessions still running or stopped give no summary.
        Assert.Empty(NetworkDiagnosticsStartAllSummary.Build([("Processor A", NetworkDiagnosticsSessionOutcome.Running, true, b), ("Processor B", NetworkDiagnosticsSessionOutcome.Stopped, true, c)]));
    }
}
