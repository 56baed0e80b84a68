/*
 * Reads one page of a design's area tree, or one page of an area's logical devices, from the
 * backend cloud service. Each method fills its path template through the Format extension and
 * joins it to ApiConstants.BackendCloudBaseUrl. It passes that URL and the continuation token to
 * FormUrlWithQueryParameters, then sends a GET with GetRequestHeaders, all inside
 * tokenRefresher.RefreshTokenHelperAsync. A caller gets one PagedDTO per call and supplies the
 * continuation token for the page it wants.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.TelsaTra.Dto;

namespace Belridor.Gulliver.TelsaTra
{
    internal class WorkspaceApiService : APIServiceBase, IWorkspaceApiService
    {
        /// <summary>
        /// Placeholders are filled in argument order: place, workspace, design option, logical
        /// system.
        /// </summary>
        internal const string RelativePathForFetchingAreaTreeFromDesignOption = "/domain/v1/place/{0}/workspace/{1}/design-option/{2}/logical-system/{3}/areas";
        /// <summary>
        /// Placeholders take project, design, logical system and area in that order. The template
        /// already carries a query string asking for the product_reference expansion, which matches
        /// NdtLogicalDeviceDto.ProductReference.
        /// </summary>
        internal const string RelativePathForFetchingLogicalDevicesFromArea = "/domain/v1/project/{0}/design/{1}/logical-system/{2}/area/{3}/logical-device?expand=product_reference";

        internal WorkspaceApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(
            restClient,
            tokenRefresher)
        {
        }

        /// <summary>
        /// The URL and headers are built inside the lambda, so they are built again each time the
        /// refresher invokes it.
        /// </summary>
        public async Task<PagedDTO<NdtAreaDto>> GetAreaTreeFromDesignOption(string placeId, string workspaceId, string designOptionId, string logicalSystemId, string continuationToken, CancellationToken cancellationToken)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(async () =>
                       await restClient.GetAsync<PagedDTO<NdtAreaDto>>(
                           FormUrlWithQueryParameters(
                               ApiConstants.BackendCloudBaseUrl +
                               RelativePathForFetchingAreaTreeFromDesignOption.Format(placeId, workspaceId, designOptionId, logicalSystemId),
                               continuationToken),
                           GetRequestHeaders(),
                           cancellationToken).ConfigureAwait(false))
                   .ConfigureAwait(false);
        }

        /// <summary>
        /// The logical-device template already carries a query string, so the continuation token
        /// joins it with '&amp;'.
        /// </summary>
        protected override string FormUrlWithQueryParameters(string url, string continuationToken) =>
            url.Contains('?') && !string.IsNullOrWhiteSpace(continuationToken) ? $"{url}&continuationToken={Uri.EscapeDataString(continuationToken)}" : base.FormUrlWithQueryParameters(url, continuationToken);

        public async Task<PagedDTO<NdtLogicalDeviceDto>> GetLogicalDevicesFromArea(
            string projectId,
            string designId,
            string logicalSystemId,
            string areaId,
            string continuationToken,
            CancellationToken cancellationToken)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(async () =>
                       await restClient.GetAsync<PagedDTO<NdtLogicalDeviceDto>>(
                           FormUrlWithQueryParameters(
                               ApiConstants.BackendCloudBaseUrl +
                               RelativePathForFetchingLogicalDevicesFromArea.Format(projectId, designId, logicalSystemId, areaId),
                               continuationToken),
                           GetRequestHeaders(),
                           cancellationToken).ConfigureAwait(false))
                   .ConfigureAwait(false);
        }
    }
}
