/*
 * Turns one syncable object into zero or more line item DTOs for export.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IMyProjectLineItemInstanceDataService
    {
        IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject);
    }
}
