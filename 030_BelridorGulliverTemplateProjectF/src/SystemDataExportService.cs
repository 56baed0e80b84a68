/*
 * Exports system data. It extends the base set of exportable object types with diagnostic and
 * monitor parameters, and filters out domain objects that are not configured enough to export.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class SystemDataExportService : DataExportServiceBase
    {
        /// <summary>
        /// With no current templated system, the ID part is empty and the name becomes just
        /// "TemplatedSystem-".
        /// </summary>
        public override string LogFileName => $"TemplatedSystem-{TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem?.SystemID}";

        public override IEnumerable<ObjectType> GetObjectTypesToExport()
        {
            // The combined sequence is stored back into the inherited field before being returned.
            supportedObjectTypes = [..supportedObjectTypes, 
                                    ObjectType.DiagnosticParameter, 
                                    ObjectType.MonitorParameter];
            return supportedObjectTypes;
        }

        public override bool IsEligibleToExport(ProjectDomainObjectBase domainObject)
        {
            // Arms are tested top to bottom and the first match wins, so an object matching
            // several patterns is judged only by the earliest one. Processors always pass, other
            // activatables need a nonzero serial number, and objects matching no arm are exported.
            return domainObject switch
            {
                IActivatableObject activatable => domainObject is Processor || activatable.SerialNumber != 0,
                PegasusLink pegasusLink => pegasusLink.Channel.HasValue,
                Link link => link.LinkInfo.LinkType == LinkType.V3XLinkUnicast && link.SubnetAddress is not null && link.SystemRFChannel is not null,
                PegasusLinkNode pegasusLinkNode => !string.IsNullOrEmpty(pegasusLinkNode.IPv6Address),
                LinkNode linkNode => linkNode.IsBallastAddressed,
                _ => true,
            };
        }
    }
}
