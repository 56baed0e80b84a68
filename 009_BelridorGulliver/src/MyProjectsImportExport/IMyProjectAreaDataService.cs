/*
 * Maps areas to export request DTOs through a cache that can be populated and cleared, and applies
 * returned area DTOs.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IMyProjectAreaDataService
    {
        MyProjectExportRequestAreaDto GetAreaDto(Area area);
        void PopulateAreaDtoCache();
        void ClearAreaDtoCache();
        void UpdateAreas(List<MyProjectExportResponseAreaDto> areaDtos);
    }
}
