/*
 * Assembles the complete export request: the project details, then the line items of every leaf
 * area of the current project. The area data service's cache is filled just before the line items
 * are gathered and cleared straight after. Line item building therefore runs against a populated
 * cache.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class ScopeOfWorkDataService : IScopeOfWorkDataService
    {
        public ScopeOfWorkDto GetScopeOfWorkDto(string existingProjectNumber)
        {
            var scopeOfWorkDto = new ScopeOfWorkDto();
            scopeOfWorkDto.ProjectDetails = GetProjectDetailsDto(existingProjectNumber);

            var areaDataService = MyProjectExportServicesContainer.GetAreaDataService();
            areaDataService.PopulateAreaDtoCache();
            scopeOfWorkDto.LineItems = GetLineItemDtos();
            areaDataService.ClearAreaDtoCache();

            return scopeOfWorkDto;
        }

        private MyProjectExportProjectDetailsDto GetProjectDetailsDto(string existingProjectNumber)
        {
            var projectDetailsDataService = MyProjectExportServicesContainer.GetProjectDetailsDataService();
            return projectDetailsDataService.GetProjectDetailsDto(Project.Fetch(), existingProjectNumber);
        }

        private List<MyProjectExportLineItemDto> GetLineItemDtos()
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            var lineItemDataService = MyProjectExportServicesContainer.GetLineItemsListDataService();
            var leafAreas = Project.Fetch().GetRootArea().GetAllLeafAreas(false);
            foreach (var leafArea in leafAreas)
            {
                // The line item service appends into the shared list, so items keep leaf-area
                // order.
                lineItemDataService.GetLineItemsDto(leafArea, lineItemDtos);
            }
            return lineItemDtos;
        }
    }
}
