/*
 * Calls SystemComponentServiceManager's private GetSystemsForSystemClusterAsync on an instance
 * built without its constructor, with only SystemComponentAPIService set. The
 * SecondSystemsPageFails service returns one deployed cluster, then a first systems page with one
 * system and a continuation token. Asked for the next page, it throws HttpRequestException. The
 * test expects an empty list, neither the one system already read nor an exception.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.TelsaTra;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// A deployed cluster whose systems fail to page in after the first page gives no systems, so broker
    /// provisioning does not take the pages read so far for the whole list.
    /// </summary>
    public class SystemClusterPagingTests
    {
        [Fact]
        public async Task ASystemsPageThatFailsAfterTheFirstLeavesTheSystemClusterWithoutSystems()
        {
            // GetUninitializedObject skips the constructor, so every field other than the API
            // service set below keeps its default value.
            var manager = (SystemComponentServiceManager)RuntimeHelpers.GetUninitializedObject(typeof(SystemComponentServiceManager));
            manager.SystemComponentAPIService = new SecondSystemsPageFails();

            // Invoke returns the method's task as an object. It is cast to its real type and
            // awaited, so the list it produces can be checked.
            var systems = await (Task<List<SystemComponentDto>>)typeof(SystemComponentServiceManager)
                .GetMethod("GetSystemsForSystemClusterAsync", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(manager, new object[] { "system-cluster-1", CancellationToken.None })!;

            Assert.Empty(systems);
        }

        private sealed class SecondSystemsPageFails : ISystemComponentApiService
        {
            /// <summary>
            /// Only Components is set, holding a single deployed cluster.
            /// </summary>
            public Task<ClusterComponentResponseDto?> GetDeployedClustersAsync(string systemClusterId, string? continuationToken, CancellationToken cancellationToken) =>
                Task.FromResult<ClusterComponentResponseDto?>(new ClusterComponentResponseDto { Components = new() { new ClusterComponentDto { ClusterID = "deployed-1" } } });

            /// <summary>
            /// A null or empty token gets the first page, which carries the token "page-2". Any
            /// other token throws. The throw expression raises the exception synchronously from
            /// GetSystemsAsync instead of returning a faulted task.
            /// </summary>
            public Task<SystemComponentResponseDto?> GetSystemsAsync(string deployedClusterId, string? continuationToken, CancellationToken cancellationToken) =>
                string.IsNullOrEmpty(continuationToken)
                    ? Task.FromResult<SystemComponentResponseDto?>(new SystemComponentResponseDto { Components = new() { new SystemComponentDto { ThingName = "processor-1" } }, ContinuationToken = "page-2" })
                    : throw new HttpRequestException("connection reset");
        }
    }
}
