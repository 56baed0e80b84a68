/*
 * Declares the cloud calls for single areas, each addressed by a place Guid and a string area id.
 * An area is created either under a system cluster or under a parent area. Reads and patches each
 * have a design-time variant. Summaries come back one page at a time, with a continuation token
 * for the next page.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IAreaAPIService
    {
        Task<AreaDTO> CreateAreaUnderSystemCluster(AreaDTO area, CancellationToken cancellationToken);
        Task<AreaDTO> CreateAreaUnderParentArea(Guid placeId, AreaDTO area, CancellationToken cancellationToken);
        Task<string> DeleteArea(Guid placeId, string areaId, CancellationToken cancellationToken);
        /// <summary>
        /// Takes an untyped object body and returns the raw HttpResponseMessage, so the caller
        /// checks the status and disposes the response.
        /// </summary>
        Task<HttpResponseMessage> PatchArea(Guid placeId, string areaId, object areaObject, CancellationToken cancellationToken);
        Task<AreaDTO> GetArea(Guid placeId, string areaId, CancellationToken cancellationToken);
        Task<AreaDTO> GetDesignTimeArea(Guid placeId, 
            string areaId, CancellationToken cancellationToken);
        Task<HttpResponseMessage> PatchDesignTimeArea(Guid placeId, string areaId, object areaObject,
            CancellationToken cancellationToken);
        Task<PagedDTO<Dto.AreaSummaryDTO>> GetAreaSummarysWithPagination(Guid placeId, string continuationToken,
            CancellationToken cancellationToken = default);
    }
}
