/*
 * Helps network diagnostics judge certificate revocation checks. One method tests chain status
 * flags for a revocation result that could not be determined, and two others read a certificate's
 * CRL distribution point addresses and OCSP responder addresses. Both readers return an empty list
 * without logging when the extension is absent. When parsing fails, they log it and keep whatever
 * addresses were already collected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    [BelridorLogging]
    public static partial class CertificateChainDiagnostics
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Standard X.509 extension identifiers, used as lookup keys into the certificate's
        /// extension collection.
        /// </summary>
        private const string CrlDistributionPointsOid = "2.5.29.31";
        private const string AuthorityInformationAccessOid = "1.3.6.1.5.5.7.1.1";
        private const X509ChainStatusFlags RevocationCheckFlags =
            X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation;

        /// <summary>
        /// True when either flag is present, even alongside other errors. For example, NotTimeValid
        /// | OfflineRevocation returns true, while NotTimeValid alone returns false.
        /// </summary>
        public static bool IsRevocationStatusUnknown(X509ChainStatusFlags chainStatus)
        {
            return (chainStatus & RevocationCheckFlags) != 0;
        }

        public static IReadOnlyList<string> GetCrlUrls(X509Certificate2 certificate)
        {
            var urls = new List<string>();

            var crlExtension = certificate.Extensions[CrlDistributionPointsOid];
            if (crlExtension == null)
            {
                return urls;
            }

            try
            {
                // Parsed with BouncyCastle from the raw extension bytes; malformed data throws
                // inside the try and leaves urls with whatever was added before the failure.
                var crlDistPoint = CrlDistPoint.GetInstance(Asn1Object.FromByteArray(crlExtension.RawData));

                foreach (var point in crlDistPoint.GetDistributionPoints())
                {
                    var distributionPointName = point.DistributionPointName;
                    // Only FullName points are read. Relative names and points without a name are
                    // both skipped, the latter through the null-conditional check.
                    if (distributionPointName?.Type != DistributionPointName.FullName)
                    {
                        continue;
                    }

                    var generalNames = GeneralNames.GetInstance(distributionPointName.Name);
                    foreach (var generalName in generalNames.GetNames())
                    {
                        // Only URI entries are kept and other general name forms are ignored, so
                        // one point can add no addresses or several.
                        if (generalName.TagNo == GeneralName.UniformResourceIdentifier)
                        {
                            urls.Add(((IAsn1String)generalName.Name).GetString());
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Every exception type is caught here, so a partly parsed list is still logged and
                // returned.
                Log.LogDebug(exception, "Could not fully parse the CRL Distribution Points extension");
            }

            // Logged even when the list is empty, so the log shows the certificate was checked.
            Log.LogInformation("NetworkDiagnostics | CRL addresses in certificate {Subject}: {CrlUrls}",
                certificate.Subject, string.Join(", ", urls));
            return urls;
        }

        public static IReadOnlyList<string> GetOcspUrls(X509Certificate2 certificate)
        {
            var urls = new List<string>();

            var aiaExtension = certificate.Extensions[AuthorityInformationAccessOid];
            if (aiaExtension == null)
            {
                return urls;
            }

            try
            {
                // Unlike the CRL reader, this uses the .NET extension type and catches only
                // CryptographicException, so any other exception type reaches the caller.
                var aiaInfo = new X509AuthorityInformationAccessExtension(aiaExtension.RawData, aiaExtension.Critical);
                urls.AddRange(aiaInfo.EnumerateOcspUris());
            }
            catch (CryptographicException exception)
            {
                Log.LogDebug(exception, "Could not parse the Authority Information Access extension");
            }

            Log.LogInformation("NetworkDiagnostics | OCSP addresses in certificate {Subject}: {OcspUrls}",
                certificate.Subject, string.Join(", ", urls));
            return urls;
        }
    }
}
