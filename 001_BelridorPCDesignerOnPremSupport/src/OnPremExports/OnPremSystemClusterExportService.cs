/*
 * Builds one system-cluster record for each processor system in the current project, tied to the
 * place XID given by the caller. XID and ClientSystemClusterId both hold the combined id made from
 * the system's client id and the place XID. The processor and deployed-cluster exports build the
 * same combined id, so their records point back here. A certificate section is included only when
 * the system has a V2 subsystem certificate, and it is written as a PEM string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports;

public class OnPremSystemClusterExportService
{
    /// <summary>
    /// Every exported cluster gets this fixed status. No state of the system is consulted.
    /// </summary>
    private readonly string SystemClusterStatus = "Active";

    public List<SystemClusterOnPremDto> GetExportData(string placeXid)
    {
        Project project = Project.Fetch();
        List<SystemClusterOnPremDto> systemClusters = [];
        foreach (ProcessorSystem system in project.AllProcessorSystems)
        {
            // The system export computes this same value for SystemClusterXID, so each processor
            // is linked to this cluster.
            string combinedId = OnPremExportService.GetCombinedSystemClusterId(system.ClientSystemId, placeXid);
            SystemClusterOnPremDto systemClusterDto = new()
            {
                XID = combinedId,
                SystemType = GulliverConfiguration.Instance.ProductType.GetNameDefinedOnFeatureFlagServer(),
                WhiteList = system.ProcWhiteListDuringLastEsclation,
                Issuer = String.Empty,
                SubSystemCert = system.SubSystemCertificateV2 == null ? null : new SubSystemCertOnPremDto
                {
                    Csr = new CsrOnPremDto
                    {
                        Pem = X509CertificateBuilder
                                .GetPemFormattedCert(system.SubSystemCertificateV2)
                    }
                }
            };
            // Only activated processors are counted. A system whose processors are all unactivated
            // reports zero.
            systemClusterDto.LogicalProcessorCount = system.ObservableAssignedProcessors.Count(processor => processor.IsActivated);
            systemClusterDto.ClientSystemClusterId = combinedId;
            // Check if product is lightSwitch and set Name based on product type
            systemClusterDto.PlaceXID = placeXid;
            systemClusterDto.Status = SystemClusterStatus;
            // Under ProductType.LightSwitch every cluster takes the project name, so several
            // systems would share one name.
            systemClusterDto.Name = GulliverConfiguration.Instance.ProductType == ProductType.LightSwitch
                ? project.Name
                : system.Name;
            systemClusters.Add(systemClusterDto);
        }

        return systemClusters;
    }
}
