/*
 * Reads, creates and lists templates on the place API, and, as an IArtifactParent, resolves a
 * template's project-database file to version hrefs. Every request goes through the token
 * refresher with the base class's headers, and GetAllTemplates pages with a continuation token.
 * The latest-version lookup blocks on GetTemplateAsync and then on the shared version service's
 * listing, and returns the href of the first uploaded version. It throws when the file id is not
 * the template's project-database file, or when no uploaded version exists.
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
    internal class TemplateApiService : APIServiceBase, ITemplateApiService, IArtifactParent
    {
        internal const string RelativePathForFetchingTemplate = "/place/{0}/template/{1}";
        internal const string RelativePathForCreatingTemplate = "/place/{0}/template";
        internal const string RelativePathForPatchingTemplate = "/place/{0}/template/{1}";
        internal const string RelativePathForFetchingAllTemplates = "/place/{0}/template";
        internal const string RelativePathForFetchingTemplateArtifactLatestVersion = "design/place/{0}/template/{1}/artifact/{2}/version/latest";    
        /// <summary>
        /// Version route with a design/ prefix and no leading slash; only
        /// GetTemplatedArtifactVersionHref formats it.
        /// </summary>
        internal const string RelativePathForFetchingTemplateArtifactVersion = "design/place/{0}/template/{1}/artifact/{2}/version/{3}";
        private static ILogger<TemplateApiService> Log => BelridorLogging<TemplateApiService>.Log;

        internal TemplateApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        #region ITemplateApiService implementation

        /// <summary>
        /// Needs both the place and template ids, unlike the system lookup, which uses the system
        /// id alone.
        /// </summary>
        public async Task<TemplateResponseDto> GetTemplateAsync(Guid placeId, Guid templateId, System.Threading.CancellationToken cancellationToken)
        {
            TemplateResponseDto systemInfo = await tokenRefresher.RefreshTokenHelperAsync<TemplateResponseDto>(() =>
            {
                return restClient.GetAsync<TemplateResponseDto>(ApiConstants.PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathForFetchingTemplate, placeId, templateId), GetRequestHeaders(), cancellationToken);
            });

            return systemInfo;
        }

        public async Task<CreateTemplateResponseDto> CreateNewTemplateAsync(Guid placeId,
            CreateTemplateRequestDto createTemplateRequestDto, System.Threading.CancellationToken cancellationToken)
        {
            // Logs the place before posting the new template to that place's template collection.
            Log.LogInformation("DTDT-API | Creating new template for place Id: {PlaceId}", placeId);
            CreateTemplateResponseDto data = await tokenRefresher.RefreshTokenHelperAsync<CreateTemplateResponseDto>(() =>
            {
                return restClient.PostAsync<CreateTemplateRequestDto, CreateTemplateResponseDto>(            
                ApiConstants.PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathForCreatingTemplate, placeId), 
                createTemplateRequestDto, GetRequestHeaders(), cancellationToken);
            });

            return data;
        }

        public async Task<PagedDTO<TemplateResponseDto>> GetAllTemplates(Guid placeId, string continuationToken, System.Threading.CancellationToken cancellationToken)
        {
            // A null token becomes empty, so FormUrlWithQueryParameters always receives a string
            // and callers can pass null.
            string conToken = continuationToken ?? string.Empty;
            PagedDTO<TemplateResponseDto> templates = await tokenRefresher.RefreshTokenHelperAsync<PagedDTO<TemplateResponseDto>>(() =>
            {
                string requestPath = ApiConstants.PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathForFetchingAllTemplates, placeId);
                return restClient.GetAsync<PagedDTO<TemplateResponseDto>>(FormUrlWithQueryParameters(requestPath, conToken), GetRequestHeaders(), cancellationToken);
            });
            
            return templates;
        }       

        public string GetTemplatedArtifactLatestVersionHref(Guid placeId, Guid parentId, Guid artifactId)
        {
            // Blocks on .Result, so a failure in the request surfaces wrapped in
            // AggregateException.
            TemplateResponseDto template = GetTemplateAsync(placeId, parentId, System.Threading.CancellationToken.None).Result;

            // Only the project-database file is supported; any other file id goes to the
            // ArgumentException branch.
            if (template.ProjectDatabaseArtifact.Id == artifactId)
            {
                // Lists versions through the template's file href and picks the first one whose
                // status is FileUploaded.
                var version = TelsaTraContainer.GetTemplatedArtifactVersionAPIService().GetAllTemplatedArtifactVersionsAsync(placeId, template.ProjectDatabaseArtifact.Href, System.Threading.CancellationToken.None)
                                                        .Result
                                                        .Items.Find(version => version.FileUploadStatus == FileUploadStatus.FileUploaded);
                if (version != null)
                {
                    return version.VersionHref;
                }
                // Thrown when the listing holds no version with FileUploaded status, for example
                // when every version is still NoFile.
                throw new ServiceRequestFailureException("No version found for template",
                ServiceRequestFailureType.LatestArtifactVersionNotInCloud);
            }
            else
                throw new ArgumentException("Artifact id is not valid");
        }

        public string GetTemplatedArtifactVersionHref(Guid placeId, Guid parentId, Guid artifactId, Guid artifactVersion)
        {
            // Pure formatting: the four ids fill place, template, file and version in that order,
            // and nothing is checked against the server.
            return UtilityFuntions.Format(RelativePathForFetchingTemplateArtifactVersion, placeId, parentId, artifactId, artifactVersion);
        }
        #endregion
    }
}
