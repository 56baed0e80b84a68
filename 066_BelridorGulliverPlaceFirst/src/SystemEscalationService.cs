/*
 * Hands a system cluster over to the cloud in two calls. The first sends the subsystem certificate
 * and the signed whitelist JWT and gets back a certificate signing request, a nonce and a deployed
 * cluster href. The second signs that request into a cluster certificate with the subsystem
 * private key, signs the nonce with ECDsa using the same key, and posts both to transfer
 * ownership. The two public entry points differ only in the flags they pass to GetMasterDeviceList
 * and in their log text, and both skip the cloud calls when the list is null.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public static class SystemEscalationService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public static async Task PerformSystemEscalation(ISystemEscalationDataProvider systemEscalationDataProvider, string cloudSystemHref, CancellationToken cancellationToken)
        {
            // Both flags are false here; ABPAFlowPerformSystemEscalation passes true for both.
            MasterDeviceList? masterDeviceList = systemEscalationDataProvider.GetMasterDeviceList(false,false);
            if (masterDeviceList != null)
            {
                // The JWT comes from the list's SignedWhiteList; certificate and private key are
                // read from the data provider as separate calls.
                await SyncSystemClusterCertificateAndMasterDeviceList(systemEscalationDataProvider.GetSubSystemCertificateV2(), cloudSystemHref, systemEscalationDataProvider.GetSubSystemPrivateKeyV2(), masterDeviceList.SignedWhiteList.JWT, cancellationToken);
            }
            else
            {
                // A null list is not an error: the method logs and returns without any cloud call.
                Log.LogInformation("Skipping cloud escalation as master device list is null for system href: {CloudSystemHref}", cloudSystemHref);
            }
        }

        /// <summary>
        /// Same flow as PerformSystemEscalation except both GetMasterDeviceList flags are true.
        /// </summary>
        public static async Task ABPAFlowPerformSystemEscalation(ISystemEscalationDataProvider systemEscalationDataProvider, string cloudSystemHref, CancellationToken cancellationToken)
        {
            MasterDeviceList? masterDeviceList = systemEscalationDataProvider.GetMasterDeviceList(true,true);
            if (masterDeviceList != null)
            {
                await SyncSystemClusterCertificateAndMasterDeviceList(systemEscalationDataProvider.GetSubSystemCertificateV2(), cloudSystemHref, systemEscalationDataProvider.GetSubSystemPrivateKeyV2(), masterDeviceList.SignedWhiteList.JWT, cancellationToken);
            }
            else
            {
                Log.LogInformation("ABPA Flow Skipping cloud escalation as master device list is null for system href: {CloudSystemHref}", cloudSystemHref);
            }
        }

        private static async Task SyncSystemClusterCertificateAndMasterDeviceList(X509Certificate2 subSystemCertificate, string systemClusterHref, byte[] subSystemPrivateKeyV2, string jWTToken, CancellationToken cancellationToken)
        {
            var systemClusterAPIService = TelsaTraContainer.GetSystemClusterAPIService();

            // The CSR call must finish first, since the signed certificate, the nonce and the
            // target href all come from its reply.
            var csrResponse = await systemClusterAPIService.RequestCSRForCloudEscalation(GetSystemClusterCloudEscalationRequestDTO(subSystemCertificate, jWTToken), cancellationToken);

            var transferOwnershipRequestDTO = GetTransferOwnershipRequestDTO(subSystemCertificate.IssuerName,
                                                                             systemClusterHref,
                                                                             csrResponse,
                                                                             subSystemPrivateKeyV2);
            // Posted to the DeployedClusterHref from the CSR reply; the caller's href travels in
            // the request body instead.
            await systemClusterAPIService.TransferOwnerShipForCloudEscalation(transferOwnershipRequestDTO, csrResponse.DeployedClusterHref, cancellationToken);
        }

        private static TransferClusterOwnershipRequestDTO GetTransferOwnershipRequestDTO(X500DistinguishedName subSystemCertificateIssuerName,
                                                                                    string systemClusterHref,
                                                                                    SystemClusterCloudEscalationResponseDTO csrResponse,
                                                                                    byte[] subSystemPrivateKeyV2)
        {
            // The new cluster certificate carries the subsystem certificate's issuer name and is
            // signed with the same private key that signs the nonce below.
            var certificates = X509CertificateBuilder.SignCertificate(subSystemCertificateIssuerName,
                                                                      csrResponse.CloudSystemClusterCertificate.CertificateSigningRequest.PemFormattedCSR,
                                                                      subSystemPrivateKeyV2,
                                                                      CertificateType.SubCloudSub);

            // The nonce returned with the CSR is signed so the ownership request is tied to that
            // reply.
            var signedNonce = X509CertificateBuilder.SignTextUsingECDsa(csrResponse.Nonce, subSystemPrivateKeyV2);

            return new TransferClusterOwnershipRequestDTO
            {
                CloudSub = new SignedByInfo
                {
                    SignedByCertificate = new SignedBySub { PemFormattedCertificate = X509CertificateBuilder.GetPemFormattedCert(certificates) }
                },
                SystemClusterHref = systemClusterHref,
                SignedNonce = signedNonce
            };
        }

        /// <summary>
        /// The same PEM certificate fills both the subsystem certificate and the whitelist issuer,
        /// and the signedwhiteList argument is the JWT itself.
        /// </summary>
        private static SystemClusterCloudEscalationDTO GetSystemClusterCloudEscalationRequestDTO(X509Certificate2 subsystemCertificate, string signedwhiteList)
        {
            string pemFormattedCertificate = X509CertificateBuilder.GetPemFormattedCert(subsystemCertificate);
            return new SystemClusterCloudEscalationDTO
            {
                SubsystemCertificate = new SignedByInfo()
                {
                    SignedByCertificate = new SignedBySub()
                    {
                        PemFormattedCertificate = pemFormattedCertificate
                    }
                },
                Whitelist = new ProcessorSystemWhitelist()
                {
                    JWT = signedwhiteList,
                    Issuer = new Issuer()
                    {
                        PemFormattedCertificate = pemFormattedCertificate
                    }
                }
            };
        }
    }
}
