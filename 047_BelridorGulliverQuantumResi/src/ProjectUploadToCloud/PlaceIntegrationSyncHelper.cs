/*
 * Keeps the project's place record on the cloud service in step with the local project, through
 * one shared instance. The main sync runs in a fixed order: it applies any pending system-move
 * backup, patches the place time zone if it differs, syncs a system cluster and certificate for
 * each processor system, flags whether the place has several systems, and optionally uploads the
 * area tree and areas. The outcome of the sync sets the project's cloud sync status. Separate
 * public methods check or enable the dashboard flag, compare the place and project names, and
 * overwrite place details. All of them read shared state from Project.Fetch/Project.Instance and
 * ProjectModelView.GetInstance.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// Singleton class responsible for Project Integration Sync Activities like Place, Floorplan, SystemCluster etc
    /// </summary>
    [BelridorLogging]
    public class PlaceIntegrationSyncHelper : IPlaceIntegrationSyncHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Holds the single instance, created on first read of Instance with the default
        /// thread-safe Lazy mode. Reset swaps in a new Lazy, so the next read builds a fresh helper
        /// with its own state.
        /// </summary>
        private static Lazy<IPlaceIntegrationSyncHelper> lazyIntance = new Lazy<IPlaceIntegrationSyncHelper>(() => new PlaceIntegrationSyncHelper());
        /// <summary>
        /// Static, so every instance shares this one lock when CancelSyncingOfPlaceIntegration
        /// cancels and disposes the token source.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// The CancellationTokenSource property creates this on first read, and
        /// CancelSyncingOfPlaceIntegration sets it back to null. Its token goes only to the place
        /// fetch in GetPlaceDetailsFromCloud.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = null;

        /// <summary>
        /// The pending system-move backup, loaded on first read. The sync sets this field to null
        /// once it has handled the backup, so the move step runs at most once per helper instance.
        /// </summary>
        private Lazy<MoveSystemBackupDetails> lazyMoveSystemBackupDetails = new Lazy<MoveSystemBackupDetails>(() => MoveSystemBackupDetails.Fetch());

        /// <summary>
        /// Disallow external instances
        /// </summary>
        protected PlaceIntegrationSyncHelper()
        {
        }

        public static IPlaceIntegrationSyncHelper Instance
        {
            get
            {
                return lazyIntance.Value;
            }
        }

        /// <summary>
        /// Builds a new source after a cancel has nulled the field, so a later fetch never starts
        /// with an already cancelled token.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource
        {
            get
            {
                if (this.cancellationTokenSource == null)
                {
                    this.cancellationTokenSource = new CancellationTokenSource();
                }

                return this.cancellationTokenSource;
            }
        }

        /// <summary>
        /// The null-conditional makes this return null after the field has been cleared, which is
        /// how the sync knows to skip the move step.
        /// </summary>
        public MoveSystemBackupDetails MoveSystemBackupDetails => lazyMoveSystemBackupDetails?.Value;

        /// <summary>
        /// Only replaces the Lazy. Callers that already hold the old instance keep using it and its
        /// state.
        /// </summary>
        internal static void Reset()
        {
            lazyIntance = new Lazy<IPlaceIntegrationSyncHelper>(() => new PlaceIntegrationSyncHelper());
        }

        public virtual async Task SyncPlaceIntegrationDetails(bool syncAreas = false)
        {
            // Syncs against the project's current save path.
            await SyncPlaceIntegrationDetails(ProjectModelView.GetInstance.ProjectSavePath, syncAreas);
        }

        public virtual async Task SyncPlaceIntegrationDetails(string filePath, bool syncAreas = false)
        {
            // Delegates with syncSystemName set to false, so the displayed system name is left
            // unchanged.
            await SyncPlaceIntegrationDetails(filePath, syncAreas, false);
        }

        public virtual async Task SyncPlaceIntegrationDetails(string filePath, bool syncAreas, bool syncSystemName)
        {
            await SyncPlaceIntegrationDetailsPrivate(filePath, syncAreas, syncSystemName);
        }

        /// <summary>
        /// Synchronizes P&T details with the cloud
        /// </summary>
        private async Task SyncPlaceIntegrationDetailsPrivate(string filePath, bool syncAreas, bool syncSystemName)
        {
            Log.LogInformation("Syncing with cloud started.");
            bool syncingRetried = false;
            // Null means areas were not requested. False means the area upload started but did not
            // finish, and true means it finished. The finally block reports only non-null values.
            bool? isFloorPlanIngestedToCloud = null;
            var project = Project.Fetch();
            PlaceIntegrationDetails projectInfo = project.PlaceIntegrationDetails;
            try
            {
                // Looks up the backup's place for the cluster whose ClientSystemClusterId equals
                // the backup's Xid. If one is found, the project takes the place name and that
                // cluster's design option and id.
                if (MoveSystemBackupDetails != null)
                {
                    var systemCluster = (await SystemClusterHelper.GetSystemClustersForAPlace(MoveSystemBackupDetails.PlaceId, CancellationToken.None)).Find(s => s.ClientSystemClusterId == MoveSystemBackupDetails.Xid);
                    if (systemCluster != null)
                    {
                        var place = await TelsaTraContainer.GetPlaceApiService().GetPlaceAsync(MoveSystemBackupDetails.PlaceId, new ShareClaimCodeDTO() { Passcode = null }, CancellationToken.None);
                        project.UpdatePropertiesAfterSystemMoved(place.Dto.Name, systemCluster.DesignOptionId!.Value, systemCluster.Id!.Value, MoveSystemBackupDetails);
                    }

                    // The backup is dropped whether or not a matching cluster was found, so a move
                    // that cannot be matched is not tried again.
                    this.lazyMoveSystemBackupDetails = null;
                    MoveSystemBackupDetails.ClearData();
                }

                // This fetch also replaces the stored access code with the one the service
                // returns. It yields null when the project has no PlaceId, and then the time zone
                // step is skipped.
                var placeDetails = await GetPlaceDetailsFromCloud();

                // For example, if the cloud holds a different time zone string than
                // project.TimeZoneString, the place is patched. UpdateTimeZoneForPlace logs and
                // swallows its own errors, so a failed patch does not stop the sync.
                if (placeDetails != null && placeDetails.TimeZone != project.TimeZoneString)
                {
                    await UpdateTimeZoneForPlace();
                }

                // The cluster, certificate and multi-system steps are skipped for the PhoebeBasic
                // product type.
                if (GulliverConfiguration.Instance.ProductType != ProductType.PhoebeBasic)
                {
                    // Returns the cluster of the last processor system handled. A service failure
                    // captured there is rethrown, lands in the catch blocks below, and skips the
                    // multi-system and area steps.
                    var systemCluster = await SyncSystemClusters(projectInfo);

                    if (systemCluster != null && syncSystemName)
                    {
                        // The displayed system name changes only when the caller asked for it.
                        ProjectModelView.GetInstance.PlaceFirstSystemName = systemCluster.Name;
                    }

                    await SynctDataForMultiSystemPlace();
                }

                if (syncAreas)
                {
                    Log.LogInformation("Started ingesting floorplan data on cloud.");
                    // Set to false before the call, so that if the area upload throws, the finally
                    // block reports a failure.
                    isFloorPlanIngestedToCloud = false;
                    await SyncAreaTreeAndAreas(projectInfo);
                    isFloorPlanIngestedToCloud = true;
                    Log.LogInformation("Floorplan data ingestion completed.");
                }

                // Success is set only when every step completed. Otherwise the catch blocks choose
                // the status.
                ProjectModelView.GetInstance.CloudSyncStatus = CloudSyncStatusEnum.Success;
            }
            catch (Gulliver.CommonServices.ServiceRequestFailureException ex) when (ex.FailureType == Gulliver.CommonServices.ServiceRequestFailureType.PlaceNotFound)
            {
                // A missing place is logged, and CloudUtilities derives the status from the
                // exception.
                Log.LogError(ex, "Exception occurred while syncing place integration details");

                CloudUtilities.SetCloudSyncStatus(ex, ProjectModelView.GetInstance);
            }
            catch (Gulliver.CommonServices.ServiceRequestFailureException ex) when (ex.FailureType == Gulliver.CommonServices.ServiceRequestFailureType.SystemClusterPlaceMismatch)
            {
                // Mismatch failures are not logged here. The status tells a system moved to
                // another place apart from any other cluster-place mismatch.
                if (CloudUtilities.IsSystemMovedToDifferentPlaceException(ex))
                {
                    ProjectModelView.GetInstance.CloudSyncStatus = CloudSyncStatusEnum.SystemMovedToDifferentPlace;
                }
                else
                {
                    ProjectModelView.GetInstance.CloudSyncStatus = CloudSyncStatusEnum.Failed;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including one from the area upload, is logged and turned into
                // a status by CloudUtilities.
                Log.LogError(ex, "Exception occurred while syncing place integration details");

                CloudUtilities.SetCloudSyncStatus(ex, ProjectModelView.GetInstance);
            }
            finally
            {
                // The monitoring event goes out whenever an area upload was attempted, whether it
                // succeeded or failed. Nothing is sent when syncAreas is false.
                if (!syncingRetried && isFloorPlanIngestedToCloud != null)
                {
                    var floorplanStatus = isFloorPlanIngestedToCloud.Value ? "Floorplan Ingestion To Cloud Completed Successfully" : "Fllorplan Ingestion To Cloud Failed";

                    DaldeVoUtilities.LogAppCenterEvent("Floorplan Ingestion To Cloud", new Dictionary<string, string>()
                    {
                        {"Floorplan Ingestion To Cloud Status", floorplanStatus },
                    });
                }
            }
        }

        /// <summary>
        /// Enable dashboard for the place
        /// </summary>
        public async Task<bool> EnableDashboardForPlace()
        {
            // Stays false when there is no PlaceId, when the place or its flag is missing, or when
            // any call throws.
            bool enabledForDasboard = false;

            try
            {
                if (Project.Fetch().PlaceIntegrationDetails.PlaceId.HasValue)
                {
                    var placeApiService = TelsaTraContainer.GetPlaceApiService();
                    // Fetches the place with a share code whose Passcode is null.
                    var existingPlace = await placeApiService.GetPlaceAsync(Project.Fetch().PlaceIntegrationDetails.PlaceId.Value, new ShareClaimCodeDTO() { Passcode = null });

                    // Patches only when the flag is explicitly false. A null Dto or a null flag
                    // leaves the result false and sends no patch.
                    if (existingPlace != null && existingPlace.Dto?.EnabledForDashboard == false)
                    {
                        // An ExpandoObject makes the patch body carry only the enabledForDashboard
                        // field.
                        dynamic place = new System.Dynamic.ExpandoObject();
                        place.enabledForDashboard = true;

                        Log.LogInformation("Started patching Place record.");
                        _ = await placeApiService.PatchPlace(existingPlace.Dto.Id!.Value, place, CancellationToken.None);

                        // Set once the patch returns without throwing. The patch response is
                        // discarded.
                        enabledForDasboard = true;
                        Log.LogInformation("Patch place record call completed.");
                    }
                    else if (existingPlace != null && existingPlace.Dto?.EnabledForDashboard == true)
                    {
                        // Already enabled, so the method reports true without patching.
                        enabledForDasboard = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller simply gets false.
                Log.LogError(ex, "Exception occurred while enabling dashboard for the place");
            }

            return enabledForDasboard;
        }

        /// <summary>
        /// Update the time zone for the place.
        /// </summary>
        public async Task UpdateTimeZoneForPlace()
        {
            try
            {
                // Does nothing when the project is not linked to a place.
                if (Project.Instance.PlaceIntegrationDetails.PlaceId is not null)
                {
                    Log.LogInformation("Started updating TimeZone for the place : {PlaceId}", Project.Instance.PlaceIntegrationDetails.PlaceId);
                    var placeAPI = TelsaTraContainer.GetPlaceApiService();
                    // The patch body holds only timeZone, taken from the project, so no other
                    // place field is overwritten.
                    dynamic place = new System.Dynamic.ExpandoObject();
                    place.timeZone = Project.Instance.TimeZoneString;
                    await placeAPI.PatchPlace(Project.Instance.PlaceIntegrationDetails.PlaceId.Value, place, CancellationToken.None);
                    Log.LogInformation("TimeZone updated successfully for the place : {PlaceId}", Project.Instance.PlaceIntegrationDetails.PlaceId);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. The sync that calls this goes on regardless.
                Log.LogError(ex, "Exception occurred while setting TimeZone for the place : {PlaceId}", Project.Instance.PlaceIntegrationDetails.PlaceId);
            }
        }

        /// <summary>
        /// Is Place enabled for dashboard
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsPlaceEnabledForDashboard()
        {
            // Nullable, so a missing place, Dto or flag, or a failed fetch, all become false at
            // the return.
            bool? isEnabled = null;
            if (Project.Fetch().PlaceIntegrationDetails.PlaceId != null)
            {
                try
                {
                    var place = await TelsaTraContainer.GetPlaceApiService().GetPlaceAsync(Project.Fetch().PlaceIntegrationDetails.PlaceId.Value, new ShareClaimCodeDTO() { Passcode = null });
                    isEnabled = place?.Dto?.EnabledForDashboard;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "IsPlaceEnabledForDashboard: Exception occurred while Fetching place");
                }
            }

            // Only an explicit true from the service gives true.
            return isEnabled ?? false;
        }

        /// <summary>
        /// Sync Area Tree and Area
        /// </summary>
        /// <param name="placeIntegrationDetails">The place integration details.</param>
        /// <returns>The dictionary containing the GUI Area id and the cloud area id.</returns>
        public async Task<Dictionary<uint, string>> SyncAreaTreeAndAreas(PlaceIntegrationDetails placeIntegrationDetails)
        {
            Log.LogInformation("Started syncing Area tree on cloud.");

            // Stays empty when the area tree is missing or has a null or empty id, so callers get
            // an empty map rather than null.
            Dictionary<uint, string> guiAreaIdToCloudAreaIdMap = new Dictionary<uint, string>();

            // SyncAreaTree reads PlaceId!.Value, which throws InvalidOperationException when the
            // project has no PlaceId.
            var areaTree = await SyncAreaTree(placeIntegrationDetails);

            // Areas are synced only under an area tree with a real id. Guid.Empty is treated the
            // same as no tree.
            if (areaTree != null && areaTree.Id != null && areaTree.Id != Guid.Empty)
            {
                guiAreaIdToCloudAreaIdMap = await SyncAreas(placeIntegrationDetails, areaTree);
            }

            Log.LogInformation("Completed syncing Area tree on cloud.");

            return guiAreaIdToCloudAreaIdMap;
        }

        /// <summary>
        /// Syncs the data for multi-system place.
        /// </summary>
        /// <returns>The task.</returns>
        private static async Task SynctDataForMultiSystemPlace()
        {
            if (Project.Instance.PlaceIntegrationDetails.PlaceId.HasValue)
            {
                // Lists every cluster on the project's place, not only those of this project.
                var systemCluters = await SystemClusterHelper.GetSystemClustersForAPlace(Project.Instance.PlaceIntegrationDetails.PlaceId!.Value, CancellationToken.None);
                Log.LogInformation("{SystemCount} System(s) received for the place {PlaceId}", systemCluters.Count, Project.Instance.PlaceIntegrationDetails.PlaceId);

                // More than one cluster marks the place as multi-system. Zero or one clears the
                // flag.
                ApplicationViewModel.Instance.IsMultiSystemPlace = systemCluters.Count > 1;
            }
        }

        /// <summary>
        /// Syncs the system cluster details.
        /// </summary>
        /// <param name="placeIntegrationDetails">The place integration details.</param>
        private static async Task<SystemClusterDTO?> SyncSystemClusters(PlaceIntegrationDetails placeIntegrationDetails)
        {
            ProjectModelView projectModelView = ProjectModelView.GetInstance;
            // Holds the last service failure captured in the loop. It is rethrown after the loop,
            // so the caller sees it only once the certificates have been attempted.
            Exception? exception = null;

            SystemClusterDTO? systemClusterDTO = null;

            foreach (ProcessorSystemModelView processorSystemMV in projectModelView.ProcessorSystemsCollection)
            {
                ProcessorSystem processorSystem = processorSystemMV.ProcessorSystem;

                try
                {
                    // Other exception types are not caught here. They leave the loop at once and
                    // propagate without the rethrow below.
                    systemClusterDTO = await SyncSystemClusterObject(placeIntegrationDetails, processorSystem);
                }
                catch (Gulliver.CommonServices.ServiceRequestFailureException error)
                {
                    Log.LogError(error, "An error occurred while syncing System Cluster for Processor System : {ProcessorSystemId}", processorSystem.Id);

                    exception = error;
                    // A missing cluster does not stop the loop, so the remaining systems still
                    // sync. Any other service failure ends the loop, and both cases are rethrown
                    // at the end.
                    if (error.FailureType != Gulliver.CommonServices.ServiceRequestFailureType.SystemClusterNotFound)
                    {
                        break;
                    }
                }

                // The certificate is synced for any system that holds a cloud id, whether it was
                // set just now or earlier. This also applies after a missing-cluster failure for
                // the same system.
                if (processorSystem.GetCloudSyncableObjectDetails().CloudObjectId != null)
                {
                    await SyncSystemClusterCertificate(processorSystemMV);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            // The cluster from the last system handled, or null when there are no systems or the
            // last lookup returned none.
            return systemClusterDTO;
        }

        /// <summary>
        /// Syncs the area tree.
        /// </summary>
        /// <param name="placeIntegrationDetails">The place integration details.</param>
        /// <returns>The area tree.</returns>
        private async Task<AreaTreeDTO?> SyncAreaTree(PlaceIntegrationDetails placeIntegrationDetails)
        {
            Log.LogInformation("Started Syncing AreaTree on Project Transfer");

            // Requires PlaceId, whose .Value throws when it is null.
            AreaTreeDTO? areaTree = await FloorplanSyncHelper.Instance.SyncAreaTreeFromCloud(placeIntegrationDetails.PlaceId!.Value, CancellationToken.None);

            if (areaTree != null && areaTree.Id != null)
            {
                Log.LogInformation("Synced AreaTree Id:{AreaTreeId}", areaTree.Id.Value);
            }
            else
            {
                // A missing tree is only logged. SyncAreaTreeAndAreas then skips the areas.
                Log.LogWarning("AreaTree is null or AreaTree Id is null");
            }

            Log.LogInformation("Syncing AreaTree completed");

            return areaTree;
        }

        /// <summary>
        /// Syncs the area.
        /// </summary>
        /// <param name="placeIntegrationDetails">The place integration details.</param>
        /// <param name="areaTree">The area tree.</param>
        /// <returns>The dictionary containing the GUI Area id and the cloud area id.</returns>
        private async Task<Dictionary<uint, string>> SyncAreas(PlaceIntegrationDetails placeIntegrationDetails, AreaTreeDTO areaTree)
        {
            Log.LogInformation("Started Syncing Areas on Project Transfer");

            // Assume systemClusterID is of first processorSystem.
            Guid systemClusterID = (ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorSystem).GetCloudSyncableObjectDetails().CloudObjectId!.Value;

            // The returned map pairs each area id in the app with its area id on the cloud.
            Dictionary<uint, string> guiAreaIdToCloudAreaIdMap = await FloorplanSyncHelper.Instance.SyncAreasFromCloud(placeIntegrationDetails.PlaceId!.Value, systemClusterID, areaTree, CancellationToken.None);

            Log.LogInformation("Syncing Areas completed");

            return guiAreaIdToCloudAreaIdMap;
        }

        /// <summary>
        /// Syncs the system cluster details.
        /// </summary>
        /// <param name="placeIntegrationDetails">The place integration details.</param>
        /// <param name="processorSystem">The processor system.</param>
        /// <returns>The system cluster dto.</returns>
        private static async Task<SystemClusterDTO?> SyncSystemClusterObject(PlaceIntegrationDetails placeIntegrationDetails, ProcessorSystem processorSystem)
        {
            Log.LogInformation("Started Syncing SystemCluster on Project Save");

            // Requires DesignOptionId to be set. CanSyncWithCloud is passed through to the cloud
            // helper.
            SystemClusterDTO? systemClusterDTO = await ProjectUploadToCloudHelper.Instance.SyncSystemClusterFromCloud(placeIntegrationDetails.DesignOptionId!.Value, processorSystem.ClientSystemId, ProjectModelView.GetInstance.CanSyncWithCloud, CancellationToken.None);

            if (systemClusterDTO != null && systemClusterDTO.Id != null)
            {
                // Stores the cluster id and Href on the processor system. The certificate step and
                // the area upload later read that id.
                processorSystem.GetCloudSyncableObjectDetails().UpdateCloudObjectDetails(systemClusterDTO.Id!.Value);

                processorSystem.GetCloudSyncableObjectDetails().Href = systemClusterDTO.Href;

                Log.LogInformation("Synced SystemCluster Id:{SystemClusterId}", systemClusterDTO.Id.Value);
            }

            Log.LogInformation("Syncing SystemCluster completed");

            return systemClusterDTO;
        }

        /// <summary>
        /// Syncs the system cluster certificate.
        /// </summary>
        /// <param name="processorSystem">The processor system.</param>
        private static async Task SyncSystemClusterCertificate(ProcessorSystemModelView processorSystem)
        {
            // Skipped entirely when the project cannot sync with the cloud.
            if (ProjectModelView.GetInstance.CanSyncWithCloud)
            {
                Log.LogInformation("Started Syncing SystemCluster certificate on Project Save");

                await ProjectUploadToCloudHelper.Instance.SyncSystemClusterCertificate(processorSystem, CancellationToken.None);

                Log.LogInformation("Syncing SystemCluster certificate completed");
            }
        }

        /// <summary>
        /// Stop syncing the place integration details
        /// </summary>
        public void CancelSyncingOfPlaceIntegration()
        {
            lock (lockObject)
            {
                if (this.cancellationTokenSource != null)
                {
                    // Cancels any in-flight place fetch, then disposes the source and clears the
                    // field, so the next read of the property creates a fresh one. The other sync
                    // calls use CancellationToken.None and are not affected.
                    if (this.cancellationTokenSource.Token.CanBeCanceled)
                    {
                        this.cancellationTokenSource.Cancel();
                    }

                    this.cancellationTokenSource.Dispose();
                    this.cancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Reset Local and Cloud data
        /// </summary>
        /// <param name="clearActivationData"></param>
        public void ResetLocalAndCloudData(bool clearActivationData)
        {
            // Delegates to ProjectModelView and keeps no state of its own.
            ProjectModelView.ResetLocalAndCloudData(clearActivationData);
        }

        /// <summary>
        /// For overwriting the existing place on cloud.
        /// </summary>
        /// <returns></returns>
        public async Task OverwriteExistingPlace()
        {
            CancellationToken cancellationToken = CancellationToken.None;
            var project = Project.Fetch();
            // Falls back to a new, empty share code when the details or the stored code are null.
            var accessCode = project.GetCloudSyncableObjectDetails()?.AccessCode ?? new();
            // The place's root area takes the project name, and the location comes from the
            // project's place details and coordinates.
            var projectInfo = new ProjectInfo()
            {
                RootAreaName = project.Name,
                CityName = project.PlaceIntegrationDetails.CityName,
                StateName = project.PlaceIntegrationDetails.StateName,
                CountryName = project.PlaceIntegrationDetails.CountryName,
                Latitiude = project.Latitude,
                Longitude = project.Longitude
            };
            // Requires PlaceId. Its .Value throws InvalidOperationException when the project is
            // not linked to a place.
            await ProjectUploadToCloudHelper.Instance.UpdatePlaceDetails(project.PlaceIntegrationDetails.PlaceId!.Value, accessCode, projectInfo, cancellationToken);
        }

        /// <summary>
        /// Returns the fetched place, null when there is no project, no PlaceId or the fetch
        /// failed, along with whether its name differs from the project name.
        /// </summary>
        public async Task<Tuple<PlaceDto?, bool>> IsPlaceAndProjectDifferent()
        {
            bool isDifferent = false;
            PlaceDto? place = null;

            if (!ProjectModelView.IsProjectNull)
            {
                var placeIntegrationDetails = Project.Fetch().PlaceIntegrationDetails;
                try
                {
                    // A failed fetch is logged and leaves place null, which counts as not
                    // different.
                    place = await GetPlaceDetailsFromCloud();
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Failed to get place details from cloud for place ID : {PlaceId} and project ID: {ProjectId}).", placeIntegrationDetails.PlaceId, placeIntegrationDetails.GUIProjectId);
                }

                // Uses a case-insensitive invariant comparison, so "Main House" and "main house"
                // match. The == false test makes a null place count as not different.
                if (place?.Name.Equals(Project.Fetch().Name, StringComparison.InvariantCultureIgnoreCase) == false)
                {
                    isDifferent = true;
                    Log.LogInformation("Place: {PlaceName} and Project name {ProjectName} are different", place.Name, Project.Fetch().Name);
                }
            }

            return new Tuple<PlaceDto?, bool>(place, isDifferent);
        }

        private async Task<PlaceDto?> GetPlaceDetailsFromCloud()
        {
            PlaceDto? placeDto = null;

            var project = Project.Fetch();

            // Returns null without calling the service when the project has no PlaceId.
            if (project.PlaceIntegrationDetails.PlaceId != null)
            {
                var placeApiService = TelsaTraContainer.GetPlaceApiService();

                // Sends the stored access code with the request.
                var shareClaimCode = project.GetCloudSyncableObjectDetails().AccessCode;
                // This is the only call in the class that uses the cancellable token, so
                // CancelSyncingOfPlaceIntegration can abort it.
                var place = await placeApiService.GetPlaceAsync(project.PlaceIntegrationDetails.PlaceId.Value, shareClaimCode, CancellationTokenSource.Token);
                placeDto = place?.Dto;
                // Replaces the stored access code with the passcode the service returned, so later
                // requests use the latest code.
                project.GetCloudSyncableObjectDetails().AccessCode = new ShareClaimCodeDTO { Passcode = place.PassCode.Passcode };
            }

            return placeDto;
        }
    }
}
