/*
 * Reads, lists and patches templated systems on the place API, and, as an IArtifactParent, turns a
 * system's file id into version hrefs. The latest-version lookup fetches the system and picks
 * whichever of its project-database or system-programming references matches the file id. It then
 * lists that file's versions through the shared version service and returns the href of the first
 * version marked uploaded. These lookups block on async calls with .Result, so they run
 * synchronously and surface request failures wrapped in AggregateException.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    internal class TemplatedSystemApiService : APIServiceBase, ITemplatedSystemApiService, IArtifactParent
    {
        /// <summary>
        /// The route takes only the system id; no place id is part of the request.
        /// </summary>
        internal const string RelativePathForGetSystemCluster = "/system-cluster/{0}";
        internal const string RelativePathForFetchingTemplatedSystemArtifactLatestVersion = "design/place/{0}/system/{1}/artifact/{2}/version/latest";
        /// <summary>
        /// Placeholders are place, system, file and version ids; the result has no leading slash
        /// and no base URL.
        /// </summary>
        internal const string RelativePathForFetchingTemplatedSystemArtifactVersion = "design/place/{0}/system/{1}/artifact/{2}/version/{3}";
        /// <summary>
        /// Lists the systems of one place, with paging handled by FormUrlWithQueryParameters and
        /// the continuation token.
        /// </summary>
        internal const string RelativePathToGetAllTemplatedSystems = "/place/{0}/templated-system-cluster";
        /// <summary>
        /// The patch route names the owning template as well as the system.
        /// </summary>
        internal const string RelativePathToPatchTemplatedSystemCluster = "/place/{0}/template/{1}/system/{2}";

        private static ILogger<TemplatedSystemApiService> Log => BelridorLogging<TemplatedSystemApiService>.Log;

        internal TemplatedSystemApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        #region ITemplateSystemApiService implementation

        /// <summary>
        /// Looks the system up by its id alone.
        /// </summary>
        public async Task<TemplatedSystemDTO> GetTemplatedSystemAsync(Guid systemId, System.Threading.CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting Templated system id: {SystemId}", systemId);
            TemplatedSystemDTO systemInfo = await tokenRefresher.RefreshTokenHelperAsync<TemplatedSystemDTO>(() =>
                                        {
                                            return restClient.GetAsync<TemplatedSystemDTO>(ApiConstants.PlaceApiBaseUrl +
                                                                UtilityFuntions.Format(RelativePathForGetSystemCluster, systemId), GetRequestHeaders(), cancellationToken);
                                        });

            return systemInfo;
        }

        /// <summary>
        /// Only formats the route; no request is made, and the ids are not checked against the
        /// server.
        /// </summary>
        public string GetTemplatedArtifactVersionHref(Guid placeId, Guid parentId, Guid artifactId, Guid artifactVersion)
        {
            return UtilityFuntions.Format(RelativePathForFetchingTemplatedSystemArtifactVersion,
                placeId, parentId, artifactId, artifactVersion);
        }

        /// <summary>
        /// Makes two blocking requests in sequence: one for the system, then one for the version
        /// listing of the matching file.
        /// </summary>
        public string GetTemplatedArtifactLatestVersionHref(Guid placeId, Guid parentId, Guid artifactId)
        {
            TemplatedSystemDTO system = GetTemplatedSystemAsync(parentId, System.Threading.CancellationToken.None).Result;
            string systemArtifactReferenceHref = string.Empty;

            // Set appropriate system artifact reference href based on if it is DB or Program artifact
            if (system.ProjectDatabaseArtifactReference?.Id == artifactId)
            {
                // If both references carry the same id, the project-database reference wins
                // because it is checked first.
                systemArtifactReferenceHref = system.ProjectDatabaseArtifactReference.Href;
            }
            else if (system.SystemProgrammingArtifactReference?.Id == artifactId)
            {
                systemArtifactReferenceHref = system.SystemProgrammingArtifactReference.Href;
            }

            // Get the latest version of the artifact from the system-level artifact reference href and make sure the latest version is valid
            if (!string.IsNullOrEmpty(systemArtifactReferenceHref))
            {
                // Takes the first listed version with FileUploaded status and skips NoFile or
                // other statuses; a missing Items list or no match gives null.
                systemArtifactReferenceHref = TelsaTraContainer.GetTemplatedArtifactVersionAPIService().GetAllTemplatedArtifactVersionsAsync(placeId, systemArtifactReferenceHref, System.Threading.CancellationToken.None)
                                                        .Result
                                                        .Items?
                                                        .Find(version => version.FileUploadStatus == FileUploadStatus.FileUploaded)
                                                        ?.VersionHref;
                if (systemArtifactReferenceHref == null)
                {
                    // Thrown when the file belongs to the system but no listed version has
                    // finished uploading.
                    throw new ServiceRequestFailureException("version doesn't exist",
                    ServiceRequestFailureType.LatestArtifactVersionNotInCloud);
                }
            }
            else
            {
                // Thrown when the id matches neither reference, including when both references are
                // null.
                throw new ArgumentException("Artifact id is not valid");
            }
            return systemArtifactReferenceHref;
        }

        public async Task<PagedDTO<TemplatedSystemDTO>> GetAllTemplatedSystemsAsync(Guid placeId, string continuationToken, System.Threading.CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting All Template System for Place: {PlaceId}", placeId);
            PagedDTO<TemplatedSystemDTO> systems = await tokenRefresher.RefreshTokenHelperAsync<PagedDTO<TemplatedSystemDTO>>(() =>
            {
                string requestPath = ApiConstants.PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathToGetAllTemplatedSystems, placeId);
                // The continuation token is passed as given, while GetAllTemplates first replaces
                // a null token with an empty string.
                return restClient.GetAsync<PagedDTO<TemplatedSystemDTO>>(FormUrlWithQueryParameters(requestPath, continuationToken),
                                                                GetRequestHeaders(), cancellationToken);
            });

            return systems;
        }

        public async Task<HttpResponseMessage> PatchTemplatedSystem(Guid placeId, Guid templateId, Guid templatedSystemId, PatchSystemClusterDto templateSystemToUpdate, System.Threading.CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Patching Template System: {TemplatedSystemId}", templatedSystemId);
            HttpResponseMessage response = await tokenRefresher.RefreshTokenHelperAsync<HttpResponseMessage>(()=>
            {
                string requestPath = ApiConstants.PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathToPatchTemplatedSystemCluster, placeId, templateId, templatedSystemId);
                // Sends a merge-patch request and returns the raw HTTP response, without checking
                // its status here.
                return restClient.MergePatchAsync<PatchSystemClusterDto, HttpResponseMessage>(requestPath, templateSystemToUpdate, GetRequestHeaders(), cancellationToken);
            });

            return response;
        }

        #endregion
    }
}
