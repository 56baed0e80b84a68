/*
 * LapProcessorOnLoopback starts a TLS LEAP processor on loopback with a freshly generated
 * certificate. It also writes three local-access PKCS#12 files into a temporary folder and points
 * the LAP port and certificate folder settings at them through test XML documents.
 * ProcessorConnectionTests shares one instance of it across both tests. The tests open connections
 * with LapConnectionHelper.CreateLAPConnection, check that the trust callback decides whether a
 * connection forms, and call ClaimProcessor first against a forced error and then normally.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews.Utilities;
using LeapProcessor;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// The stand-in processor on loopback (stubs/LeapProcessor) and the settings that point the LAP port and the
    /// certificate folder at it; the GUI's local-access certificate is a file of the test's own.
    /// </summary>
    public sealed class LapProcessorOnLoopback : IDisposable
    {
        /// <summary>
        /// The responder receives this serial number, and the tests expect it back as the CN of the
        /// certificate a successful claim returns.
        /// </summary>
        public const string SerialNumber = "70123456";
        public string CertificateFolder { get; } = Directory.CreateTempSubdirectory("modelviews-lap").FullName;
        /// <summary>
        /// Property initializers run before the constructor body, so Processor.Port is already
        /// known when the settings XML below is built.
        /// </summary>
        public TlsLeapProcessor Processor { get; } = new(NewCertificate(), new LeapResponder(SerialNumber, 1.23, 201));

        public LapProcessorOnLoopback()
        {
            // Each file gets its own new certificate, exported with an empty password. Whichever
            // of the three names the connection helper looks up will therefore exist.
            foreach (string fileName in new[] { "commercial_local_access.pfx", "residential_local_access.pfx", "one_gui_local_access.pfx" })
            {
                File.WriteAllBytes(Path.Combine(CertificateFolder, fileName), NewCertificate().Export(X509ContentType.Pkcs12, string.Empty));
            }
            var settings = new XmlDocument();
            settings.LoadXml($"""
                <configuration>
                  <appSettings><add key="CertificateFolderPath" value="{CertificateFolder}" /></appSettings>
                  <portNumbers><add key="LAPConnectionPort" value="{Processor.Port}" /></portNumbers>
                </configuration>
                """);
            // both values are read once and kept by the configuration, so the test document is needed only for this read
            var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
            var coreConfiguration = (GulliverCoreConfiguration)GulliverCoreConfiguration.Instance;
            // The chained assignment gives both configuration objects the same test document.
            configuration.TestXmlDocument = coreConfiguration.TestXmlDocument = settings;
            configuration.UseTestXmlDocument = coreConfiguration.UseTestXmlDocument = true;
            // These reads happen while UseTestXmlDocument is true, so the values the
            // configurations keep are the loopback port and folder. Without them, the first read
            // would come after the flag is cleared below.
            Assert.Equal(Processor.Port, configuration.LAPConnectionPort);
            Assert.Equal(CertificateFolder, coreConfiguration.CertificateFolderPath);
            // The flag is cleared so later reads fall back to each configuration's usual source.
            configuration.UseTestXmlDocument = coreConfiguration.UseTestXmlDocument = false;
        }

        /// <summary>
        /// GenerateCertificateUsingECDSAlgorithm returns a certificate paired with bytes, and only
        /// the certificate (Key) is used here. It is then reloaded from its PKCS#12 export with a
        /// null password.
        /// </summary>
        internal static X509Certificate2 NewCertificate()
        {
            X509Certificate2 certificate = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384).Key;
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
        }

        public void Dispose()
        {
            // The processor is disposed before its certificate folder is deleted.
            Processor.Dispose();
            Directory.Delete(CertificateFolder, true);
        }
    }

    // Job 7, processor connection: the LAP connection the GUI opens with its own certificate, on the configured port.
    [Collection("Settings")]
    public class ProcessorConnectionTests : IClassFixture<LapProcessorOnLoopback>
    {
        private readonly LapProcessorOnLoopback processorOnLoopback;

        public ProcessorConnectionTests(LapProcessorOnLoopback processorOnLoopback) => this.processorOnLoopback = processorOnLoopback;

        [Fact]
        public void OpensTheLapConnectionWithTheGuiCertificateAndClaimsTheProcessorAfterARefusal()
        {
            // The four-argument callback accepts every processor certificate, so the
            // self-generated server certificate is trusted. On failure, the assertion message
            // shows SSLConnectionStatus.
            using var client = LapConnectionHelper.CreateLAPConnection(IPAddress.Loopback, (_, _, _, _) => true);
            Assert.NotNull(client);
            Assert.True(client.IsConnected, client.SSLConnectionStatus.ToString());

            KeyValuePair<X509Certificate2, byte[]> subsystem = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(384);
            // Only the next /certpool/subsystem answer is marked as an error. The first claim
            // therefore reports false in Item1 and leaves ClaimedBy null.
            processorOnLoopback.Processor.Responder.MarkNextAnswerAsError("/certpool/subsystem", "500 Internal Server Error");
            Assert.False(client.ClaimProcessor(subsystem.Key, subsystem.Value, CancellationToken.None).Item1);
            Assert.Null(processorOnLoopback.Processor.Responder.ClaimedBy);

            // The same subsystem key and bytes are sent again on the same client. The error
            // marking is already used up, so this claim succeeds.
            Tuple<bool, X509Certificate2> claimed = client.ClaimProcessor(subsystem.Key, subsystem.Value, CancellationToken.None);
            Assert.True(claimed.Item1);
            Assert.Equal($"CN={LapProcessorOnLoopback.SerialNumber}", claimed.Item2.Subject);
        }

        [Fact]
        public void GivesNoConnectionWithoutAGuiCertificateAndNoneToAProcessorThatIsNotTrusted()
        {
            // With null as the second argument, the helper returns no client at all.
            Assert.Null(LapConnectionHelper.CreateLAPConnection(IPAddress.Loopback, null, (_, _, _, _) => true));

            // Comparing the request count before and after shows that a callback returning false
            // stops the connection before any request reaches the processor.
            int requestsBefore = processorOnLoopback.Processor.Requests.Count;
            using var client = LapConnectionHelper.CreateLAPConnection(IPAddress.Loopback, (_, _, _, _) => false);
            Assert.False(client.IsConnected);
            Assert.Equal(requestsBefore, processorOnLoopback.Processor.Requests.Count);
        }
    }
}
