/*
 * Saves the loaded design project to the cloud as either a template or a templated system, then
 * hands a local export to a background sync service for upload. For a template, the cloud template
 * is created on the first save (when the stored template ID is empty). Its ID and artifact ID are
 * then written to the project database and the project is saved before export. For a templated
 * system, the system is fetched from the cloud by its system ID and escalated through its Href. A
 * missing cluster or throttling stops the upload and returns a message instead. Both paths end in
 * CreateLocalCopyAndSendMessageToSyncService, which exports to a path built from the artifact ID
 * and sends one request at a time under a static semaphore, while two further methods swap the
 * database between the template and templated-system kinds.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.TemplateProjectFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public class TemplatedProjectSaveBackendService
    {
        #region Private Member Variables
        /// <summary>
        /// Compared with the error code parsed out of a cloud exception message in
        /// IsSystemClusterNotFound.
        /// </summary>
        private const string SystemClusterNotFoundErrorCode = "system_cluster_not_found";
        /// <summary>
        /// Static with a count of one, so a single lock is shared by every instance and only one
        /// request to the sync service is in flight at a time.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
        #endregion Private Member Variables

        private static ILogger<TemplatedProjectSaveBackendService> Log => BelridorLogging<TemplatedProjectSaveBackendService>.Log;

        /// <summary>
        /// Save template as well as send upload request to send template to fido endpoint
        /// </summary>
        public async Task<bool> SaveTemplateAndSendUploadRequest(ISyncStatusObserver syncStatusObserver, string localFilePath)
        {
            bool isOverallSuccess = false;
            try
            {
                // The metadata's milestone type drives the version history update, and the
                // metadata itself is passed on into the upload request.
                var saveMetaData = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata; //can not be null once it reach here
                var milestoneType = saveMetaData?.MilestoneType;
                // Version history is written before any cloud call, so it is updated even when
                // template creation later fails.
                PlaceFirstUtilities.UpdateVersionHistoryTableInDatabase(milestoneType?.GetAllVersionOperationTypes());
                var isTemplateDetailsUpdated = false;
                // Stays null when the database is not a template database;
                // isTemplateDetailsUpdated then stays false, no upload is attempted and the method
                // returns false.
                Guid? templateArtifactId = null;
                if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
                {
                    //Create template entities if they are not present
                    isTemplateDetailsUpdated = await CreateAndSaveTemplateEntitiesIfNotPresent(syncStatusObserver);
                    // Read after CreateAndSaveTemplateEntitiesIfNotPresent so that an artifact ID
                    // assigned during a first save is the one used for the export path.
                    templateArtifactId = TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate.TemplateArtifactID;
                }
                // The export and upload happen only when the cloud template already existed or was
                // just created; otherwise false is returned, with the observer status already set
                // by the cloud call.
                if (isTemplateDetailsUpdated)
                {
                    isOverallSuccess = CreateLocalCopyAndSendMessageToSyncService(saveMetaData, templateArtifactId, localFilePath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions reach the caller unchanged, including the BelridorException raised
                // when the local export fails.
                throw;
            }
            return isOverallSuccess;
        }

        /// <summary>
        /// Save templated system as well as send upload request to send template to fido endpoint
        /// </summary>
        public async Task<(bool, string)> SaveTemplateSystemAndSendUploadRequest(
            ISyncStatusObserver syncStatusObserver,
            ISystemEscalationDataProvider systemEscalationDataProvider,
            CancellationToken token,
            string localFilePath)
        {
            bool isOverallSuccess = false;
            try
            {
                string systemClusterNotFoundMessage = null;
                var saveMetaData = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata; //can not be null once it reach here
                var milestoneType = saveMetaData?.MilestoneType;
                PlaceFirstUtilities.UpdateVersionHistoryTableInDatabase(milestoneType?.GetAllVersionOperationTypes());
                var templatedSystemDBService = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
                // Both the artifact ID, used for the export path, and the system ID, used for the
                // escalation, come from the templated system row loaded in the database.
                Guid? templateArtifactId = templatedSystemDBService.TemplatedSystem.TemplatedSystemArtifactID;
                Guid? systemId = templatedSystemDBService.TemplatedSystem.SystemID;
                // PerformEscalation never throws: it returns an empty string on success and on
                // most failures, and a localized title only for a missing cluster or too many
                // requests.
                systemClusterNotFoundMessage = await PerformEscalation(syncStatusObserver, systemEscalationDataProvider, systemId, token);
                // So the upload still proceeds after a general escalation failure. Example: a
                // NotFound carrying system_cluster_not_found returns the title, isOverallSuccess
                // stays false, and the caller gets (false, title).
                if (string.IsNullOrWhiteSpace(systemClusterNotFoundMessage))
                {
                    // A null artifact ID is replaced before the call, so the non-null assertion
                    // inside CreateLocalCopyAndSendMessageToSyncService does not throw for this
                    // path.
                    isOverallSuccess = CreateLocalCopyAndSendMessageToSyncService(saveMetaData, templateArtifactId ?? Guid.Empty, localFilePath);
                }
                // The second item is never null here: it is either empty or the localized title
                // from PerformEscalation.
                return (isOverallSuccess, systemClusterNotFoundMessage);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the escalation and turns every failure into an observer status instead of an
        /// exception; the returned text is non-empty only for the cluster-missing or throttled
        /// cases.
        /// </summary>
        private static async Task<string> PerformEscalation(
            ISyncStatusObserver syncStatusObserver,
            ISystemEscalationDataProvider systemEscalationDataProvider,
            Guid? systemId,
            CancellationToken token)
        {
            try
            {
                // A null systemId makes the Value access throw InvalidOperationException, which
                // the general handler below logs and maps to a status.
                await PerformSystemEscalation(systemEscalationDataProvider, systemId!.Value, token, syncStatusObserver);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "myRoomXC | Unable to perform escalation on templated system: {SystemId} due to ServiceRequestFailureException: {FailureType}", systemId, ex.FailureType);
                // A Forbidden failure with no observer skips this branch; being neither NotFound
                // nor TooManyRequests, it is then handed to SetCloudSyncStatus below.
                if (ex.FailureType == ServiceRequestFailureType.Forbidden && syncStatusObserver != null)
                {
                    syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Failed;
                }
                else if ((ex.FailureType == ServiceRequestFailureType.ResourceNotFound && IsSystemClusterNotFound(ex.Message))
                        || ex.FailureType == ServiceRequestFailureType.TooManyRequests)
                {
                    // Reached for a NotFound whose message parses to the cluster-not-found code,
                    // or for TooManyRequests; any other NotFound falls through to the generic
                    // status mapping.
                    if (syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.ActivationFailed; }
                    return VisualIdManager.GetManager().GetString(I18NStringKey.TemplateSystemMissingInClusterUiTitle);
                }
                else
                {
                    // All remaining service failure types get whatever status CloudUtilities
                    // derives from the exception.
                    CloudUtilities.SetCloudSyncStatus(ex, syncStatusObserver);
                }
            }
            catch (Exception ex)
            {
                // Any non-service exception is also swallowed after setting a status, so the
                // caller still receives an empty string.
                Log.LogError(ex, "An error occurred while saving templated system project {ExceptionMessage}", ex.Message);
                CloudUtilities.SetCloudSyncStatus(ex, syncStatusObserver);
            }
            // Empty means no cluster problem, which the caller reads as permission to continue
            // with the upload.
            return string.Empty;
        }

        /// <summary>
        /// Parses the cloud error code from an exception message and returns true only when it
        /// equals SystemClusterNotFoundErrorCode; a null parse result yields false through the
        /// null-conditional access.
        /// </summary>
        public static bool IsSystemClusterNotFound(string message)
        {
            bool isSystemClusterNotFound = false;
            var errorMessage = CloudUtilities.GetCloudApiErrorCodeFromExceptionMessage(message);
            if (errorMessage?.Error_Code == SystemClusterNotFoundErrorCode)
            {
                isSystemClusterNotFound = true;
            }
            return isSystemClusterNotFound;
        }

        /// <summary>
        /// To fetch Cloud entity Name for Template or Templated System.
        /// </summary>
        /// <param name="placeid">PlaceId is required in case of fetching Template details</param>
        public async Task<string> GetCloudEntityName(Guid placeid, ISyncStatusObserver syncStatusObserver)
        {
            // Stays empty when the database is neither a template nor a templated system, or when
            // a fetch fails, since failures here are not rethrown.
            string cloudEntityName = string.Empty;
            try
            {
                // The template kind is checked first, so if both flags were set the template name
                // would be returned.
                if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
                {
                    // placeid is used only in this branch; the templated system below is looked up
                    // by its system ID alone.
                    Guid templateId = TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate.TemplateID!.Value;
                    TemplateResponseDto templateResponseDTO = await GetTemplateFromCloudAsync(placeid, templateId, syncStatusObserver);
                    cloudEntityName = templateResponseDTO.Name;
                }
                else if (TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB)
                {
                    // Passes the default token, so this fetch cannot be cancelled.
                    TemplatedSystemDTO templatedSystemResponseDTO = await GetTemplatedSystemFromCloudAsync(TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem.SystemID!.Value, syncStatusObserver, default);
                    cloudEntityName = templatedSystemResponseDTO.Name;
                }
            }
            catch (Exception ex)
            {
                // Both fetch helpers log and rethrow, so their failures end here and are mapped to
                // an observer status.
                CloudUtilities.SetCloudSyncStatus(ex, syncStatusObserver);
                Log.LogError(ex, "myRoomXC | An error occurred while getting name");
            }
            return cloudEntityName;
        }

        #region Escalation Methods

        /// <summary>
        /// Fetches the templated system to obtain its Href, then escalates through
        /// SystemEscalationService; a null result skips the escalation without error.
        /// </summary>
        private static async Task PerformSystemEscalation(ISystemEscalationDataProvider systemEscalationDataProvider, Guid systemId, CancellationToken token, ISyncStatusObserver? syncStatusObserver = null)
        {
            try
            {
                // Get the templated system from Cloud to fetch the Href
                var templatedSystemDto = await GetTemplatedSystemFromCloudAsync(systemId, syncStatusObserver, token);
                if (templatedSystemDto != null)
                {
                    // The caller's token is passed through, so cancellation reaches both the fetch
                    // and the escalation.
                    await SystemEscalationService.PerformSystemEscalation(systemEscalationDataProvider, templatedSystemDto.Href, token);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | An error occurred while performing escalation on templated system: {SystemId}", systemId);
                throw; // Rethrow to be handled in PerformEscalation
            }
        }
        #endregion Escalation Methods

        #region Private Methods
        /// <summary>
        /// Creates a file to transfer to cloud and sends the message to sync service.
        /// </summary>
        private static bool CreateLocalCopyAndSendMessageToSyncService(PlaceFirstUploadMetaData saveMetaData, Guid? templatedProjectArtifactId, string localFilePath)
        {
            bool isOverallSuccess = false;
            //Create local file copy as the loaded. telneria is temporary
            string fileSavePath = PlaceFirstUtilities.GetPlaceFirstFileSavePath(true, templatedProjectArtifactId!.Value);
            try
            {
                var directoryName = Path.GetDirectoryName(fileSavePath);
                // Creates the target folder when the first export goes to a new location.
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName!);
                }
                Log.LogInformation("myRoomXC | Saving Templated Project at {FilePath}", fileSavePath);
                // Export failures are wrapped below with a localized key and propagate to the
                // caller, unlike send failures, which are swallowed.
                ProjectFileManagerDAO.ProjectFileManager.ExportProject(fileSavePath);
            }
            catch (Exception ex)
            {
                Log.LogError("myRoomXC | An error occurred while saving templated project at {FilePath}", fileSavePath);
                throw new BelridorException(I18NStringKey.FriendlyNameCreateLocalCopyOfFileFailed, ex);
            }

            try
            {
                //As we are sending all projects for upload request in fido from Gulliver, we need to have lock so that one message is send to connect sync service at a single time
                semaphore.Wait();
                //Send message to connect sync service with file path to create template file
                var saveDto = TemplatedProjectSaveDataPreparationService.PrepareDataForConnectSyncServiceToSaveTemplatedProject(fileSavePath, saveMetaData, TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB, localFilePath);
                // The DTO is serialized only for the log line; the object itself is what gets
                // sent. The IsTemplateDB flag passed just above tells the preparation service
                // which project kind is being uploaded.
                string requestDtoString = JsonConvert.SerializeObject(saveDto);
                Log.LogInformation("myRoomXC | Data prepared to send Upload Templated project request to connect sync service: {SaveDtoString}", requestDtoString);
                var connectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
                // In test mode the send is skipped through short-circuit evaluation and success is
                // reported; otherwise the result is the return value of the send.
                isOverallSuccess = PlaceFirstUtilities.IsInTestMode || connectSyncCommunicationService.SendRequestToConnectSyncService(saveDto, true);
            }
            catch (Exception ex)
            {
                // Send failures are logged and swallowed, leaving the result as false.
                Log.LogError(ex, "myRoomXC | An error occurred while sending upload templated project request to connect sync service: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                // Released in finally, so a failed send does not block the next save.
                semaphore.Release();
            }
            return isOverallSuccess;
        }
        #endregion Private Methods

        /// <summary>
        /// Converts a TemplatedSystem to a TemplatedSystem Template and SetsUp Template details in the database.
        /// </summary>
        public bool ConvertTemplatedSystemToTemplate()
        {
            var templatedSystemDBService = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
            var templatedSystemUIService = TemplatedProjectServicesContainer.GetTemplatedSystemUIService();
            var projectTemplateDBService = TemplatedProjectServicesContainer.GetProjectTemplateDBService();
            
            // The current system data is exported and kept in the live-edit singleton first, so
            // ConvertTemplateToTemplatedSystem can later re-import it.
            var originSystemData = TemplatedProjectServicesContainer.GetSystemDataExportService().Export();

            TemplatedProjectLiveEditData.Instance.SetTemplatedSystemInstanceData(originSystemData);
            
            // The template ID comes from the system row, while the artifact ID comes from the
            // live-edit data.
            Guid associatedTemplateId = templatedSystemDBService.TemplatedSystem.AssociatedTemplateID;
            Guid? associatedArtifactId = TemplatedProjectLiveEditData.Instance.ProjectTemplateArtifactId;
            // The flag is cleared before the import and stays cleared even if the import or
            // SetTemplate fails.
            templatedSystemDBService.IsTemplatedSystemDB = false;

            var isInstanceDataImported = templatedSystemUIService.ImportInstanceDataForLiveEdit(TemplatedProjectLiveEditData.Instance.ProjectTemplateInstanceData);
            // SetTemplate runs only when the import succeeded, because of short-circuit
            // evaluation.
            return isInstanceDataImported && projectTemplateDBService.SetTemplate(associatedTemplateId, associatedArtifactId);
        }

        /// <summary>
        /// Converts a TemplatedSystem Template to a TemplatedSystem and clears Template details in the database.
        /// </summary>
        public void ConvertTemplateToTemplatedSystem()
        {
            var projectTemplateDBService = TemplatedProjectServicesContainer.GetProjectTemplateDBService();
            var templatedSystemUIService = TemplatedProjectServicesContainer.GetTemplatedSystemUIService();
            var templatedSystemDBService = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
            
            // This reverses ConvertTemplatedSystemToTemplate: template details are cleared, the
            // system data saved earlier is re-imported and the flag is restored. The import result
            // is not checked.
            projectTemplateDBService.ClearTemplateDetails();
            templatedSystemUIService.ImportInstanceDataForLiveEdit(TemplatedProjectLiveEditData.Instance.TemplatedSystemInstanceData);
            templatedSystemDBService.IsTemplatedSystemDB = true;
        }

        #region Cloud Service Methods

        /// <summary>
        /// Creates template entities in cloud if not present(Create for the first time)
        /// </summary>
        /// <returns>True if entities are already present or created </returns>
        private async Task<bool> CreateAndSaveTemplateEntitiesIfNotPresent(ISyncStatusObserver syncStatusObserver)
        {
            bool templateEntitiesPresent = false;
            var projectTemplateDbService = TemplatedProjectServicesContainer.GetProjectTemplateDBService();
            Guid? templateId = projectTemplateDbService.ProjectTemplate.TemplateID;
            // A null TemplateID does not compare equal to Guid.Empty, so it takes the
            // already-present branch.
            if (templateId == Guid.Empty) // Template not created in cloud
            {
                Log.LogInformation("myRoomXC | Creating Template Entities.");
                var createTemplateResponseDTO = await this.CreateTemplateEntities(syncStatusObserver);
                if (createTemplateResponseDTO != null)
                {
                    // The cloud ID and artifact ID are stored first; the project is then saved so
                    // both persist before the export reads the artifact ID.
                    if (projectTemplateDbService.SetTemplate(createTemplateResponseDTO.Id, createTemplateResponseDTO.ArtifactId))
                    {
                        Log.LogInformation("myRoomXC | Saved Cloud Template Entities in Database.");
                        Project.SaveProject();
                        templateEntitiesPresent = true;
                    }
                    else
                    {
                        // The cloud call succeeded but the IDs were not stored, so false is
                        // returned and no upload follows.
                        Log.LogError("myRoomXC | Failed to update Cloud Template Entities in Database.");
                    }
                }
                else
                {
                    Log.LogInformation("myRoomXC | Could not create template entities.");
                }
            }
            else
            {
                Log.LogInformation("myRoomXC | Cloud Template Entities are present in Database: {TemplateId} ArtifactID : {TemplateArtifactId}", templateId, projectTemplateDbService.ProjectTemplate.TemplateArtifactID);
                templateEntitiesPresent = true;
                // Marked Success without any cloud call, because the entities are assumed to
                // exist from an earlier save.
                syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Success;
            }
            return templateEntitiesPresent;
        }

        /// <summary>
        /// Creates template entities in cloud
        /// </summary>
        private async Task<CreateTemplateResponseDto> CreateTemplateEntities(ISyncStatusObserver syncStatusObserver)
        {
            var loadedProject = Project.Fetch();
            // Stays null when creation fails, which CreateAndSaveTemplateEntitiesIfNotPresent
            // reports as "Could not create template entities".
            CreateTemplateResponseDto createTemplateResponseDTO = null!;
            try
            {
                var templateApiService = TelsaTraContainer.GetTemplateApiService();
                var createTemplateRequestDTO = new CreateTemplateRequestDto()
                {
                    Name = loadedProject.Name,
                };
                // The template is named after the loaded project and created under its place ID; a
                // missing PlaceId throws and is handled by the catch below.
                createTemplateResponseDTO = await templateApiService.CreateNewTemplateAsync(loadedProject.PlaceIntegrationDetails.PlaceId!.Value, createTemplateRequestDTO);

                Log.LogInformation("myRoomXC | Created Cloud template entities successfully. {CreateTemplateResponse}", JsonConvert.SerializeObject(createTemplateResponseDTO));
                if (syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Success; }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while creating template entities");
                // The exception is not rethrown; the observer status is the only sign of failure
                // besides the null result.
                CloudUtilities.SetCloudSyncStatus(ex, syncStatusObserver);
            }
            return createTemplateResponseDTO;
        }

        /// <summary>
        /// Method to fetch templated system from cloud using systemId
        /// </summary>
        private static async Task<TemplatedSystemDTO> GetTemplatedSystemFromCloudAsync(Guid systemId,
            ISyncStatusObserver? syncStatusObserver,
            CancellationToken cancellationToken)
        {
            try
            {
                // Any failure in the lookup or call is logged and rethrown, leaving the final
                // status to the caller.
                var templatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();
                Log.LogInformation("myRoomXC | Sending request to fetch templated system using systemid : {SystemId}", systemId);

                TemplatedSystemDTO templatedSystemResponseDTO = await templatedSystemApiService.GetTemplatedSystemAsync(systemId, cancellationToken);
                Log.LogInformation("myRoomXC | Templated system received : {TemplatedSystemResponse}",
                    JsonConvert.SerializeObject(templatedSystemResponseDTO));
                // Only a successful fetch sets Success.
                if (syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Success; }

                return templatedSystemResponseDTO;
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "myRoomXC | Unable to get the templated system: {SystemId} due to ServiceRequestFailureException: {FailureType}",
                    systemId, ex.FailureType);
                // Only Forbidden sets a status here; every other failure type is left for the
                // caller's handler to map.
                if (ex.FailureType == ServiceRequestFailureType.Forbidden && syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Failed; }
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | Unable to get the templated system: {SystemId}", systemId);
                throw;
            }
        }

        /// <summary>
        /// Method to fetch template from cloud using templateId
        /// </summary>
        public static async Task<TemplateResponseDto> GetTemplateFromCloudAsync(Guid placeId, Guid templateId, ISyncStatusObserver syncStatusObserver)
        {
            try
            {
                // Same pattern as the templated system fetch: it logs, marks Success on success,
                // and rethrows on failure.
                var templateApiService = TelsaTraContainer.GetTemplateApiService();
                Log.LogInformation("myRoomXC | Sending request to fetch template using template id : {TemplateId}", templateId);

                // The default token is passed, so this request cannot be cancelled.
                TemplateResponseDto templateResponseDTO = await templateApiService.GetTemplateAsync(placeId, templateId, default);
                Log.LogInformation("myRoomXC | Template received : {TemplateResponse}",
                    JsonConvert.SerializeObject(templateResponseDTO));
                if (syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Success; }

                return templateResponseDTO;
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex,
                        "myRoomXC | Unable to get the template: {TemplateId} due to ServiceRequestFailureException: {FailureType}",
                        templateId, ex.FailureType);
                // Forbidden marks the sync as Failed before rethrowing; GetCloudEntityName then
                // applies its own status mapping to the same exception.
                if (ex.FailureType == ServiceRequestFailureType.Forbidden && syncStatusObserver != null) { syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Failed; }
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | Unable to get the template: {TemplateId}", templateId);
                throw;
            }
        }

        #endregion Cloud Service Methods
    }
}
