/*
 * Decides whether an X509 certificate chain contains a certificate the caller trusts. The list
 * overload compares every chain element against a given set by thumbprint. The name-based
 * overloads first look up each subject distinguished name in a local-machine certificate store,
 * then run that same comparison. That store is Root unless another one is named. A match anywhere
 * in the chain, whether leaf, intermediate or root, is enough to return true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    /// <summary>
    /// Does utility methods on X509 Certificates
    /// </summary>
    public static class X509CertificateHelper
    {
        private const StoreName DefaultTrustCertificateStoreName = StoreName.Root;

        /// <summary>
        /// Checks if the certificate chain contains at-least one certificate from a set of certificates.
        /// </summary>
        /// <param name="certificateChain">Certificate chain to check if it contained any of the trust certificates.</param>
        /// <param name="rootOfTrustcertificates">List of trust certificates</param>
        /// <returns>true - if the certificate chain contained any of the trust certificates, false if none matched.</returns>
        public static bool HasTrustCertificate(this X509Chain certificateChain, List<X509Certificate2> rootOfTrustcertificates)
        {
            bool hasTrustCertificate = false;
            foreach (X509ChainElement chainElement in certificateChain.ChainElements)
            {
                // Thumbprints are compared with ordinal string equality, so a trust entry matches
                // only the identical certificate, not another one with the same subject. An empty
                // trust list makes every check false.
                if (rootOfTrustcertificates.Any(certificate => certificate.Thumbprint == chainElement.Certificate.Thumbprint))
                {
                    hasTrustCertificate = true;
                    // The loop stops at the first element that matches, and which element matched
                    // is not reported.
                    break;
                }
            }

            return hasTrustCertificate;
        }

        /// <summary>
        /// Checks if the certificate chain contains at-least one certificate from a set
        /// of certificates. This method searches in the default StoreName.Root certificate store.
        /// </summary>
        /// <param name="certificateChain">Certificate chain to check if it contained any of the trust certificates.</param>
        /// <param name="trustCertificateNames">List of trust certificate names</param>
        /// <returns>true - if the certificate chain contained any of the trust certificates, false if none matched.</returns>
        public static bool HasTrustCertificate(this X509Chain certificateChain, IList<string> trustCertificateNames)
        {
            // Uses StoreName.Root on the local machine.
            return HasTrustCertificate(certificateChain, trustCertificateNames, DefaultTrustCertificateStoreName);
        }

        /// <summary>
        /// Checks if the certificate chain contains at-least one certificate from a set
        /// of certificates. This method searches in the specified trustCertificateStoreName certificate store.
        /// For more information please refer to X509Certificate2Collection.Find(X509FindType.FindBySubjectDistinguishedName)
        /// the link:
        /// https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.x509certificate2collection.find?view=netframework-4.8#System_Security_Cryptography_X509Certificates_X509Certificate2Collection_Find_System_Security_Cryptography_X509Certificates_X509FindType_System_Object_System_Boolean_
        /// </summary>
        /// <param name="certificateChain">Certificate chain to check if it contained any of the trust certificates.</param>
        /// <param name="trustCertificateNames">List of trust certificate names</param>
        /// <param name="trustCertificateStoreName"></param>
        /// <returns>true - if the certificate chain contained any of the trust certificates, false if none matched.</returns>
        public static bool HasTrustCertificate(this X509Chain certificateChain, IList<string> trustCertificateNames, StoreName trustCertificateStoreName)
        {
            // Names not found in the store simply drop out. If none are found, the list is empty
            // and the result is false.
            List<X509Certificate2> trustCertificates = GetCertificatesBySubjectName(trustCertificateNames, trustCertificateStoreName);
            return HasTrustCertificate(certificateChain, trustCertificates);
        }

        /// <summary>
        /// Gets Certificates given subject names. This filters all the certificates given
        /// in the specified certificate store by subject names.
        /// </summary>
        /// <param name="certificateSubjectName">The subject names to lookup</param>
        /// <param name="certificateStoreName">the store name to look into for a given subject name.</param>
        /// <returns>Certificates which were found in the specified store.</returns>
        private static List<X509Certificate2> GetCertificatesBySubjectName(IList<string> certificateSubjectName, StoreName certificateStoreName)
        {
            var certificates = new List<X509Certificate2>();
            // The local machine store is used, not the current user's, and it is opened read-only,
            // so nothing is added or removed.
            X509Store certificateStore = new X509Store(certificateStoreName, StoreLocation.LocalMachine);
            certificateStore.Open(OpenFlags.ReadOnly);
            foreach (string subjectName in certificateSubjectName)
            {
                // validOnly is false, so expired or otherwise invalid certificates are returned
                // too. Each name must match a certificate's full subject distinguished name.
                var foundCertificates = certificateStore.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subjectName, false);
                if (foundCertificates != null && foundCertificates.Count > 0)
                {
                    // Only the first match per name is kept, so if several certificates share a
                    // subject, the others are never compared.
                    certificates.Add(foundCertificates[0]);
                }
            }

            certificateStore.Close();
            return certificates;
        }
    }
}
