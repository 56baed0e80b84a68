/*
 * Names the import, sync and export operations, each tagged with a display-text resource key;
 * values follow declaration order, 0 to 2.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum MyProjectsOperationType
    {
        [I18NInformationAttribute(ResourceConstants.MY_PROJECTS_OPERATION_TYPE_IMPORT)]
        Import,
        [I18NInformationAttribute(ResourceConstants.MY_PROJECTS_OPERATION_TYPE_SYNC)]
        Sync,
        [I18NInformationAttribute(ResourceConstants.MY_PROJECTS_OPERATION_TYPE_EXPORT)]
        Export,
        // members named by 047, written here; numbers not in the first commit
        MyProjectsExportAndSync = 4,
        Save = 6
    }

}
