/*
 * Assembles the complete on-premises export for one place. It fills a place record with fixed
 * flags, the place name and the time zone, then appends the output of each section exporter in a
 * fixed order and wraps the result under place in the top-level export object. There is no
 * exception handling here, so a failure in any section aborts the whole export.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class OnPremPlaceExportService : IOnPremObjectExportService<OnPremExportDto>
    {       
        public OnPremExportDto GetExportData(string placeXid)
        {
            // The fetched project is used here only for its time zone string.
            Project project = Project.Fetch();

            OnPremExportPlaceDto placeExportDTO = new OnPremExportPlaceDto();
            placeExportDTO.XID = placeXid;
            // The dashboard, alert, data-summary and deployed-system flags are fixed strings
            // rather than booleans, and none depends on the project.
            placeExportDTO.EnabledForDashboard = "True";
            placeExportDTO.EnabledForAlert = "True";
            placeExportDTO.EnabledForDataSummaries = "False";
            placeExportDTO.HasDeployedSystems = "True";
            // The name comes from the project model view singleton, not from the fetched project.
            placeExportDTO.Name = ProjectModelView.Instance.PlaceName;
            placeExportDTO.TimeZone = project.TimeZoneString;

            OnPremPlaceDataExportService placeDataExportService = new OnPremPlaceDataExportService();
            placeExportDTO.Data = placeDataExportService.GetExportData();

            // Rentable spaces, shared scenes and plan views take no place XID; the later sections
            // receive it.
            OnPremRentableSpaceExportService rentableSpaceExportService = new OnPremRentableSpaceExportService();
            var rentableSpaces = rentableSpaceExportService.GetExportData();
            placeExportDTO.RentableSpaces.AddRange(rentableSpaces);            

            OnPremSharedScenesExportService scenesExportService = new OnPremSharedScenesExportService();
            var scenes = scenesExportService.GetExportData();
            placeExportDTO.SharedScenes.AddRange(scenes);

            OnPremAreaExportService areaExportService = new OnPremAreaExportService();
            var areas = areaExportService.GetExportData(placeXid);
            placeExportDTO.Areas.AddRange(areas);

            OnPremPlanViewExportService planViewExportService = new OnPremPlanViewExportService();
            var planViews = planViewExportService.GetExportData();
            placeExportDTO.PlanViews.AddRange(planViews);

            OnPremSystemClusterExportService systemClusterExportService = new OnPremSystemClusterExportService();
            var systemClusters = systemClusterExportService.GetExportData(placeXid);
            placeExportDTO.SystemClusters.AddRange(systemClusters);

            OnPremSystemExportService systemExportService = new OnPremSystemExportService();
            var systems = systemExportService.GetExportData(placeXid);
            placeExportDTO.Systems.AddRange(systems);

            OnPremDeployedClusterExportService deployedClusterExportService = new OnPremDeployedClusterExportService();
            var deployedClusters = deployedClusterExportService.GetExportData(placeXid);
            placeExportDTO.DeployedClusters.AddRange(deployedClusters);

            OnPremArtifactExportService artifactExportService = new OnPremArtifactExportService();
            var artifacts = artifactExportService.GetExportData(placeXid);
            placeExportDTO.Artifacts.AddRange(artifacts);

            // Only place is set on the wrapper before it is returned.
            OnPremExportDto exportDto = new OnPremExportDto();
            exportDto.place = placeExportDTO;
            return exportDto;
        }
    }
}
