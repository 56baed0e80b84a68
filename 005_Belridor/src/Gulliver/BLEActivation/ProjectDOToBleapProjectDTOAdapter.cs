/*
 * Writes the single project record of an activation file: its href, its name and the product type
 * from the global configuration. It also supplies a project data validator. Imported responses do
 * not change the project.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public class ProjectDOToBleapProjectDTOAdapter : DOToDTOAdapterBase
    {
        public ProjectDOToBleapProjectDTOAdapter() :
            base(MessageBodyType.OneProjectDefinition, "/project")
        {
        }

        protected override IBleapObjectDTO GetBody(IEnumerable<IDomainObject> domainObjects)
        {
            BleapProjectDTO bleapProjectDTO = new BleapProjectDTO();
            // Only the first domain object is read, and it must be a Project. Otherwise project is
            // null and the next lines throw.
            Project project = domainObjects.FirstOrDefault() as Project;

            bleapProjectDTO.Project = new BleapProject();
            bleapProjectDTO.Project.href = BLEAPGeneratorHelper.GetFormattedPath(project.Guid.ToString());
            bleapProjectDTO.Project.Name = project.Name;
            bleapProjectDTO.Project.ProductType = BLEAPGeneratorHelper.GetLeapProductTypeString(GulliverConfiguration.Instance.ProductType);

            return bleapProjectDTO;
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse) { }

        public override IEnumerable<IBleapDataValidator> GetDataValidators()
        {
            // A new validator list is built on every call.
            return new List<IBleapDataValidator>() { new BleapProjectDataValidator() };
        }
    }
}
