/*
 * Builds an area's export line items from a given DTO list, and applies returned unit item
 * instance DTOs as line item updates.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IMyProjectLineItemsListDataService
    {
        IEnumerable<MyProjectExportLineItemDto> GetLineItemsDto(Area area, List<MyProjectExportLineItemDto> lineItemDtos);
        void UpdateLineItems(IEnumerable<UnitItemInstanceDto> unitItemInstanceDtos);
    }
}
