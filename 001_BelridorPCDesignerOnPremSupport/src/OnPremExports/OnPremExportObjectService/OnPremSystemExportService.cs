/*
 * Lists every activated processor of every processor system in the project as a system record.
 * Each record is linked to its cluster through the combined client-system and place id. It also
 * carries the processor's serial number, MAC address, device class, containing area, and the model
 * number of its parent enclosure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;

public class OnPremSystemExportService
{
    public List<SystemOnPremDto> GetExportData(string placexid)
    {
        Project project = Project.Fetch();
        List<SystemOnPremDto> systems = [];

        // Output is grouped by processor system, in the order of AllProcessorSystems.
        foreach (ProcessorSystem p in project.AllProcessorSystems)
        {
            // DeviceClass is the enum's integer value written as eight upper-case hex digits, so
            // 255 becomes 000000FF. The area comes from the nearest Area ancestor, and the model
            // number from the parent cast to Enclosure. Each processor is therefore expected to
            // sit inside an Area and directly under an Enclosure.
            p.ObservableAssignedProcessors
                .Where(processor => processor.IsActivated)
                .ForEach(processor =>
                        systems.Add(
                            new SystemOnPremDto()
                            {
                                XID = processor.Xid,
                                SerialNumber = processor.SerialNumber.ToString() ?? String.Empty,
                                MacAddress = processor.MacAddress ?? String.Empty,
                                SystemClusterXID = OnPremExportService
                                    .GetCombinedSystemClusterId(p.ClientSystemId, placexid),
                                DeviceClass = ((int)processor.DeviceClassType).ToString("X8"),
                                SystemArea = ((Area)processor.GetAncestorObject(ObjectType.Area)).Xid,
                                ModelNumber = ((Enclosure)processor.BelridorParent).BelridorModelNumber ??
                                              String.Empty
                            }));
        }

        return systems;
    }
}
