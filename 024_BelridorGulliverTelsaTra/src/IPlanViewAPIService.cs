/*
 * Manages plan views and their areas within a place. Every call is addressed by place ID, and area
 * calls also need the owning plan view ID, following the place, plan view, area nesting.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IPlanViewAPIService
    {
        Task<PlanViewDTO> CreatePlanView(Guid placeId, PlanViewDTO planView, CancellationToken cancellationToken);

        Task<PlanViewDTO> GetPlanView(Guid placeId, Guid planViewId, CancellationToken cancellationToken);

        Task<PlanViewAreaDTO> CreatePlanViewArea(Guid placeId, Guid planViewId, PlanViewAreaDTO planViewArea, CancellationToken cancellationToken);

        /// <summary>
        /// Delete and patch calls return the raw HttpResponseMessage, so the caller must check its
        /// status code itself.
        /// </summary>
        Task<HttpResponseMessage> DeletePlanView(Guid placeId, Guid planViewId, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the Paginated list of plan view areas.
        /// </summary>
        /// <param name="placeId">The place id.</param>
        /// <param name="planViewId">The plan view id.</param>
        /// <param name="continuationToken">To pass continuation token.</param>
        /// <returns> Paginated plan view areas, If no continuation token, it gives first batch of paginated plan view areas. </returns>
        Task<PagedPlanViewArea> GetAllPlanViewAreas(Guid placeId, Guid planViewId, string? continuationToken, CancellationToken cancellationToken);

        /// <summary>
        /// Area IDs are strings here, while place and plan view IDs are Guids.
        /// </summary>
        Task<HttpResponseMessage> DeletePlanViewArea(Guid placeId, Guid planViewId, string planViewAreaId, CancellationToken cancellationToken);

        /// <summary>
        /// The area patch body is an untyped object.
        /// </summary>
        Task<HttpResponseMessage> PatchPlanViewArea(Guid placeId, Guid planViewId, string planViewAreaId, object planViewAreaObject, CancellationToken cancellationToken);
    }
}
