/*
 * Answers a GUI request to open an artifact by producing a local file path for it, choosing
 * between a copy of the newest queued save and a fresh fetch. GetArtifact wraps the answer in a
 * response message and judges success only by whether the returned file exists.
 * GetOpenArtifactResponse picks the source: a request for an older version or a local template
 * always fetches, a place with a pending template upload is refused, and the queued file is used
 * only when the machine is offline or an upload for its GUI GUID is still pending. Fetching goes
 * through GetArtifactFile, which resolves the artifact record via GetArtifactAsync and downloads
 * the blob unless it is local. The "Save" request group is the shared state consulted for queued
 * saves.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public static partial class PlaceFirstDownloadService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Handle to the "Save" request group, through which queued save requests are looked up by
        /// GUI GUID; this file only reads from it.
        /// </summary>
        private static readonly RequestGroupService groupServiceForUpload = RequestGroupService.GetInstance("Save");

        public static (PlaceFirstMessageDto, ProcessingResult) GetArtifact(SyncServiceRequest syncServiceMessageData)
        {
            PlaceFirstMessageDto placeFirstMessageDto = syncServiceMessageData.PlaceFirstMessageDto;
            // Starts as Error and is raised to Success only by the file check below, so a response
            // without a usable file still yields Error.
            ProcessingResult processingResult = new()
            {
                ProcessingResultStatus = ProcessingResultStatus.Error
            };
            ErrorInformation errorInformation = null;
            Log.LogInformation("Open artifact process begin:");
            ConnectSyncToGuiOpenArtifactResponseDto openArtifactResponse = GetOpenArtifactResponse(placeFirstMessageDto);

            // Carries the request's ID and is returned whatever the outcome of the open.
            PlaceFirstMessageDto openArtifactResponseDto = new()
            {
                MessageType = PlaceFirstMessageTypeEnum.ConnectSyncToGuiOpenArtifactResponse.ToString(),
                ID = placeFirstMessageDto.ID,
                Payload = openArtifactResponse
            };

            // File.Exists returns false for null, so a missing response or path counts as failure;
            // for example, a queued copy whose source file was gone returns a Success payload with
            // a null path, and this check still reports Error.
            if (File.Exists(openArtifactResponse?.LocalFilePath))
            {
                processingResult.ProcessingResultStatus = ProcessingResultStatus.Success;
            }

            processingResult.ErrorInformation = errorInformation;
            return (openArtifactResponseDto, processingResult);
        }

        private static ConnectSyncToGuiOpenArtifactResponseDto GetOpenArtifactResponse(PlaceFirstMessageDto messageDto)
        {
            // Only an OpenArtifactRequestDto can be served; any other payload type, or null, gets
            // a plain Failure without touching the queue or the network.
            if (messageDto.Payload is not OpenArtifactRequestDto openArtifactRequestDto)
            {
                Log.LogInformation("Artifact cannot be opened as message payload is in incorrect format");
                return new ConnectSyncToGuiOpenArtifactResponseDto
                {
                    StatusCode = StatusCode.Error
                };
            }

            if (RequestCannotOpenFileFromQueue(openArtifactRequestDto))
            {
                Log.LogInformation("Request is not eligible to open from the queue, so getting artifact with ID {ArtifactId}",
                        openArtifactRequestDto.ArtifactID);
                // .Result blocks this thread until the fetch finishes; GetArtifactFile catches its
                // own exceptions, so the wait yields a payload rather than throwing for download
                // errors.
                return GetArtifactFile(messageDto).Result;
            }

            // Checked before the queue lookup, so a pending template upload for the place refuses
            // the open even when a queued save for the artifact exists.
            if (ShouldBlockOpenDueToTemplateUpload(openArtifactRequestDto.PlaceID))
            {
                Log.LogInformation("Pending upload found for myRoomXC place {PlaceId}, so blocking opening artifact {ArtifactId}",
                    openArtifactRequestDto.PlaceID, openArtifactRequestDto.ArtifactID);
                return new ConnectSyncToGuiOpenArtifactResponseDto
                {
                    StatusCode = StatusCode.Error,
                    ErrorInformation = new ErrorInformation { Code = "UploadInProgress" }
                };
            }

            // new Guid throws on a malformed ArtifactID or queued GuiGuid, and nothing in this
            // file catches it.
            SaveArtifactRequestDto latestQueueEntry = GetLatestQueueEntry(new Guid(openArtifactRequestDto.ArtifactID));
            bool didFindLatestQueueEntry = latestQueueEntry != null;
            Guid guiGuidFromLatestQueueEntry = didFindLatestQueueEntry ? new Guid(latestQueueEntry.GuiGuid) : Guid.Empty;
            if (didFindLatestQueueEntry && ShouldUseFileInQueue(guiGuidFromLatestQueueEntry))
            {
                Log.LogInformation("Opening file from queue for artifact ID {ArtifactId}", openArtifactRequestDto.ArtifactID);
                // The GUI receives a copy under the download folder, named from the stripped GUI
                // GUID and the message timestamp, so the queued file awaiting upload is not the
                // one opened.
                string copiedFilePath = CopyFileFromQueue(messageDto.Timestamp, latestQueueEntry.LocalFilePath, guiGuidFromLatestQueueEntry);
                return new ConnectSyncToGuiOpenArtifactResponseDto
                {
                    StatusCode = StatusCode.Success,
                    LocalFilePath = copiedFilePath,
                    ArtifactGuiGuid = guiGuidFromLatestQueueEntry,
                    ArtifactVersion = latestQueueEntry.ArtifactVersion
                };
            }

            // Reached when no queue entry exists, or when online with nothing pending for its GUI
            // GUID.
            return GetArtifactFile(messageDto).Result;
        }

        /// <summary>
        /// True when IsLatest is false or IsLocal is true; either one sends the request straight to
        /// GetArtifactFile, skipping both the template-upload block and the queue.
        /// </summary>
        private static bool RequestCannotOpenFileFromQueue(OpenArtifactRequestDto openArtifactRequestDto)
        {
            if (!openArtifactRequestDto.IsLatest)
            {
                return true;
            }

            if (openArtifactRequestDto.IsLocal)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An unparseable place ID never blocks; otherwise it asks whether an upload tagged
        /// "myRoomXC" is pending for that place.
        /// </summary>
        private static bool ShouldBlockOpenDueToTemplateUpload(string placeIdString)
        {
            if (!Guid.TryParse(placeIdString, out Guid placeId))
            {
                return false;
            }

            return PlaceFirstCommonUploadService.IsUploadPendingForPlace(placeId, "myRoomXC");
        }

        /// <summary>
        /// Follows the artifact ID to its pending GUI GUID, then to the last request queued under
        /// that GUID in the Save group, and returns its save payload; each missing link, or a last
        /// request that is not a save, returns null.
        /// </summary>
        public static SaveArtifactRequestDto GetLatestQueueEntry(Guid artifactId)
        {
            string pendingUploadGuiGuid = PlaceFirstUploadService.GetPendingRequestGuiGuid(artifactId);
            if (string.IsNullOrEmpty(pendingUploadGuiGuid))
            {
                Log.LogInformation("No pending queue GUID found for artifact {ArtifactId}", artifactId);
                return null;
            }

            SyncServiceRequest lastRequest = groupServiceForUpload.GetLastMemberFromQueue(pendingUploadGuiGuid);
            if (lastRequest == null)
            {
                Log.LogInformation("No pending queue entry found for artifact {ArtifactId} and GUIGUID {PendingRequestGuiGuid}",
                    artifactId, pendingUploadGuiGuid);
                return null;
            }

            // The is-not pattern also fails when Payload is null, so a null payload is logged as
            // the wrong type.
            if (lastRequest.PlaceFirstMessageDto.Payload is not SaveArtifactRequestDto saveArtifactRequestDto)
            {
                Log.LogWarning("Pending queue entry for artifact {ArtifactId} is unexpectedly not a {RequestType}",
                    artifactId, nameof(SaveArtifactRequestDto));
                return null;
            }

            Log.LogInformation("Latest pending queue entry found for artifact {ArtifactId}. File path: {FilePath}",
                artifactId, saveArtifactRequestDto.LocalFilePath);
            return saveArtifactRequestDto;
        }

        /// <summary>
        /// Offline is checked first so no queue scan happens when the answer is already yes;
        /// otherwise the queue for this GUI GUID must hold a save that includes an upload.
        /// </summary>
        private static bool ShouldUseFileInQueue(Guid guiGuid)
        {
            // Logging separately so it's easy to tell these criteria apart
            if (!RemoteServiceUtilities.GetInternetStatus())
            {
                Log.LogInformation("Should use queued file for GUID {GuiGuid}? CSS lacks internet, so yes", guiGuid);
                return true;
            }

            if (IsUploadPendingForGuid(guiGuid))
            {
                Log.LogInformation("Should use queued file for GUID {GuiGuid}? An upload is pending, so yes", guiGuid);
                return true;
            }
            Log.LogInformation("Should use queued file for GUID {GuiGuid}? Met no criteria, so no", guiGuid);
            return false;
        }

        private static bool IsUploadPendingForGuid(Guid guiGuid)
        {
            string strippedGuiGuidString = PlaceFirstUtilities.StripDelimiters(guiGuid);
            // Group members are keyed by the GUID with delimiters stripped, so the key must be
            // built the same way; TryGetValue leaves requestProcessor null when the GUID has no
            // queue.
            groupServiceForUpload.GetGroupQueueMembers().TryGetValue(strippedGuiGuidString, out var requestProcessor);

            if (requestProcessor == null)
            {
                return false;
            }

            // Non-save payloads in the queue are skipped by OfType; a queue holding only saves
            // that do not include an upload counts as nothing pending.
            return requestProcessor.GetMembers().Select(request => request.PlaceFirstMessageDto.Payload)
                .OfType<SaveArtifactRequestDto>().Any(PlaceFirstUtilities.RequestIncludesUpload);
        }

        private static string CopyFileFromQueue(string timestamp, string saveFilePath, Guid guiGuid)
        {
            string strippedGuiGuidString = PlaceFirstUtilities.StripDelimiters(guiGuid);
            string openFilePath = null;

            try
            {
                // Both the source file and a non-empty stripped GUID are required; otherwise
                // nothing is copied and null is returned.
                if (File.Exists(saveFilePath) && !string.IsNullOrEmpty(strippedGuiGuidString))
                {
                    openFilePath = Utilities.GetDownloadedFilePath(strippedGuiGuidString, timestamp);
                    Log.LogInformation("Queue entry exists for GUID {StrippedGuidString}; copying from {SaveFilePath} to {OpenFilePath}",
                                       strippedGuiGuidString, saveFilePath, openFilePath);
                    File.Copy(saveFilePath, openFilePath, true);
                }
                else
                {
                    Log.LogWarning("Queue entry file path - {SaveFilePath} - does not exist for GUID {StrippedGuidString}",
                                  saveFilePath, strippedGuiGuidString);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Error occurred while getting/copying pending upload file {SaveFilePath} to {OpenFilePath}",
                             saveFilePath, openFilePath);
            }

            // If File.Copy throws, the target path assigned before it is still returned, leaving
            // the caller's File.Exists check to decide success.
            return openFilePath;
        }

        /// <summary>
        /// The payload starts as Failure and gains a path, version and GUI GUID only after every
        /// step has succeeded, so any caught exception returns a Failure payload with no path.
        /// </summary>
        private static async Task<ConnectSyncToGuiOpenArtifactResponseDto> GetArtifactFile(PlaceFirstMessageDto messageDto)
        {
            ConnectSyncToGuiOpenArtifactResponseDto payload = new() { StatusCode = StatusCode.Error };
            ErrorInformation errorInformation = new();

            try
            {
                // The as cast is not null-checked here; GetOpenArtifactResponse has already
                // confirmed the payload type on every path that calls this.
                OpenArtifactRequestDto openArtifactRequestDto = messageDto.Payload as OpenArtifactRequestDto;
                string artifactUrl = openArtifactRequestDto.ArtifactHref;
                Log.LogInformation("Fetching artifact using href {ArtifactHref}", artifactUrl);

                errorInformation.Operation = Operation.ArtifactAcquisition;
                var artifactDto = await GetArtifactAsync(openArtifactRequestDto, default);
                Log.LogInformation("Artifact has been fetched successfully {ArtifactDto}", JsonConvert.SerializeObject(artifactDto));

                Guid artifactGuid = Guid.Parse(openArtifactRequestDto.ArtifactID);
                string downloadedFilePath;
                if (openArtifactRequestDto.IsLocal)
                {
                    // Local uploads are already present on the machine. Filepath is stored in the db in the blob reference
                    downloadedFilePath = artifactDto.ArtifactBlobReference;
                }
                else
                {
                    IFileDownloadService fileDownloadService = CommonServicesContainer.GetFileDownloadService();

                    downloadedFilePath = Utilities.GetDownloadedFilePath(artifactDto, artifactGuid, messageDto.Timestamp);
                    Log.LogInformation("Downloading file from {ArtifactBlobReference}", artifactDto.ArtifactBlobReference);

                    errorInformation.Operation = Operation.DownloadArtifact;
                    await fileDownloadService.DownloadFileAsyncWithRetries(artifactDto.ArtifactBlobReference, downloadedFilePath, CancellationToken.None);
                    Log.LogInformation("File has been downloaded successfully at {DownloadedFilePath}", downloadedFilePath);
                }

                payload.LocalFilePath = downloadedFilePath;
                payload.StatusCode = StatusCode.Success;
                // VersionId comes from the artifact record; for local templates GetArtifactAsync
                // never sets it, so it stays at its default.
                payload.ArtifactVersion = artifactDto.VersionId;

                // Return the Guid from the last place/time the file was uploadded
                payload.ArtifactGuiGuid = artifactDto.GetArtifactGuiGuid() ?? artifactGuid;
            }
            catch (System.Net.WebException webexp)
            {
                Log.LogError(webexp, "File to be downloaded does not exist or there was some problem with url");
            }
            catch (ServiceRequestFailureException exp)
            {
                // Only this exception type passes a failure category back to the GUI through
                // ErrorType; web and other exceptions leave it unset.
                payload.ErrorType = exp.FailureType;
                Log.LogError(exp, "File download failed due to ServiceRequestFailureException {FailureType}", Enum.GetName(typeof(ServiceRequestFailureType), exp.FailureType));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "File download failed");
            }

            if (payload.StatusCode != StatusCode.Success)
            {
                payload.ErrorInformation = errorInformation;
            }

            return payload;
        }

        /// <summary>
        /// Resolves the artifact record either from the local package data for local templates or
        /// from the cloud API by href; errors are logged and rethrown so GetArtifactFile's handlers
        /// classify them.
        /// </summary>
        private static async Task<ArtifactDto> GetArtifactAsync(OpenArtifactRequestDto openArtifactRequestDto, CancellationToken cancellationToken)
        {
            try
            {
                string artifactUrl = openArtifactRequestDto.ArtifactHref;

                ArtifactDto artifactDto;

                if (openArtifactRequestDto.IsLocal)
                {
                    Guid artifactId = Guid.Parse(openArtifactRequestDto.ArtifactID);
                    // For a local template the download URL from the package data becomes the blob
                    // reference, which GetArtifactFile then uses directly as the file path.
                    var response = LocalPackageDataService.GetTemplateArtifactVersion(artifactId, openArtifactRequestDto.PackagePath, null, "Templates", "LocalMode | Open Local Template |");

                    artifactDto = new()
                    {
                        Id = artifactId,
                        ArtifactBlobReference = response.DownloadUrl,
                    };
                }
                else
                {
                    IArtifactApiService artifactApiService = TelsaTraContainer.GetArtifactApiService();
                    Log.LogInformation("Sending request to fetch artifact using href: {ArtifactHref}", artifactUrl);
                    artifactDto = await artifactApiService.GetArtifactAsync(artifactUrl, cancellationToken);
                    Log.LogInformation("Artifact received: {ArtifactDto}", JsonConvert.SerializeObject(artifactDto));
                }

                return artifactDto;
            }
            catch (ServiceRequestFailureException exp)
            {
                Log.LogError(exp, "Unable to get the artifact due to ServiceRequestFailureException {FailureType}", Enum.GetName(typeof(ServiceRequestFailureType), exp.FailureType));
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Unable to get the artifact");
                throw;
            }
        }
    }
}
