/*
 * Contract for an asynchronous cache of cloud data used when exporting a place. It returns single
 * templates and templated systems, or all areas, templates and templated systems for a place. It
 * also finds an artifact's latest version and checks whether a template or templated system is
 * valid. Template lookups need the place id, while templated-system lookups need only the system
 * id, and Clear empties the cache.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService.ExportService
{
    public interface IPlaceExportCache
    {
        Task<TemplatedSystemDTO> GetTemplatedSystem(Guid systemId);

        Task<TemplateResponseDto> GetTemplate(Guid templateId, Guid placeId);

        Task<IEnumerable<AreaSummaryDTO>> GetAllAreas(Guid placeId);

        Task<IEnumerable<TemplateResponseDto>> GetAllTemplates(Guid placeId);

        Task<IEnumerable<TemplatedSystemDTO>> GetAllTemplatedSystems(Guid placeId);

        Task<TemplateArtifactVersionResponseDto> GetLatestVersionForArtifact(Guid placeId, Guid parentId, Guid artifactId, IArtifactParent artifactParent);

        Task<bool> IsValidTemplate(Guid templateId, Guid placeId);

        Task<bool> IsTemplateSystemValid(Guid templateSystemId);

        void Clear();
    }
}
