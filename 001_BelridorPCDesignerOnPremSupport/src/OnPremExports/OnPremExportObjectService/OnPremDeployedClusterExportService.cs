/*
 * Builds one deployed-cluster record for each processor system in the current project.
 * LogicalSystemID and ClusterID both hold the combined system and place id also used by the
 * system-cluster export. Href is always empty, and ProcsCount counts only activated processors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;

public class OnPremDeployedClusterExportService
{
    public List<DeployedClusterOnPremDto> GetExportData(string placeXid)
    {
        Project project = Project.Fetch();
        List<DeployedClusterOnPremDto> processorSystems = [];
        // Unlike the system-cluster export, no certificate, status or place is attached here. A
        // record has only ids, the processor count and the name.
        foreach (ProcessorSystem system in project.AllProcessorSystems)
        {
            string combinedId = OnPremExportService.GetCombinedSystemClusterId(system.ClientSystemId, placeXid);
            DeployedClusterOnPremDto systemClusterDto = new()
            {
                LogicalSystemID = combinedId,
                Href = string.Empty,
                ProcsCount = system.ObservableAssignedProcessors.Count(processor => processor.IsActivated),
                ClusterID = combinedId,
                // Check if product is lightSwitch and set Name based on product type
                Name = GulliverConfiguration.Instance.ProductType == ProductType.LightSwitch
                    ? project.Name
                    : system.Name
            };
            // Records follow the order of AllProcessorSystems, one per system, even when a system
            // has no activated processors.
            processorSystems.Add(systemClusterDto);
        }

        return processorSystems;
    }
}
