/*
 * Calls the place and design endpoints for versions of stored template and templated-system files.
 * It reads one version by href, reads the latest version through an IArtifactParent, creates
 * versions under a template or under a system's project or system-programming slot, and lists all
 * versions of a file. Every request is wrapped in the token refresher and sends the base class's
 * request headers. IsVersionUploaded polls a version by href, sleeping between attempts, until the
 * server reports something other than NoFile or the attempt count runs out. Reads by href go to
 * the DTDT base URL, while creates and listings go to the place base URL.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public class TemplatedArtifactVersionApiService : APIServiceBase, ITemplatedArtifactVersionApiService
    {
        /// <summary>
        /// Pause between polls in IsVersionUploadedWithRetryCount, applied with a blocking sleep.
        /// </summary>
        private const int SleepInterval = 10 * 1000; // 10 sec 

        /// <summary>
        /// SSE-Api; create template artifact version
        /// </summary>
        internal const string RelativePathForCreatingTemplateArtifactVersion = "/place/{0}/template/{1}/artifact/{2}/version";
        /// <summary>
        /// Placeholders are filled as place id, system id and file id; this route and the
        /// system-programming route differ only in the segment after the system id.
        /// </summary>
        internal const string RelativePathForCreatingTemplatedSystemProjectDatabaseArtifactVersion = "/place/{0}/system/{1}/project/artifact/{2}/version";
        /// <summary>
        /// Same placeholder order as the project-database route: place id, system id, file id.
        /// </summary>
        internal const string RelativePathForCreatingTemplatedSystemSystemProgrammingDatabaseArtifactVersion = "/place/{0}/system/{1}/system-programming/artifact/{2}/version";

        /// <summary>
        /// To get all artifact versions
        /// </summary>
        internal const string RelativePathForGetAllVersionsForArtifact = "/place/{0}/artifact/version?href={1}";

        private static ILogger<TemplatedArtifactVersionApiService> Log => BelridorLogging<TemplatedArtifactVersionApiService>.Log;

        internal TemplatedArtifactVersionApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        #region ITemplateArtifactVersionApiService implementation

        /// <summary>
        /// With the default of 10, a version that never leaves NoFile costs up to 11 requests and
        /// 10 sleeps, about 100 seconds, before false is returned.
        /// </summary>
        public async Task<bool> IsVersionUploaded(string versionHref, int maxTryCount = 10)
        {
            return await IsVersionUploadedWithRetryCount(versionHref, maxTryCount);
        }

        /// <summary>
        /// Recurses once per retry instead of looping, and each level fetches the version before
        /// deciding. When maxTryCount is zero or below, no retry is made, so a count of 0 means
        /// one request whose fetched status decides the result.
        /// </summary>
        private async Task<bool> IsVersionUploadedWithRetryCount(string versionHref, int maxTryCount)
        {
            bool isArtifactVersionFetched = false;

            Log.LogInformation("Fetching artifact version: {VersionHref}, retry count {RetryCount}", versionHref, maxTryCount);
            // No cancellation token is passed, so polling cannot be cancelled by the caller.
            TemplateArtifactVersionResponseDto artifactVersionStatus = await GetTemplatedArtifactVersionAsync(versionHref, System.Threading.CancellationToken.None);

            // Only a missing response or a NoFile status leads to a retry; any other status counts
            // as uploaded.
            if (maxTryCount > 0)
            {
                // If the artifact version JSON is null or the FileUploadStatus is NoFile, then only retry
                if (artifactVersionStatus == null || artifactVersionStatus.FileUploadStatus == FileUploadStatus.NoFile)
                {
                    // Thread.Sleep blocks the calling thread for the full ten seconds inside this
                    // async method.
                    System.Threading.Thread.Sleep(SleepInterval);
                    maxTryCount--;
                    string reason = artifactVersionStatus == null ? "null" : "NoFile";
                    Log.LogInformation("Artifact version is {Reason}: {VersionHref}, retry count {RetryCount}", reason, versionHref, maxTryCount);

                    // Example: a count of 3 that keeps seeing NoFile recurses with 2, 1 and then
                    // 0, which makes four requests and three sleeps before false.
                    return await IsVersionUploadedWithRetryCount(versionHref, maxTryCount);
                }

                Log.LogInformation("Artifact version is uploaded successfully: {VersionHref}, retry count {RetryCount}", versionHref, maxTryCount);
                isArtifactVersionFetched = true;
            }

            return isArtifactVersionFetched || (artifactVersionStatus != null && artifactVersionStatus.FileUploadStatus != FileUploadStatus.NoFile);
        }

        public async Task<TemplateArtifactVersionResponseDto> GetTemplatedArtifactVersionAsync(string artifactHref, System.Threading.CancellationToken cancellationToken)
        {
            // artifactHref is treated as relative, for example a VersionHref taken from a listing,
            // and is joined to the DTDT base URL with a slash.
            string completeHref = ApiConstants.DTDTApiBaseUrl + "/" + artifactHref;
            Log.LogInformation("DTDT-API | Getting template artifact version with artifact Href: {ArtifactHref}", completeHref);
            TemplateArtifactVersionResponseDto artifact =
                await tokenRefresher.RefreshTokenHelperAsync<TemplateArtifactVersionResponseDto>(() =>
                {
                    // The URL and headers are built inside the lambda, so each time the token
                    // refresher invokes it, GetRequestHeaders is read again.
                    return restClient.GetAsync<TemplateArtifactVersionResponseDto>(completeHref,
                        GetRequestHeaders(), cancellationToken);
                });

            return artifact;
        }

        public async Task<TemplateArtifactVersionResponseDto> GetTemplatedArtifactLatestVersionAsync(Guid placeId, Guid parentId, Guid artifactId, IArtifactParent artifactParent, System.Threading.CancellationToken cancellationToken)
        {
            // The parent chooses the href. A template or templated system finds its newest
            // uploaded version with blocking requests of its own, and it throws if the file id
            // does not match or no uploaded version exists.
            string artifactHref = artifactParent.GetTemplatedArtifactLatestVersionHref(placeId, parentId, artifactId);
            Log.LogInformation("DTDT-API | Getting latest artifact version with artifact Href: {ArtifactHref}", artifactHref);
            TemplateArtifactVersionResponseDto artifactVersion = await tokenRefresher.RefreshTokenHelperAsync<TemplateArtifactVersionResponseDto>(() =>
            {
                // The href returned by the parent is requested under the DTDT base URL, not the
                // place URL.
                return restClient.GetAsync<TemplateArtifactVersionResponseDto>(ApiConstants.DTDTApiBaseUrl + "/" + artifactHref,
                    GetRequestHeaders(), cancellationToken);
            });

            return artifactVersion;
        }

        /// <summary>
        /// Posts the request body to the template route, with placeholders filled in the order
        /// place, template, file.
        /// </summary>
        public async Task<CreateTemplateArtifactVersionResponseDto> CreateTemplateArtifactVersionAsync
            (Guid placeId, Guid templateId, Guid artifactId,
             CreateTemplateArtifactVersionRequestDto createTemplateArtifactVersionRequestDTO, System.Threading.CancellationToken cancellationToken)
        {
            CreateTemplateArtifactVersionResponseDto data = await tokenRefresher.RefreshTokenHelperAsync<CreateTemplateArtifactVersionResponseDto>(() =>
            {
                return restClient.PostAsync<CreateTemplateArtifactVersionRequestDto, CreateTemplateArtifactVersionResponseDto>(ApiConstants.PlaceApiBaseUrl +
                        UtilityFuntions.Format(RelativePathForCreatingTemplateArtifactVersion, placeId, templateId, artifactId),
                    createTemplateArtifactVersionRequestDTO, GetRequestHeaders(), cancellationToken);
            });

            return data;
        }

        /// <summary>
        /// Uses the system project-database route but returns the same response type as template
        /// version creation.
        /// </summary>
        public async Task<CreateTemplateArtifactVersionResponseDto> CreateTemplatedSystemArtifactVersionAsync(Guid placeId, Guid systemId, Guid artifactId, CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO createdTemplatedSystemArtifactVersionRequestDto, System.Threading.CancellationToken cancellationToken)
        {
            CreateTemplateArtifactVersionResponseDto data = await tokenRefresher.RefreshTokenHelperAsync<CreateTemplateArtifactVersionResponseDto>(() =>
            {
                return restClient.PostAsync<CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO, CreateTemplateArtifactVersionResponseDto>(ApiConstants.PlaceApiBaseUrl +
                    UtilityFuntions.Format(RelativePathForCreatingTemplatedSystemProjectDatabaseArtifactVersion, placeId, systemId, artifactId),
                    createdTemplatedSystemArtifactVersionRequestDto, GetRequestHeaders(), cancellationToken);
            });

            return data;
        }

        /// <summary>
        /// Works like the project-database create, but uses the system-programming route and that
        /// slot's request type.
        /// </summary>
        public async Task<CreateTemplateArtifactVersionResponseDto> CreateTemplatedSystemProgrammingArtifactVersionAsync(Guid placeId, Guid systemId, Guid systemArtifactId, TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO systemProgrammingDbArtifactVersionRequestDto, System.Threading.CancellationToken cancellationToken)
        {
            CreateTemplateArtifactVersionResponseDto data = await tokenRefresher.RefreshTokenHelperAsync<CreateTemplateArtifactVersionResponseDto>(() =>
            {
                return restClient.PostAsync<TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO, CreateTemplateArtifactVersionResponseDto>(ApiConstants.PlaceApiBaseUrl +
                    UtilityFuntions.Format(RelativePathForCreatingTemplatedSystemSystemProgrammingDatabaseArtifactVersion, placeId, systemId, systemArtifactId),
                    systemProgrammingDbArtifactVersionRequestDto, GetRequestHeaders(), cancellationToken);
            });

            return data;
        }

        public async Task<PagedDTO<TemplateArtifactVersionResponseDto>> GetAllTemplatedArtifactVersionsAsync(Guid placeId, string artifactHref, System.Threading.CancellationToken cancellationToken)
        {
            // The file's href is sent as the href query value of the place-level version listing.
            string getAllVersionHref = UtilityFuntions.Format(RelativePathForGetAllVersionsForArtifact, placeId, artifactHref);
            PagedDTO<TemplateArtifactVersionResponseDto> artifactVersion =
                await tokenRefresher.RefreshTokenHelperAsync<PagedDTO<TemplateArtifactVersionResponseDto>>(() =>
                {
                    // A single request is made with no continuation token, and callers shown here
                    // search the returned Items directly.
                    return restClient.GetAsync<PagedDTO<TemplateArtifactVersionResponseDto>>(
                        ApiConstants.PlaceApiBaseUrl + getAllVersionHref, GetRequestHeaders(), cancellationToken);
                });

            return artifactVersion;
        }
        #endregion
    }
}
