/*
 * Sets up local-access TLS connections to control processors and checks that the product's root
 * certificates are in the machine's trusted root store. The configured ProductType decides both
 * the client certificate file and the expected root certificate subjects, and a development root
 * subject is added when development processor certificates are allowed. CreateLAPConnection loads
 * the client certificate from the configured certificate folder and builds a ProcessorLapClient on
 * the configured LAP port. It returns null when the certificate cannot be loaded.
 * IsRootCertificateMising reports true when any expected subject is absent.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    [BelridorLogging]
    internal static class LapConnectionHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Constants

        private const string ResidentialCertificateFileName = "residential_local_access.pfx";
        private const string CommercialCertificateFileName = "commercial_local_access.pfx";
        private const string MyRoomCertificateFileName = "one_gui_local_access.pfx";
        private const string RootCertificateNameHwqs = "CN=homeworksqs-products, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameForDevelopHwqs = "CN=homeworksqs-products-dev, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameQuantum = "CN=quantum-products, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameForDevelopQuantum = "CN=quantum-products-dev, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameMyRoom = "CN=myroom-products, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameForDevelopMyRoom = "CN=myroom-products-dev, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameAthena = "CN=athena-products, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";
        private const string RootCertificateNameRa3 = "CN=radioRa3-products, O=\"Belridor Electronics Co., Inc.\", L=Coopersburg, S=Pennsylvania, C=US";

        #endregion Constants

        /// <summary>
        /// Gets the LAP certificate file name.
        /// </summary>
        private static string LAPCertificateFileName
        {
            get
            {
                // Ra3 and Homeworks share the residential file, MyRoom has its own, and every
                // other product type gets the commercial file.
                switch (GulliverConfiguration.Instance.ProductType)
                {
                    case ProductType.RadioRA2:
                    case ProductType.QuantumResi:
                        return ResidentialCertificateFileName;
                    case ProductType.MyRoom:
                        return MyRoomCertificateFileName;
                }

                return CommercialCertificateFileName;
            }
        }

        internal static List<string> RootCertificateNamesByProduct
        {
            get
            {
                // Each call builds a new list, so RootCertificateNameList can append to it without
                // affecting later reads. Quantum expects two roots; MyRoom and any type not listed
                // expect the MyRoom and Athena subjects.
                switch (GulliverConfiguration.Instance.ProductType)
                {
                    case ProductType.RadioRA2:
                        return new List<string> { RootCertificateNameRa3 };

                    case ProductType.QuantumResi:
                        return new List<string> { RootCertificateNameHwqs };

                    case ProductType.Quantum:
                        return new List<string> { RootCertificateNameAthena, RootCertificateNameQuantum };
                }

                return new List<string> { RootCertificateNameMyRoom, RootCertificateNameAthena };
            }
        }

        internal static IList<string> RootCertificateNameList
        {
            get
            {
                List<string> rootCertificateNameList = RootCertificateNamesByProduct;

                // At most one development subject is appended. Example: Quantum with development
                // certificates allowed yields three names, the Athena, Quantum and Quantum
                // development subjects.
                if (GulliverConfiguration.Instance.AllowDevelopmentProcessorCertificate)
                {
                    rootCertificateNameList.Add(RootCertificateNameForDevelop);
                }

                return rootCertificateNameList;
            }
        }

        internal static bool IsRootCertificateMising()
        {
            // Any stops at the first subject that is not found; each name opens and searches the
            // store separately.
            return RootCertificateNameList.Any(certificateName => !IsCertificateInstalled(certificateName)); 
        }

        private static bool IsCertificateInstalled(string certificateName)
        {
            bool isRootCertificateInstalled = true;
            try
            {
                // Searches the local machine's trusted root store by exact subject distinguished
                // name. With validOnly set to false, expired certificates or ones with a broken
                // chain still count as installed.
                using X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, certificateName, false);
                isRootCertificateInstalled = collection != null && collection.Count > 0;
            }
            catch (Exception ex)
            {
                Log.LogInformation(ex, "Root certificate: {CertificateName} is not installed on the machine", certificateName);
            }
            
            return isRootCertificateInstalled;
        }
        
        internal static string RootCertificateNameForDevelop
        {
            get
            {
                // Ra3 shares the Homeworks development subject, and MyRoom and any type not listed
                // use the MyRoom development subject.
                switch (GulliverConfiguration.Instance.ProductType)
                {
                    case ProductType.RadioRA2:
                    case ProductType.QuantumResi:
                        return RootCertificateNameForDevelopHwqs;
                    case ProductType.Quantum:
                        return RootCertificateNameForDevelopQuantum;
                }

                return RootCertificateNameForDevelopMyRoom;
            }
        }

        /// <summary>
        /// Gets the LAP certificate.
        /// </summary>
        /// <returns>Returns the LAP certificate.</returns>
        private static X509Certificate2 GetApplicationLAPCertificate()
        {
            try
            {
                // The full path joins the core configuration's certificate folder with the
                // product-specific file name. The PKCS#12 file is opened with an empty password,
                // and any failure, such as a missing file or a wrong password, is logged and gives
                // null.
                var certificateFullPath = Path.Combine(GulliverCoreConfiguration.Instance.CertificateFolderPath,
                                                       LAPCertificateFileName);
                return X509CertificateLoader.LoadPkcs12FromFile(certificateFullPath, string.Empty, X509KeyStorageFlags.DefaultKeySet, null);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in loading GUI LAP certificate");
            }
            return null;
        }

        /// <summary>
        /// Creates the LAP connection.
        /// </summary>
        /// <param name="remoteIpAddress">The remote processor IP address.</param>
        /// <returns>Returns the LAP client.</returns>
        internal static ProcessorLapClient CreateLAPConnection(IPAddress remoteIpAddress, TlsCertificateValidationCallback validationCallback,
                                                               CancellationToken cancellationToken = new CancellationToken())
        {
            // When the certificate load fails, null is passed on and the overload returns null
            // instead of throwing, so callers must check the result. The default token is never
            // cancelled.
            return CreateLAPConnection(remoteIpAddress, GetApplicationLAPCertificate(), validationCallback, cancellationToken);
        }

        /// <summary>
        /// Create LAP connection with certificate
        /// </summary>
        internal static ProcessorLapClient CreateLAPConnection(IPAddress remoteIpAddress,
                                                               X509Certificate2 certificate,
                                                               TlsCertificateValidationCallback validationCallback,
                                                               CancellationToken cancellationToken = new CancellationToken())
        {
            // A null certificate gives a null client without a log entry. The port always comes
            // from configuration and cannot be set per call.
            if (certificate != null)
            {
                Log.LogInformation("Creating Lap Connection with Processor ({ProcessorIPAddress}:{Port})", remoteIpAddress, GulliverConfiguration.Instance.LAPConnectionPort);
                return new ProcessorLapClient(remoteIpAddress, GulliverConfiguration.Instance.LAPConnectionPort, certificate, 
                                                                                        validationCallback,
                                                                                        cancellationToken);
            }
            return null;
        }
    }
}
