/*
 * Walks deployment down two levels: deployed clusters under a system cluster, then systems under a
 * deployed cluster, each paged by a nullable continuation token.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface ISystemComponentApiService
    {
        Task<ClusterComponentResponseDto?> GetDeployedClustersAsync(string systemClusterId, string? continuationToken, CancellationToken cancellationToken);

        Task<SystemComponentResponseDto?> GetSystemsAsync(string deployedClusterId, string? continuationToken, CancellationToken cancellationToken);
    }
}
