/*
 * Area calls to the cloud, all made through the inherited token refresher with headers from
 * GetRequestHeaders. It creates areas under a parent area or under a system cluster, reads,
 * deletes and merge-patches areas through the v1 API on BackendCloudBaseUrl, and reads and
 * merge-patches design-time areas through DTDTApiBaseUrl. Area summaries are fetched page by page
 * with a continuation token. Each method builds its URL by placing place and area ids into a
 * relative path template, and returns the deserialized response. None of the methods holds state
 * between calls.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using static Belridor.Gulliver.CommonServices.ApiConstants;

namespace Belridor.Gulliver.TelsaTra
{
    internal class AreaAPIService : APIServiceBase, IAreaAPIService
    {
        #region Constants
        /// <summary>
        /// Path templates are positional: {0} is the place or system id and {1} is the area id. The
        /// delete and patch templates are identical, and GetArea also uses the patch template.
        /// </summary>
        internal const string RelativePathForCreatingAreaUnderArea = "/api/v1/place/{0}/area/{1}/child_areas";
        internal const string RelativePathForCreatingAreaUnderSystemCluster = "/api/v1/system/{0}/child_areas";
        internal const string RelativePathForDeletingArea = "/api/v1/place/{0}/area/{1}";
        internal const string RelativePathForPatchingArea = "/api/v1/place/{0}/area/{1}";
        internal const string RelativePathForDesignTimeArea = "/design/place/{0}/area/{1}";
        internal const string RelativePathForFetchingAreasWithPagignation = "/design/place/{0}/area-summary";
        #endregion

        internal AreaAPIService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Puts placeId into {0} and area.Parent into {1}, so the parent comes from the DTO and not
        /// from a separate argument. For example, place P and parent Q give
        /// "/api/v1/place/P/area/Q/child_areas", and the area is posted as the body.
        /// </summary>
        public async Task<AreaDTO> CreateAreaUnderParentArea(Guid placeId, 
            AreaDTO area,
            CancellationToken cancellationToken)
        {
            var areaResponse = await this.tokenRefresher.RefreshTokenHelperAsync<AreaDTO>(
                    () => this.restClient.PostAsync<AreaDTO, AreaDTO>(
                        BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForCreatingAreaUnderArea, placeId, area.Parent),
                        area,
                        this.GetRequestHeaders(),
                        cancellationToken));

            return areaResponse;
        }

        public async Task<AreaDTO> CreateAreaUnderSystemCluster(AreaDTO area,
            CancellationToken cancellationToken)
        {
            // Requires area.LogicalSystemId, which becomes the system segment of the path. If it
            // is null, an ArgumentNullException naming area is thrown before any request is sent.
            var systemClusterId = area.LogicalSystemId ?? throw new ArgumentNullException(nameof(area), "LogicalSystemId must not be null.");
            var areaResponse = await this.tokenRefresher.RefreshTokenHelperAsync<AreaDTO>(
                    () => this.restClient.PostAsync<AreaDTO, AreaDTO>(
                        BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForCreatingAreaUnderSystemCluster, systemClusterId),
                        area,
                        this.GetRequestHeaders(),
                        cancellationToken));

            return areaResponse;
        }

        public async Task<string> DeleteArea(Guid placeId, 
            string areaId,
            CancellationToken cancellationToken)
        {
            // Returns the response body of the DELETE, deserialized as a string.
            var response = await this.tokenRefresher.RefreshTokenHelperAsync<string>(
                    () => this.restClient.DeleteAsync<string>(
                        BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForDeletingArea, placeId, areaId),
                        this.GetRequestHeaders(),
                        cancellationToken));

            return response;
        }

        public async Task<AreaDTO> GetArea(Guid placeId, 
            string areaId,
            CancellationToken cancellationToken)
        {
            // Reads one area through the v1 path. The path template is shared with PatchArea and
            // DeleteArea, so all three address the same resource.
            var areaResponse = await this.tokenRefresher.RefreshTokenHelperAsync<AreaDTO>(
                    () => this.restClient
                        .GetAsync<AreaDTO>(
                        BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForPatchingArea, placeId, areaId),
                        this.GetRequestHeaders(),
                        cancellationToken));

            return areaResponse;
        }

        public async Task<HttpResponseMessage> PatchArea(Guid placeId, 
            string areaId,
            object patchArea,
            CancellationToken cancellationToken)
        {
            // Sends patchArea as a merge-patch body, so only the fields present in the object are
            // meant to change. Returns the raw HttpResponseMessage, so the caller checks the
            // status itself.
            var response = await this.tokenRefresher.RefreshTokenHelperAsync<HttpResponseMessage>(
                    () => this.restClient.MergePatchAsync<object, HttpResponseMessage>
                        (
                        BackendCloudBaseUrl + UtilityFuntions.Format(RelativePathForPatchingArea, placeId, areaId),
                        patchArea,
                        this.GetRequestHeaders(),
                        cancellationToken));

            return response;
        }

        /// <summary>
        /// Retrieves an area DTO by placeId and areaId using the Configuration Service Design Time API.
        /// </summary>
        /// <param name="placeId">Id of the place</param>
        /// <param name="areaId">Id of the area</param>
        /// <returns>Area DTO <see cref="AreaDTO"/> will be returned.</returns>
        public async Task<AreaDTO> GetDesignTimeArea(Guid placeId, string areaId, CancellationToken cancellationToken)
        {
            // Uses the design-time path on DTDTApiBaseUrl, which differs from the v1 API used by
            // GetArea.
            var uri = $"{DTDTApiBaseUrl}{UtilityFuntions.Format(RelativePathForDesignTimeArea, placeId, areaId)}";

            var response = await this.tokenRefresher.RefreshTokenHelperAsync(
                    () => this.restClient.GetAsync<AreaDTO>(uri, this.GetRequestHeaders(), cancellationToken));

            return response;
        }

        public async Task<HttpResponseMessage> PatchDesignTimeArea(Guid placeId,
            string areaId,
            object areaObject,
            CancellationToken cancellationToken)
        {

            var url = DTDTApiBaseUrl + UtilityFuntions.Format(RelativePathForDesignTimeArea, placeId, areaId);

            // Design-time counterpart of PatchArea, on the same URL as GetDesignTimeArea.
            // ConfigureAwait(false) allows the method to resume off the caller's context, since
            // only the response is returned after the await.
            var response = await this.tokenRefresher.RefreshTokenHelperAsync(
                () =>
                    this.restClient.MergePatchAsync<object, HttpResponseMessage>(
                        url,
                        areaObject,
                        this.GetRequestHeaders(),
                        cancellationToken)).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Get Area Summarys((Pagnation)
        /// </summary>
        public async Task<PagedDTO<Dto.AreaSummaryDTO>> GetAreaSummarysWithPagination(Guid placeId, string continuationToken, CancellationToken cancellationToken)
        {
            // Builds the area-summary URL for the place, then passes it with continuationToken to
            // FormUrlWithQueryParameters. Callers request later pages by passing a continuation
            // token.
            PagedDTO<Dto.AreaSummaryDTO> response = await this.tokenRefresher.RefreshTokenHelperAsync(
                  () => this.restClient.GetAsync<PagedDTO<Dto.AreaSummaryDTO>>(
                      FormUrlWithQueryParameters(DTDTApiBaseUrl + UtilityFuntions.Format(RelativePathForFetchingAreasWithPagignation, placeId), continuationToken),
                      this.GetRequestHeaders(),
                      cancellationToken));
            return response;
        }
    }
}
