/*
 * Groups all control stations under the project's root area by their JSON-serialized engraving
 * parameters, so stations with identical settings land in one group.
 */
using Belridor.Core.Utils.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports
{
    public static class ConsolidatedEngravingReport
    {
        public static List<List<ControlStation>> GetOrderedIdenticalAndNonIdenticalControlStationList()
        {
            // The anonymous key compares its JSON string by value; a station with unique settings
            // forms a one-element group, and groups follow first appearance.
            return Project.Fetch().GetRootArea().GetAllControlStations()
                                    .GroupBy(cs => new { UniqueKey = Serializer.GetSerializer(MessageBodyFormat.Json).Serialize(cs.GetConsolidatedEngravingReportParameters()) })
                                    .Select(csgroup => csgroup.ToList()).ToList();
        }
    }
}
