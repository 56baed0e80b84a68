/*
 * Reads system clusters from the cloud and settles the system name for the project's first
 * processor system. GetSystemClusterName compares the project's local name with the cloud name,
 * which is fetched only when the internet is available. When the two differ it resolves them,
 * showing a dialog through the WPF dispatcher if both names exist. When both are empty it builds a
 * name from the project name plus a numeric suffix above those of the place's active clusters. The
 * async cloud calls used during name resolution are blocked on with .Result.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects;
using Newtonsoft.Json;

namespace Belridor.Gulliver.BelteVan.Utilities
{
    [BelridorLogging]
    public static class SystemClusterHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Uses the project's first processor system. If that system already has a cloud id, the
        /// result is a one-item list holding that cluster; otherwise clusters are looked up by
        /// design option and the system's ClientSystemId. First throws when the project has no
        /// processor system, and API errors are not caught here.
        /// </summary>
        public static async Task<List<SystemClusterDTO>> GetSystemCluster(Guid designOptionId)
        {
            ProcessorSystem processorSystem = Project.Fetch().AllProcessorSystems.First();
            Guid? systemClusterId = processorSystem.GetCloudSyncableObjectDetails().CloudObjectId;

            List<SystemClusterDTO> systemClusterList;

            if (systemClusterId.HasValue)
            {
                systemClusterList = new List<SystemClusterDTO>
                {
                    await TelsaTraContainer.GetSystemClusterAPIService().GetSystemClusterAsync(systemClusterId.Value, CancellationToken.None)
                };
                Log.LogInformation("SystemCluster fetched with systemCluster id: {SystemClusterId}", systemClusterId.Value);
            }
            else
            {
                systemClusterList = await TelsaTraContainer.GetSystemClusterAPIService()
                                                                            .GetSystemClusterForDesignOptionAsync(designOptionId, processorSystem.ClientSystemId, CancellationToken.None);
                Log.LogInformation("SystemCluster fetched with design option id: {DesignOptionId} and clientSystem id: {ClientSystemId}", designOptionId, processorSystem.ClientSystemId);
            }
            return systemClusterList;
        }

        public static string GetSystemClusterName()
        {
            var project = Project.Fetch();
            string systemClusterNameOnCloud = string.Empty;
            string localSystemClusterName = project.PlaceFirstSystemName ?? string.Empty;
            string systemClusterName = localSystemClusterName;

            // When offline the cloud name stays empty, so a non-empty local name counts as
            // different and ResolveSystemName keeps the local one.
            if (RemoteServiceUtilities.GetInternetStatus())
            {
                systemClusterNameOnCloud = GetSystemClusterNameFromCloud().Result;
            }
            else
            {
                Log.LogInformation("Place-first | System Cluster Name could not be fetched from cloud due to internet unavailability");
            }
            Log.LogInformation("Place-first | System Cluster local name: {LocalName}, Cloud name: {CloudName}", localSystemClusterName, systemClusterNameOnCloud);

            // The comparison ignores case, so local 'Sys' and cloud 'SYS' count as equal and the
            // local spelling is returned unchanged.
            if (!string.Equals(localSystemClusterName, systemClusterNameOnCloud, StringComparison.InvariantCultureIgnoreCase))
            {
                systemClusterName = ResolveSystemName(systemClusterNameOnCloud, localSystemClusterName);
            }
            else if (string.IsNullOrEmpty(localSystemClusterName))
            {
                // Reached only when both names are empty, since they compared equal and the local
                // one is empty.
                systemClusterName = ResolveSystemNameForEmpty(project);
            }
            return systemClusterName;
        }

        /// <summary>
        /// Follows continuation tokens page by page until the token is null, empty or whitespace,
        /// keeping only Active clusters. Any exception, including cancellation, is logged, and the
        /// clusters gathered so far are returned. A failure therefore looks like a partial or empty
        /// result to the caller.
        /// </summary>
        public static async Task<List<SystemClusterDTO>> GetSystemClustersForAPlace(Guid placeId, CancellationToken cancellationToken)
        {
            List<SystemClusterDTO> systemClusterDTOs = new();
            try
            {
                ISystemClusterAPIService systemClusterAPIService = TelsaTraContainer.GetSystemClusterAPIService();
                string continuationToken = string.Empty;
                do
                {
                    PagedDTO<SystemClusterDTO> systemClusters =
                        await systemClusterAPIService.GetSystemClustersForPlaceAsync(placeId, continuationToken, cancellationToken);
                    continuationToken = systemClusters.ContinuationToken;
                    systemClusterDTOs.AddRange(systemClusters.Items.Where(x => x.Status == SystemClusterStatus.Active).ToList());
                } while (!string.IsNullOrWhiteSpace(continuationToken));
                Log.LogInformation("System clusters for place: {PlaceId} are: {SystemClusters}",placeId, JsonConvert.SerializeObject(systemClusterDTOs));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while getting system clusters for the place from cloud.");
            }
            return systemClusterDTOs;
        }

        /// <summary>
        /// Called only when the names differ ignoring case. An empty local name takes the cloud
        /// name, an empty cloud name keeps the local one, and two non-empty names are put to the
        /// user.
        /// </summary>
        private static string ResolveSystemName(
            string cloudName,
            string localName)
        {
            string resolvedSystemName = localName;
            if (string.IsNullOrEmpty(localName) && !string.IsNullOrEmpty(cloudName))
            {
                resolvedSystemName = cloudName;
            }
            else if (!string.IsNullOrEmpty(localName))
            {
                if (string.IsNullOrEmpty(cloudName))
                {
                    resolvedSystemName = localName;
                }
                else // Local & Cloud is different
                {
                    resolvedSystemName = AskUserToChooseLocalVsCloudSystemName(localName, cloudName);
                }
            }
            Log.LogInformation("Place-first | Resolved system name as '{SystemClusterName}' to be sent to cloud. Local name {LocalName}, Cloud Name {CloudName}",
            resolvedSystemName, localName, cloudName);
            return resolvedSystemName;
        }

        private static string AskUserToChooseLocalVsCloudSystemName(string localName, string cloudName)
        {

            // In test mode no dispatcher is read and the dialog helper is called directly;
            // otherwise it is passed to RunOnUIThread with the application's dispatcher.
            var dispatcher = CoreInfrastructureUtilities.IsInTestMode ? null : System.Windows.Application.Current.Dispatcher;

            string userChoice = CoreInfrastructureUtilities.IsInTestMode ? GetUserChosenSystemName(localName, cloudName) : UtilityFunctions.RunOnUIThread(dispatcher, () => GetUserChosenSystemName(localName, cloudName));
            Log.LogInformation("Place-first | User selected {SystemName} as system name to be sent to cloud", userChoice);
            return userChoice;
        }
        private static string GetUserChosenSystemName(string localName, string cloudName)
        {
            string userChoice = string.Empty;
            var userSelectedOption = Singleton<ServiceLocator>.Instance.GetMessageDialogService()
                                .ShowAlternateDualStateMessageBox(BelridorI18NReader.GetReader().GetInstance()
                                .GetString(I18NStringKey.PlaceFirstSystemClusterNameConflictMsg, localName, cloudName),
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceFirstSystemClusterNameConflictTitle),
                                localName,
                                cloudName,
                                true,
                                400);
            // Yes maps to the local name, shown as the first option, and No maps to the cloud
            // name. Any other result leaves the choice empty, so an empty name goes back to
            // ResolveSystemName.
            switch (userSelectedOption)
            {
                case DualStateDialogResult.Button1:
                    userChoice = localName;
                    break;
                case DualStateDialogResult.Button2:
                    userChoice = cloudName;
                    break;
            }
            return userChoice;
        }

        /// <summary>
        /// Returns empty when the processor system has no cloud id, when the cluster's Name is
        /// null, or when any error occurs, including First finding no processor system; errors are
        /// logged, not thrown.
        /// </summary>
        private static async Task<string> GetSystemClusterNameFromCloud()
        {
            string systemClusterNameOnCloud = string.Empty;
            try
            {
                var currentProcessorSystem = Project.Fetch().AllProcessorSystems.First();
                var systemClusterId = currentProcessorSystem.GetCloudSyncableObjectDetails().CloudObjectId;
                if (systemClusterId.HasValue)
                {
                    systemClusterNameOnCloud = (await TelsaTraContainer.GetSystemClusterAPIService().
                                GetSystemClusterAsync((Guid)systemClusterId, CancellationToken.None)).Name ?? string.Empty;
                    Log.LogInformation("Place-first | Getting system cluster name for {SystemClusterId} - {SystemClusterName}", systemClusterId, systemClusterNameOnCloud);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | An error occurred while getting system cluster name from cloud.");
            }
            return systemClusterNameOnCloud;
        }

        private static string ResolveSystemNameForEmpty(Project project)
        {
            // The base name is PlaceFirstSystemName when it is set, otherwise the project name.
            string systemClusterName = !string.IsNullOrEmpty(project.PlaceFirstSystemName)
                ? project.PlaceFirstSystemName : project.Name;
            // The suffix search runs only when online and the project has place details with a
            // place id.
            if (RemoteServiceUtilities.GetInternetStatus() && project.PlaceIntegrationDetails is not null)
            {
                if (project.PlaceIntegrationDetails.PlaceId.HasValue)
                {
                    // Skips clusters whose name is blank. Each remaining name is split on '_' and
                    // its last part parsed as an integer. If it parses, the name holds a '_' and
                    // the text before that final part matches the base ignoring case, the number
                    // is kept; otherwise the entry is 0. Example: base 'Hall' with clusters
                    // 'Hall_2' and 'hall_5' yields 2 and 5.
                    var clusterNames = GetSystemClustersForAPlace(project.PlaceIntegrationDetails.PlaceId.Value, CancellationToken.None).Result?
                        .Where(systemCluster => !string.IsNullOrWhiteSpace(systemCluster.Name))
                        .Select(systemClusterDTO =>
                    {
                        return int.TryParse(systemClusterDTO.Name?.Split('_')[^1], out int n) && !string.IsNullOrWhiteSpace(systemClusterDTO.Name) && systemClusterDTO.Name.Contains('_') && systemClusterDTO.Name[..(systemClusterDTO.Name.LastIndexOf(systemClusterDTO.Name.Split('_')[^1]) - 1)]
                      .Equals(systemClusterName, StringComparison.InvariantCultureIgnoreCase) ? n : 0;

                    }).ToList();
                    if (clusterNames is not null && clusterNames.Count > 0)
                    {
                        // Continuing the example, a maximum of 5 gives 'Hall_6'. If other clusters
                        // exist but none matched, every entry is 0 and the name becomes 'Hall_1'.
                        // With no other clusters the base is used unchanged.
                        systemClusterName = $"{systemClusterName}_{clusterNames.Max() + 1}";
                    }
                }
            }
            Log.LogInformation("Place-first | Setting System cluster name to Project Name {SystemClusterName} as both local & cloud name are empty", systemClusterName);
            return systemClusterName;
        }
    }
}
