/*
 * Turns a local project save into cloud work in two stages. First an async step prepares a
 * request, fills in the place's project list and a missing system cluster id, and calls the
 * orchestrator; the returned ids are copied back into the request. The caller blocks on that step,
 * writes the ids into the project, saves and exports the file, and then sends an upload message.
 * Both saving and cache registration end in SaveFileToPlaceFirst, where a process-wide semaphore
 * lets only one message be built and sent at a time. The save metadata attached to each request
 * comes from a separate metadata service that CacheProject sets beforehand and resets afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.Services;
using Newtonsoft.Json;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public class BelridorConnectSaveBackendService
    {
        private static ILogger<BelridorConnectSaveBackendService> Log
        {
            get
            {
                return BelridorLogging<BelridorConnectSaveBackendService>.Log;
            }
        }

        /// <summary>
        /// Returns false when entity preparation yields no request. Otherwise it returns the result
        /// of sending the upload request, or true in test mode. Both the callback and the observer
        /// may be null.
        /// </summary>
        public bool SaveProject(string filePath, Action<string, bool> syncPlaceIntegrationDetails, ISyncStatusObserver syncStatusObserver)
        {
            return CreatePlaceFirstEntitiesAndExportProject(filePath, syncPlaceIntegrationDetails, syncStatusObserver);
        }

        /// <summary>
        /// Registers an already known cloud artifact against a local file instead of creating
        /// entities. The shared save metadata is switched to a default operation flagged as an
        /// older or local file for this one request.
        /// </summary>
        public void CacheProject(string filePath, string artifactVersion, Guid guiGuid, Guid placeId, Guid artifactId, string artifactHref)
        {
            BelridorConnectSaveMetaDataService belridorConnectSaveMetaDataService = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService();
            // This must run before the request is built, because its SaveMetadata is read from the
            // container service while the request is built.
            belridorConnectSaveMetaDataService.SetSaveMetaData(VersionOperationTypes.None, true);
            SaveArtifactRequestDto saveArtifactRequestDto = new SaveArtifactRequestDto
            {
                LocalFilePath = filePath,
                ArtifactVersion = artifactVersion,
                Action = SaveArtifactRequestAction.RegisterInCache,
                GuiGuid = guiGuid.ToString(),
                SaveMetadata = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata,
                PlaceFirstIntegrationDetails = new PlaceFirstIntegrationDetails
                {
                    Place = new PlaceDto { Id = placeId },
                    Artifact = new ArtifactDto { Id = artifactId, Href = artifactHref },
                    DesignOption = new DesignOptionDto { Place = placeId },
                    SystemCluster = new SystemClusterDTO()
                }
            };

            SaveFileToPlaceFirst(saveArtifactRequestDto);
            // SaveFileToPlaceFirst catches its own errors, so this reset is reached and later
            // saves no longer carry the older-or-local flag.
            belridorConnectSaveMetaDataService.ResetSaveMetaData();
        }

        private bool CreatePlaceFirstEntitiesAndExportProject(string filePath, Action<string, bool> syncPlaceIntegrationDetails, ISyncStatusObserver syncStatusObserver)
        {
            bool returnValue = false;
            // The metadata is read once and reused both for the version history and as the
            // metadata sent with the upload.
            var saveMetadata = CloudUtilities.GetSaveMetaData();
            PlaceFirstUtilities.UpdateVersionHistoryTableInDatabase(saveMetadata?.MilestoneType.GetAllVersionOperationTypes());
            Log.LogInformation("Place-First | Creating or updating cloud entites using the place first orchestrator service");
            // Blocks the caller until the async entity step finishes. Task.Run starts it on the
            // thread pool, so its awaits do not resume on the caller's synchronization context.
            // That step catches its own exceptions and signals failure by returning null.
            SaveArtifactRequestDto saveArtifactRequestDto = Task.Run(() => CreatePlaceFirstEntities(filePath, syncStatusObserver)).Result;

            
            // A null request means entity creation failed and the project had no place entities,
            // so nothing is saved, exported or uploaded and false is returned.
            if (saveArtifactRequestDto != null)
            {
                // A normal save sends no artifact version. Only cache registration passes an
                // explicit one.
                saveArtifactRequestDto.ArtifactVersion = null;
                saveArtifactRequestDto.SaveMetadata = saveMetadata;
                saveArtifactRequestDto.Action = SaveArtifactRequestDto.GetNormalSaveAction();
                // The cloud ids must reach the project's integration details before
                // Project.SaveProject and ExportProject below, so that the stored and exported
                // file carries them.
                UpdatePlaceIntegrationDetails(saveArtifactRequestDto.PlaceFirstIntegrationDetails, Project.Fetch().PlaceIntegrationDetails);

                // The project counts as the Pro type when either of these two milestone types is
                // present in the metadata.
                bool isPrinceProProductType = saveMetadata.HasMilestoneType(VersionOperationTypes.CreatedPrinceProVersion) || saveMetadata.HasMilestoneType(VersionOperationTypes.ProPrototypeFileUpdated);
                if (syncPlaceIntegrationDetails != null)
                {
                    syncPlaceIntegrationDetails(filePath, isPrinceProProductType);
                }

                Project.SaveProject(false);
                try
                {
                    // The target folder may not exist yet, and ExportProject writes straight to
                    // filePath.
                    var saveDirectory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(saveDirectory))
                    {
                        Directory.CreateDirectory(saveDirectory);
                    }
                    DomainObjects.Database.ProjectFileManagerDAO.ProjectFileManager.ExportProject(filePath);
                }
                catch(Exception ex)
                {
                    // Any directory or export failure is rethrown with a user-facing key, so the
                    // upload below is never attempted for a file that was not written.
                    throw new BelridorException(GetErrorStringKey(), ex);
                }

                Log.LogInformation("Place-First | Proceeded to upload the file on the cloud using connect sync service: {@SaveArtifactRequestDto}", JsonConvert.SerializeObject(saveArtifactRequestDto));
                // In test mode the upload message is not sent and the save reports success.
                if(PlaceFirstUtilities.IsInTestMode)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = SaveFileToPlaceFirst(saveArtifactRequestDto);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Picks the auto-save variant of the failure message when the current shared metadata has
        /// the AutoSaved milestone, and the generic cloud-save failure otherwise.
        /// </summary>
        private I18NStringKey GetErrorStringKey()
        {
            I18NStringKey stringKey = StringKey.NORESID_SAVE_FAILURE_ON_CLOUD;
            if (PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata.HasMilestoneType(VersionOperationTypes.AutoSaved))
            {
                stringKey = StringKey.NORESID_AUTO_SAVE_FAILURE_ON_CLOUD;
            }

            return stringKey;
        }

        private void UpdatePlaceIntegrationDetails(PlaceFirstIntegrationDetails placeFirstIntegrationDetails, PlaceIntegrationDetails placeIntegrationDetails)
        {
            // Nothing is copied unless both the place and the artifact are present, so a partially
            // filled request leaves the project's details untouched.
            if (placeFirstIntegrationDetails != null && placeFirstIntegrationDetails.Place != null && placeFirstIntegrationDetails.Artifact != null)
            {
                placeIntegrationDetails.PlaceId = placeFirstIntegrationDetails.Place.Id;
                placeIntegrationDetails.ArtifactId = placeFirstIntegrationDetails.Artifact.Id;

                if (placeFirstIntegrationDetails.DesignOption != null)
                {
                    // An existing design option id on the project is only overwritten when the
                    // request has one. UpdateSaveArtifactDto sets it to null when the orchestrator
                    // returns no design option, so without this check a known id would be lost.
                    if (placeFirstIntegrationDetails.DesignOption.Id.HasValue)
                    {
                        placeIntegrationDetails.DesignOptionId = placeFirstIntegrationDetails.DesignOption.Id;
                    }
                }

                if (placeFirstIntegrationDetails.SystemCluster != null)
                {
                    if (placeFirstIntegrationDetails.SystemCluster.Id.HasValue)
                    {
                        // The system cluster id is stored on the project's first processor system,
                        // not on the integration details.
                        Project.Fetch().AllProcessorSystems.FirstOrDefault().GetCloudSyncableObjectDetails().UpdateCloudObjectDetails(placeFirstIntegrationDetails.SystemCluster.Id.Value);
                    }
                }

                var cloudSyncableObjectDetails = Project.Fetch().GetCloudSyncableObjectDetails();
                if (cloudSyncableObjectDetails != null)
                {
                    // The access code is replaced on every save with the request's passcode, even
                    // when that passcode is null.
                    cloudSyncableObjectDetails.AccessCode = new ShareClaimCodeDTO
                    {
                        Passcode = placeFirstIntegrationDetails.Passcode
                    };
                }
            }
        }

        /// <summary>
        /// Keeps the name of the current stage in step so that a failure log says where it stopped.
        /// The observer is marked Success only after the orchestrator responds. On any failure the
        /// request is still returned when the project already has place entities, so the save goes
        /// on with whatever ids it holds. When the project has none, null is returned.
        /// </summary>
        private async Task<SaveArtifactRequestDto> CreatePlaceFirstEntities(string localFilePath, ISyncStatusObserver syncStatusObserver)
        {
            // This empty request is what gets returned if preparation itself throws while place
            // entities already exist.
            SaveArtifactRequestDto saveArtifactRequestDto = new SaveArtifactRequestDto();
            string step = "updating meta data";
            try
            {
                saveArtifactRequestDto = DataPreparationServiceForPlaces.PrepareDataForConnectSyncServiceToSaveArtifact(localFilePath);
                // This step and GetPlaceMetaData swallow their own errors, so a metadata failure
                // never reaches the catch below. The step name is therefore still the first stage
                // if preparation fails.
                await UpdatePlaceMetaDataInDto(saveArtifactRequestDto);
                step = "Update System cluster";
                // This call has no local try, so a failed cluster lookup lands in the catch below
                // under the "Update System cluster" stage.
                await UpdateSystemCluster(saveArtifactRequestDto);
                IPlaceFirstOrchestratorApiService placeFirstOrchestratorApiService = TelsaTraContainer.GetPlaceFirstOrchestratorApiService();
                Log.LogInformation("Place-First | Data is prepared to create or update the place first entities: {SaveArtifactRequestDto}", JsonConvert.SerializeObject(saveArtifactRequestDto));
                step = "Create/Update Place First Entities";
                PlaceFirstOrchestratorResponseDto placeFirstEntities = await placeFirstOrchestratorApiService.CreateUpdatePlaceFirstEntitiesAsync(saveArtifactRequestDto.PlaceFirstIntegrationDetails, CancellationToken.None);
                Log.LogInformation("Place-First | Place first entitities created successfully: {PlaceFirstEntities}", JsonConvert.SerializeObject(placeFirstEntities));

                if (syncStatusObserver != null)
                {
                    syncStatusObserver.CloudSyncStatus = CloudSyncStatusEnum.Success;
                }
                step = "Update SaveArtifactDto";
                // If the orchestrator returned null, the null reference lands in the catch below
                // under this stage.
                UpdateSaveArtifactDto(saveArtifactRequestDto.PlaceFirstIntegrationDetails, placeFirstEntities);
            }
            catch (Exception ex)
            {
                if (!Project.Fetch().PlaceEntitesExists())
                {
                    //nullify object if no entities found which would stop the data flow forward (if required so).
                    saveArtifactRequestDto = null;
                    Log.LogError(ex, "Place-First | An error occurred at {Step}", step);
                }
                else
                {
                    Log.LogError(ex, "Place-First | Place first entities exists in the database but error occurred at {Step}", step);
                }

                Log.LogError(ex);

                // The failure status is left to CloudUtilities, which receives both the exception
                // and the observer.
                CloudUtilities.SetCloudSyncStatus(ex, syncStatusObserver);
            }


            return saveArtifactRequestDto;
        }

        /// <summary>
        /// Makes sure the place's project list contains this project exactly once. For example, a
        /// cloud list [A] becomes [A, B] when saving project B and stays [A] when saving project A.
        /// Without fetched metadata the list starts as just this project. Errors are logged and
        /// swallowed, so the save continues without metadata.
        /// </summary>
        private static async Task UpdatePlaceMetaDataInDto(SaveArtifactRequestDto saveArtifactRequestDto)
        {
            try
            {
                PlaceDtoMetaData placeMetaData = await GetPlaceMetaData(saveArtifactRequestDto?.PlaceFirstIntegrationDetails?.Place);
                if (placeMetaData != null)
                {
                    if (!placeMetaData.GUIProjectIds.Contains(Project.Fetch().Guid))
                    {
                        placeMetaData.GUIProjectIds.Add(Project.Fetch().Guid);
                    }
                    saveArtifactRequestDto.PlaceFirstIntegrationDetails.Place.MetaData = placeMetaData;
                }
                else
                {
                    saveArtifactRequestDto.PlaceFirstIntegrationDetails.Place.MetaData = new PlaceDtoMetaData
                    {
                        GUIProjectIds = new List<Guid> { Project.Fetch().Guid }
                    };
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | An error occurred while updating Place Meta data in Save Request DTO. {ExceptionMessage}", ex.Message);
            }
        }

        /// <summary>
        /// Returns null when the place has no id yet, when the response or its Dto is null, or on
        /// any exception, which is logged. The lookup uses the project's current access code.
        /// </summary>
        private static async Task<PlaceDtoMetaData> GetPlaceMetaData(PlaceDto placeDetails)
        {
            PlaceDtoMetaData placeDtoMetaData = null;
            try
            {
                if (placeDetails.Id.HasValue)
                {
                    IPlaceApiService service = TelsaTraContainer.GetPlaceApiService();
                    ShareableDto<PlaceDto> placeResponse = await service.GetPlaceAsync(placeDetails.Id.Value, Project.Fetch().GetCloudSyncableObjectDetails().AccessCode, default);
                    placeDtoMetaData = placeResponse?.Dto?.MetaData;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | An error occurred while getting Place Meta data from cloud");
            }

            return placeDtoMetaData;
        }

        /// <summary>
        /// Only runs for non-Quantum product types, and only when the place and the design option
        /// already have ids and a system cluster exists without one. In that case the id of the
        /// cluster found on the cloud for this design option and the first processor system's
        /// ClientSystemId is written into the request.
        /// </summary>
        private static async Task UpdateSystemCluster(SaveArtifactRequestDto saveArtifactRequestDto)
        {
            if (GulliverConfiguration.Instance.ProductType != ProductType.Quantum && saveArtifactRequestDto.PlaceFirstIntegrationDetails.Place != null)
            {
                if (saveArtifactRequestDto.PlaceFirstIntegrationDetails.Place.Id.HasValue && saveArtifactRequestDto.PlaceFirstIntegrationDetails.DesignOption != null)
                {
                    if (saveArtifactRequestDto.PlaceFirstIntegrationDetails.DesignOption.Id.HasValue && saveArtifactRequestDto.PlaceFirstIntegrationDetails.SystemCluster != null)
                    {
                        if (!saveArtifactRequestDto.PlaceFirstIntegrationDetails.SystemCluster.Id.HasValue)
                        {
                            ProcessorSystem processorSystem = Project.Fetch().AllProcessorSystems.First();
                            SystemClusterDTO systemCluster = await SyncSystemClusterFromCloud(saveArtifactRequestDto.PlaceFirstIntegrationDetails.DesignOption.Id.Value, processorSystem.ClientSystemId, default);
                            if (systemCluster != null)
                            {
                                if (systemCluster.Id.HasValue)
                                {
                                    saveArtifactRequestDto.PlaceFirstIntegrationDetails.SystemCluster.Id = systemCluster.Id.Value;
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first cluster in the list, or null when the list is null or empty.
        /// </summary>
        private async static Task<SystemClusterDTO> SyncSystemClusterFromCloud(Guid designOptionId, string clientSystemClusterId, System.Threading.CancellationToken cancellationToken)
        {
            ISystemClusterAPIService systemClusterAPIService = TelsaTraContainer.GetSystemClusterAPIService();
            SystemClusterDTO systemCluster = null;
            var systemClusers = await systemClusterAPIService.GetSystemClusterForDesignOptionAsync(designOptionId, clientSystemClusterId, cancellationToken);
            if (systemClusers != null && systemClusers.Count > 0)
            {
                systemCluster = systemClusers.First();
            }

            return systemCluster;
        }

        /// <summary>
        /// Static with one permit, so all instances share it and upload messages are built and sent
        /// strictly one at a time.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Returns what the communication service reports. Any exception while building or sending
        /// is logged and turns into false.
        /// </summary>
        private static bool SaveFileToPlaceFirst(SaveArtifactRequestDto saveArtifactRequestDto)
        {
            bool returnValue = false;
            try
            {
                semaphore.Wait();
                PlaceFirstMessageDto messageDto = new PlaceFirstMessageDto
                {
                    ID = Guid.NewGuid().ToString(),
                    MessageType = Enum.GetName(typeof(PlaceFirstMessageTypeEnum), PlaceFirstMessageTypeEnum.UploadPlaceFirst),
                    Payload = saveArtifactRequestDto,
                    Timestamp = PlaceFirstUtilities.GetParentFolderName(saveArtifactRequestDto.LocalFilePath),
                    RequestType = saveArtifactRequestDto.GetPlaceFirstRequestType(),
                    Priority = saveArtifactRequestDto.GetPlaceFirstRequestPriority()
                };
                Log.LogInformation("Place-First | Sending upload request to Connect Sync Service with request DTO: {SaveFileDto}", JsonConvert.SerializeObject(messageDto));
                returnValue = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>().SendRequestToConnectSyncService(messageDto, true);
            }
            catch(Exception ex)
            {
                Log.LogError(ex, "Place-First | An error occurred while saving the artifact in place first mode: {ExceptionMessage}. File Path : {LocalFilePath}", ex.Message, saveArtifactRequestDto.LocalFilePath);
            }
            finally
            {
                semaphore.Release();
            }

            return returnValue;
        }

        /// <summary>
        /// Copies the ids and hrefs of the place, artifact, system cluster and design option from
        /// the orchestrator's returned place into the request. The system cluster and design option
        /// ids become null when the returned place lacks them. All the child objects are then
        /// pointed at the returned place id. The request must already hold the place, artifact,
        /// system cluster and design option objects.
        /// </summary>
        private static void UpdateSaveArtifactDto(PlaceFirstIntegrationDetails placeFirstIntegrationDetails, PlaceFirstOrchestratorResponseDto placeFirstEntities)
        {
            Place returnedPlace = placeFirstEntities.Place;
            placeFirstIntegrationDetails.Place.Href = returnedPlace.Href;
            placeFirstIntegrationDetails.Place.Id = returnedPlace.Id;
            placeFirstIntegrationDetails.Artifact.Href = returnedPlace.ArtifactHref;
            placeFirstIntegrationDetails.Artifact.Id = returnedPlace.ArtifactId;
            placeFirstIntegrationDetails.SystemCluster.Href = returnedPlace.SystemCluster?.Href;
            placeFirstIntegrationDetails.SystemCluster.Id = returnedPlace.SystemCluster?.Id;
            placeFirstIntegrationDetails.DesignOption.Id = returnedPlace.DesignOption?.Id;
            placeFirstIntegrationDetails.SystemCluster.PlaceId = returnedPlace.Id;
            placeFirstIntegrationDetails.DesignOption.Place = returnedPlace.Id;
            placeFirstIntegrationDetails.Artifact.PlaceId = returnedPlace.Id;
            placeFirstIntegrationDetails.Passcode = placeFirstEntities.Passcode;
        }
    }
}
