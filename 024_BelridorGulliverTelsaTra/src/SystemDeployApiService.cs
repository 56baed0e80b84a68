/*
 * Talks to the system deploy API at ApiConstants.SystemDeployApiBaseUrl. One GET returns a
 * presigned URL for a system's configuration file, and one POST asks the service to prepare a
 * deployment database for a system cluster. Both fill an ID into a path template and run the
 * request as a delegate handed to the token refresher.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// Implementation of <see cref="ISystemDeployApiService" /> interface which provides methods to interact with the
/// SystemDeploy API.
/// </summary>
/// <param name="restClient">
/// Autofac created RestClientProvider dependency is used in API Service base class.
/// </param>
/// <param name="tokenRefresher">
/// Autofac created token refresher.
/// </param>
public class SystemDeployApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
    : APIServiceBase(restClient, tokenRefresher), ISystemDeployApiService
{
    /// <summary>
    /// API relative path to fetch the S3 presigned url to upload/download a file.
    /// </summary>
    internal const string RelativePathForFetchingPresignedURL = "/system/{0}/config";

    /// <summary>
    /// SDS-Aggregator API relative path to prepare the deployment database.
    /// </summary>
    internal const string RelativePathForPrepareDeploymentDatabase = "/system-cluster/{0}/deployment";

    /// <inheritdoc />
    public async Task<PresignedUrlDto> GetFileDownloadUrlAsync(string thingName, CancellationToken cancellationToken)
    {
        // thingName is the only input and goes into the path, and the returned PresignedUrlDto is
        // passed back unchanged.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<PresignedUrlDto>(
                ApiConstants.SystemDeployApiBaseUrl + RelativePathForFetchingPresignedURL.Format(thingName),
                GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<PrepareDeploymentDatabaseResponseDto> PrepareDeploymentDatabaseAsync(string systemClusterId,
        PrepareDeploymentDatabaseRequestDto requestDto, CancellationToken cancellationToken)
    {
        // The cluster ID selects the path and the request DTO is the body, with the response
        // deserialized into PrepareDeploymentDatabaseResponseDto.
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<PrepareDeploymentDatabaseRequestDto, PrepareDeploymentDatabaseResponseDto>(
                ApiConstants.SystemDeployApiBaseUrl +
                RelativePathForPrepareDeploymentDatabase.Format(systemClusterId),
                requestDto, GetRequestHeaders(), cancellationToken));
    }
}
