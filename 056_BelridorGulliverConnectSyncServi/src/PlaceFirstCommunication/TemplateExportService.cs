/*
 * Exports every valid template of a place into a "Templates" folder by queuing one request per
 * template in the shared "Export" batch group, then waiting until each request has either
 * succeeded or been given up. Export sets up the folder, records an ExportResult per valid
 * template and builds the requests. ExportTemplate, PerformCleanupOnSuccess and OnExportError are
 * attached to each request as its processing, cleanup and error callbacks. Export and these
 * callbacks share two collections: pendingRequests, whose emptying ends Export's wait, and
 * ExportResults, whose entries the callbacks update in place. Processing a request writes the
 * template row and its latest artifact version into PlaceCache.sqlite beside the request metadata,
 * then downloads the template.
 */
using Autofac;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    [BelridorLogging]
    public class TemplateExportService : IPlaceChildExportService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private IPlaceExportCache fi;
        /// <summary>
        /// TryCount is raised before it is compared, so a retryable failure is processed at most
        /// three times: failures 1 and 2 give TryCount 1 and 2 and are requeued, and failure 3
        /// gives 3, which is not below 3, so the request is cancelled.
        /// </summary>
        const int MaxTryCount = 3;
        /// <summary>
        /// Holds the requests still in flight, keyed by template id. The cleanup and cancel paths
        /// remove entries, and Export's wait loop only ends once this list is empty.
        /// </summary>
        private readonly List<KeyValuePair<Guid, SyncServiceRequest>> pendingRequests;
        /// <summary>
        /// One entry per valid template, keyed by template id. The callbacks change these entries
        /// in place, and the dictionary itself is returned to the caller, so its entries show each
        /// template's final status and error.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ExportResult> ExportResults;
        public TemplateExportService(IPlaceExportCache exportCache)
        {
            fi = exportCache;
            pendingRequests = new List<KeyValuePair<Guid, SyncServiceRequest>>();
            ExportResults = new ConcurrentDictionary<Guid, ExportResult>();
        }

        /// <summary>
        /// Export the places.
        /// </summary>
        /// <param name="placeId">Requested Export Place Id.</param>
        /// <param name="path">Place file path.</param>
        public ConcurrentDictionary<Guid, ExportResult> Export(Guid placeId, string path)
        {
            // Any exception is logged and ends the export early. The caller still gets whatever
            // results were recorded up to that point.
            try
            {
                Log.LogInformation("Place Export | Template | Batch ID {PlaceId} | Initiating Template export.", placeId);

                // The returned value becomes each request's MetaData. ExportTemplate takes the
                // directory of its string form to locate the cache database.
                var metaData = MyRoomPlaceExportHelper.SetupFolder(path, "Templates");

                // Get the templates summary list
                IEnumerable<TemplateResponseDto> templatesSummaryList =
                    Task.Run(async () => await fi.GetAllTemplates(placeId)).Result;

                // The entity type set on TemplateResponseDto labels every ExportResult, and
                // without it Export returns before queuing any request.
                var place = (CloudEntityTypeAttribute)typeof(TemplateResponseDto).
                                GetCustomAttribute(typeof(CloudEntityTypeAttribute));

                if (place == null) return ExportResults;

                foreach (var template in templatesSummaryList)
                {
                    // Invalid templates are skipped before an ExportResult is added, so they never
                    // appear in the returned dictionary.
                    var isTemplateAvailable = Task.Run(async () => await fi.IsValidTemplate(template.Id, placeId)).Result;
                    if (!isTemplateAvailable)
                    {
                        Log.LogInformation("Place Export | Template | Template is not valid {TemplateId}", template.Id);
                        continue;
                    }

                    // TryAdd keeps the first entry when a template id is already present, so an
                    // earlier status is not overwritten.
                    ExportResults.TryAdd(template.Id,
                        new ExportResult
                        {
                            EntityType = place.CloudEntityType,
                            EntityId = template.Id.ToString(),
                            EntityName = template.Name
                        });

                    // The message ID is the template id as a string. PerformCleanupOnSuccess
                    // parses it back into a Guid to find the pending request, so it must stay a
                    // Guid string.
                    var message = new PlaceFirstMessageDto
                    {
                        MessageType = PlaceFirstMessageTypeEnum.OpenTemplateRequest.ToString(),
                        ID = template.Id.ToString(),
                        Payload = new OpenTemplateRequestDto()
                        {
                            PlaceId = placeId,
                            TemplateId = template.Id
                        }
                    };

                    // RequestId equals the template id, which is the key used in both
                    // pendingRequests and ExportResults. The callbacks rely on that to find the
                    // matching entries.
                    var request = new SyncServiceRequest
                    {
                        PlaceFirstMessageDto = message,
                        RequestStatus = RequestStatus.WaitingToProcess,
                        OnProcessing = ExportTemplate,
                        OnCleanup = PerformCleanupOnSuccess,
                        OnError = OnExportError,
                        RequestId = template.Id,
                        MetaData = metaData
                    };

                    pendingRequests.Add(new KeyValuePair<Guid, SyncServiceRequest>(template.Id, request));
                }

                // The batch is keyed by the place id string within the group named "Export".
                BatchRequestGroupService.GetInstance("Export").AddToBatch(placeId.ToString(), pendingRequests);
                // Blocks the calling thread, checking once a second, with no time limit. In test
                // mode it returns right after queuing, so results may still lack an export status.
                while (!PlaceFirstUtilities.IsInTestMode && pendingRequests.Count != 0)
                {
                    Thread.Sleep(1000);
                }
                Log.LogInformation("Place Export | Template | Batch ID {PlaceId} | Finished Template export", placeId);
            }
            catch (Exception e)
            {
                Log.LogError(e, "Place Export | Template | Export failed for {PlaceId}", placeId);
            }
            return ExportResults;
        }

        /// <summary>
        /// Runs three steps in order, and each one only runs if the one before succeeded: cache the
        /// template row, refresh the artifact's latest version data, then download. The
        /// ErrorInformation of the step that ended the run is copied onto the template's
        /// ExportResult.
        /// </summary>
        private (PlaceFirstMessageDto, ProcessingResult) ExportTemplate(SyncServiceRequest request)
        {
            var templatePayload = request.PlaceFirstMessageDto.Payload as OpenTemplateRequestDto;
            // For a MetaData string a/b/c the cache file becomes a/b/PlaceCache.sqlite. That is
            // the same file name the import side reads from an unzipped package.
            var folder = Path.GetDirectoryName(request.MetaData.ToString());
            var cacheDbPath = Path.Combine(folder, "PlaceCache.sqlite");
            var templateResponse = Task.Run(async () =>
                await fi.GetTemplate(templatePayload.TemplateId, templatePayload.PlaceId)).Result;

            // Each async call is run on the thread pool and waited on with Result, so this
            // callback blocks until the step finishes.
            var taskResult = Task.Run(async () => await WriteTemplateToCacheIfDoesNotExist(templateResponse, cacheDbPath)).Result;

            if (taskResult.ProcessingResultStatus == ProcessingResultStatus.Success)
            {
                taskResult = Task.Run(async () => await AddOrUpdateTemplateLatestVersionDetailsInCacheFile
                        (templateResponse, templatePayload.PlaceId, cacheDbPath)).Result;

                if (taskResult.ProcessingResultStatus == ProcessingResultStatus.Success)
                {
                    Log.LogInformation("Place Export | Template | Proceeding to download template {TemplateId}", templatePayload.TemplateId);
                    var localExportResult = TemplateDownloadService.Download(request);
                    // Overwrites any earlier error with the download's ErrorInformation, which may
                    // be null.
                    ExportResults[request.RequestId].ErrorInformation = localExportResult.Item2.ErrorInformation;
                    return localExportResult;
                }
            }

            // Reached when either cache step fails. A failure in the artifact delete step carries
            // no ErrorInformation, so the entry's error is set to null in that case.
            ExportResults[request.RequestId].ErrorInformation = taskResult.ErrorInformation;
            return (request.PlaceFirstMessageDto, taskResult);
        }

        private async Task<ProcessingResult> WriteTemplateToCacheIfDoesNotExist(TemplateResponseDto
    templateResponseDTO, string cacheDbPath)
        {
            // The result starts out as an Error with code PlaceCacheWriteFailed. It becomes
            // Success only after the insert, so every other path returns that error.
            var result = new ProcessingResult()
            {
                ProcessingResultStatus = ProcessingResultStatus.Error,
                ErrorInformation = new ErrorInformation
                {
                    Code = "PlaceCacheWriteFailed",
                    Operation = Operation.FileOperation
                }
            };

            try
            {
                var sqliteDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbPath);

                // Any existing row with this template Id is removed first, and the insert below
                // runs only when this delete reports true.
                var isDeleted = await sqliteDbAccessService.DeleteAsync<TemplateResponseDto>(nameof(TemplateResponseDto.Id), templateResponseDTO.Id);

                Log.LogInformation("Place Export | Template | {TemplateId} deleted from {CacheDbPath}", templateResponseDTO.Id, cacheDbPath);

                if (isDeleted)
                {
                    await sqliteDbAccessService.InsertAsync(templateResponseDTO);
                    Log.LogInformation
                        ("Place Export | Template data for template id: {TemplateId} successfully written in cache file.",
                        templateResponseDTO.Id);

                    result.ProcessingResultStatus = ProcessingResultStatus.Success;
                    result.ErrorInformation = null;
                }
            }
            catch (Exception ex)
            {
                // The exception message is added to the preset error, which keeps its code and its
                // FileOperation type.
                result.ErrorInformation.Message = ex.Message;
                Log.LogError(ex, "Place Export | Template | Unable to write {TemplateId} from cloud to write in Cache DB {CacheDbPath}.",
                    templateResponseDTO.Id, cacheDbPath);
            }

            return result;
        }

        /// <summary>
        /// Replaces the cached artifact and version rows for this template's project database
        /// artifact id. When the delete step returns false, the Error it returns has no
        /// ErrorInformation.
        /// </summary>
        private async Task<ProcessingResult> AddOrUpdateTemplateLatestVersionDetailsInCacheFile(TemplateResponseDto templateResponseDTO, Guid placeId, string cacheDbPath)
        {
            if (await DeleteTemplateArtifactVersionIfExistsInCacheFile(templateResponseDTO.ProjectDatabaseArtifact.Id, cacheDbPath))
            {
                return await WriteTemplateArtifactLatestVersionDataInCacheFile(templateResponseDTO, placeId, cacheDbPath);
            }

            return new ProcessingResult()
            {
                ProcessingResultStatus = ProcessingResultStatus.Error,
            };
        }

        /// <summary>
        /// Delete template artifact the existing version data(if exists) from the cache db
        /// </summary>
        /// <param name="templateArtifactId">Variable to hold database artifact id for project database artifact id</param>
        /// <param name="cacheDbPath">Variable to hold cache db path</param>
        /// <returns>
        /// true if existing data is deleted else false
        /// </returns>
        private static async Task<bool> DeleteTemplateArtifactVersionIfExistsInCacheFile(Guid templateArtifactId, string cacheDbPath)
        {
            // Returns false only when an exception is thrown or the delete transaction reports
            // false. A missing row counts as success.
            var isExistingVersionDataDeleted = false;

            try
            {
                var sqliteDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(cacheDbPath);

                var templatedArtifactDto = await sqliteDbAccessService.SelectAsync<TemplatedArtifactDto>
                    (nameof(TemplatedArtifactDto.Id), templateArtifactId);

                if (templatedArtifactDto != null)
                {
                    Log.LogInformation
                        ("Place Export | Template | Deleting existing template artifact version data for {TemplateArtifactId} in cache db {CacheDbPath}",
                        templateArtifactId, cacheDbPath);

                    // Both delete statements run in one transaction, removing the artifact row by
                    // Id and the version row whose Id is the artifact's CurrentVersionId.
                    var deleteTemplateArtifactQuery = SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplatedArtifactDto), nameof(TemplatedArtifactDto.Id));
                    var deleteTemplateArtifactVersionQuery = SqlQueryGenerator.PrepareDeleteQuery(typeof(TemplateArtifactVersionResponseDto), nameof(TemplateArtifactVersionResponseDto.Id));

                    var querytoExecute = new List<(string, object)>();

                    querytoExecute.Add((deleteTemplateArtifactQuery, templatedArtifactDto));
                    // If CurrentVersionId is null, reading Value throws InvalidOperationException.
                    // The catch below handles it, so the method returns false.
                    querytoExecute.Add((deleteTemplateArtifactVersionQuery, new TemplateArtifactVersionResponseDto { Id = templatedArtifactDto.CurrentVersionId.Value }));

                    isExistingVersionDataDeleted = await sqliteDbAccessService.ExecuteWithinTransactionAsync(querytoExecute);

                    Log.LogInformation
                        ("Place Export | Template | Existing template artifact version data for {TemplateArtifactId} in cache db {CacheDbPath} deleted : {IsDeleted}",
                        templateArtifactId, cacheDbPath, isExistingVersionDataDeleted);
                }
                else
                {
                    Log.LogInformation
                        ("Place Export | Template | Existing template artifact version data NOT present for {TemplateArtifactId} in cache db {CacheDbPath}",
                        templateArtifactId, cacheDbPath);

                    // Counting "nothing to delete" as done lets a first-time export go on to write
                    // the version data.
                    isExistingVersionDataDeleted = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place Export | TemplatedSystem | An error occurred to delete version for template artifact {TemplateArtifactId} information from cache file {CacheDbPath}",
                    templateArtifactId, cacheDbPath);
            }

            return isExistingVersionDataDeleted;
        }

        /// <summary>
        /// Asks for the artifact's latest version from the cloud and stores both the artifact row
        /// and that version row in one transaction.
        /// </summary>
        private async Task<ProcessingResult> WriteTemplateArtifactLatestVersionDataInCacheFile(TemplateResponseDto templateResponseDto, Guid placeId, string dbPath)
        {
            var result = new ProcessingResult();
            try
            {
                Log.LogInformation
                    ("Place Export | Template | Getting latest template artifact Version data for template artifact id: {TemplateArtifactId} in cache db {DbPath}.",
                    templateResponseDto.ProjectDatabaseArtifact.Id, dbPath);

                var templateApiService = TelsaTraContainer.GetTemplateApiService();

                var templateArtifactVersionApiResponse = await fi.GetLatestVersionForArtifact
                    (placeId, templateResponseDto.Id, templateResponseDto.ProjectDatabaseArtifact.Id, templateApiService);

                // With no version returned, the method gives back the new result as it is, with
                // neither status nor error information set here.
                if (templateArtifactVersionApiResponse == null)
                {
                    return result;
                }

                // Both version ids are set to the cloud version id. CurrentVersionId is what the
                // delete step later uses to find this version row.
                var templatedArtifactDto = new TemplatedArtifactDto()
                {
                    Id = templateResponseDto.ProjectDatabaseArtifact.Id,
                    CurrentVersionId = templateArtifactVersionApiResponse.Id,
                    OriginalCloudVersionId = templateArtifactVersionApiResponse.Id,
                };
                Log.LogInformation
                    ("Place Export | Template | Latest Template artifact version received for template artifact id: {TemplateArtifactId}. Writing in cache db {DbPath}.",
                    templateResponseDto.ProjectDatabaseArtifact.Id, dbPath);

                var querytoExecute = new List<(string, object)>();

                var insertTemplatedArtifactQuery = SqlQueryGenerator.PrepareInsertQuery(typeof(TemplatedArtifactDto));
                querytoExecute.Add((insertTemplatedArtifactQuery, templatedArtifactDto));

                var insertTemplatedArtifactVersionQuery = SqlQueryGenerator.PrepareInsertQuery(typeof(TemplateArtifactVersionResponseDto));
                querytoExecute.Add((insertTemplatedArtifactVersionQuery, templateArtifactVersionApiResponse));

                var sqliteDbAccessService = ConnectSyncServicesContainer.GetSqliteDbAccessService(dbPath);
                // Success is set only when this call completes without throwing and reports true.
                var isInserted = await sqliteDbAccessService.ExecuteWithinTransactionAsync(querytoExecute);
                if (!isInserted)
                {
                    result.ProcessingResultStatus = ProcessingResultStatus.Error;
                    result.ErrorInformation = new ErrorInformation()
                    {
                        Operation = Operation.DatabaseOperation,
                        Code = "PlaceCacheWriteFailed"
                    };
                    Log.LogError("Place Export | Template | Version data for template artifact id: {TemplateArtifactId} could not be written in cache file.",
                        templateResponseDto.ProjectDatabaseArtifact.Id);
                    return result;
                }

                Log.LogInformation
                    ("Place Export | Template | Version data for template artifact id: {TemplateArtifactId} successfully written in cache file:.",
                    templateResponseDto.ProjectDatabaseArtifact.Id);

                result.ProcessingResultStatus = ProcessingResultStatus.Success;
            }
            catch (Exception ex)
            {
                // Unlike the template row write, failures here are reported as a DatabaseOperation
                // error.
                result.ErrorInformation = new ErrorInformation()
                {
                    Operation = Operation.DatabaseOperation,
                    Code = "PlaceCacheWriteFailed"
                };
                Log.LogError(ex, "Place Export | Template | An error occurred while writing latest version data for template id {TemplateId}, template artifact id: {TemplateArtifactId} in cache file.",
                    templateResponseDto.Id, templateResponseDto.ProjectDatabaseArtifact.Id);
            }

            return result;
        }

        /// <summary>
        /// Every error raises TryCount, even one that cannot be retried. A retryable error under
        /// the limit sets the request back to WaitingToProcess and leaves it in pendingRequests.
        /// Any other error cancels it.
        /// </summary>
        private void OnExportError(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation)
        {
            syncServiceRequest.TryCount += 1;
            if (errorInformation.CanRetryExport())
            {
                if (syncServiceRequest.TryCount < MaxTryCount)
                {
                    syncServiceRequest.RequestStatus = RequestStatus.WaitingToProcess;
                    Log.LogError("Place Export | OnError | Added Request ID {RequestId} back to Export requests for re-processing. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                        syncServiceRequest.RequestId, errorInformation.Code, errorInformation.Message);
                }
                else
                {
                    Log.LogError("Place Export | OnError | Request ID {RequestId} Max try count reached. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                        syncServiceRequest.RequestId, errorInformation.Code, errorInformation.Message);
                    CancelRequestAndRemoveFromCollection(syncServiceRequest, errorInformation);
                }
            }
            else
            {
                CancelRequestAndRemoveFromCollection(syncServiceRequest, errorInformation);
            }
        }

        private void CancelRequestAndRemoveFromCollection(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation)
        {
            syncServiceRequest.RequestStatus = RequestStatus.Cancelled;
            // When no pair matches, Find returns a default pair, which Remove does not find. So a
            // request that was already removed is not marked failed or logged a second time.
            KeyValuePair<Guid, SyncServiceRequest> requestPair = pendingRequests.Find(KeyValuePair => KeyValuePair.Key == syncServiceRequest.RequestId);
            if (pendingRequests.Remove(requestPair))
            {
                // Records the failure on the template's ExportResult only when this call actually
                // removed the request from the pending list.
                SetExportStatus(syncServiceRequest, errorInformation);
                Log.LogError(
                    "Place Export | OnError | Removed Request ID {RequestKey} from Template Export requests. Error Code : {ErrorCode} Error Message : {ErrorMessage}",
                    requestPair.Key, errorInformation.Code, errorInformation.Message);
            }
        }

        /// <summary>
        /// Called on success with the batch id and message. It parses the message ID into a Guid,
        /// which throws FormatException if the ID is not a Guid string, then removes the request
        /// and marks its result as exported.
        /// </summary>
        private void PerformCleanupOnSuccess(string batchId, PlaceFirstMessageDto placeFirstMessageDto)
        {
            var requestId = new Guid(placeFirstMessageDto.ID);
            Log.LogInformation("BatchProcessingHandler | Invoked Cleanup on BatchID {BatchId} RequestID {RequestId}", batchId, requestId);

            KeyValuePair<Guid, SyncServiceRequest> requestPair = pendingRequests.Find(KeyValuePair => KeyValuePair.Key == requestId);
            if (pendingRequests.Remove(requestPair))
            {
                // Set export result to true for successful export
                ExportResult exportResult;
                // Only the status is set to true, and any ErrorInformation copied earlier in
                // ExportTemplate is left as it is.
                if (ExportResults.TryGetValue(requestId, out exportResult))
                {
                    exportResult.ExportStatus = true;
                    Log.LogInformation("Place Export | Cleanup | Set Export Status for Template ID {RequestId} to True.", requestId);
                }
                Log.LogInformation("Place Export | Cleanup | Removed {RequestKey} from Template Export requests.", requestPair.Key);
            }
        }

        /// <summary>
        /// Sets the entry's status to false and stores the error. The log line still runs when
        /// there is no entry, and then shows a null status.
        /// </summary>
        private void SetExportStatus(SyncServiceRequest syncServiceRequest, ErrorInformation errorInformation)
        {
            ExportResult exportResult;
            if (ExportResults.TryGetValue(syncServiceRequest.RequestId, out exportResult))
            {
                exportResult.ExportStatus = false;
                exportResult.ErrorInformation = errorInformation;
            }
            Log.LogInformation("Place Export | Template ID {RequestId} | Set export status to {ExportStatus}",
                syncServiceRequest.RequestId, exportResult?.ExportStatus);
        }
    }
}
