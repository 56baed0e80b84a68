/*
 * Turns every area under the project's root into a flat list of export records for the given
 * place. Each record names its parent by XID and carries one cluster ID, combined from the first
 * processor system's client ID and the place XID.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class OnPremAreaExportService
    {
        public List<AreaOnPremDto> GetExportData(string placeXid)
        {
            var project = Project.Fetch();
            var areas = new List<AreaOnPremDto>();

            // Only the first processor system is read, and its client ID feeds the cluster ID of
            // every area.
            ProcessorSystem processorSystem = project.AllProcessorSystems[0];
            project.GetRootArea().GetAllChildAreas(true).ForEach(area =>
            {
                // Parent is empty when the parent object is not an Area, Hidden is always false,
                // and PlanView holds the default graphical object's XID only for sheet areas,
                // otherwise null.
                AreaOnPremDto dto = new AreaOnPremDto
                {
                    XID = area.Xid,
                    PlaceXID = placeXid,
                    Parent = (area.BelridorParent as Area)?.Xid ?? string.Empty,
                    SystemClusterXID = OnPremExportService.GetCombinedSystemClusterId(processorSystem.ClientSystemId, placeXid),
                    Hidden = false,
                    Name = area.Name,
                    OccupancyControlType = area.AreaOccupancyControlType.ToString(),
                    GUISystemScopeLegacyObjectId = area.Id,
                    PlanView = area.IsSheet() ? area.DefaultAssignedGraphicalObject.Xid : null,
                };

                areas.Add(dto);
            });

            return areas;
        }
    }
}
