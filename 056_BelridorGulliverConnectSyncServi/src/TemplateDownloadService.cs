/*
 * Answers an open-template request by returning a response message plus a processing result,
 * refusing early with an "UploadInProgress" error while the place still has a pending upload.
 * Otherwise Download blocks on DownloadTemplate, which serializes requests per template id with a
 * semaphore and then either reuses a file recorded in the shared status map or runs
 * HandleDownloadNewTemplateAsync. That handler resolves template details and the latest artifact
 * version, through GetTemplateAsync and GetTemplateArtifactAsync, from the cloud API or a local
 * package. Each step sets ErrorInformation.Operation first, so a failure reports the stage it
 * happened in. Only successful non-local downloads are recorded in the map for later reuse.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// Static state here lives for the whole process and is shared by every request. Each template
    /// id keeps one status entry and one semaphore, and neither dictionary ever has entries
    /// removed.
    /// </summary>
    [BelridorLoggingAttribute]
    public static class TemplateDownloadService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Holds the path and version id of the last completed non-local download for each template
        /// id. A DownloadStatus of Completed is what makes DownloadTemplate try to reuse the file
        /// instead of downloading it again.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, TemplateDownloadInformation> templateDownloadStatuses = new ConcurrentDictionary<Guid, TemplateDownloadInformation>();
        /// <summary>
        /// Holds one semaphore per template id, each allowing a single holder. Requests for the
        /// same template run one at a time, while requests for different templates run in parallel.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> locks = new ConcurrentDictionary<Guid, SemaphoreSlim>();
        /// <summary>
        /// Placed in ErrorInformation.Code of the early refusal, so the receiver can tell a
        /// queued-upload refusal apart from a failed download.
        /// </summary>
        internal const string UploadInProgressError = "UploadInProgress";

        /// <summary>
        /// Returns the reply message and a ProcessingResult. The result starts as Error and turns
        /// into Success only when the reply's TemplatePath names a file that exists on disk.
        /// </summary>
        public static (PlaceFirstMessageDto, ProcessingResult) Download(SyncServiceRequest syncServiceMessageData)
        {
            PlaceFirstMessageDto messageData = syncServiceMessageData.PlaceFirstMessageDto;
            ProcessingResult processingResult = new ProcessingResult
            {
                ProcessingResultStatus = ProcessingResultStatus.Error
            };
            // The refusal applies only when all four conditions hold: the payload is an
            // open-template request, it is not local, it does not ask to ignore the upload queue,
            // and the upload service reports a pending upload for the place. If the payload has
            // any other type, the check is skipped, and the later cast in
            // ExtractOpenTemplateParameters throws.
            if (messageData.Payload is OpenTemplateRequestDto templateRequest
                && !templateRequest.IsLocal
                && !templateRequest.IgnorePlaceInUploadQueue
                && PlaceFirstCommonUploadService.IsUploadPendingForPlace(templateRequest.PlaceId, nameof(PlaceFirstCommonUploadService.TriggerReason.myRoomXC)))
            {
                // On refusal, the processing result keeps its Error status and gets no
                // ErrorInformation. The reason reaches the caller only through the payload's error
                // code and the local-time timestamp.
                return (new PlaceFirstMessageDto
                {
                    MessageType = PlaceFirstMessageTypeEnum.ConnectSyncToGuiOpenTemplateResponse.ToString(),
                    ID = messageData.ID,
                    Payload = new ConnectSyncToGuiOpenTemplateResponse
                    {
                        StatusCode = StatusCode.Error,
                        ErrorInformation = new ErrorInformation() { Code = UploadInProgressError, Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat) }
                    }
                }, processingResult);
            }
            string logPrefix = syncServiceMessageData.LogPrefix;
            (ConnectSyncToGuiOpenTemplateResponse responsePayload, ErrorInformation errorInformation) = DownloadTemplate(syncServiceMessageData, logPrefix).Result;
            PlaceFirstMessageDto placeFirstMessageDto = new PlaceFirstMessageDto
            {
                MessageType = PlaceFirstMessageTypeEnum.ConnectSyncToGuiOpenTemplateResponse.ToString(),
                ID = messageData.ID,
                Payload = responsePayload
            };
            // File.Exists returns false for a null or empty path, so a missing payload or path
            // still leaves the result at Error. In local mode this test runs against the package
            // DownloadUrl that was used as the path.
            if (File.Exists(responsePayload?.TemplatePath))
            {
                processingResult.ProcessingResultStatus = ProcessingResultStatus.Success;
            }
            processingResult.ErrorInformation = errorInformation;
            return (placeFirstMessageDto, processingResult);
        }

        /// <summary>
        /// Always produces a payload and an ErrorInformation. A failure that escapes the handlers
        /// below is recorded in the ErrorInformation, and the payload keeps its initial Error
        /// status.
        /// </summary>
        private static async Task<(ConnectSyncToGuiOpenTemplateResponse, ErrorInformation)> DownloadTemplate(SyncServiceRequest syncServiceRequest, string logPrefix = null)
        {
            ConnectSyncToGuiOpenTemplateResponse responsePayload = new ConnectSyncToGuiOpenTemplateResponse { StatusCode = StatusCode.Error };
            ErrorInformation errorInformation = new ErrorInformation();
            ExtractOpenTemplateParameters(syncServiceRequest, out _, out OpenTemplateRequestDto requestPayload);
            Guid templateId = requestPayload.TemplateId;
            Log.LogInformation("{LogPrefix} Open Template | Download request for PlaceFirstMessageDtoId {PlaceFirstMessageDtoId} and templateId {TemplateId}.", logPrefix, syncServiceRequest.PlaceFirstMessageDto?.ID, templateId);
            // GetOrAdd may run the factory more than once when two callers race, but only one
            // semaphore is stored and returned for the id, so every caller waits on the same
            // instance.
            SemaphoreSlim semaphore = locks.GetOrAdd(templateId, _ => new SemaphoreSlim(1, 1));
            try
            {
                await semaphore.WaitAsync();
                // The status lookup happens after the semaphore is acquired, so an entry written
                // by a finished download of the same template is already visible here.
                if (!requestPayload.IsLocal && templateDownloadStatuses.TryGetValue(templateId, out TemplateDownloadInformation downloadState))
                {
                    // A cached entry that is not Completed is handled the same way as having no
                    // entry, and the download runs again.
                    var response = downloadState.DownloadStatus == RequestProcessorStatus.Completed
                        ? await HandleWhenTemplateIsAlreadyDownloaded(
                            downloadState, logPrefix, responsePayload, syncServiceRequest, errorInformation)
                        : await HandleDownloadNewTemplateAsync(syncServiceRequest, logPrefix, errorInformation, responsePayload);

                    return response;
                }
                else
                {
                    return await HandleDownloadNewTemplateAsync(syncServiceRequest, logPrefix, errorInformation, responsePayload);
                }
                
            }
            catch (Exception ex)
            {
                // Both branches return from inside the try block, so the code after this block is
                // reached only when an exception lands here.
                ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, ex);
                Log.LogError(ex, "{LogPrefix} Open Template | File download failed", logPrefix);
            }
            finally
            {
                // Releases the semaphore on every path, including early returns, so the next
                // waiter for this template can go ahead.
                semaphore.Release();
            }

            Log.LogInformation("{LogPrefix} Open Template | Download request completed for PlaceFirstMessageDtoId {PlaceFirstMessageDtoId} and templateId {TemplateId}.", logPrefix, syncServiceRequest.PlaceFirstMessageDto?.ID, templateId);
            return (responsePayload, errorInformation);
        }

        /// <summary>
        /// Reuses the earlier download only if its file still exists and its recorded version id
        /// equals the latest version id. Otherwise it does a full download again. A missing file
        /// costs no extra version lookup, while a stale file is deleted before the new one is
        /// fetched.
        /// </summary>
        private static async Task<(ConnectSyncToGuiOpenTemplateResponse ResponsePayload, ErrorInformation ErrorInformation)> HandleWhenTemplateIsAlreadyDownloaded(
            TemplateDownloadInformation downloadState,
            string logPrefix,
            ConnectSyncToGuiOpenTemplateResponse responsePayload,
            SyncServiceRequest syncServiceRequest,
            ErrorInformation errorInformation)
        {
            ExtractOpenTemplateParameters(syncServiceRequest, out _, out OpenTemplateRequestDto requestPayload);

            Log.LogInformation("{LogPrefix} Open Template | HandleWhenTemplateIsAlreadyDownloaded | Request for TemplateId: {TemplateId}", logPrefix, requestPayload.TemplateId);

            // The file system service is taken from the container, unlike the static File.Exists
            // used in Download.
            if (!ConnectSyncServicesContainer.GetService<global::Belridor.Gulliver.Infrastructure.Utilities.IFileSystem.IFileSystem>().Exists(downloadState.FilePath))
            {
                Log.LogInformation("{LogPrefix} Open Template | HandleWhenTemplateIsAlreadyDownloaded | file path is not valid or file does not exist at path {FilePath}", logPrefix, downloadState.FilePath);
                return await HandleDownloadNewTemplateAsync(syncServiceRequest, logPrefix, errorInformation, responsePayload);
            }

            // Makes the same two remote lookups as a download, the template detail and then its
            // latest artifact version, just to learn the current version id.
            var latestTemplateVersion = await GetLatestTemplateVersion(requestPayload, logPrefix, errorInformation);
            if (latestTemplateVersion == null)
            {
                return await HandleDownloadNewTemplateAsync(syncServiceRequest, logPrefix, errorInformation, responsePayload);
            }

            // Compares the latest Guid with the stored nullable version id. An entry recorded with
            // a null VersionId never matches, so it always leads to a new download.
            if (latestTemplateVersion.Id == downloadState.VersionId)
            {
                Log.LogInformation("{LogPrefix} Open Template | HandleWhenTemplateIsAlreadyDownloaded | File already exists for " +
                                   "TemplateId: {TemplateId} and latest VersionId " +
                                   ":{VersionId} at Path {FilePath} returning.", logPrefix, requestPayload.TemplateId, downloadState.VersionId, downloadState.FilePath);
                // The ErrorInformation passed in is dropped here, and CreateSuccessResponse
                // returns a fresh one.
                return CreateSuccessResponse(responsePayload, downloadState.FilePath);
            }
            Log.LogInformation("{LogPrefix} Open Template | HandleWhenTemplateIsAlreadyDownloaded | Delete  older version of template at path {FilePath}", logPrefix, downloadState.FilePath);

            // Deletes the old file before downloading, so if the download then fails, no file is
            // left at the old path. The cache entry still points to it until a later success
            // overwrites the entry.
            Utilities.DeleteFile(downloadState.FilePath);
          
            Log.LogInformation("{LogPrefix} Open Template | HandleWhenTemplateIsAlreadyDownloaded | Download latest version of template for TemplateId: {TemplateId} and versionId :{VersionId}.", logPrefix, requestPayload.TemplateId, latestTemplateVersion.Id);
            // The download handler fetches the template detail and the latest version again rather
            // than reusing latestTemplateVersion.
            return await HandleDownloadNewTemplateAsync(syncServiceRequest, logPrefix, errorInformation, responsePayload);

        }

        /// <summary>
        /// MetaData, when present, is a base folder to download into, and null becomes an empty
        /// string. Both casts are explicit, so a MetaData value that is not a string, or a payload
        /// that is not an open-template request, throws InvalidCastException.
        /// </summary>
        private static void ExtractOpenTemplateParameters(SyncServiceRequest syncServiceRequest, out string downloadedFilePath, out OpenTemplateRequestDto requestPayload)
        {
            downloadedFilePath = (string)syncServiceRequest.MetaData ?? string.Empty;
            PlaceFirstMessageDto messageData = syncServiceRequest.PlaceFirstMessageDto;
            requestPayload = (OpenTemplateRequestDto)messageData.Payload;
        }

        /// <summary>
        /// Mutates and returns the same responsePayload and errorInformation it was given. Failures
        /// are caught here and recorded in errorInformation, so callers see them as an Error
        /// payload, not as exceptions.
        /// </summary>
        private static async Task<(ConnectSyncToGuiOpenTemplateResponse ResponsePayload,ErrorInformation ErrorInformation)> HandleDownloadNewTemplateAsync(
            SyncServiceRequest syncServiceRequest,
            string logPrefix,
            ErrorInformation errorInformation,
            ConnectSyncToGuiOpenTemplateResponse responsePayload)
        {
            ExtractOpenTemplateParameters(syncServiceRequest, out string downloadedFilePath, out OpenTemplateRequestDto requestPayload);
            var templateId = requestPayload.TemplateId;

            Log.LogInformation("{LogPrefix} Open Template | HandleDownloadNewTemplateAsync | Started for templateId {TemplateId}.", logPrefix, templateId);
            TemplateArtifactVersionResponseDto templateArtifactVersionResponseDto = null;
            try
            {
                // Setting Operation before each step lets FillErrorInformation report the stage
                // that was running when an exception was thrown.
                errorInformation.Operation = Operation.LoadingTemplateDetail;
                var templateDetail = await GetTemplateAsync(requestPayload, CancellationToken.None, logPrefix, errorInformation);

                // A null template detail is not treated as an exception. The payload stays Error,
                // and errorInformation keeps Operation LoadingTemplateDetail with no other
                // details.
                if (templateDetail != null)
                {
                    Guid artifactId = templateDetail.ProjectDatabaseArtifact.Id;
                    // Created QueueId to download the files into.
                    string artifactQueueId = PlaceFirstUtilities.StripDelimiters(artifactId);
                    errorInformation.Operation = Operation.LoadingTemplateArtifactVersion;
                    templateArtifactVersionResponseDto = await GetTemplateArtifactAsync(requestPayload, artifactId, logPrefix, errorInformation);
                    // With no base folder, the path is built from the queue id and the version id.
                    // With a base folder, it is that folder combined with the artifact id in its
                    // default hyphenated Guid form.
                    if (string.IsNullOrEmpty(downloadedFilePath))
                    {
                        downloadedFilePath = Utilities.GetDownloadedFilePath(artifactQueueId, templateArtifactVersionResponseDto.Id);
                    }
                    else
                    {
                        downloadedFilePath = Path.Combine(downloadedFilePath, artifactId.ToString());
                    }

                    errorInformation.Operation = Operation.FileDownloading;
                    // A local request downloads nothing. The package's DownloadUrl becomes the
                    // template path, which replaces the path computed above.
                    if (requestPayload.IsLocal)
                    {
                        downloadedFilePath = templateArtifactVersionResponseDto?.DownloadUrl;
                    }
                    else
                    {
                        IFileDownloadService fileDownloadService = CommonServicesContainer.GetFileDownloadService();
                        Log.LogInformation("{LogPrefix}Open Template | Downloading file from {DownloadUrl}", logPrefix, templateArtifactVersionResponseDto?.DownloadUrl);
                        // A null artifact version response gives a null URL here. Any exception
                        // thrown during the download is caught by the handlers below.
                        await fileDownloadService.DownloadFileAsyncWithRetries(templateArtifactVersionResponseDto?.DownloadUrl, downloadedFilePath, CancellationToken.None);
                    }
                    // Path and success status are set only after the download awaited above has
                    // returned, so a failed download leaves the payload at Error.
                    responsePayload.TemplatePath = downloadedFilePath;
                    responsePayload.StatusCode = StatusCode.Success;

                    // Only cloud downloads are cached, so local templates are resolved again on
                    // every request.
                    if (!requestPayload.IsLocal)
                    {
                        UpdateTemplateDownloadStatusToCompleted(requestPayload.TemplateId, templateArtifactVersionResponseDto?.Id, responsePayload.TemplatePath);
                    }
                    Log.LogInformation("{LogPrefix}Open Template | File has been downloaded successfully at {DownloadedFilePath}.", logPrefix, downloadedFilePath);
                }
                else
                {
                    Log.LogInformation("{LogPrefix} Open Template | There were some issues fetching template {TemplateId} from Place Id: {PlaceId}", logPrefix, requestPayload.TemplateId, requestPayload.PlaceId);
                }
            }
            catch (WebException webEx)
            {
                ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, webEx);
                Log.LogError(webEx, "{LogPrefix} Open Template | File to be downloaded does not exist or there was some problem with url", logPrefix);
            }
            catch (ServiceRequestFailureException sfEx)
            {
                ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, sfEx);
                // Only this failure type copies its FailureType into the payload's ErrorType. Web
                // and other exceptions fill errorInformation alone.
                responsePayload.ErrorType = sfEx.FailureType;
                Log.LogError(sfEx, "{LogPrefix} Open Template | File download failed due to ServiceRequestFailureException {FailureType}", logPrefix, Enum.GetName(typeof(ServiceRequestFailureType), sfEx.FailureType));
            }
            catch (Exception ex)
            {
                ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, ex);
                Log.LogError(ex, "{LogPrefix} Open Template | File download failed", logPrefix);
            }
            Log.LogInformation("{LogPrefix} Open Template | HandleDownloadNewTemplateAsync | Download request completed for PlaceFirstMessageDtoId {PlaceFirstMessageDtoId} and templateId {TemplateId} VersionId {VersionId} File Path {TemplatePath}", logPrefix, syncServiceRequest.PlaceFirstMessageDto?.ID, templateId, templateArtifactVersionResponseDto?.Id, responsePayload.TemplatePath);

            return (responsePayload, errorInformation);

        }

        /// <summary>
        /// Resolves the template detail and then asks for the latest artifact version of its
        /// project database artifact. Any exception from either lookup reaches the caller
        /// unchanged.
        /// </summary>
        private static async Task<TemplateArtifactVersionResponseDto> GetLatestTemplateVersion(OpenTemplateRequestDto requestPayload, string logPrefix, ErrorInformation errorInformation)
        {
            var tmpl = await GetTemplateAsync(requestPayload, CancellationToken.None, logPrefix, errorInformation);
            if (tmpl == null)
            {
                return null;
            }
            Guid artifactId = tmpl.ProjectDatabaseArtifact.Id;
            TemplateArtifactVersionResponseDto templateArtifactVersionResponseDto = await GetTemplateArtifactAsync(requestPayload, artifactId, logPrefix, errorInformation);
            return templateArtifactVersionResponseDto;
        }

        /// <summary>
        /// Records a finished download as Completed with the given path and version. This is what
        /// later allows HandleWhenTemplateIsAlreadyDownloaded to reuse the file.
        /// </summary>
        private static void UpdateTemplateDownloadStatusToCompleted(Guid templateId, Guid? templateVersionId, string filePath)
        {
            TemplateDownloadInformation updatedInfo = new TemplateDownloadInformation()
            {
                FilePath = filePath,
                DownloadStatus = RequestProcessorStatus.Completed,
                VersionId = templateVersionId
            };
            AddOrUpdateTemplateDownloadStatus(templateId, updatedInfo);
        }

        /// <summary>
        /// On first add, it stores a copy of updatedInfo rather than the instance passed in. On
        /// update, it changes the existing instance in place, so anyone already holding that object
        /// sees the new values.
        /// </summary>
        private static TemplateDownloadInformation AddOrUpdateTemplateDownloadStatus(Guid templateId, TemplateDownloadInformation updatedInfo)
        {
            return templateDownloadStatuses.AddOrUpdate(
                      templateId,
                      key => new TemplateDownloadInformation() { FilePath = updatedInfo.FilePath, DownloadStatus = updatedInfo.DownloadStatus, VersionId = updatedInfo.VersionId },
                      (key, oldValue) =>
                      {
                          // The update delegate may run more than once under contention. Because
                          // it only assigns the same three values, running it again leaves the
                          // same result.
                          lock (oldValue)
                          {
                              oldValue.FilePath = updatedInfo.FilePath;
                              oldValue.DownloadStatus = updatedInfo.DownloadStatus;
                              oldValue.VersionId = updatedInfo.VersionId;
                          }
                          return oldValue;
                      });
        }

        /// <summary>
        /// Marks the payload successful with the reused path. The returned ErrorInformation is new
        /// and contains only Operation FileDownloading.
        /// </summary>
        private static (ConnectSyncToGuiOpenTemplateResponse Response, ErrorInformation ErrorInformation) CreateSuccessResponse(ConnectSyncToGuiOpenTemplateResponse response, string filePath)
        {
            response.StatusCode = StatusCode.Success;
            response.TemplatePath = filePath;
            return (response, new ErrorInformation { Operation = Operation.FileDownloading });
        }
        /// <summary>
        /// Chooses the source from IsLocal: the local package service or the cloud template API.
        /// Exceptions are logged without the log prefix and rethrown with "throw;", which keeps the
        /// original stack trace.
        /// </summary>
        internal static async Task<TemplateResponseDto> GetTemplateAsync(OpenTemplateRequestDto requestPayload, CancellationToken cancellationToken, string logPrefix, ErrorInformation errorInformation)
        {
            try
            {
                if (requestPayload.IsLocal)
                {
                    // The local lookup receives errorInformation, so it can record details itself.
                    // The cloud lookup does not.
                    return LocalPackageDataService.GetTemplate(requestPayload, errorInformation);
                }
                else
                {
                    return await GetTemplateFromCloud(requestPayload, logPrefix, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Open Template | An error occurred while fetching template details.");
                throw;
            }
        }
        /// <summary>
        /// Fetches template details for the place and template id from the cloud API. Failures are
        /// logged, with the failure type name when available, and rethrown to the caller.
        /// </summary>
        private static async Task<TemplateResponseDto> GetTemplateFromCloud(OpenTemplateRequestDto requestPayload, string logPrefix, CancellationToken cancellationToken)
        {
            TemplateResponseDto templateDetail;
            try
            {
                var placeId = requestPayload.PlaceId;
                var templateId = requestPayload.TemplateId;
                Log.LogInformation("{LogPrefix}Open Template | Fetching template using placeId {PlaceId} and templateId {TemplateId}", logPrefix, placeId, templateId);
                ITemplateApiService template = TelsaTraContainer.GetTemplateApiService();
                Log.LogInformation("{LogPrefix}Open Template | Sending request to fetch template using placeId : {PlaceId} and templateId: {TemplateId}", logPrefix, placeId, templateId);
                // The cancellation token is passed through, though every caller in this class
                // supplies CancellationToken.None.
                templateDetail = await template.GetTemplateAsync(placeId, templateId, cancellationToken);
                Log.LogInformation("{LogPrefix}Open Template | Template received : {TemplateResponseDto}", logPrefix, templateDetail);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "{LogPrefix}Open Template | Unable to get the template due to ServiceRequestFailureException {FailureType}", logPrefix, Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "{LogPrefix}Open Template | Unable to get the template", logPrefix);
                throw;
            }
            return templateDetail;
        }
        /// <summary>
        /// Resolves the latest version of an artifact, either from the package at PackagePath or
        /// from the cloud. Exceptions are logged and rethrown, and the download handler is where
        /// they are turned into error information.
        /// </summary>
        internal static async Task<TemplateArtifactVersionResponseDto> GetTemplateArtifactAsync(OpenTemplateRequestDto requestDto, Guid artifactId,  string logPrefix, ErrorInformation errorInformation)
        {
            try
            {
                if (requestDto.IsLocal)
                {
                    // The local package lookup is given the "Templates" category and a log prefix
                    // of its own to search and log with.
                    return LocalPackageDataService.GetTemplateArtifactVersion(
                        artifactId,
                        requestDto.PackagePath,
                        errorInformation,
                        "Templates",
                        "LocalMode | Open Local Template |");
                }
                return await GetTemplateArtifactFromCloud(requestDto, artifactId, logPrefix);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "{LogPrefix}Open Template | Unable to get the template artifact", logPrefix);
                throw;
            }
        }
        /// <summary>
        /// Asks the versioned-artifact API for the latest version of the artifact under this place
        /// and template. Failures are logged and rethrown.
        /// </summary>
        private static async Task<TemplateArtifactVersionResponseDto> GetTemplateArtifactFromCloud(OpenTemplateRequestDto requestDto, Guid artifactId, string logPrefix)
        {
            TemplateArtifactVersionResponseDto templateArtifactVersionResponseDto;
            try
            {
                var placeId = requestDto.PlaceId;
                var templateId = requestDto.TemplateId;
                ITemplateApiService template = TelsaTraContainer.GetTemplateApiService();
                ITemplatedArtifactVersionApiService templateVersionAPI = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
                Log.LogInformation("{LogPrefix}Open Template | Sending request to fetch template artifact using placeId : {PlaceId} and templateId : {TemplateId} and artifactId : {ArtifactId}", logPrefix, placeId, templateId, artifactId);
                // The template API service is passed into the version API call along with the
                // place, template and artifact ids.
                templateArtifactVersionResponseDto = await templateVersionAPI.GetTemplatedArtifactLatestVersionAsync(placeId, templateId, artifactId, template);
                Log.LogInformation("{LogPrefix}Open Template | Template Artifact received : {TemplateArtifactVersionResponseDto}", logPrefix, templateArtifactVersionResponseDto);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "{LogPrefix}Open Template | Unable to get the template artifact due to ServiceRequestFailureException {FailureType}", logPrefix, Enum.GetName(typeof(ServiceRequestFailureType), ex.FailureType));
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "{LogPrefix}Open Template | Unable to get the template artifact", logPrefix);
                throw;
            }
            return templateArtifactVersionResponseDto;
        }
    }
}
