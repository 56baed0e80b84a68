/*
 * Calls the place web API to create, fetch, list and update design artifacts and to page through
 * an artifact's versions. Every public method joins a base address to a formatted relative path
 * and hands a lambda to the token refresher. The refresher runs the REST call, and because
 * GetRequestHeaders sits inside each lambda, headers are built again whenever the lambda runs.
 * Create and update send the artifact as the body and return the server's copy. The version query
 * string is assembled by a private helper.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra 
{
    /// <summary>
    /// Artifact API service class
    /// </summary>
    [BelridorLogging]
    internal class ArtifactApiService : APIServiceBase, IArtifactApiService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Same template as the fetch-all path below: a POST to it creates an artifact, and a GET
        /// to it lists the place's artifacts.
        /// </summary>
        internal const string RelativePathForCreatingArtifact = "/place/{0}/artifact";
        /// <summary>
        /// Takes the place id, then the artifact id. It serves the single fetch and the update, and
        /// is the stem of the version URL.
        /// </summary>
        internal const string RelativePathForFetchingArtifact = "/place/{0}/artifact/{1}";
        internal const string RelativePathForFetchingAllArtifactsOfAPlace = "/place/{0}/artifact";
        /// <summary>
        /// Keyed by design option, then system cluster, not by place, yet it is still joined to the
        /// place API base URL.
        /// </summary>
        internal const string RelativePathForCreatingArtifactInSystemCluster = "/option/{0}/system-cluster/{1}/artifact";  

        /// <summary>
        /// Internal constructor, so instances are created only inside this assembly. The REST
        /// client and token refresher passed here are the ones every call below uses through the
        /// base class.
        /// </summary>
        internal ArtifactApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Create a new artifact
        /// </summary>
        /// <returns>ArtifactDto created</returns>
        public async Task<ArtifactDto> CreateNewArtifactAsync(ArtifactDto artifactDto, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Creating new Artifact for place Id: {PlaceId}", artifactDto.PlaceId);
            // The request is wrapped in a lambda rather than started here, so the token refresher
            // decides when the call is made.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                   restClient.PostAsync<ArtifactDto, ArtifactDto>(ApiConstants.PlaceApiBaseUrl +
                                                    UtilityFuntions.Format(RelativePathForCreatingArtifact, artifactDto.PlaceId), artifactDto, GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Posts the artifact under a design option and system cluster. The artifact's PlaceId
        /// appears only in the log, not in the URL.
        /// </summary>
        public async Task<ArtifactDto> CreateNewArtifactUsingSystemClusterAsync(ArtifactDto artifactDto, Guid designOptionId, Guid systemClusterId, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Creating new Artifact for place Id: {PlaceId}, SystemCluster Id: {SystemClusterId}, DesignOptionId: {DesignOptionId}", artifactDto.PlaceId, systemClusterId, designOptionId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                   restClient.PostAsync<ArtifactDto, ArtifactDto>(ApiConstants.PlaceApiBaseUrl +
                                                    UtilityFuntions.Format(RelativePathForCreatingArtifactInSystemCluster, designOptionId, systemClusterId), artifactDto, GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Fetch artifact of a workspace
        /// </summary>
        /// <param name="placeId">placeId</param>
        /// <param name="artifactId">artifactId</param>
        public async Task<ArtifactDto> GetArtifactAsync(Guid placeId, Guid artifactId, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting Artifact with Place ID: {PlaceId} and artifact ID: {ArtifactId}", placeId, artifactId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                    restClient.GetAsync<ArtifactDto>(ApiConstants.PlaceApiBaseUrl +
                                                    UtilityFuntions.Format(RelativePathForFetchingArtifact, placeId, artifactId), GetRequestHeaders(), cancellationToken));
        }
        /// <summary>
        /// Get Artifact using href.
        /// </summary>
        public async Task<ArtifactDto> GetArtifactAsync(string artifactHref, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting artifact with artifact HRef: {ArtifactHref}", artifactHref);
            // Uses the connection string named DTDTApiBaseUrl rather than the place API base. It
            // is joined to the href with one slash, so the href is treated as a path under that
            // base.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                    restClient.GetAsync<ArtifactDto>(BelridorServiceConnectionUrlProvider.GetConnectionString("DTDTApiBaseUrl") +
                                                    "/" + artifactHref, GetRequestHeaders(), cancellationToken));
        }
        /// <summary>
        /// Get the versions for an artifact
        /// </summary>
        /// <param name="artifactVersionParameters">place id, artifact id and paging parameters</param>
        /// <returns>versions of artifact with paging support</returns>
        public async Task<PagedDTO<ArtifactVersionDto>> GetAllArtifactVersions(ArtifactVersionParameters artifactVersionParameters, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting artifact versions for artifact with Place ID: {PlaceId} and artifact ID: {ArtifactId}", artifactVersionParameters.PlaceId, artifactVersionParameters.ArtifactId);

            // The URL is built once, outside the lambda, so every run of the lambda sends the same
            // continuation token and page size.
            string url = FormUrlWithQueryParameters(artifactVersionParameters);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                    restClient.GetAsync<PagedDTO<ArtifactVersionDto>>(url, GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Used for updating the existing artifact.
        /// </summary>
        public async Task<ArtifactDto> UpdateArtifactAsync(ArtifactDto artifactDto, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Updating artifact with artifact Id: {ArtifactId} and place Id: {PlaceId}", artifactDto.Id, artifactDto.PlaceId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                  restClient.PutAsync<ArtifactDto, ArtifactDto>(ApiConstants.PlaceApiBaseUrl +
                                                   UtilityFuntions.Format(RelativePathForFetchingArtifact, artifactDto.PlaceId, artifactDto.Id), artifactDto, GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Used to fetch all artifacts of placeId
        /// </summary>
        /// <param name="placeId">Guid</param>
        /// <returns>Collection of ArtifactDto</returns>
        public async Task<IEnumerable<ArtifactDto>> GetAllArtifactsOfPlace(Guid placeId, CancellationToken cancellationToken)
        {
            // Unlike the other calls, nothing is logged here, and the whole list arrives in one
            // response with no paging parameters.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                                                  restClient.GetAsync<IEnumerable<ArtifactDto>>(ApiConstants.PlaceApiBaseUrl +
                                                   UtilityFuntions.Format(RelativePathForFetchingAllArtifactsOfAPlace, placeId), GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Builds the version-list URL from the artifact path plus /version and an optional query.
        /// Token abc with page size 20 gives
        /// .../artifact/{id}/version?continuationToken=abc&amp;pageSize=20. With no token it gives
        /// .../version?pageSize=20.
        /// </summary>
        private string FormUrlWithQueryParameters(ArtifactVersionParameters artifactVersionParameters)
        {
            string url = ApiConstants.PlaceApiBaseUrl +
                       UtilityFuntions.Format(RelativePathForFetchingArtifact, artifactVersionParameters.PlaceId, artifactVersionParameters.ArtifactId)
                       + "/version";

            string finalUrl = url;
            // Starts as null. Using += on null yields just the appended text, so the first
            // parameter needs no special case.
            string queryString = null;

            if (!string.IsNullOrEmpty(artifactVersionParameters.ContinuationToken))
            {
                // The trailing & prepares for the page size parameter that follows.
                queryString += $"continuationToken={Uri.EscapeDataString(artifactVersionParameters.ContinuationToken)}&";
            }

            // The test checks PageSize's text form, and the else branch runs only when that text
            // is empty.
            if (!string.IsNullOrEmpty(artifactVersionParameters.PageSize.ToString()))
            {
                queryString += $"pageSize={artifactVersionParameters.PageSize}";
            }
            else
            {
                // Drops the last character, the & left after a continuation token. The
                // null-conditional keeps the query null when no token was added.
                queryString = queryString?.Remove(queryString.Length - 1, 1);
            }

            // When neither parameter was added, the bare version URL is returned with no question
            // mark.
            if (!string.IsNullOrEmpty(queryString))
            {
                finalUrl = url + "?" + queryString;
            }

            return finalUrl;
        }
    }
}
