/*
 * Queues template saves and later uploads each one to the cloud as a new artifact version.
 * OnNewUploadRequest gives the save a fresh version id, writes that id into the package's local
 * cache database for local templates, and queues the request in the shared "Save" group. It also
 * records the request in the manifest. UploadTemplateProject later creates the cloud version,
 * uploads the file, confirms it and passes the outcome to the common post-upload step. When the
 * cloud reports the version id already exists but holds no file, a new id is made and carried into
 * the manifest, the local cache database and any queued system saves that pointed at the old id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication.PlaceFirstUpload;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// Class contains method to upload project or place standalone template
    /// </summary>
    [BelridorLogging]
    public static partial class TemplateUploadService
    {
        /// <summary>
        /// One static queue group shared by every method here; requests are added under the
        /// artifact id with delimiters stripped, and the lookup and cleanup methods receive that
        /// queue id back.
        /// </summary>
        private static readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");

        /// <summary>
        /// Entry point for a new save; it never throws, so an invalid payload, a cache error or a
        /// failed enqueue shows up only in the log.
        /// </summary>
        public static void OnNewUploadRequest(SyncServiceRequest syncServiceMessageData)
        {
            try
            {
                // Serialized before the type check so the same text can go into every log line
                // below, including the invalid-payload case.
                var serializedMessage = JsonConvert.SerializeObject(syncServiceMessageData.PlaceFirstMessageDto);

                // A null message DTO or a payload of any other type fails this pattern, so the
                // request is dropped without being queued or written to the manifest.
                if (syncServiceMessageData.PlaceFirstMessageDto?.Payload is not SaveTemplateRequestDto uploadTemplateRequestDto)
                {
                    Log.LogInformation("PlaceFirstDataQueueing | Upload Template | Invalid DTO data received in Upload Template request: {SerializedDto}", serializedMessage);
                    return;
                }

                var templateArtifactIdWithoutDelimiter = PlaceFirstUtilities.StripDelimiters(uploadTemplateRequestDto.TemplateCloudInfo.TemplatedArtifactId);

                Log.LogInformation("PlaceFirstDataQueueing | Upload Template | Sending upload template request to place first queue: {SerializedDto}", serializedMessage);
                // The id is set on the payload object itself, so the cache write below and the
                // queued request both see the same value.
                uploadTemplateRequestDto.VersionId = Guid.NewGuid();
                Log.LogInformation("PlaceFirstDataQueueing | Upload Template | Created Version id {VersionId} for artifact id {ArtifactId}", uploadTemplateRequestDto.VersionId,
                    templateArtifactIdWithoutDelimiter);

                // Only local templates touch the package: the cache database is written first,
                // then ZipPackage is called so it runs after the new version id is in place.
                if (uploadTemplateRequestDto.IsLocal)
                {
                    WriteVersionIdInCacheDb(uploadTemplateRequestDto);
                    LocalPackageCachingService.GetInstance(uploadTemplateRequestDto.PackagePath).ZipPackage();
                }

                // The manifest is written only when the request was accepted into the queue; a
                // false result leaves no manifest entry.
                var isTemplateUploadRequestAdded = groupServiceForUpload.AddToQueue(syncServiceMessageData, templateArtifactIdWithoutDelimiter);

                if (isTemplateUploadRequestAdded)
                {
                    // The manifest lives in the parent folder of the template's local file.
                    var templatedArtifactParentFolderPath = PlaceFirstUtilities.GetParentFolderPath(uploadTemplateRequestDto.LocalFilePath);
                    SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceMessageData.PlaceFirstMessageDto, templatedArtifactParentFolderPath);
                }
                else
                {
                    Log.LogInformation("PlaceFirstDataQueueing | Upload Template | Failed to add upload template request to queue: {SerializedDto}", serializedMessage);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "PlaceFirstDataQueueing | Upload Template | An error occurred while enqueueing new upload template request");
            }
        }

        /// <summary>
        /// Synchronous wrapper that blocks on the async upload through Result, so any exception
        /// escaping UploadTemplate reaches the caller wrapped in an AggregateException.
        /// </summary>
        public static (PlaceFirstMessageDto resultToRaiseResultNotification, ProcessingResult result) UploadTemplateProject(SyncServiceRequest syncServiceMessageData)
        {
            return UploadTemplate(syncServiceMessageData).Result;
        }

        private static async Task<(PlaceFirstMessageDto resultToRaiseResultNotification, ProcessingResult result)> UploadTemplate(SyncServiceRequest syncServiceMessageData)
        {
            // These defaults, an "UnknownError" code and Fail status, reach the post-upload step
            // unless a later step replaces them.
            var errorInformation = new ErrorInformation
            {
                Code = "UnknownError"
            };
            var status = SaveArtifactStatusCode.UploadFailed;

            // With no connection no cloud call is made; status stays Fail and the error carries
            // the no-internet information instead of the unknown-error code.
            if (!RemoteServiceUtilities.IsconnectedToInternet)
            {
                Log.LogInformation("Deferring upload as internet is not available currently.");
                errorInformation = PlaceFirstCommonUploadService.GetNoInternetErrorInformation();
            }
            else
            {
                try
                {
                    // CancellationToken.None means the upload cannot be cancelled from this path.
                    status = await UploadTemplateArtifact(syncServiceMessageData, errorInformation, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    // The request is marked Error, and FillErrorInformation adds the exception
                    // details to the same object whose Operation field UploadTemplateArtifact
                    // already set, so the report names the stage that failed.
                    syncServiceMessageData.RequestStatus = RequestStatus.Error;
                    Log.LogError(ex, "Upload Template | An error occurred while uploading the file");
                    ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, ex);
                }
            }

            // The cast assumes the payload is a SaveTemplateRequestDto, and the key is derived the
            // same way as when the request was queued.
            var templateArtifactIdWithoutDelimiter = PlaceFirstUtilities.StripDelimiters(((SaveTemplateRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload).TemplateCloudInfo.TemplatedArtifactId);
            PlaceFirstCommonUploadService.PerformPostUploadOperations(syncServiceMessageData, errorInformation, status, templateArtifactIdWithoutDelimiter);
            // Both tuple items are always null here; the real outcome is delivered through
            // PerformPostUploadOperations above.
            return (null, null);
        }

        /// <summary>
        /// Three steps run in order: create the cloud version, upload the file to it, then confirm
        /// the upload. The result is Fail when creation returns null or the confirmation is false,
        /// and Success when the version already holds its file.
        /// </summary>
        private static async Task<SaveArtifactStatusCode> UploadTemplateArtifact(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation, CancellationToken cancellationToken)
        {
            var status = SaveArtifactStatusCode.UploadFailed;
            Log.LogInformation("Upload Template | Upload Template started for request ID {RequestId}.", syncServiceRequest.PlaceFirstMessageDto.ID);

            // Operation stays None during version creation and is switched to UploadFile just
            // before the upload, so the error information shows which step threw.
            errorInformation.Operation = Operation.None;
            var templateDto = (SaveTemplateRequestDto)syncServiceRequest.PlaceFirstMessageDto.Payload;
            var (createTemplateArtifactVersionResponseDto, isVersionIdAlreadyUploaded) = await TryCreateTemplateArtifactVersionAsync(syncServiceRequest);

            // The cloud already holds a file for this version id, so no upload is needed and the
            // save counts as done.
            if (isVersionIdAlreadyUploaded)
            {
                return SaveArtifactStatusCode.UploadSuccessful;
            }

            // A null response leaves status at Fail without uploading anything.
            if (createTemplateArtifactVersionResponseDto != null)
            {
                var templateArtifactVersionLink = createTemplateArtifactVersionResponseDto.VersionHref;

                errorInformation.Operation = Operation.UploadFile;
                await TemplatedProjectCommonService.UploadFile(createTemplateArtifactVersionResponseDto, templateDto.LocalFilePath, 0, cancellationToken);
                // Confirmation blocks on the check for the version link returned at creation; only
                // a true answer turns the status into Success.
                var isVersionUploaded = TelsaTraContainer.GetTemplatedArtifactVersionAPIService().IsVersionUploaded(templateArtifactVersionLink).Result;

                if (isVersionUploaded)
                {
                    status = SaveArtifactStatusCode.UploadSuccessful;
                    Log.LogInformation("Upload Template | File {LocalFilePath} uploaded successfully.", templateDto.LocalFilePath);
                }
            }

            return status;
        }

        /// <summary>
        /// Runs at enqueue time for local templates. It points the artifact row at the new version
        /// id, inserts a version row for it, and deletes the row for the previous current version.
        /// All of this runs in one transaction. A missing database or artifact row is only logged,
        /// and exceptions inside the try are logged and swallowed.
        /// </summary>
        private static void WriteVersionIdInCacheDb(SaveTemplateRequestDto saveTemplateRequestDto)
        {
            var placePackagePath = saveTemplateRequestDto.PackagePath;
            // Read before the try, so a null artifact id throws out of this method into
            // OnNewUploadRequest's handler, and the request is then not queued.
            var templateId = saveTemplateRequestDto.TemplateCloudInfo.TemplatedArtifactId!.Value;

            try
            {
                // The cache database is expected in the package's unzipped folder under the fixed
                // name PlaceCache.sqlite.
                var unZippedPackagePath = LocalPackageCachingService.GetInstance(placePackagePath).GetUnzippedPackagePath();
                var placeCacheDbPath = Path.Combine(unZippedPackagePath, "PlaceCache.sqlite");
                if (File.Exists(placeCacheDbPath))
                {
                    var newVersionId = saveTemplateRequestDto.VersionId;
                    var dbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);
                    var templatedArtifact = dbAccessService.SelectAsync<TemplatedArtifactDto>(nameof(TemplatedArtifactDto.Id), templateId).Result;

                    if (templatedArtifact != null)
                    {
                        // The previous current id is kept so its version row can be removed in the
                        // same transaction.
                        var oldVersionId = templatedArtifact.CurrentVersionId;
                        templatedArtifact.CurrentVersionId = newVersionId;
                        var updateQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(TemplatedArtifactDto), nameof(TemplatedArtifactDto.Id));
                        var addtionalArtifactTags = new Dictionary<string, string>();
                        ArtifactDataPreparationService.FillArtifactTags(addtionalArtifactTags, saveTemplateRequestDto.SaveMetadata);
                        // The new version row is written with FileUploadStatus FileUploaded, the
                        // save's tags and UTC timestamps before any upload has happened.
                        var artifactVersionToInsert = new TemplateArtifactVersionResponseDto
                        {
                            Id = newVersionId,
                            FileUploadStatus = FileUploadStatus.FileUploaded,
                            Tags = addtionalArtifactTags,
                            CreatedBy = string.Concat("api/users/", UserManager.Instance.GetCurrentUser().UserGuid),
                            CreatedDate = DateTime.UtcNow, ModifiedDate = DateTime.UtcNow
                        };
                        var insertQuery = SqlQueryGenerator.PrepareInsertQuery(typeof(TemplateArtifactVersionResponseDto));
                        var queries = new List<(string query, object param)>()
                        {
                            (updateQuery, templatedArtifact), (insertQuery, artifactVersionToInsert)
                        };

                        // When the artifact had no current version, only the update and insert run
                        // and nothing is deleted.
                        if (oldVersionId.HasValue)
                        {
                            var artifactVersionToDelete = new TemplateArtifactVersionResponseDto { Id = oldVersionId.Value };
                            var deleteQuery = SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplateArtifactVersionResponseDto), nameof(TemplateArtifactVersionResponseDto.Id));
                            queries.Add((deleteQuery, artifactVersionToDelete));
                        }

                        // The transaction's boolean result is not used; this write does not affect
                        // whether the request is queued.
                        _ = dbAccessService.ExecuteWithinTransactionAsync(queries).Result;
                    }
                    else
                    {
                        Log.LogInformation("LocalMode | Failed to write Template {TemplateId} version ID since artifact with ID {ArtifactId} does not exist in Cache db {PlaceCacheDbPath}", saveTemplateRequestDto.TemplateCloudInfo.TemplateId, templateId, placeCacheDbPath);
                    }
                }
                else
                {
                    Log.LogInformation("LocalMode | Failed to write Template {TemplateId} version ID since cache Db file {PlaceCacheDbPath} does not exist.", saveTemplateRequestDto.TemplateCloudInfo.TemplateId, placeCacheDbPath);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "LocalMode | Upload Template | An error occurred while updating version ID in Local DB {PackagePath} for room {TemplateName}", saveTemplateRequestDto.PackagePath, saveTemplateRequestDto.TemplateCloudInfo.TemplateName);
            }
        }

        /// <summary>
        /// Used on retry after the cloud rejects a version id. Returns true only when the cache
        /// transaction succeeds. Returns false when the package file is missing, the cache database
        /// is absent, the artifact no longer points at the old id, or an exception is logged.
        /// </summary>
        private static bool TryUpdateVersionIdInCacheDb(SaveTemplateRequestDto saveTemplateRequestDto, Guid oldVersionId)
        {
            bool isVersionIdUpdated = false;
            var packageFilePath = saveTemplateRequestDto.PackagePath;
            var newVersionId = saveTemplateRequestDto.VersionId;

            if (File.Exists(packageFilePath))
            {
                var unZippedPackagePath = LocalPackageCachingService.GetLocalCachePath();
                // An empty or whitespace cache path means caching is disabled, and the package is
                // unzipped here instead.
                var isCachingEnabled = !string.IsNullOrWhiteSpace(unZippedPackagePath);

                if (!isCachingEnabled)
                {
                    // If caching is disabled, need to unzip to get cache path to update appended version Id
                    unZippedPackagePath = LocalPackageDataService.UnzipPackage(packageFilePath);
                }

                // Read outside the try, so a null artifact id propagates to the caller rather than
                // being logged here.
                var templateId = saveTemplateRequestDto.TemplateCloudInfo.TemplatedArtifactId!.Value;

                try
                {
                    var placeCacheDbPath = Path.Combine(unZippedPackagePath, "PlaceCache.sqlite");
                    Log.LogInformation("LocalMode | Template | Updating Version ID {NewVersionId} for artifact {ArtifactId} in Cache DB at {PlaceCacheDbPath}", newVersionId, templateId, placeCacheDbPath);

                    if (File.Exists(placeCacheDbPath))
                    {
                        // The swap itself, and its check that the row still holds the old id,
                        // happen in ExecuteDbTransactionToUpdateVersionId.
                        isVersionIdUpdated = ExecuteDbTransactionToUpdateVersionId(saveTemplateRequestDto, oldVersionId, placeCacheDbPath);
                    }
                    else
                    {
                        Log.LogInformation("LocalMode |  Upload Template | Failed to update Template artifact with ID {ArtifactId} as Place cache DB does not exist at {PlaceCacheDbPath}", templateId, placeCacheDbPath);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "LocalMode | Upload Template | An error occurred while updating version ID in Local DB {PackagePath} for template {TemplateId}", saveTemplateRequestDto.PackagePath, saveTemplateRequestDto.TemplateCloudInfo.TemplateId);
                }
                finally
                {
                    // Runs whether the update succeeded, failed or threw: when this method did the
                    // unzip, the folder is zipped back over the package file and then deleted.
                    if (!isCachingEnabled)
                    {
                        var zipService = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
                        zipService.Zip(unZippedPackagePath, saveTemplateRequestDto.PackagePath, overwriteExistingFile: true);
                        zipService.CleanDirectory(unZippedPackagePath, "LocalMode | Upload Template | Deleting after updating version");
                    }
                }
            }
            else
            {
                Log.LogInformation("LocalMode | Upload Template | Package file does not exist at {PackageFilePath}. Could not update template {TemplateId} version from {OldVersionId} to {NewVersionId}", packageFilePath, saveTemplateRequestDto.TemplateCloudInfo.TemplateId,
                    oldVersionId, newVersionId);
            }

            return isVersionIdUpdated;
        }

        /// <summary>
        /// A conditional swap: it writes only when the artifact row exists and its current version
        /// id still equals oldVersionId. For example, with current A, old A and new B, it sets
        /// current to B, deletes version A, inserts version B and moves systems on A to B. With
        /// current already B it writes nothing and returns false.
        /// </summary>
        private static bool ExecuteDbTransactionToUpdateVersionId(SaveTemplateRequestDto saveTemplateRequestDto, Guid oldVersionId, string placeCacheDbPath)
        {
            bool isVersionIdUpdated = false;
            var templateId = saveTemplateRequestDto.TemplateCloudInfo.TemplatedArtifactId!.Value;
            var newVersionId = saveTemplateRequestDto.VersionId;

            var dbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(placeCacheDbPath);
            var templatedArtifact = dbAccessService.SelectAsync<TemplatedArtifactDto>(nameof(TemplatedArtifactDto.Id), templateId).Result;
            if (templatedArtifact != null && templatedArtifact.CurrentVersionId == oldVersionId)
            {
                templatedArtifact.CurrentVersionId = newVersionId;
                var updateTemplatedArtifactQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(TemplatedArtifactDto), nameof(TemplatedArtifactDto.Id));

                var artifactVersionToDelete = new TemplateArtifactVersionResponseDto { Id = oldVersionId };
                var deleteOldArtifactVersionQuery = SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplateArtifactVersionResponseDto), nameof(TemplateArtifactVersionResponseDto.Id));

                // Built the same way as in WriteVersionIdInCacheDb: Completed status, the save's
                // tags, the current user and UTC timestamps.
                var addtionalArtifactTags = new Dictionary<string, string>();
                ArtifactDataPreparationService.FillArtifactTags(addtionalArtifactTags, saveTemplateRequestDto.SaveMetadata);
                var artifactVersionToInsert = new TemplateArtifactVersionResponseDto
                {
                    Id = saveTemplateRequestDto.VersionId,
                    FileUploadStatus = FileUploadStatus.FileUploaded,
                    Tags = addtionalArtifactTags,
                    CreatedBy = string.Concat("api/users/", UserManager.Instance.GetCurrentUser().UserGuid),
                    CreatedDate = DateTime.UtcNow,
                    ModifiedDate = DateTime.UtcNow
                };
                var insertArtifactVersionQuery = SqlQueryGenerator.PrepareInsertQuery(typeof(TemplateArtifactVersionResponseDto));

                var queries = new List<(string query, object param)>()
                {
                    (updateTemplatedArtifactQuery, templatedArtifact),
                    (deleteOldArtifactVersionQuery, artifactVersionToDelete),
                    (insertArtifactVersionQuery, artifactVersionToInsert)
                };

                // All templated systems are loaded and filtered in memory; only those on the old
                // template version are moved to the new one.
                var templateRelatedSystems = dbAccessService.SelectAllAsync<TemplatedSystemDTO>().Result.Where(templatedSystem => templatedSystem.TemplateVersion == oldVersionId).ToList();
                var updateTemplatedSystemQuery = SqlQueryGenerator.PrepareUpdateQuery(typeof(TemplatedSystemDTO), nameof(TemplatedSystemDTO.Id));

                foreach (var templatedSystem in templateRelatedSystems)
                {
                    templatedSystem.TemplateVersion = newVersionId;
                    queries.Add((updateTemplatedSystemQuery, templatedSystem));
                }

                // Every update, delete and insert, including the system updates, goes in one
                // transaction, and its boolean becomes the method's result.
                isVersionIdUpdated = dbAccessService.ExecuteWithinTransactionAsync(queries).Result;
                Log.LogInformation("LocalMode |  Upload Template | Transaction result {IsVersionIdUpdated} while Updating Template {TemplateId} version ID from {OldVersionId} to {NewVersionId} at Cache db {PlaceCacheDbPath}", isVersionIdUpdated, saveTemplateRequestDto.TemplateCloudInfo.TemplateId, oldVersionId, newVersionId, placeCacheDbPath);
            }

            return isVersionIdUpdated;
        }

        /// <summary>
        /// Returns the created version with false on success, or null with true when the id already
        /// exists and its file is uploaded. Every other failure is rethrown. When the id exists
        /// without a file, the payload and manifest get a new id before the rethrow, so any later
        /// attempt sends the new id.
        /// </summary>
        private static async Task<(CreateTemplateArtifactVersionResponseDto createTemplateArtifactVersionResponseDto, bool versionAlreadyUploaded)> TryCreateTemplateArtifactVersionAsync(SyncServiceRequest syncServiceRequest)
        {
            CreateTemplateArtifactVersionResponseDto createTemplateArtifactVersionResponseDto = null;
            bool versionAlreadyUploaded = false;
            var templateDto = (SaveTemplateRequestDto)syncServiceRequest.PlaceFirstMessageDto.Payload;
            var cloudTemplateInfo = templateDto.TemplateCloudInfo;

            try
            {
                var additionalTags = new Dictionary<string, string>();
                ArtifactDataPreparationService.FillArtifactTags(additionalTags, templateDto.SaveMetadata);
                // The client supplies the version id, which is why the cloud can reject a repeated
                // id with version_id_exists.
                var createTemplateArtifactVersionRequestDto = new CreateTemplateArtifactVersionRequestDto
                {
                    Tags = additionalTags,
                    ClientCreatedTime = templateDto.SaveMetadata.ClientCreatedTime,
                    Id = templateDto.VersionId
                };
                var designVersionApiService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
                // A null PlaceId, TemplateId or artifact id throws InvalidOperationException here,
                // which the last catch logs and rethrows.
                createTemplateArtifactVersionResponseDto = await designVersionApiService.CreateTemplateArtifactVersionAsync(cloudTemplateInfo.PlaceId!.Value, cloudTemplateInfo.TemplateId!.Value, cloudTemplateInfo.TemplatedArtifactId!.Value, createTemplateArtifactVersionRequestDto);
                Log.LogInformation("Upload Template | Created template artifact version : {CreateTemplateArtifactVersionResponseDto}", createTemplateArtifactVersionResponseDto);
            }
            catch (ServiceRequestFailureException serviceRequestFailureException) when (serviceRequestFailureException.FailureType == ServiceRequestFailureType.BadRequest)
            {
                Log.LogError(serviceRequestFailureException, "Upload Template | Unable to create template artifact version due to ServiceRequestFailureException BadRequest");
                // The error code is parsed from the exception message; when parsing yields
                // nothing, errorCode is null and the exception is rethrown.
                var cloudApiError = CloudUtilities.GetCloudApiErrorCodeFromExceptionMessage(serviceRequestFailureException.Message);
                var errorCode = cloudApiError?.Code;

                if (errorCode == "version_id_exists")
                {
                    // A true result means the cloud already has the file for this id, so the
                    // exception is swallowed and the caller treats the save as uploaded.
                    versionAlreadyUploaded = HandleVersionIdExistsError(syncServiceRequest, templateDto);

                    if (!versionAlreadyUploaded)
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (ServiceRequestFailureException serviceRequestFailureException)
            {
                Log.LogError(serviceRequestFailureException, "Upload Template | Unable to create template artifact version due to ServiceRequestFailureException {FailureType}", Enum.GetName(typeof(ServiceRequestFailureType), serviceRequestFailureException.FailureType));

                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Upload Template | Unable to  create template artifact version");
                throw;
            }

            return new (createTemplateArtifactVersionResponseDto, versionAlreadyUploaded);
        }

        /// <summary>
        /// Asks the cloud whether a file exists for the rejected version id. If it does, the method
        /// returns true. If not, it assigns a new id, raises ClientCreatedTime by one and rewrites
        /// the manifest. It then updates the local cache for local templates and retargets queued
        /// system saves, and returns false so the caller rethrows.
        /// </summary>
        private static bool HandleVersionIdExistsError(SyncServiceRequest syncServiceRequest, SaveTemplateRequestDto templateDto)
        {
            ITemplateApiService templateApiService = TelsaTraContainer.GetTemplateApiService();
            var cloudTemplateInfo = templateDto.TemplateCloudInfo;
            var artifactId = cloudTemplateInfo.TemplatedArtifactId.Value;

            bool isFileUploaded = TemplatedProjectCommonService.IsFileUploadedForExistingVersionId(cloudTemplateInfo.PlaceId.Value, cloudTemplateInfo.TemplateId.Value, artifactId, templateDto.VersionId, templateApiService);

            if (!isFileUploaded)
            {
                // The old id is captured before it is overwritten, because the cache swap and the
                // queue scan both match on it.
                var oldVersionId = templateDto.VersionId;
                var newVersionId = System.Guid.NewGuid();
                Log.LogError("Upload Template | Error occurred while uploading Template - Version ID already exists. Creating new version id {NewVersionId} for artifact {TemplatedArtifactId}", newVersionId, artifactId);
                templateDto.VersionId = newVersionId;
                // ClientCreatedTime changes together with the id, and the manifest rewrite that
                // follows stores both new values.
                ++templateDto.SaveMetadata.ClientCreatedTime;
                SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceRequest.PlaceFirstMessageDto, Path.GetDirectoryName(templateDto.LocalFilePath));

                // Non-local templates have no cache to update, so queued system saves are always
                // retargeted for them.
                var isVersionIdUpdated = true;

                if (templateDto.IsLocal)
                {
                    isVersionIdUpdated = TryUpdateVersionIdInCacheDb(templateDto, oldVersionId);
                }

                // For a local template, queued system saves are retargeted only when the cache
                // swap succeeded, so the queue and the cache database keep pointing at the same
                // version.
                if (isVersionIdUpdated)
                {
                    UpdateAssociatedTemplateVersionIdForPendingRoomUploadRequests(cloudTemplateInfo.TemplateId.Value, newVersionId, oldVersionId);
                }
            }

            return isFileUploaded;
        }

        /// <summary>
        /// Scans every queue in the Save group for UploadTemplatedCssRequest requests whose templated system
        /// payload names this template and stores the old version id. The stored value is compared
        /// as a string against Guid.ToString() of the old id.
        /// </summary>
        private static void UpdateAssociatedTemplateVersionIdForPendingRoomUploadRequests(Guid templateId, Guid templateNewVersionId, Guid templateOldVersionId)
        {
            var uploadQueueRequests = groupServiceForUpload.GetAllQueueMembers().Where(uploadQueueRequest => uploadQueueRequest.PlaceFirstMessageDto.MessageType == PlaceFirstMessageTypeEnum.UploadTemplatedCssRequest.ToString() && uploadQueueRequest.PlaceFirstMessageDto.Payload is SaveTemplatedSystemRequestDto systemDto && systemDto.TemplatedSystemCloudInfo.TemplateId == templateId &&
                                                                                                                          systemDto.TemplatedSystemCloudInfo.AssociatedTemplateVersionId == templateOldVersionId.ToString());

            foreach (var syncServiceRequest in uploadQueueRequests)
            {
                var systemDto = (SaveTemplatedSystemRequestDto)syncServiceRequest.PlaceFirstMessageDto.Payload;
                // The queued payload is changed in place, and the manifest is rewritten so the
                // stored copy carries the new id as well.
                systemDto.TemplatedSystemCloudInfo.AssociatedTemplateVersionId = templateNewVersionId.ToString();
                SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceRequest.PlaceFirstMessageDto, Path.GetDirectoryName(systemDto.LocalFilePath));
            }
        }

        /// <summary>
        /// Removes a finished request's upload data; a payload that is not a SaveTemplateRequestDto
        /// makes the cast throw, and that is logged rather than rethrown.
        /// </summary>
        public static void PerformUploadCleanup(string queueId, PlaceFirstMessageDto placeFirstMessageDto)
        {
            try
            {
                var payload = (SaveTemplateRequestDto)placeFirstMessageDto.Payload;
                Log.LogInformation("PlaceFirstQueueCleanup | Group ID : {GroupId} | Queue ID: {QueueId} | Cleaning up request from queue : Request ID : {RequestId} Timestamp : {Timestamp} ", "Save", queueId, placeFirstMessageDto.ID, placeFirstMessageDto.Timestamp);
                PlaceFirstCommonUploadService.RemoveUploadData(payload.LocalFilePath, queueId, placeFirstMessageDto);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "PlaceFirstQueueCleanup | Group ID : {GroupId} | An error occurred while performing upload queue clean up.", "Save");
            }
        }

        /// <summary>
        /// Looks only at the last member of the given queue: it returns that request's local file
        /// path when it is a template save, and null when the queue is empty or the last payload is
        /// of another type.
        /// </summary>
        public static string GetLatestPendingUploadPath(string artifactQueueId)
        {
            string pendingProjectUploadPath = null;

            if (groupServiceForUpload.GetLastMemberFromQueue(artifactQueueId)?.PlaceFirstMessageDto.Payload is SaveTemplateRequestDto saveTemplateRequestDto)
            {
                Log.LogInformation("Upload Template | Found pending upload for {ArtifactQueueId}", artifactQueueId);
                pendingProjectUploadPath = saveTemplateRequestDto.LocalFilePath;
            }

            return pendingProjectUploadPath;
        }

        /// <summary>
        /// Each access returns the shared logger for LogT, so all methods here write through the
        /// same logger.
        /// </summary>
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
