/*
 * Sets up template data export: the log file is named after the template ID, every domain object
 * is eligible, and the object types come from the inherited supportedObjectTypes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using System.Collections.Generic;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class TemplateDataExportService : DataExportServiceBase
    {
        public override string LogFileName
        {
            get
            {
                // Needs a stored template with a non-null TemplateID; ID g gives "Template-g".
                return $"Template-{TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate.TemplateID.Value}";
            }
        }

        public override bool IsEligibleToExport(ProjectDomainObjectBase domainObject)
        {
            return true;
        }

        public override IEnumerable<ObjectType> GetObjectTypesToExport()
        {
            return supportedObjectTypes;
        }

    }
}
