/*
 * Lists, one page per call, the deployed clusters that belong to a system cluster and the systems
 * that belong to a deployed cluster, both from the backend cloud. Each method puts its ID into a
 * path template and appends a continuation token if one is given. It then sends a GET through the
 * token refresher, which yields the typed page DTO.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// Implementation of <see cref="ISystemComponentApiService" /> interface which provides methods to interact with the
/// SystemComponentService.
/// </summary>
/// <param name="restClient">
/// Autofac created RestClientProvider dependency is used in API Service base class.
/// </param>
/// <param name="tokenRefresher">
/// Autofac created token refresher.
/// </param>
public class SystemComponentApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
    : APIServiceBase(restClient, tokenRefresher), ISystemComponentApiService
{
    /// <summary>
    /// API Relative path to fetch all the deployed clusters for the system cluster.
    /// </summary>
    internal const string RelativePathForFetchingDeployedCluster =
        "/definition/v1/cluster/system_cluster:{0}/components/cluster";

    /// <summary>
    /// API Relative path to fetch all the systems for the deployed cluster.
    /// </summary>
    internal const string RelatePathForFetchingSystemsForDeployedCluster =
        "/definition/v1/cluster/{0}/components/system";

    /// <summary>
    /// Api relative path for pagination token suffix.
    /// </summary>
    internal const string PaginationTokenSuffix = "?token={0}";

    /// <inheritdoc />
    public async Task<ClusterComponentResponseDto> GetDeployedClustersAsync(string systemClusterId,
        string? continuationToken, CancellationToken cancellationToken)
    {
        // With systemClusterId "abc" this gives BackendCloudBaseUrl +
        // "/definition/v1/cluster/system_cluster:abc/components/cluster", and string.Format
        // inserts the ID verbatim.
        var url = ApiConstants.BackendCloudBaseUrl +
                  string.Format(RelativePathForFetchingDeployedCluster, systemClusterId);
        var requestUrl = GetUrlWithPaginationToken(url, continuationToken);
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<ClusterComponentResponseDto>(
                requestUrl,
                GetRequestHeaders(), cancellationToken));
    }

    /// <inheritdoc />
    public async Task<SystemComponentResponseDto> GetSystemsAsync(string deployedClusterId, string? continuationToken,
        CancellationToken cancellationToken)
    {
        // deployedClusterId fills the {0} placeholder, giving a path ending in
        // "/definition/v1/cluster/{id}/components/system".
        var url = ApiConstants.BackendCloudBaseUrl +
                  string.Format(RelatePathForFetchingSystemsForDeployedCluster, deployedClusterId);
        var requestUrl = GetUrlWithPaginationToken(url, continuationToken);
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.GetAsync<SystemComponentResponseDto>(
                requestUrl,
                GetRequestHeaders(), cancellationToken));
    }

    private string GetUrlWithPaginationToken(string url, string? paginationToken)
    {
        // A null or empty token adds nothing, which asks for the first page; a token "t1" appends
        // "?token=t1". The suffix starts with ?, so it relies on both templates carrying no query
        // string of their own.
        if (!string.IsNullOrEmpty(paginationToken))
        {
            url += string.Format(PaginationTokenSuffix, paginationToken);
        }

        return url;
    }
}
