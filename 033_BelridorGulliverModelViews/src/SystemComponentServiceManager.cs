/*
 * Collects the system components registered in the cloud for a set of controllers. The public
 * method reduces the controllers to their distinct controller systems and queries each one
 * concurrently. Each system's cloud object id names a system cluster: its deployed clusters are
 * paged in first, then the systems of each deployed cluster are paged in. A system yields
 * components only when exactly one of its deployed clusters has any. Every failure is logged and
 * becomes an empty result instead of an exception, so one bad system does not fail the whole
 * batch. The API service is fetched once in the private constructor and shared by all calls.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
internal class SystemComponentServiceManager : Singleton<SystemComponentServiceManager>
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Set from the integration container at construction. The paging methods dereference it with
    /// the null-forgiving operator, so if it is null every page request throws, and the exception
    /// is caught, logged and turned into an empty result.
    /// </summary>
    internal ISystemComponentApiService? SystemComponentAPIService { get; set; }

    private SystemComponentServiceManager()
    {
        SystemComponentAPIService = TelsaTraContainer.GetSystemComponentAPIService();
    }

    internal async Task<IEnumerable<SystemComponentDto>> GetSystemComponentsAsync(IEnumerable<ProcessorModelView> processors, CancellationToken cancellationToken)
    {
        // Distinct collapses controllers that share a system, so each system is requested once;
        // three controllers on two systems give two requests. The Select below starts one task per
        // system, and WhenAll waits for all of them before SelectMany flattens the per-system
        // lists into one sequence.
        ParallelQuery<ProcessorSystemModelView> processorSystems = processors
            .Select(proc=>proc.AssignedProcessorSystemModelView)
            .Distinct()
            .AsParallel();

        return (await Task.WhenAll(processorSystems
           .Select(system => GetSystemComponentsAsync(system, cancellationToken)))).SelectMany(result => result);
    }

    /// <summary>
    /// Does not throw for a failed lookup: a missing cloud id, or any exception including a
    /// cancellation, is logged and the empty list is returned.
    /// </summary>
    private async Task<IEnumerable<SystemComponentDto>> GetSystemComponentsAsync(ProcessorSystemModelView processorSystem, CancellationToken cancellationToken)
    {
        var systemComponents = new List<SystemComponentDto>();
        try
        {
            DomainObjects.CloudSyncableObjectDetails? cloudSyncableObjectDetail = processorSystem.ProcessorSystem.GetCloudSyncableObjectDetails();
            // The cloud object id is nullable, and only a present value is turned into the system
            // cluster id that is passed on.
            if (cloudSyncableObjectDetail is not null && cloudSyncableObjectDetail.CloudObjectId.HasValue)
            {
                systemComponents = await GetSystemsForSystemClusterAsync(cloudSyncableObjectDetail.CloudObjectId.ToString()!, cancellationToken);
            }
            else
            {
                Log.LogWarning("class: SystemComponentServiceManager | Processor System: {ProcessorSystemId} does not have a valid DTDT object Id", processorSystem.Id);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "SystemComponentServiceManager error for Processor System: {ProcessorSystemId}", processorSystem.Id);
        }

        return systemComponents;
    }

    /// <summary>
    /// Returns components only when exactly one deployed cluster has systems. With none, or with
    /// more than one, a warning is logged and the empty list is returned instead of merging several
    /// deployments.
    /// </summary>
    private async Task<List<SystemComponentDto>> GetSystemsForSystemClusterAsync(string systemClusterId, CancellationToken cancellationToken)
    {
        var systemComponents = new List<SystemComponentDto>();
        var deployedClusterForSysCluster = await GetDeployedClustersForSystemClusterAsync(systemClusterId, cancellationToken);

        if (deployedClusterForSysCluster.Any())
        {
            // We calling the API once per deployed cluster as, in case of multiple deployed clusters, user wants to find out exactly
            // what are the systems corresponding to the deployed cluster. There can be multiple systems belonging to the same system cluster
            // as well.
            // Another reason for calling the API multiple times is to make the API calls less heavy in response, so the API can scale better.
            var deployedClustersWithSystemComponents = (await Task.WhenAll(deployedClusterForSysCluster.Select(deployedCluster => GetSystemsFromDeployedClusterAsync(deployedCluster.ClusterID, cancellationToken))))
                .Where(element => element.Any());

            // Deployed clusters whose paging returned nothing were filtered out above, so this
            // counts only clusters that have systems. For example, three deployed clusters with
            // systems only in the second leave one entry, and that list is returned.
            if (deployedClustersWithSystemComponents.Any())
            {
                if (deployedClustersWithSystemComponents.Count() > 1)
                {
                    Log.LogWarning("More than 1 deployed clusers found with systems for system cluster: {SystemClusterId}", systemClusterId);
                }
                else
                {
                    systemComponents = deployedClustersWithSystemComponents.FirstOrDefault()!;
                }
            }
            else
            {
                Log.LogWarning("Systems not found for any deployed clusted for system cluster: {SystemClusterId}", systemClusterId);
            }
        }
        else
        {
            Log.LogWarning("DeployedCluster not found for any system cluster: {SystemClusterId}", systemClusterId);
        }

        return systemComponents;
    }

    /// <summary>
    /// The first request sends an empty continuation token, and each response's token drives the
    /// next request until the service returns a null or empty one. A null response or an exception
    /// ends the loop by clearing the token, keeping the pages already gathered. A cancellation
    /// exception from the call is caught here too and ends paging the same way.
    /// </summary>
    private async Task<List<ClusterComponentDto>> GetDeployedClustersForSystemClusterAsync(string systemClusterId, CancellationToken cancellationToken)
    {
        var deployedClusters = new List<ClusterComponentDto>();
        string? continuationToken = string.Empty;

        do
        {
            try
            {
                var response = await SystemComponentAPIService!.GetDeployedClustersAsync(systemClusterId, continuationToken, cancellationToken);
                if (response is not null)
                {
                    deployedClusters.AddRange(response.Components);
                    continuationToken = response.ContinuationToken;
                }
                else
                {
                    Log.LogWarning("class: SystemComponentAPIService | Null response received while fetching deployed cluster for system cluster. System cluster id: {SystemClusterId} | continuation token: {ContinuationToken}",
                        systemClusterId, continuationToken);

                    // Clearing the token is what stops the do-while. Keeping the previous
                    // non-empty token would repeat the same request without end.
                    continuationToken = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while fetching deployed cluster for system cluster. System cluster id: {SystemClusterId} | continuation token: {ContinuationToken}",
                    systemClusterId, continuationToken);

                continuationToken = string.Empty;
            }
        }
        while (!string.IsNullOrEmpty(continuationToken));

        return deployedClusters;
    }
    /// <summary>
    /// Uses the same paging pattern as the deployed-cluster lookup, applied to the systems of one
    /// deployed cluster, except that an exception drops the pages already gathered. An empty
    /// result here makes the caller leave this deployed cluster out of its count.
    /// </summary>
    private async Task<List<SystemComponentDto>> GetSystemsFromDeployedClusterAsync(string deployedClusterId, CancellationToken cancellationToken)
    {
        var systemComponents = new List<SystemComponentDto>();
        string? continuationToken = string.Empty;

        do
        {
            try
            {
                var response = await SystemComponentAPIService!.GetSystemsAsync(deployedClusterId, continuationToken, cancellationToken);
                if (response is not null)
                {
                    systemComponents.AddRange(response.Components);
                    continuationToken = response.ContinuationToken;
                }
                else
                {
                    Log.LogWarning("class: SystemComponentAPIService | Null response received while fetching systems for deployed cluster. Deployed cluster id: {DeployedClusterId} | continuation token: {ContinuationToken}",
                        deployedClusterId, continuationToken);

                    continuationToken = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while fetching systems for deployed cluster. Deployed cluster id: {DeployedClusterId} | continuation token: {ContinuationToken}",
                       deployedClusterId, continuationToken);

                systemComponents.Clear();
                continuationToken = string.Empty;
            }
        }
        while (!string.IsNullOrEmpty(continuationToken));

        return systemComponents;
    }
}
