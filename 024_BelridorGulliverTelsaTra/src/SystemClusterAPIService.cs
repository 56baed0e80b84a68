/*
 * Calls two back ends for system-cluster work. The place API (ApiConstants.PlaceApiBaseUrl) reads,
 * lists, creates and moves system clusters. The backend cloud (ApiConstants.BackendCloudBaseUrl)
 * handles ownership-transfer CSR requests, the transfer itself, tweak information and processor
 * database status. Each method fills a path template with its IDs, logs the step and issues the
 * request inside a delegate given to the token refresher, deserializing into the matching DTO.
 * Ownership transfer is the exception: it sends its PATCH directly, without the token refresher,
 * and reads the raw HTTP response itself.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Net;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// Implementation of <see cref="ISystemClusterAPIService" /> interface which provides methods to interact with the
/// systemCluster.
/// </summary>
/// <param name="restClient">
/// Autofac created RestClientProvider dependency is used in API Service base class.
/// </param>
/// <param name="tokenRefresher">
/// Autofac created token refresher.
/// </param>
[BelridorLogging]
public class SystemClusterAPIService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
    : APIServiceBase(restClient, tokenRefresher), ISystemClusterAPIService
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// API relative path for fetching System Cluster
    /// </summary>
    internal const string RelativePathForFetchingSystemCluster =
        "/option/{0}/system-cluster?clientSystemClusterId={1}";

    /// <summary>
    /// API relative path for fetching system cluster for place.
    /// </summary>
    internal const string RelativePathForFetchingSystemClusterForPlace =
        "/place/{0}/system-cluster?continuation_token={1}";

    /// <summary>
    /// API relative path for creating system cluster
    /// </summary>
    internal const string RelativePathForCreatingSystemCluster = "/option/{0}/system-cluster";

    /// <summary>
    /// API relative path for moving system cluster
    /// </summary>
    internal const string RelativePathForMovingSystemCluster = "/system-cluster/{0}/move";

    /// <summary>
    /// SDS-Api relative path for request csr 
    /// </summary>
    internal const string RelativePathForRequestingCSR = "/api/v2/provisioning/cluster/ownership-transfer";

    /// <summary>
    /// DTDT-Aggregator-Api relative path for request tweak information.
    /// </summary>
    internal const string RelativePathForRequestingTweakInfo = "/api/v1/tweaks/info?place_id={0}&logical_system_id={1}";
  
    /// <summary>
    /// API relative path for get System cluster
    /// </summary>
    internal const string RelativePathForGetSystemCluster = "/system-cluster/{0}";

    /// <summary>
    /// API relative path for requesting Processor DB status.
    /// </summary>
    internal const string RelativePathForRequestingProcDbStatus = "/api/v1/system/{0}/processor-db-status";
    /// <inheritdoc/>
    public async Task<List<SystemClusterDTO>> GetSystemClusterForDesignOptionAsync(Guid designOptionId, string clientSystemClusterId,
        CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | Getting system cluster for design option id: {DesignOptionId}", designOptionId);

        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<List<SystemClusterDTO>>(
                ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingSystemCluster.Format(designOptionId, clientSystemClusterId),
                GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<PagedDTO<SystemClusterDTO>> GetSystemClustersForPlaceAsync(Guid placeId, string continuationToken,
        CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | Getting system clusters for place id: {PlaceId}", placeId);

        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<PagedDTO<SystemClusterDTO>>(
                ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingSystemClusterForPlace.Format(placeId, WebUtility.UrlEncode(continuationToken)),
                GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<SystemClusterDTO> CreateNewSystemClusterAsync(Guid designOptionId, SystemClusterDTO systemClusterDTO,
        CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | Creating new system cluster for design option id: {DesignOptionId}", designOptionId);

        // Creation posts the caller's DTO under the design option path and reads the response back
        // into the same DTO type.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<SystemClusterDTO, SystemClusterDTO>(
                ApiConstants.PlaceApiBaseUrl + RelativePathForCreatingSystemCluster.Format(designOptionId),
                systemClusterDTO, GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<SystemClusterCloudEscalationResponseDTO> RequestCSRForCloudEscalation(
        SystemClusterCloudEscalationDTO systemClusterCloudEscalationDTO, CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | Requesting CSR for cloud escalation.");

        // The CSR path has no placeholders, so everything the service needs travels in the posted
        // DTO.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<SystemClusterCloudEscalationDTO, SystemClusterCloudEscalationResponseDTO>(
                ApiConstants.BackendCloudBaseUrl + RelativePathForRequestingCSR,
                systemClusterCloudEscalationDTO, GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<string> TransferOwnerShipForCloudEscalation(
        TransferClusterOwnershipRequestDTO transferClusterOwnershipRequestDTO, string deployedClusterHref, CancellationToken cancellationToken)
    {
        Log.LogInformation("SDS-API | Transferring Ownership For Cloud Escalation. for url {DeployedClusterHref}", deployedClusterHref);
        // The URL is the base URL with the deployed cluster's href used directly as the path, so
        // the href is expected to be relative to BackendCloudBaseUrl. HttpResponseMessage is asked
        // for as the result type so that the status code can be inspected.
        var responseMessage = await restClient.PatchAsync<TransferClusterOwnershipRequestDTO, HttpResponseMessage>(
                ApiConstants.BackendCloudBaseUrl + deployedClusterHref,
                transferClusterOwnershipRequestDTO, GetRequestHeaders(), cancellationToken);
        //Null Success Response will be string.empty
        return responseMessage.StatusCode is HttpStatusCode.NoContent ? string.Empty 
            : await responseMessage.Content.ReadAsStringAsync();
    }

    /// <inheritdoc/>
    public async Task<ProjectTweaksDTO> GetProjectTweaks(Guid placeId, Guid systemClusterId, CancellationToken cancellationToken)
    {
        Log.LogInformation("SDS_Aggregator-API | Requesting tweaks information.");

        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<ProjectTweaksDTO>(
                ApiConstants.BackendCloudBaseUrl + RelativePathForRequestingTweakInfo.Format(placeId,systemClusterId),
        GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<SystemClusterDTO> MoveAsync(Guid systemClusterId, MoveSystemClusterDTO moveSystemClusterDTO,
        CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | move system cluster {SystemClusterId} for place id: {PlaceId}", systemClusterId, moveSystemClusterDTO.PlaceId);

        // Moving is a POST to the cluster's own move path, the target place travels in
        // moveSystemClusterDTO, and the reply is read as a SystemClusterDTO.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<MoveSystemClusterDTO, SystemClusterDTO>(
                ApiConstants.PlaceApiBaseUrl + RelativePathForMovingSystemCluster.Format(systemClusterId),
                moveSystemClusterDTO, GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<SystemClusterDTO> GetSystemClusterAsync(Guid systemClusterId, CancellationToken cancellationToken)
    {
        Log.LogInformation("DTDT-API | Getting system cluster id: {SystemClusterId}", systemClusterId);

        // Uses the same place-API base as the list calls but addresses one cluster by its GUID in
        // the path.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<SystemClusterDTO>(
                ApiConstants.PlaceApiBaseUrl + RelativePathForGetSystemCluster.Format(systemClusterId),
                GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<ProcessorDbStatusDto> GetProcessorDbStatusAsync(string logicalSystemId, CancellationToken cancellationToken)
    {
        Log.LogInformation("SDS_Aggregator-API | Requesting DB status for each processor on system cluster {LogicalSystemId}.", logicalSystemId);

        // Unlike the place-API calls this one uses BackendCloudBaseUrl, and its ID is a string
        // placed in the path.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<ProcessorDbStatusDto>(
                ApiConstants.BackendCloudBaseUrl + RelativePathForRequestingProcDbStatus.Format(logicalSystemId),
                GetRequestHeaders(), cancellationToken));
    }

}
