/*
 * Builds a cloud data source for one design option and hands it to CloudProjectSyncHelper to
 * import. StartGenesisSync awaits CreateCloudDataSourceAsync, which gathers every area page from
 * the workspace API service through GetGenesisAreasAsync. It then builds the data with a
 * model-info matcher, a device map and the product translator service. A null source ends the run
 * with false and no sync, and any exception is logged and also returns false, so callers only ever
 * see a boolean.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Common.SyncFramework
{
    /// <summary>
    /// Helper class to use when syncing data from cloud via work bench design options
    /// </summary>
    [BelridorLogging]
    public class GenesisProjectHelper
    {
        private static ILogger<GenesisProjectHelper> Log => BelridorLogging<GenesisProjectHelper>.Log;

        public async Task<bool> StartGenesisSync()
        {
            try
            {
                var cloudProjectSource = await CreateCloudDataSourceAsync();

                if (cloudProjectSource != null)
                {
                    var cloudDataSyncer = new CloudProjectSyncHelper(cloudProjectSource);
                    // SyncCloudData is synchronous and already turns its own failures into false,
                    // so its result is returned unchanged.
                    return cloudDataSyncer.SyncCloudData();
                }
                Log.LogInformation("GenesisProjectHelper: Failed to create cloud data source");
                return false;
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "GenesisProjectHelper: Failed to start genesis sync");
                return false;
            }
        }

        private async Task<CloudDataSource> CreateCloudDataSourceAsync()
        {
            try
            {
                var placeId = "<place-id>";
                var workspaceId = "<workspace-id>";
                var designOptionId = "<design-option-id>";
                var logicalSystemId = "<logical-system-id>";
                List<NdtAreaDto> areaDtos = await GetGenesisAreasAsync(placeId, workspaceId, designOptionId, logicalSystemId);

                var loggicalIdDeviceDictionary = GetAllDevicesInTheSystem();

                var cloudProjectSource = new CloudDataSource(GenesisData.GetBuilder()
                    .AddAreas(areaDtos)
                    .AddMatcher(new ModelInfoMatcher(new ModelInfoSelector()))
                    .AddDevices(loggicalIdDeviceDictionary)
                    .AddPolarisProductTranslatorApiService(TelsaTraContainer.GetApiService<IPolarisProductTranslatorApiService>())
                    .Build());
                return cloudProjectSource;
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Failed to create cloud data source");
                // Null signals failure to StartGenesisSync, which then skips the sync.
                return null;
            }
        }

        private Dictionary<string, List<NdtLogicalDeviceDto>> GetAllDevicesInTheSystem()
        {
            // Returns an empty map, so the builder receives no devices.
            return new Dictionary<string, List<NdtLogicalDeviceDto>>();
        }
        #region Private methods

        private async Task<List<NdtAreaDto>> GetGenesisAreasAsync(string placeId, string workspaceId, string designOptionId, string logicalSystemId)
        {
            var areaDtos = new List<NdtAreaDto>();
            var wbApiService = TelsaTraContainer.GetWorkspaceApiService();

            // An empty token requests the first page; each response supplies the token for the
            // next one.
            var trackingId = string.Empty;

            try
            {
                do
                {
                    Log.LogInformation("Genesis Import | Making API call to NDT Design Option endpoint for {LogicalSystemId} given continuation token: {ContinuationToken}", logicalSystemId, trackingId);
                    // ConfigureAwait(false) lets the rest of this loop run off the captured
                    // context, since it touches only local state.
                    PagedDTO<NdtAreaDto> areaTree = await wbApiService.GetAreaTreeFromDesignOption(placeId, workspaceId, designOptionId, logicalSystemId, trackingId, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
                    // Paging stops once the returned token is null, empty or whitespace. For
                    // example, three pages returning tokens a, b and null make exactly three
                    // calls.
                    trackingId = areaTree.ContinuationToken;
                    areaDtos.AddRange(areaTree.Items);
                }
                while (!string.IsNullOrWhiteSpace(trackingId));
            }
            catch (Exception ex)
            {
                // A failed call ends paging and is rethrown, so the caller never gets a partial
                // or empty list in place of an exception.
                Log.LogError(ex, "Genesis Import | Failed to get areas for design option: {DesignOptionId}. Error type: {ErrorType}",
                    designOptionId, ex.GetType().Name);
                throw;
            }

            Log.LogInformation("Genesis Import | Number of area's received from design option: {AreaCount}.", areaDtos.Count);
            return areaDtos;
        }
        #endregion
    }
}
