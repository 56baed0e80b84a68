/*
 * Queues save requests by processing group, writes each accepted request to a manifest file, and
 * later runs it by its action. An upload first creates or updates the cloud place entities and
 * copies the returned ids into the request. It then fetches and tags the artifact, updates it to
 * get a blob reference, and uploads the local file. Preserve requests are kept locally, or
 * cancelled when more requests wait in the same group. Cleanup either downgrades an
 * upload-and-cache request to Preserve and records its cloud version, or removes the upload data.
 * An artifact-id-to-group map, shared by these steps, tracks pending requests.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CommonServices;
using System.IO;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication.PlaceFirstUpload;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;

[BelridorLogging]
public static class PlaceFirstUploadService
{
    private class LogT { }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    /// <summary>
    /// Shared request-group service for the "Save" group; enqueueing, SkipUpload's queue-length
    /// check and cleanup's group-membership check all read this same instance.
    /// </summary>
    private static readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");
    /// <summary>
    /// Maps an artifact id to the id of the processing group that holds its pending save. Entries
    /// are added on enqueue and removed in cleanup only once the group has left the queue.
    /// </summary>
    private static readonly Dictionary<Guid, string> artifactToGUIGuidMap = [];

    /// <summary>
    /// Validates and enqueues one save request; the actual upload happens later, when the queue
    /// hands the request to UploadBasedOnAction.
    /// </summary>
    public static void OnNewUploadRequest(SyncServiceRequest syncServiceMessageData)
    {
        try
        {
            // Serialized before validation so that rejected and failed requests can also be logged
            // in full.
            var serializedPlaceFirstDto = JsonConvert.SerializeObject(syncServiceMessageData.PlaceFirstMessageDto);
            if (syncServiceMessageData.PlaceFirstMessageDto?.Payload is not SaveArtifactRequestDto uploadDto)
            {
                Log.LogWarning("PlaceFirstDataQueueing | Invalid DTO data received in Upload request: {SerializedDto}", serializedPlaceFirstDto);
                return;
            }

            // A GuiGuid that is not a valid GUID makes the Guid constructor throw; the outer catch
            // then logs the error and nothing is queued.
            var messageProcessingGroupId = PlaceFirstUtilities.StripDelimiters(new Guid(uploadDto.GuiGuid));
            Log.LogInformation("PlaceFirstDataQueueing | Sending upload request to place first queue: {SerializedDto}", serializedPlaceFirstDto);
            // The manifest and map are written only when the queue accepts the request, so a
            // rejected request leaves no local record.
            if (groupServiceForUpload.AddToQueue(syncServiceMessageData, messageProcessingGroupId))
            {
                string requestFolderPath = PlaceFirstUtilities.GetParentFolderPath(uploadDto.LocalFilePath); // For place first, all request properties will be same irrespective of file path. Hence, use any file path to get ManifestFolderPath.
                SaveDataInManifestHelper.AddDetailsInManifestFile(syncServiceMessageData.PlaceFirstMessageDto, requestFolderPath);
                // The artifact id may be absent on a first save; in that case no map entry is made
                // until a later request carries one.
                if (uploadDto.PlaceFirstIntegrationDetails?.Artifact.Id is {} artifactId)
                {
                    AddToArtifactGuiGuidMap(artifactId, messageProcessingGroupId);
                }
            }
            else
            {
                Log.LogError("PlaceFirstDataQueueing | Failed to add upload request to queue: {SerializedDto}", serializedPlaceFirstDto);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "PlaceFirstDataQueueing | An error occurred while enqueueing new upload request");
        }
    }

    /// <summary>
    /// Blocking wrapper over PerformUploadAction for synchronous callers; the calling thread waits
    /// for the entire upload, retries included.
    /// </summary>
    public static (PlaceFirstMessageDto?, ProcessingResult) UploadBasedOnAction(SyncServiceRequest syncServiceMessageData)
    {
        return PerformUploadAction(syncServiceMessageData).Result;
    }

    /// <summary>
    /// Runs the request's action and builds the response message plus a ProcessingResult. If the
    /// payload is not a SaveArtifactRequestDto, the response is an empty PlaceFirstMessageDto and
    /// the status stays Error.
    /// </summary>
    public static async Task<(PlaceFirstMessageDto, ProcessingResult)> PerformUploadAction(SyncServiceRequest syncServiceMessageData)
    {
        var placeFirstMessageDto = syncServiceMessageData.PlaceFirstMessageDto;
        var placeFirstResponseDto = new PlaceFirstMessageDto();
        var responseStatus = SaveArtifactStatusCode.UploadFailed;
        ErrorInformation? errorInformation = null;
        if (placeFirstMessageDto.Payload is SaveArtifactRequestDto saveArtifactRequestDto)
        {
            // A missing action is written back into the request as DoUpload, so later steps and
            // the manifest see an explicit action.
            if (saveArtifactRequestDto.Action is null)
            {
                saveArtifactRequestDto.Action = SaveArtifactRequestAction.UploadOnly;
                Log.LogInformation("Processing save request without any specified action; defaulting to {DefaultAction}", saveArtifactRequestDto.Action);
            }
            // Immediate and any unlisted action run the same full upload as DoUpload; only
            // Preserve skips the cloud.
            Func<SyncServiceRequest, CancellationToken, Task<(SaveArtifactStatusCode statusCode, ErrorInformation? errorInfo)>> processing = saveArtifactRequestDto.Action switch
            {
                SaveArtifactRequestAction.UploadOnly => DoUpload,
                SaveArtifactRequestAction.UploadAndRegisterInCache => DoUpload,
                SaveArtifactRequestAction.RegisterInCache => SkipUpload,
                _ => DoUpload,
            };
            (responseStatus, errorInformation) = await processing(syncServiceMessageData, CancellationToken.None);
            Log.LogInformation("Place first save status : {Response}", responseStatus);

            // The response echoes the request ID so the receiver can match it to the request, and
            // carries only the status code, not the error details.
            placeFirstResponseDto = new PlaceFirstMessageDto()
            {
                MessageType = Enum.GetName(typeof(PlaceFirstMessageTypeEnum), PlaceFirstMessageTypeEnum.SaveArtifactResponse),
                ID = placeFirstMessageDto.ID,
                Payload = new SaveArtifactResponseDto
                {
                    StatusCode = responseStatus
                }
            };
        }
        var processingResult = new ProcessingResult
        {
            ProcessingResultStatus = GetProcessingResultStatusFromSaveResponse(responseStatus),
            ErrorInformation = errorInformation
        };
        return (placeFirstResponseDto, processingResult);
    }

    /// <summary>
    /// Maps a save status code to a processing status. NotProcessed, the Preserve outcome, counts
    /// as Success, so a kept-locally request is not reported as a failure; any code not listed
    /// gives Unknown.
    /// </summary>
    private static ProcessingResultStatus GetProcessingResultStatusFromSaveResponse(SaveArtifactStatusCode response)
    {
        var processingResultStatus = ProcessingResultStatus.Unknown;
        switch (response)
        {
            case SaveArtifactStatusCode.UploadFailed:
                processingResultStatus = ProcessingResultStatus.Error;
                break;
            case SaveArtifactStatusCode.UploadSuccessful:
                processingResultStatus = ProcessingResultStatus.Success;
                break;
            case SaveArtifactStatusCode.UploadNotRequested:
                processingResultStatus = ProcessingResultStatus.Success;
                break;
        }
        return processingResultStatus;
    }

    /// <summary>
    /// Performs the cloud save for one request and always runs the post-upload operations, whether
    /// it succeeded, failed or had no connection.
    /// </summary>
    private static async Task<(SaveArtifactStatusCode statusCode, ErrorInformation? errorInfo)> DoUpload(SyncServiceRequest syncServiceMessageData, CancellationToken cancellationToken)
    {
        var saveArtifactRequestDto = (SaveArtifactRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload;
        // Queue id is the GuiGuid without hyphens; it identifies the request's group for the
        // post-upload step.
        var queueId = saveArtifactRequestDto.GuiGuid.Replace("-", string.Empty);
        // Created with a generic code before any step runs; the upload steps set its Operation as
        // they go, so an exception is reported against the step that failed.
        ErrorInformation? errorInformation = new() { Code = "UnknownError" };
        SaveArtifactStatusCode saveArtifactStatusCode = SaveArtifactStatusCode.UploadFailed;
        // With no connection, nothing is attempted: the status stays Error, the error information
        // becomes the no-internet one, and RequestStatus is left unchanged.
        if (!RemoteServiceUtilities.IsconnectedToInternet)
        {
            Log.LogInformation("Deferring upload as internet is not available currently.");
            errorInformation = PlaceFirstCommonUploadService.GetNoInternetErrorInformation();
        }
        else
        {
            try
            {
                if (saveArtifactRequestDto.PlaceFirstIntegrationDetails == null)
                {
                    throw new InvalidOperationException("Save request contains no place integration details");
                }
                // Must run before UploadArtifact: the entity response supplies the place and
                // artifact ids and hrefs that GetArtifactAsync then uses to find the artifact.
                PlaceFirstOrchestratorResponseDto placeFirstOrchestratorResponseDto = await CreatePlaceFirstEntitiesAsync(saveArtifactRequestDto.PlaceFirstIntegrationDetails, errorInformation, cancellationToken);
                UpdateSaveArtifactDto(saveArtifactRequestDto.PlaceFirstIntegrationDetails, placeFirstOrchestratorResponseDto.Place);

                saveArtifactStatusCode = await UploadArtifact(saveArtifactRequestDto, cancellationToken, errorInformation);
            }
            catch (Exception ex)
            {
                // Only exceptions mark the request as Error; the no-internet path keeps its
                // previous RequestStatus.
                syncServiceMessageData.RequestStatus = RequestStatus.Error;
                Log.LogError(ex, "An error occurred while uploading the file");
                ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, ex);
            }
        }
        PlaceFirstCommonUploadService.PerformPostUploadOperations(syncServiceMessageData, errorInformation, saveArtifactStatusCode, queueId);
        return (saveArtifactStatusCode, errorInformation);
    }

    /// <summary>
    /// Handles a Preserve request without any network call and always returns NotProcessed, which
    /// maps to a Success processing result.
    /// </summary>
    private static async Task<(SaveArtifactStatusCode statusCode, ErrorInformation? errorInfo)> SkipUpload(SyncServiceRequest syncServiceMessageData, CancellationToken cancellationToken)
    {
        SaveArtifactStatusCode saveArtifactStatusCode = SaveArtifactStatusCode.UploadNotRequested;
        ErrorInformation? errorInformation = new() { Code = "UnknownError" };
        var saveArtifactRequestDto = (SaveArtifactRequestDto)syncServiceMessageData.PlaceFirstMessageDto.Payload;
        var queueId = saveArtifactRequestDto.GuiGuid.Replace("-", string.Empty);
        // Counts requests currently in this request's group; a missing group counts as zero.
        int queueLength = (groupServiceForUpload.GetGroupQueueMembers().TryGetValue(queueId, out IQueueRequestProcessor? requestGroup) ? requestGroup : null)?.Count() ?? 0;
        (string id, string type) = (syncServiceMessageData.PlaceFirstMessageDto.ID, syncServiceMessageData.PlaceFirstMessageDto.MessageType);
        // With more than one request in the group (for example, this one plus a newer save), this
        // one is cancelled rather than kept, so only a single preserved request is held per group.
        if (queueLength > 1)
        {
            syncServiceMessageData.RequestStatus = RequestStatus.Cancelled;
            Log.LogInformation("Discarding request ID {MessageId} of type {MessageType} and action {Action} instead of preserving it (queue has {QueueLength} items)", id, type, saveArtifactRequestDto.Action, queueLength);
        }
        else
        {
            syncServiceMessageData.RequestStatus = RequestStatus.Preserved;
            Log.LogInformation("Marking request ID {MessageId} of type {MessageType} and action {Action} as status {RequestStatus}", id, type, saveArtifactRequestDto.Action, syncServiceMessageData.RequestStatus);
        }
        return (saveArtifactStatusCode, errorInformation);
    }

    /// <summary>
    /// Fetches the artifact, tags it with a fresh client upload id, updates it to obtain a blob
    /// reference, then uploads the file. Any failure propagates to DoUpload as an exception, so
    /// Success is returned only when all three steps complete.
    /// </summary>
    private static async Task<SaveArtifactStatusCode> UploadArtifact(SaveArtifactRequestDto saveArtifactRequestDto, CancellationToken cancellationToken, ErrorInformation? errorInformation)
    {
        var fileName = saveArtifactRequestDto.LocalFilePath;
        Log.LogInformation("Upload artifact started for {FileName}.", fileName);
        // The Operation field is set before each step so that, if that step throws, DoUpload's
        // error information names the failing step.
        if (errorInformation != null)
        {
            errorInformation.Operation = Operation.GetArtifact;
        }

        var artifactDto = await GetArtifactAsync(saveArtifactRequestDto, cancellationToken);

        // The new ClientUploadId is stored on the request and written into the artifact tags;
        // RecordUploadedVersion later finds the cloud version whose tags contain this id.
        saveArtifactRequestDto.ClientUploadId = Guid.NewGuid();
        ArtifactDataPreparationService.FillArtifactTags(artifactDto.ArtifactTags, saveArtifactRequestDto.SaveMetadata, saveArtifactRequestDto.ClientUploadId.ToString()!);

        if (errorInformation != null)
        {
            errorInformation.Operation = Operation.UpdateArtifact;
        }

        var artifactDtoFromUpdate = await UpdateArtifactAsync(artifactDto, cancellationToken);

        if (errorInformation != null)
        {
            errorInformation.Operation = Operation.UploadFile;
        }

        await UploadFile(artifactDtoFromUpdate, saveArtifactRequestDto.LocalFilePath, cancellationToken);

        var status = SaveArtifactStatusCode.UploadSuccessful;

        Log.LogInformation("File {FileName} uploaded successfully.", fileName);

        return status;
    }

    /// <summary>
    /// Called after a request finishes. An upload-and-cache request is kept as a Preserve request
    /// and has its version recorded; any other request has its upload data removed. Exceptions are
    /// logged and not rethrown.
    /// </summary>
    public static void PerformUploadCleanup(string queueId, PlaceFirstMessageDto placeFirstMessageDto)
    {
        try
        {
            var doManifestWipe = false;
            var saveRequest = (SaveArtifactRequestDto)placeFirstMessageDto.Payload;
            Log.LogInformation(
                "PlaceFirstQueueCleanup | Group ID : {GroupId} | Queue ID: {QueueId} | " +
                "Cleaning up request from queue : Request ID : {RequestId} Timestamp : {Timestamp} ",
                "Save",
                queueId,
                placeFirstMessageDto.ID,
                placeFirstMessageDto.Timestamp);

            if (PlaceFirstUtilities.RequestIncludesUploadAndCache(saveRequest))
            {
                DowngradeUploadAndCacheRequest(placeFirstMessageDto);
                // Not awaited, so version lookup and its delays run in the background while
                // cleanup continues.
                RecordUploadedVersion(placeFirstMessageDto);
                PlaceFirstCommonUploadService.ClearDownloadedFiles(new Guid(saveRequest.GuiGuid));
                // The manifest is kept for a downgraded request, so its artifact map entry also
                // stays.
                doManifestWipe = false;
            }
            else
            {
                // The returned flag tells whether the request's local data was removed, which
                // allows the map entry to be dropped below.
                doManifestWipe = PlaceFirstCommonUploadService.RemoveUploadData(saveRequest.LocalFilePath, queueId, placeFirstMessageDto);
            }
            
            if (doManifestWipe && !groupServiceForUpload.GetGroupQueueMembers().ContainsKey(queueId)) // if group is empty, remove complete group.
            {
                if (saveRequest.PlaceFirstIntegrationDetails?.Artifact.Id is {} artifactId)
                {
                    artifactToGUIGuidMap.Remove(artifactId);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "PlaceFirstQueueCleanup | Group ID : {GroupId} | An error occurred while performing upload queue clean up.", "Save");
        }
    }

    /// <summary>
    /// Copies the ids and hrefs returned for the place back into the request's integration details
    /// in place, and sets the place id on the system cluster, design option and artifact so all
    /// refer to the same place.
    /// </summary>
    private static void UpdateSaveArtifactDto(
        PlaceFirstIntegrationDetails placeFirstIntegrationDetails,
        Place place)
    {
        Log.LogInformation("Setting placeFirstIntegrationDetails data according to response from orch service ");

        placeFirstIntegrationDetails.Place.Href = place.Href;
        placeFirstIntegrationDetails.Place.Id = place.Id;
        placeFirstIntegrationDetails.Artifact.Href = place.ArtifactHref;
        placeFirstIntegrationDetails.Artifact.Id = place.ArtifactId;
        placeFirstIntegrationDetails.SystemCluster.Href = place.SystemCluster.Href;
        placeFirstIntegrationDetails.SystemCluster.Id = place.SystemCluster.Id;
        ((DtoBase)placeFirstIntegrationDetails.DesignOption).Id = place.DesignOption.Id;
        placeFirstIntegrationDetails.SystemCluster.PlaceId = place.Id;
        placeFirstIntegrationDetails.DesignOption.Place = place.Id;
        placeFirstIntegrationDetails.Artifact.PlaceId = place.Id;
    }

    /// <summary>
    /// Runs methodToCall up to maxRetries times with no delay between attempts, logging each
    /// failure. With maxRetries 3, failures on attempts 1 and 2 are logged and retried, and the
    /// third failure is rethrown. With the default of 1, the first failure is rethrown.
    /// </summary>
    private static async Task<ReturnValue> CallFunctionWithRetries<ReturnValue>(
        Func<Task<ReturnValue>> methodToCall,
        string errorMessage,
        int maxRetries = 1)
    {
        int attempts = 0;
        while (attempts < maxRetries)
        {
            attempts++;
            try
            {
                return await methodToCall();
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "{ErrorMessage}", errorMessage);
                Log.LogError(ex, "Encountered a {ExceptionType} of type {FailureType}", nameof(ServiceRequestFailureException), Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
                // A Forbidden failure meaning the system moved to another place is rethrown at
                // once, without using the remaining attempts.
                if (ex.FailureType == ServiceRequestFailureType.Forbidden && ex.IsSystemMovedToDifferentPlaceException())
                {
                    throw;
                }
                if (attempts == maxRetries)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "{ErrorMessage}", errorMessage);
                if (attempts == maxRetries)
                {
                    throw;
                }
            }
        }
        // Reached only when maxRetries is zero or negative, because then the loop body never runs.
        throw new Exception(errorMessage);
    }

    /// <summary>
    /// Creates or updates the place entities in the cloud in a single attempt, since the default
    /// retry count is used.
    /// </summary>
    private static async Task<PlaceFirstOrchestratorResponseDto> CreatePlaceFirstEntitiesAsync(
        PlaceFirstIntegrationDetails placeFirstIntegrationDetails,
        ErrorInformation? errorInformation,
        CancellationToken cancellationToken)
    {
        // The returned place data is later copied into the request by UpdateSaveArtifactDto.
        return await CallFunctionWithRetries(async () =>
        {
            var placeFirstOrchestratorApiService = TelsaTraContainer.GetPlaceFirstOrchestratorApiService();
            errorInformation.Operation = Operation.CreatePlaceFirstEntities;
            var placeFirstOrchestratorResponseDto = await placeFirstOrchestratorApiService.CreateUpdatePlaceFirstEntitiesAsync(placeFirstIntegrationDetails, cancellationToken);
            Log.LogInformation("Place first entities created : {PlaceFirstEntities}", JsonConvert.SerializeObject(placeFirstOrchestratorResponseDto));
            return placeFirstOrchestratorResponseDto;
        },
        "Unable to create place first entities");
    }

    /// <summary>
    /// Fetches the artifact in a single attempt. It uses the artifact href when one is present,
    /// otherwise the place id with the artifact id, and throws when neither is available.
    /// </summary>
    private static async Task<ArtifactDto> GetArtifactAsync(SaveArtifactRequestDto saveArtifactRequestDto, CancellationToken cancellationToken)
    {
        return await CallFunctionWithRetries(async () =>
        {
            var artifactApiService = TelsaTraContainer.GetArtifactApiService();
            var places = saveArtifactRequestDto.PlaceFirstIntegrationDetails;
            var artifactHref = places?.Artifact.Href;
            ArtifactDto artifactResponse;
            if (!string.IsNullOrEmpty(artifactHref))
            {
                Log.LogInformation("Sending request to fetch artifact using href : {ArtifactHref}", artifactHref);
                artifactResponse = await artifactApiService.GetArtifactAsync(artifactHref, cancellationToken);
            }
            else if (places?.Place.Id is {} placeId && places.Artifact.Id is {} artifactId)
            {
                Log.LogInformation("Sending request to fetch artifact using place id {PlaceId} and artifact id {ArtifactId}", placeId, artifactId);
                artifactResponse = await artifactApiService.GetArtifactAsync(placeId, artifactId, cancellationToken);
            }
            else
            {
                throw new ArgumentException("Save request had no artifactHref, and was also missing placeId or artifactId");
            }
            Log.LogInformation("Artifact received : {ArtifactDto}", JsonConvert.SerializeObject(artifactResponse));
            return artifactResponse;
        },
        "Unable to get the artifact");
    }

    /// <summary>
    /// Sends the tagged artifact and returns the updated one; that result carries the blob
    /// reference and upload details used by UploadFile.
    /// </summary>
    private static async Task<ArtifactDto> UpdateArtifactAsync(ArtifactDto artifactDto, CancellationToken cancellationToken)
    {
        return await CallFunctionWithRetries(async () =>
        {
            var artifactApiService = TelsaTraContainer.GetArtifactApiService();
            Log.LogInformation("Sending update artifact request : {ArtifactDto}", JsonConvert.SerializeObject(artifactDto));
            // Replaces the captured artifactDto with the service response, so the value logged
            // next and returned is the updated artifact.
            artifactDto = await artifactApiService.UpdateArtifactAsync(artifactDto, cancellationToken);
            Log.LogInformation("Artifact is received with update blob reference : {ArtifactDto}", JsonConvert.SerializeObject(artifactDto));

            return artifactDto;
        },
        "Unable to update the artifact");
    }

    /// <summary>
    /// Uploads the local file to the artifact's blob reference with up to three attempts, the only
    /// step here that retries. Headers are rebuilt from the artifact on each attempt.
    /// </summary>
    private static async Task UploadFile(ArtifactDto artifactDto, string localFilePath, CancellationToken cancellationToken)
    {
        await CallFunctionWithRetries(async () =>
        {
            IDictionary<string, string> headers = ArtifactDataPreparationService.GetUploadHeader(artifactDto);
            IFileUploadService fileUploadService = CommonServicesContainer.GetFileUploadService();
            Log.LogInformation("Uploading file {LocalFilePath} at url {ArtifactBlobReference} Headers:.", localFilePath, artifactDto.ArtifactBlobReference);

            foreach (var key in headers.Keys)
            {
                Log.LogInformation("Key {Key}. Value:{Value}", key, headers[key]);
            }
            await fileUploadService.UploadFileAsync(artifactDto.ArtifactBlobReference, headers, localFilePath, cancellationToken, 120000);
            Log.LogInformation("File upload successful for {LocalFilePath}", localFilePath);
            // The value is returned only to fit the generic retry helper and is discarded.
            return true;
        },
        "Unable to upload artifact " + localFilePath,
        3);
    }

    /// <summary>
    /// Lists the versions of an artifact in a single attempt; an artifact or artifact id that is
    /// missing gives an empty list without any service call.
    /// </summary>
    private static async Task<List<ArtifactVersionDto>?> GetArtifactVersions(ArtifactDto? artifactDto)
    {
        return await CallFunctionWithRetries(async () =>
        {
            if (artifactDto?.Id is not {} artifactId)
            {
                return [];
            }
            Log.LogInformation("Fetching versions of artifact {ArtifactHref}", artifactDto.Href);
            var artifactApiService = TelsaTraContainer.GetArtifactApiService();
            PagedDTO<ArtifactVersionDto> versionsResult = await artifactApiService.GetAllArtifactVersions(new ArtifactVersionParameters{ PlaceId = artifactDto.PlaceId, ArtifactId = artifactId, ContinuationToken = "" }, CancellationToken.None);
            Log.LogInformation("Retrieved {VersionCount} versions of artifact {ArtifactHref}", versionsResult.Items.Count, artifactDto.Href);
            return versionsResult.Items;
        },
        $"Unable to get versions for artifact {artifactDto?.Href}");
    }

    /// <summary>
    /// Returns the group id of a pending save for the artifact, or null when none is tracked.
    /// </summary>
    internal static string? GetPendingRequestGuiGuid(Guid artifactId)
    {
        return artifactToGUIGuidMap.TryGetValue(artifactId, out var result) ? result : null;
    }

    internal static void AddToArtifactGuiGuidMap(Guid artifactId, string guiGuid)
    {
        // TryAdd keeps the first group recorded for an artifact; a later request for the same
        // artifact does not replace it while the entry exists.
        artifactToGUIGuidMap.TryAdd(artifactId, guiGuid);
    }

    /// <summary>
    /// Changes a finished upload-and-cache request into a low-priority Preserve request and
    /// rewrites its manifest, so the request is kept locally after its upload instead of being
    /// removed.
    /// </summary>
    public static void DowngradeUploadAndCacheRequest(PlaceFirstMessageDto uploadRequestMessageDto)
    {
        var requestDto = (SaveArtifactRequestDto)uploadRequestMessageDto.Payload;
        string requestFolderPath = PlaceFirstUtilities.GetParentFolderPath(requestDto.LocalFilePath);
        var originalAction = requestDto.Action;
        requestDto.Action = SaveArtifactRequestAction.RegisterInCache;
        uploadRequestMessageDto.Priority = PlaceFirstRequestPriority.Lowest;
        Log.LogInformation("Request ID {RequestId} with action {OriginalAction} finished; downgrading action to {NewAction} and priority to {Priority}", uploadRequestMessageDto.ID, originalAction, requestDto.Action, uploadRequestMessageDto.Priority);

        // We also modify the promoted original structure so that, on a restart, we restore the downgraded record correctly:
        string currentRequestFolderPath = PlaceFirstUtilities.GetParentFolderPath(requestDto.LocalFilePath);
        SaveDataInManifestHelper.AddDetailsInManifestFile(uploadRequestMessageDto, currentRequestFolderPath);

        // Removes the request folder's Error.json, since the upload for this request has finished.
        Utilities.DeleteFile(Path.Combine(requestFolderPath, "Error.json"));
    }

    /// <summary>
    /// Searches the cloud versions for the one tagged with this request's ClientUploadId and stores
    /// its VersionId in the manifest. Attempt n (from 0) waits backoffInMs times n first, so with
    /// the defaults the waits are 0, 5000, 10000, 15000 and 20000 ms, 50 s in all.
    /// </summary>
    private static async Task RecordUploadedVersion(PlaceFirstMessageDto messageDto, int backoffInMs = 5000, int maxAttempts = 5)
    {
        var requestDto = (SaveArtifactRequestDto)messageDto.Payload;
        for (int attemptsSoFar = 0; attemptsSoFar < maxAttempts; attemptsSoFar++)
        {
            await Task.Delay(backoffInMs * attemptsSoFar);
            var artifactVersions = await GetArtifactVersions(requestDto.PlaceFirstIntegrationDetails?.Artifact);
            var matchingVersion = artifactVersions.Find(artifactVersionDto => artifactVersionDto.ArtifactTags.ContainsValue(requestDto.ClientUploadId.ToString()!));
            if (matchingVersion == null)
            {
                // The retry wait in the log equals the delay applied at the start of the next
                // attempt.
                string additionalContext = attemptsSoFar + 1 < maxAttempts ? $"will retry in {backoffInMs * (attemptsSoFar + 1)} ms" : $"reached max retries of {maxAttempts}";
                Log.LogWarning("Could not find a version on the cloud corresponding to upload ID {ClientUploadId}; {LogSuffix}", requestDto.ClientUploadId, additionalContext);
            }
            else
            {
                requestDto.ArtifactVersion = matchingVersion.VersionId;
                string requestFolderPath = PlaceFirstUtilities.GetParentFolderPath(requestDto.LocalFilePath);
                // The version is written only while the request folder still exists; the loop
                // stops after a match even when the folder is gone, so no further lookups are
                // made.
                if (Directory.Exists(requestFolderPath))
                {
                    Log.LogInformation("Found version {VersionId} on the cloud corresponding to upload ID {ClientUploadId}", matchingVersion.VersionId, requestDto.ClientUploadId);
                    SaveDataInManifestHelper.AddDetailsInManifestFile(messageDto, requestFolderPath);
                } else
                {
                    Log.LogWarning("Directory {RequestFolder} is no longer present, so not recording discovered version", requestFolderPath);
                }
                break;
            }
        }
    }
}
