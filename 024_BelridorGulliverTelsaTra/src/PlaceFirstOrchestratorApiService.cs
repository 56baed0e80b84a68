/*
 * Sends one combined request that creates or updates the cloud entities of a place-first project:
 * place, artifact, design option and system cluster. Before the call it logs the current user's
 * Guid and the four entity IDs. The whole PlaceFirstIntegrationDetails object is then POSTed
 * inside tokenRefresher.RefreshTokenHelperAsync, and the orchestrator's response DTO is returned
 * as is. The target is ApiConstants.DTDTApiBaseUrl, not the place API base used by the v1
 * services.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public class PlaceFirstOrchestratorApiService : APIServiceBase, IPlaceFirstOrchestratorApiService
    {
        public PlaceFirstOrchestratorApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Relative path joined to ApiConstants.DTDTApiBaseUrl. The same POST handles both creating
        /// and updating the entities.
        /// </summary>
        public const string RelativePathForCreatingCloudEntites = "/project-request";

        public async Task<PlaceFirstOrchestratorResponseDto> CreateUpdatePlaceFirstEntitiesAsync(PlaceFirstIntegrationDetails placeFirstIntegrationDetails, CancellationToken cancellationToken)
        {
            // A missing current user is logged as null instead of throwing, because of the
            // null-conditional access.
            Log.LogInformation(message: "DTDT-API | Creating/updating place first entities for user id {UserGuid}", args: UserManager.Instance.GetCurrentUser()?.UserGuid);
            Log.LogInformation(message: "DTDT-API | Place-ID: {PlaceId}, Artifact-ID: {ArtifactId}, DesignOption-ID: {DesignOptionId}, SystemCluster-ID: {SystemClusterId}",
                args:
                [
                    placeFirstIntegrationDetails.Place?.Id,
                    placeFirstIntegrationDetails.Artifact?.Id,
                    placeFirstIntegrationDetails.DesignOption?.Id,
                    placeFirstIntegrationDetails.SystemCluster?.Id
                ]);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                // The request body is the whole details object, and the server decides for each
                // entity whether to create or update it.
                return restClient.PostAsync<PlaceFirstIntegrationDetails, PlaceFirstOrchestratorResponseDto>(ApiConstants.DTDTApiBaseUrl + RelativePathForCreatingCloudEntites, placeFirstIntegrationDetails, GetRequestHeaders(), cancellationToken);
            });
        }

        #region Private Methods

        /// <summary>
        /// Logger for the service.
        /// </summary>
        private static ILogger<PlaceFirstOrchestratorApiService> Log
        {
            get
            {
                return BelridorLogging<PlaceFirstOrchestratorApiService>.Log;
            }
        }
        #endregion
    }
}
