/*
 * Exports every valid templated system of a place by queuing one download request per system with
 * a batch request service, then blocking until each request has finished or been cancelled. Export
 * first refuses the whole batch if any system carries an original artifact version href. Otherwise
 * it records an ExportResult for each valid system and adds a request whose callbacks are
 * ExportTemplatedSystem, PerformCleanupOnSuccess and OnExportError. When a request is processed,
 * the system row, its artifact row and its latest template version are rewritten in
 * PlaceCache.sqlite beside the export folder, and only then does the download run. The callbacks
 * share pendingRequests and ExportResults with Export: removing an entry from pendingRequests is
 * what ends Export's wait, and the matching ExportResult carries the final status and error.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;

[BelridorLogging]
public class TemplatedSystemExportService : IPlaceChildExportService
{
    /// <summary>
    /// Source of the place's templated systems, their validity, each system's latest DTO and the
    /// latest artifact version; set once in the constructor.
    /// </summary>
    private IPlaceExportCache _exportCache;
    /// <summary>
    /// Number of failed attempts after which a retryable error cancels a request instead of
    /// requeuing it; see OnExportError.
    /// </summary>
    private const int MaxTryCount = 3;
    /// <summary>
    /// Requests queued by Export and not yet finished, keyed by system id. The success and cancel
    /// callbacks remove entries, and Export polls until the list is empty. Neither this list nor
    /// ExportResults is cleared between Export calls on the same instance.
    /// </summary>
    private readonly List<KeyValuePair<Guid, SyncServiceRequest>> pendingRequests;
    /// <summary>
    /// Per-system outcome returned by Export, keyed by system id. Entries are added by Export or by
    /// the reassignment check and later updated by the request callbacks.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ExportResult> ExportResults;
    /// <summary>
    /// Error code recorded when a system's template has been reassigned, which stops the whole
    /// export.
    /// </summary>
    public const string TemplateReassignedForRoom = "TemplateReassignedForRoom";
    public TemplatedSystemExportService(IPlaceExportCache exportCache)
    {
        _exportCache = exportCache;
        pendingRequests = new List<KeyValuePair<Guid, SyncServiceRequest>>();
        ExportResults = new ConcurrentDictionary<Guid, ExportResult>();
    }

    private static ILogger<TemplatedSystemExportService> Log => BelridorLogging<TemplatedSystemExportService>.Log;
    /// <summary>
    /// Export method of templated system, which intern will initialize
    /// required directories.
    /// </summary>
    /// <param name="placeId">uuid of place for export</param>
    /// <param name="path">path for export</param>
    public ConcurrentDictionary<Guid,ExportResult> Export(Guid placeId, string path)
    {
        try
        {
            // The Systems subfolder path becomes each request's MetaData; the cache database lives
            // in its parent directory.
            string newPath = MyRoomPlaceExportHelper.SetupFolder(path, "Systems");
            Log.LogInformation(
               "Place Export | TemplatedSystem | Batch ID {PlaceId} | Initiating TemplatedSystems export.",placeId);
            // The entity type is read from the attribute on TemplatedSystemDTO; if the attribute
            // is absent, every result gets a null EntityType.
            var cloudEntityType = typeof(TemplatedSystemDTO).GetCustomAttribute(
                  typeof(CloudEntityTypeAttribute)) as CloudEntityTypeAttribute;
            // Blocks on the async cache call. A failure here surfaces through Result as an
            // exception, lands in the catch below and returns whatever results exist.
            var return1 = Task.Run(async () =>
                await _exportCache.GetAllTemplatedSystems(placeId)).Result;
            IEnumerable<TemplatedSystemDTO> return1Value = return1;
            // If any system has been reassigned, nothing is queued and only that one error result
            // is returned.
            bool isExportFailed= CheckIfTemplateReassignedForAnySystem(return1Value,
                cloudEntityType?.CloudEntityType);
            if (isExportFailed)
            {
                return ExportResults;
            }
            foreach (var templateSystem in return1)
            {
                // Systems the cache reports as invalid get no ExportResult at all, so they are
                // absent from the returned dictionary rather than marked failed.
                if (!Task.Run(async () => await _exportCache.IsTemplateSystemValid(templateSystem.Id)).Result)
                {
                    Log.LogInformation("Place Export | TemplatedSystem is not valid {TemplateSystemId}", templateSystem.Id);
                    continue;
                }
                // TryAdd keeps the first entry if the same id appears twice; ExportStatus stays at
                // its default until a callback sets it.
                ExportResults.TryAdd(templateSystem.Id, new ExportResult { EntityType = cloudEntityType?.CloudEntityType, EntityName = templateSystem.Name, EntityId = templateSystem.Id.ToString() });

                // The message ID is the system id as a string, which PerformCleanupOnSuccess
                // parses back into a Guid. AreaId is read with .Value, so a null AreaId throws and
                // jumps to the catch below, and Export then returns without batching any request.
                var messageDtoTemplate = new PlaceFirstMessageDto
                {
                    MessageType = PlaceFirstMessageTypeEnum.OpenTemplatedSystemRequest.ToString(),
                    ID = templateSystem.Id.ToString(),
                    Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat),
                    Payload = new OpenTemplatedSystemRequestDto
                    {
                        SystemId = templateSystem.Id,
                        AreaId = templateSystem.AreaId.Value
                    }
                };
                // RequestId ties the request to both collections; MetaData carries the export
                // folder to WriteTemplatedSystemToCacheIfDoesNotExist.
                SyncServiceRequest syncServiceRequest = new SyncServiceRequest
                {
                    PlaceFirstMessageDto = messageDtoTemplate,
                    RequestStatus = RequestStatus.WaitingToProcess,
                    OnProcessing = ExportTemplatedSystem,
                    OnCleanup = PerformCleanupOnSuccess,
                    OnError = OnExportError,
                    RequestId = templateSystem.Id,
                    MetaData = newPath,
                };
                pendingRequests.Add(new KeyValuePair<Guid, SyncServiceRequest>(templateSystem.Id, syncServiceRequest));
            }

            // All requests for the place go to the shared "Export" batch group, with the place id
            // as the batch id.
            BatchRequestGroupService batchRequestGroupService = BatchRequestGroupService.GetInstance("Export");
            batchRequestGroupService.AddToBatch(placeId.ToString(), pendingRequests);
            // Waits in one-second steps until the callbacks have removed every request, with no
            // timeout. In test mode the loop is skipped and results are returned without waiting.
            while (!PlaceFirstUtilities.IsInTestMode && pendingRequests.Count != 0)
            {
                Thread.Sleep(1000);
            }
            Log.LogInformation(
               "Place Export | TemplatedSystem | Batch ID {PlaceId} | Finished TemplatedSystems export",placeId);
        }
        catch (Exception ex)
        {
            Log.LogError(ex,
               "Place Export | TemplatedSystem | Export failed for {PlaceId}", placeId);
        }
        return ExportResults;
    }

    /// <summary>
    /// Finds the first system whose OriginalProjectDatabaseArtifactVersionHref is non-empty,
    /// records it in ExportResults with the TemplateReassignedForRoom code and returns true. Any
    /// later reassigned systems are not recorded. Returns false when no system has such an href,
    /// including for an empty list.
    /// </summary>
    private bool CheckIfTemplateReassignedForAnySystem(
        IEnumerable<TemplatedSystemDTO> allTemplatedSystems,string? entityType)
    {
        TemplatedSystemDTO reassignedSystem = allTemplatedSystems.FirstOrDefault(ts=>!string.IsNullOrEmpty(ts.OriginalProjectDatabaseArtifactVersionHref));
        if (reassignedSystem!=null)
        {
            ExportResults.TryAdd(reassignedSystem.Id, new ExportResult { EntityType = entityType, EntityId = reassignedSystem.Id.ToString(), EntityName = reassignedSystem.Name,ErrorInformation = new ErrorInformation
            {
                Code = TemplateReassignedForRoom,
                Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat)
            }});
            Log.LogError("Place Export | TemplatedSystem | Error in exporting Templated system {TemplatedSystemId} because template has been changed. OriginalArtifactHref: {OriginalArtifactHref}",
              reassignedSystem.Id,reassignedSystem.OriginalProjectDatabaseArtifactVersionHref);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Processing callback for a request: refreshes the cache database first and downloads only
    /// after that. On success it downloads and copies the download's error, null or not, onto the
    /// ExportResult. On a cache failure it returns Error with the cache error, also stored on the
    /// ExportResult.
    /// </summary>
    private (PlaceFirstMessageDto, ProcessingResult) ExportTemplatedSystem(SyncServiceRequest request)
    {
        var cacheStatus =
             Task.Run(async () =>
                await WriteTemplatedSystemToCacheIfDoesNotExist(request)).Result;

        if (cacheStatus.ProcessingResultStatus == ProcessingResultStatus.Success)
        {
            // A cache write that succeeded but found no template version arrives as Success
            // carrying GetCache and PlaceCacheVersionDataNotFound. That case skips the download
            // and returns the original request message.
            if(cacheStatus.ErrorInformation?.Operation == Operation.GetCache && cacheStatus.ErrorInformation?.Code == ServiceRequestFailureType.PlaceCacheVersionDataNotFound.ToString())
            {
                Log.LogInformation("Place Export | TemplatedSystem | Download skipped as no version found");
                // Cleared so the skipped request is reported as a success without an error.
                cacheStatus.ErrorInformation = null;
                return(request.PlaceFirstMessageDto, cacheStatus) ;
            }
            Log.LogInformation(
              "Place Export | TemplatedSystem | Proceeding to download templated system {RequestId}", request.RequestId);
            var (placeFirstMessages, processingResult) =
                TemplatedSystemDownloadService.GetTemplatedSystem(request);

            // The indexer relies on Export having added a result for this id; the download's error
            // overwrites any earlier one.
            ExportResults[request.RequestId].ErrorInformation = processingResult.ErrorInformation;

            return (placeFirstMessages, processingResult);
        }
        if (ExportResults.TryGetValue(request.RequestId, out var exportResult))
        {
            cacheStatus.ProcessingResultStatus = ProcessingResultStatus.Error;
            exportResult.ErrorInformation = cacheStatus.ErrorInformation;
        }
        return (request.PlaceFirstMessageDto,cacheStatus);
    }

    /// <summary>
    /// Replaces the system's row in PlaceCache.sqlite with the latest DTO from the export cache,
    /// then refreshes its artifact and version rows. The database sits in the parent directory of
    /// MetaData: for C:\Out\Systems, with no trailing separator, it is C:\Out\PlaceCache.sqlite. A
    /// failed delete, a failed insert or any exception yields Error with GetCache and
    /// PlaceCacheWriteFailed; otherwise the artifact step's result is returned as is.
    /// </summary>
    private async Task<ProcessingResult> WriteTemplatedSystemToCacheIfDoesNotExist(SyncServiceRequest syncServiceRequest)
    {
        string directory = Path.GetDirectoryName((string)syncServiceRequest.MetaData);
        string cacheDbPath = Path.Combine(directory, "PlaceCache.sqlite");
        var templatedSystemId = syncServiceRequest.RequestId;
        var errorInformation = new ErrorInformation();
        errorInformation.Operation = Operation.GetCache;
        errorInformation.Code = ServiceRequestFailureType.PlaceCacheWriteFailed.ToString();
        try
        {
            var dbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbPath);
            // The old row is removed before inserting; a false result stops the refresh and
            // returns the write-failed error.
            var deletionStatus =
                await dbAccessService.DeleteAsync<TemplatedSystemDTO>("Id", templatedSystemId);

            if (deletionStatus)
            {
                // The DTO written is the one GetTemplatedSystem returns now, not the copy listed
                // in Export.
                var latestTemplatedSystemDto =
                    await _exportCache.GetTemplatedSystem(templatedSystemId);

                var insertStatus =
                    await dbAccessService.InsertAsync<TemplatedSystemDTO>(
                        latestTemplatedSystemDto);

                if (insertStatus)
                {
                   return await AddOrUpdateTemplatedSystemLatestVersionDetailsInCacheFile(
                        latestTemplatedSystemDto, cacheDbPath);
                }
                else
                {
                    Log.LogError("Place Export | TemplatedSystem | could not add cache data for {TemplatedSystemId} Cache DB {CacheDbPath}.", templatedSystemId, cacheDbPath);
                }
            }
            else
            {
                Log.LogError("Place Export | TemplatedSystem | could not delete cache data for {TemplatedSystemId} Cache DB {CacheDbPath}.", templatedSystemId, cacheDbPath);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex,
                 "Place Export | TemplatedSystem | Unable to fetch Templated system {TemplatedSystemId} from cloud to write in Cache DB {CacheDbPath}.", templatedSystemId, cacheDbPath);
        }

        return new ProcessingResult
        {
            ProcessingResultStatus = ProcessingResultStatus.Error,
            ErrorInformation = errorInformation
        };
    }

    /// <summary>
    /// Clears any cached artifact and version rows for the system's artifact reference, then writes
    /// the latest ones. When clearing fails, the returned Error carries an ErrorInformation with no
    /// Operation or Code set.
    /// </summary>
    private async Task<ProcessingResult> AddOrUpdateTemplatedSystemLatestVersionDetailsInCacheFile(
        TemplatedSystemDTO templatedSystemDTO, string cacheDbPath)
    {
        var errorInformation = new ErrorInformation();
        if (await DeleteTemplatedSystemArtifactVersionIfExists(templatedSystemDTO.ProjectDatabaseArtifactReference.Id, cacheDbPath))
        {
            return await WriteTemplatedSystemArtifactLatestVersionDataInCacheFile(templatedSystemDTO, cacheDbPath);
        }
        Log.LogError("Place Export | TemplatedSystem | Failed to write Templated system artifact version details in cache db {CacheDbPath}.",
            cacheDbPath);
        return new ProcessingResult
        {
            ProcessingResultStatus = ProcessingResultStatus.Error,
            ErrorInformation = errorInformation
        };
    }

    /// <summary>
    /// Returns true when no artifact row exists or the transactional delete succeeded, and false
    /// when the delete reports failure or anything throws. The artifact row and, if it has a
    /// CurrentVersionId, that version row are deleted through one transaction call.
    /// </summary>
    private static async Task<bool> DeleteTemplatedSystemArtifactVersionIfExists(Guid templatedSystemArtifactId, string cacheDbPath)
    {
        bool isExistingVersionDataDeleted = false;

        try
        {
            var dbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbPath);
            // SelectAsync is awaited through Result, blocking inside this async method.
            var existingTemplatedSystemArtifactDTO =
                dbAccessService.SelectAsync<TemplatedArtifactDto>("Id", templatedSystemArtifactId).Result;

            if (existingTemplatedSystemArtifactDTO != null)
            {
                Log.LogInformation("Place Export | TemplatedSystem | Deleting existing template system artifact version data for {TemplatedSystemArtifactId} in cache db {CacheDbPath}",
                     templatedSystemArtifactId, cacheDbPath);
    
                string deleteArtifactQuery = PCDesigner.DatabaseAccessServices.SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplatedArtifactDto), "Id");

                string deleteVersionQuery = PCDesigner.DatabaseAccessServices.SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplateArtifactVersionResponseDto), "Id");

                var queryAndObjectCollection = new List<(string query, object data)>();
                queryAndObjectCollection.Add((deleteArtifactQuery, existingTemplatedSystemArtifactDTO));

                // An artifact without a current version has only its own row deleted.
                if (existingTemplatedSystemArtifactDTO.CurrentVersionId != null)
                {
                    // Only Id is set, because the delete query is prepared on the Id column.
                    queryAndObjectCollection.Add((deleteVersionQuery, new TemplateArtifactVersionResponseDto
                    {
                        Id = (Guid)existingTemplatedSystemArtifactDTO.CurrentVersionId
                    }));
                }

                isExistingVersionDataDeleted = await dbAccessService.ExecuteWithinTransactionAsync(queryAndObjectCollection);
            }
            else
            {
                Log.LogInformation("Place Export | TemplatedSystem | Existing templated system artifact version data NOT present for {TemplatedSystemArtifactId} in cache db {CacheDbPath}",
                     templatedSystemArtifactId, cacheDbPath);

                isExistingVersionDataDeleted = true;
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex,
                 "Place Export | TemplatedSystem | An error occurred to delete version for templated system artifact {TemplatedSystemArtifactId} information from cache file {CacheDbPath}", templatedSystemArtifactId, cacheDbPath);
        }

        return isExistingVersionDataDeleted;
    }

    /// <summary>
    /// Inserts the latest artifact version, if there is one, together with the artifact row that
    /// points at it, in one transaction call. With no version found, the artifact row is still
    /// written, and the Success result carries a PlaceCacheVersionDataNotFound error, which
    /// ExportTemplatedSystem reads as the signal to skip the download. A false transaction result
    /// or an exception returns Error with PlaceCacheWriteFailed.
    /// </summary>
    private async Task<ProcessingResult> WriteTemplatedSystemArtifactLatestVersionDataInCacheFile(TemplatedSystemDTO templatedSystemDTO, string cacheDbPath)
    {
        ErrorInformation errorInformation = null;
        try
        {
            Log.LogInformation(
                 "Place Export | TemplatedSystem | Getting latest templated system artifact Version data for templated system artifact id: {TemplatedSystemArtifactId} in cache db {CacheDbPath}.", templatedSystemDTO.ProjectDatabaseArtifactReference.Id, cacheDbPath);

            List<(string query, object data)> queryAndObjectCollection = new List<(string query, object data)>();
            var templatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();
            // The lookup uses ProjectDatabaseArtifactId, while the rows written below are keyed by
            // ProjectDatabaseArtifactReference.Id.
            var latestTemplatedSystemArtifactVersionResponse =
                 await _exportCache.GetLatestVersionForArtifact(templatedSystemDTO.PlaceId, templatedSystemDTO.Id, templatedSystemDTO.ProjectDatabaseArtifactId, templatedSystemApiService);
            if (latestTemplatedSystemArtifactVersionResponse != null)
            {
                var templatedSystemArtifactVersionDataInsertQuery =
                   PCDesigner.DatabaseAccessServices.SqlQueryGenerator.PrepareInsertQuery(typeof(TemplateArtifactVersionResponseDto));
                var templatedSystemArtifactVersionData = latestTemplatedSystemArtifactVersionResponse;
                // The version row is queued ahead of the artifact row that refers to it.
                queryAndObjectCollection.Add((templatedSystemArtifactVersionDataInsertQuery, templatedSystemArtifactVersionData));
            }
            else
            {
                Log.LogInformation("Place Export | TemplatedSystem | No version found for templated system artifact id: {TemplatedSystemArtifactId}.", templatedSystemDTO.ProjectDatabaseArtifactReference.Id);
                errorInformation = new ErrorInformation
                {
                    Operation = Operation.GetCache,
                    Code = ServiceRequestFailureType.PlaceCacheVersionDataNotFound.ToString()
                };
            }

            // Example: a version with id V gives CurrentVersionId V and OriginalCloudVersionId V;
            // no version gives null and Guid.Empty.
            var templatedArtifactDto = new TemplatedArtifactDto
            {
                Id = templatedSystemDTO.ProjectDatabaseArtifactReference.Id,
                CurrentVersionId = latestTemplatedSystemArtifactVersionResponse?.Id,
                OriginalCloudVersionId = latestTemplatedSystemArtifactVersionResponse?.Id ?? Guid.Empty
            };

            var projectDatabaseArtifactDataInsertQuery =
              PCDesigner.DatabaseAccessServices.SqlQueryGenerator.PrepareInsertQuery(typeof(TemplatedArtifactDto));
            queryAndObjectCollection.Add((projectDatabaseArtifactDataInsertQuery, templatedArtifactDto));

            var sqliteAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbPath);
            if (await sqliteAccessService.ExecuteWithinTransactionAsync(queryAndObjectCollection))
            {
                Log.LogInformation(
                     "Place Export | TemplatedSystem | Version and Artifact data for: {TemplatedArtifactId} successfully written in cache file {CacheDbPath}.", templatedArtifactDto.Id, cacheDbPath);

                return new ProcessingResult
                {
                    ProcessingResultStatus = ProcessingResultStatus.Success,
                    ErrorInformation = errorInformation
                };
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex,
                 "Place Export | TemplatedSystem | An error occurred while writing latest version data for templated system id {TemplatedSystemId}, templatedSystem artifact id: {TemplatedSystemArtifactId} in cache file {CacheDbPath}.", templatedSystemDTO.Id, templatedSystemDTO.ProjectDatabaseArtifactReference.Id, cacheDbPath);
        }
        return new ProcessingResult
        {
            ProcessingResultStatus = ProcessingResultStatus.Error,
            ErrorInformation = new ErrorInformation
            {
                Operation = Operation.GetCache,
                Code = ServiceRequestFailureType.PlaceCacheWriteFailed.ToString()
            }
        };
    }

    /// <summary>
    /// Success callback: parses the message ID back into a system id, removes its request from
    /// pendingRequests and marks its ExportResult successful. A malformed ID throws from the Guid
    /// constructor. If no pending entry matches, Find returns a default pair that Remove does not
    /// find, so nothing changes and ExportStatus stays unset.
    /// </summary>
    private void PerformCleanupOnSuccess(string batchId, PlaceFirstMessageDto placeFirstMessageDto)
    {
        string requestId =
          placeFirstMessageDto.ID;
        Guid requestIdGuid = new Guid(requestId);
        Log.LogInformation(
           "Place Export | TemplatedSystem | Invoked Cleanup on BatchID {BatchId} RequestID {RequestId}",
               batchId, requestId);

        KeyValuePair<Guid, SyncServiceRequest> pair
           = pendingRequests.Find(x => x.Key == requestIdGuid);
        // Removing the last entry lets Export's wait loop end.
        if (pendingRequests.Remove(pair))
        {

            if (ExportResults.TryGetValue(requestIdGuid, out var exportResult))
            {
                exportResult.ExportStatus = true;
                Log.LogInformation(
                    "Place Export | TemplatedSystem | Cleanup | Set Export Status for Templated System ID {RequestId} to True.", requestIdGuid);
            }
            Log.LogInformation(
              "Place Export | TemplatedSystem | Cleanup | Removed {RequestKey} from TemplatedSystem Export requests.", pair.Key);
        }
    }

    /// <summary>
    /// Error callback: counts the failure, then either requeues the request by setting it back to
    /// WaitingToProcess or cancels it. Retryable errors, as decided by CanRetryExport, are retried
    /// while TryCount stays below MaxTryCount. With a count starting at zero, the first and second
    /// failures retry and the third cancels. Non-retryable errors cancel at once.
    /// </summary>
    private void OnExportError(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation)
    {
        syncServiceRequest.TryCount++;
        bool isRetryError = errorInformation.CanRetryExport();
        if (isRetryError)
        {
            if (syncServiceRequest.TryCount < MaxTryCount)
            {
                // The request stays in pendingRequests, so Export keeps waiting for it.
                syncServiceRequest.RequestStatus = RequestStatus.WaitingToProcess;
                Log.LogError(
                "Place Export | TemplatedSystem | OnError | Added Request ID {RequestId} back to Export requests for re-processing. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                    syncServiceRequest.RequestId, errorInformation.Code, errorInformation.Message);
            }
            else
            {
                Log.LogError(
                "Place Export | TemplatedSystem | OnError | Request ID {RequestId} Max try count reached. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                    syncServiceRequest.RequestId, errorInformation.Code, errorInformation.Message);
                CancelRequestAndRemoveFromCollection(syncServiceRequest, errorInformation);
            }
        }
        else
        {
            CancelRequestAndRemoveFromCollection(syncServiceRequest, errorInformation);
        }
    }

    /// <summary>
    /// Marks the request cancelled and, only if it was still pending, removes it and records a
    /// failed ExportResult. A second call for the same request finds nothing to remove and leaves
    /// the result untouched.
    /// </summary>
    private void CancelRequestAndRemoveFromCollection(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation)
    {
        syncServiceRequest.RequestStatus = RequestStatus.Cancelled;
        KeyValuePair<Guid, SyncServiceRequest> pair
            = pendingRequests.Find(x => x.Key == syncServiceRequest.RequestId);
        if (pendingRequests.Remove(pair))
        {
            SetExportStatus(syncServiceRequest.RequestId, errorInformation);
            Log.LogError(
                "Place Export | TemplatedSystem | OnError | Removed Request ID {RequestKey} from TemplatedSystem Export requests. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                pair.Key, errorInformation.Code, errorInformation.Message);
        }
    }

    /// <summary>
    /// Sets the result to failed with the given error; an id with no ExportResult is only logged,
    /// with a null status.
    /// </summary>
    private void SetExportStatus(Guid requestId, ErrorInformation errorInformation)
    {
        if (ExportResults.TryGetValue(requestId, out var exportResult))
        {
            exportResult.ExportStatus = false;
            exportResult.ErrorInformation = errorInformation;
        }

        Log.LogInformation(
            "Place Export | TemplatedSystem | Templated System ID {RequestId} | Set export status to {ExportStatus}",
            requestId,
            exportResult?.ExportStatus);
    }
}
