/*
 * Builds one plan-view artifact record per floor-plan graphical item in the project, tagging each
 * with the product type name and an MD5 hash of that sheet's image file. With no floor-plan items,
 * the list comes back empty.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.TelsaTra;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;
using Project = Belridor.Gulliver.DomainObjects.Project;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class OnPremArtifactExportService
    {
        public List<ArtifactOnPremDto> GetExportData(string placeXid)
        {
            var project = Project.Fetch();
            var artifacts = new List<ArtifactOnPremDto>();

            var floorplanGraphicalItems = project.GetFloorPlanGraphicalItems();
            if (floorplanGraphicalItems.Count > 0)
            {
                floorplanGraphicalItems.ForEach(sheet =>
                {
                    // ArtifactProjectType is the product name as defined on the feature-flag
                    // server, the same value the place data gives as its only intended system
                    // type.
                    var artifact = new ArtifactOnPremDto
                    {
                        XID = sheet.Xid,
                        Name = sheet.Name,
                        PlaceXID = placeXid,
                        ArtifactType = ArtifactTypes.PlanView,
                        ArtifactProjectType = GulliverConfiguration.Instance.ProductType.GetNameDefinedOnFeatureFlagServer()
                    };
                    // The hash is computed from the file at the sheet's image path each time the
                    // export runs, so editing that image changes the tag.
                    artifact.ArtifactTags.ImageHash = UtilityFuntions.GetMD5HashFromFile(ProjectUtility.GetImagePathForSheet(sheet));
                    artifacts.Add(artifact);
                });
            }
            return artifacts;
        }
    }
}
