/*
 * Wraps the back end's plan-view REST endpoints: creating, reading and deleting plan views under a
 * place, and creating, listing page by page, patching and deleting the drawn areas inside a plan
 * view. Every method follows the same path: it fills a relative path template with the place, plan
 * view and area identifiers in order, prefixes ApiConstants.BackendCloudBaseUrl, and sends the
 * request through restClient inside a lambda handed to tokenRefresher.RefreshTokenHelperAsync. The
 * lambda calls GetRequestHeaders each time it runs, so the headers are built only when the helper
 * invokes it. Both collaborators reach the base class through the constructor.
 */
namespace Belridor.Gulliver.TelsaTra
{
    using Belridor.Gulliver.CommonServices;
    using Belridor.Gulliver.CommonServices.Helpers;
    using Belridor.Gulliver.CommonServices.TokenRefresher;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    internal class PlanViewAPIService : APIServiceBase, IPlanViewAPIService
    {
        /// <summary>
        /// Placeholders are filled in argument order: {0} is always the place id, {1} the plan view
        /// id, and {2} either the area id or the continuation token.
        /// </summary>
        internal const string RelativePathForCreatingPlanView = "/api/v1/place/{0}/planview";
        /// <summary>
        /// Deleting and reading a plan view use the same path; only the HTTP verb chosen by the
        /// restClient call tells them apart.
        /// </summary>
        internal const string RelativePathForDeletingPlanView = "/api/v1/place/{0}/planview/{1}";
        internal const string RelativePathForGetPlanView = "/api/v1/place/{0}/planview/{1}";
        internal const string RelativePathForCreatingPlanViewArea = "/api/v1/place/{0}/planview/{1}/drawnarea";
        /// <summary>
        /// Pages of areas are chosen by the continuation_token query parameter, which
        /// GetAllPlanViewAreas fills with the caller's token as {2}.
        /// </summary>
        internal const string RelativePathForGetAllPlanViewAreas = "/api/v1/place/{0}/planview/{1}/drawnareas?continuation_token={2}";
        /// <summary>
        /// Same path as the patch template below; DeleteAsync versus MergePatchAsync selects the
        /// operation.
        /// </summary>
        internal const string RelativePathForDeletingPlanViewArea = "/api/v1/place/{0}/planview/{1}/drawnarea/{2}";
        internal const string RelativePathForPatchingPlanViewArea = "/api/v1/place/{0}/planview/{1}/drawnarea/{2}";

        /// <summary>
        /// Only forwards its dependencies to APIServiceBase; being internal, it can be called only
        /// from inside this assembly.
        /// </summary>
        internal PlanViewAPIService(
            IRestClientProvider restClient,
            ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Posts planView to the place's planview collection and returns the response body
        /// deserialized as PlanViewDTO.
        /// </summary>
        public async Task<PlanViewDTO> CreatePlanView(Guid placeId, PlanViewDTO planView, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync<PlanViewDTO>(() =>
            {
                return this.restClient.PostAsync<PlanViewDTO, PlanViewDTO>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForCreatingPlanView, placeId), planView, this.GetRequestHeaders(), cancellationToken);
            });
        }

        /// <summary>
        /// Example: placeId P and planViewId V give the base URL followed by
        /// /api/v1/place/P/planview/V.
        /// </summary>
        public async Task<PlanViewDTO> GetPlanView(Guid placeId, Guid planViewId, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync<PlanViewDTO>(() =>
            {
                return this.restClient.GetAsync<PlanViewDTO>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForGetPlanView, placeId, planViewId), this.GetRequestHeaders(), cancellationToken);
            });
        }
        /// <summary>
        /// Creates the area under the given plan view and returns the body the back end sends back
        /// as PlanViewAreaDTO.
        /// </summary>
        public async Task<PlanViewAreaDTO> CreatePlanViewArea(Guid placeId, Guid planViewId, PlanViewAreaDTO planViewArea, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(()=>
            {
                return this.restClient.PostAsync<PlanViewAreaDTO, PlanViewAreaDTO>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForCreatingPlanViewArea, placeId, planViewId), planViewArea, this.GetRequestHeaders(), cancellationToken);
            });
        }

        /// <summary>
        /// Returns the raw HttpResponseMessage instead of a DTO, leaving status checks to the
        /// caller.
        /// </summary>
        public async Task<HttpResponseMessage> DeletePlanView(Guid placeId, Guid planViewId,CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(()=>
            {
                return this.restClient.DeleteAsync<HttpResponseMessage>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForDeletingPlanView, placeId, planViewId),this.GetRequestHeaders(), cancellationToken);
            });
        }

        /// <summary>
        /// planViewAreaId is a string, unlike the Guid ids, and goes as given into the {2} slot.
        /// </summary>
        public async Task<HttpResponseMessage> DeletePlanViewArea(Guid placeId, Guid planViewId, string planViewAreaId, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(()=>
            {
                return this.restClient.DeleteAsync<HttpResponseMessage>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForDeletingPlanViewArea, placeId, planViewId, planViewAreaId),this.GetRequestHeaders(), cancellationToken);
            });
        }

        /// <summary>
        /// Fetches one page only; to read the whole set, call again with the token taken from the
        /// previous PagedPlanViewArea.
        /// </summary>
        public async Task<PagedPlanViewArea> GetAllPlanViewAreas(Guid placeId, Guid planViewId, string? continuationToken, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(()=>
            {
                return this.restClient.GetAsync<PagedPlanViewArea>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForGetAllPlanViewAreas, placeId, planViewId, System.Net.WebUtility.UrlEncode(continuationToken)), this.GetRequestHeaders(), cancellationToken);
            });
        }

        /// <summary>
        /// The body is typed object and sent through MergePatchAsync, so any shape can be passed,
        /// such as one holding only the fields to change; the response is returned unread.
        /// </summary>
        public async Task<HttpResponseMessage> PatchPlanViewArea(Guid placeId, Guid planViewId, string planViewAreaId, object planViewAreaObject, CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(()=>
            {
                return this.restClient.MergePatchAsync<object, HttpResponseMessage>(ApiConstants.BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForPatchingPlanViewArea, placeId, planViewId, planViewAreaId), planViewAreaObject, this.GetRequestHeaders(), cancellationToken);
            });
        }
    }
}
