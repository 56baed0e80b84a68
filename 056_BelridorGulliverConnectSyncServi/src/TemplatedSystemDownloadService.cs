/*
 * Answers a request to open a templated system: it loads the system record, finds the project-file
 * version to use, obtains that file and returns a response message pointing to where the file
 * lies. GetTemplatedSystem blocks on DownloadTemplatedSystem, which runs three stages in order:
 * fetching the system, resolving the artifact version and downloading. It records the current
 * stage in a shared ErrorInformation. Each lookup takes either the local-package route or the
 * cloud route, depending on the request's IsLocal flag. Errors are caught in
 * DownloadTemplatedSystem, where they fill the error record and leave the response status at
 * Error.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using static Belridor.Gulliver.PlaceFirst.PlaceFirstUtilities;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.ConnectSyncService;

[BelridorLogging]
public static partial class TemplatedSystemDownloadService
{
    private static ILogger Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Fetches and downloads the templated system
    /// </summary>
    public static (PlaceFirstMessageDto, ProcessingResult) GetTemplatedSystem(SyncServiceRequest syncServiceMessageData)
    {
        var message = syncServiceMessageData.PlaceFirstMessageDto;

        (var responsePayload, var errorInformation) = DownloadTemplatedSystem(syncServiceMessageData).Result;
        
        // Starts as Error and becomes Success only when the payload's path names an existing file;
        // File.Exists returns false for a null path, so a missing payload or path keeps Error.
        var processingResult = new ProcessingResult { ProcessingResultStatus = ProcessingResultStatus.Error };
        
        // The response reuses the request's ID so the receiver can match it to the request, and it
        // carries the payload even on failure.
        var notification = new PlaceFirstMessageDto
        {
            MessageType = PlaceFirstMessageTypeEnum.MsgTypeXCAPIConnectionOpenSync.ToString(),
            ID = message.ID,
            Payload = responsePayload
        };
        if (File.Exists(responsePayload?.TemplatedSystemPath))
        {
            processingResult.ProcessingResultStatus = ProcessingResultStatus.Success;
        }
        // The error record is attached whether or not the file exists.
        processingResult.ErrorInformation = errorInformation;

        return (notification, processingResult);
    }

    /// <summary>
    /// Download the templated system using the parameters
    /// </summary>
    private static async Task<(ConnectSyncToGuiOpenTemplatedSystemResponse, ErrorInformation)> DownloadTemplatedSystem(SyncServiceRequest syncServiceRequest)
    {
        var messageDto = syncServiceRequest.PlaceFirstMessageDto;
        var logPrefix = syncServiceRequest.LogPrefix;
        // MetaData is an optional target folder; when it is empty, a default path is built below.
        // This cast and the payload cast sit outside the try, so a value of the wrong type throws
        // to the caller instead of filling errorInformation.
        string downloadedFilePath = (string)syncServiceRequest.MetaData;
        // The payload stays Error until every step succeeds, so each early return or caught
        // exception leaves it at Error.
        var responsePayload = new ConnectSyncToGuiOpenTemplatedSystemResponse
        {
            StatusCode = Belridor.Gulliver.PlaceFirst.MessagePayload.StatusCode.Error
        };
        var errorInformation = new ErrorInformation();

        var requestPayload = (OpenTemplatedSystemRequestDto)messageDto.Payload;
        try
        {
            var systemId = requestPayload.SystemId;
            Log.LogInformation("{LogPrefix}Open Templated System | Fetching templated system using systemID {SystemId}",
                        logPrefix, systemId);
            // Operation is set before each stage so the error record names the stage that was
            // running when a step fails.
            errorInformation.Operation = Belridor.Gulliver.PlaceFirst.MessagePayload.Operation.GetTemplatedSystemFromCloud;
            var templatedSystemResponseDto = await GetTemplatedSystemAsync(requestPayload, errorInformation, CancellationToken.None);
            if (templatedSystemResponseDto != null)
            {
                // A missing project reference falls back to Guid.Empty rather than throwing.
                var artifactId = templatedSystemResponseDto.ProjectDatabaseArtifactReference?.Id ?? Guid.Empty;
                var projectId = StripDelimiters(artifactId);
                // With no folder given, the default path comes from the project ID with delimiters
                // stripped plus the request timestamp. With a folder, the file goes into it under
                // the artifact ID in its default hyphenated form; for example, a folder C:\Temp
                // gives C:\Temp\ followed by that ID.
                if (string.IsNullOrEmpty(downloadedFilePath))
                {
                    downloadedFilePath = Utilities.GetDownloadedFilePath(projectId, messageDto.Timestamp);
                }
                else
                {
                    downloadedFilePath = Path.Combine(downloadedFilePath, artifactId.ToString());
                }
                errorInformation.Operation = Belridor.Gulliver.PlaceFirst.MessagePayload.Operation.GetTemplatedArtifactVersion;
                var templatedArtifactVersionResponseDto = await GetTemplatedArtifactVersionAsync(logPrefix, errorInformation, requestPayload, templatedSystemResponseDto);
                // No usable version ends the flow without an exception, returning the Error
                // payload and the error record as it stands.
                if (templatedArtifactVersionResponseDto == null)
                {
                    return (responsePayload, errorInformation);
                }
                errorInformation.Operation = Belridor.Gulliver.PlaceFirst.MessagePayload.Operation.DownloadTemplatedSystem;
                Log.LogInformation("{LogPrefix}Open Templated System | Downloading file from {DownloadUrl}",
                                logPrefix, templatedArtifactVersionResponseDto.DownloadUrl);
                // In local mode the version's DownloadUrl is used directly as the file path,
                // replacing the path computed above, and nothing is copied; the success check in
                // GetTemplatedSystem then tests that package file.
                if (requestPayload.IsLocal)
                {
                    downloadedFilePath = templatedArtifactVersionResponseDto.DownloadUrl;
                }
                else
                {
                    var fileDownloadService = CommonServicesContainer.GetFileDownloadService();
                    await fileDownloadService.DownloadFileAsyncWithRetries(templatedArtifactVersionResponseDto?.DownloadUrl,
                                    downloadedFilePath, CancellationToken.None);
                }
                Log.LogInformation("{LogPrefix}Open Templated System | File has been downloaded successfully at {DownloadedFilePath}.", 
                    logPrefix, downloadedFilePath);
                // Path and Success are set only after the file is in place, so the two always
                // change together.
                responsePayload.TemplatedSystemPath = downloadedFilePath;
                responsePayload.StatusCode = Belridor.Gulliver.PlaceFirst.MessagePayload.StatusCode.Success;
            }
            else
            {
                Log.LogInformation("{LogPrefix}Open Templated System | There were some issues fetching templated system for system ID: {SystemId}", logPrefix, systemId);
            }

        }
        catch (System.Net.WebException e)
        {
            // Each handler fills the error record and logs; none changes the Error status, and the
            // catch order keeps WebException and the typed failure out of the general handler.
            ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, e);
            Log.LogError(e, "{LogPrefix}Open Templated System | File to be downloaded does not exist or there was some problem with url", logPrefix);
        }
        catch (ServiceRequestFailureException e)
        {
            ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, e);
            // Only this failure copies its type into the payload, letting the receiver tell kinds
            // of service failure apart.
            responsePayload.ErrorType = e.FailureType;
            Log.LogError(e, "{LogPrefix}Open Templated System | File download failed due to ServiceRequestFailureException {FailureType}",
                logPrefix, Enum.GetName(typeof(ServiceRequestFailureType), e.FailureType));
        }
        catch (Exception e)
        {
            ConnectSyncServiceNotificationsGenerator.FillErrorInformation(errorInformation, e);
            Log.LogError(e, "{LogPrefix}Open Templated System | File download failed", logPrefix);
        }
        return (responsePayload, errorInformation);
    }
    private static async Task<TemplateArtifactVersionResponseDto> GetTemplatedArtifactVersionAsync(string logPrefix, ErrorInformation errorInformation, OpenTemplatedSystemRequestDto requestPayload, TemplatedSystemDTO templatedSystemResponseDto)
    {
        TemplateArtifactVersionResponseDto templatedArtifactVersionResponseDto;
        // With no original version href, the latest version is looked up through the local or
        // cloud route. With one, that exact version is fetched from the cloud API, even when the
        // request is local.
        if (templatedSystemResponseDto.OriginalProjectDatabaseArtifactVersionHref == null)
        {
            templatedArtifactVersionResponseDto = await GetTemplatedSystemArtifactAsync(requestPayload, templatedSystemResponseDto, logPrefix, errorInformation, CancellationToken.None);
        }
        else
        {
            templatedArtifactVersionResponseDto = await TelsaTraContainer.GetTemplatedArtifactVersionAPIService()
                                .GetTemplatedArtifactVersionAsync(templatedSystemResponseDto.OriginalProjectDatabaseArtifactVersionHref,
                                CancellationToken.None);
        }

        return templatedArtifactVersionResponseDto;
    }

    internal static async Task<TemplatedSystemDTO> GetTemplatedSystemAsync(OpenTemplatedSystemRequestDto requestPayload, ErrorInformation errorInformation, CancellationToken cancellationToken)
    {
        try
        {
            // Errors from either route are logged here and rethrown; the cloud route has already
            // logged its own, so a cloud failure is logged twice.
            if (requestPayload.IsLocal)
            {
                return LocalPackageDataService.GetTemplatedSystem(requestPayload, errorInformation);
            }
            else
            {
                return await TemplatedProjectCommonService.GetTemplatedSystemFromCloudAsync(requestPayload.SystemId, cancellationToken);
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "Open Templated System | An error occurred while fetching templated system details.");
            throw;
        }
    }

    internal static async Task<TemplateArtifactVersionResponseDto> GetTemplatedSystemArtifactAsync(OpenTemplatedSystemRequestDto openTemplatedSystemRequestDto, TemplatedSystemDTO templatedSystemDTO, string logPrefix, ErrorInformation errorInformation, CancellationToken cancellationToken)
    {
        try
        {
            if (openTemplatedSystemRequestDto.IsLocal)
            {
                // The local route reads the version from the package at PackagePath, passing the
                // fixed category "Systems" and its own log prefix in place of logPrefix.
                return LocalPackageDataService.GetTemplateArtifactVersion(templatedSystemDTO.ProjectDatabaseArtifactReference?.Id ?? Guid.Empty, openTemplatedSystemRequestDto.PackagePath, errorInformation, "Systems", "LocalMode | Open Local Templated System |");
            }
            else
            {
                return await GetTemplateArtifactFromCloudAsync(templatedSystemDTO, cancellationToken, logPrefix);
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "{LogPrefix}Open Templated System | Unable to get the template artifact", logPrefix);
            throw;
        }
    }

    /// <summary>
    /// Asks the version API for the latest version of the system's project artifact, identified by
    /// place, system and artifact IDs, and hands it the system API service as well; every failure
    /// is logged and rethrown.
    /// </summary>
    private static async Task<TemplateArtifactVersionResponseDto> GetTemplateArtifactFromCloudAsync(TemplatedSystemDTO templatedSystemDto, CancellationToken cancellationToken, string logPrefix)
    {
        TemplateArtifactVersionResponseDto templatedArtifactResponseDto;
        var placeId = templatedSystemDto.PlaceId;
        // A missing reference again falls back to Guid.Empty, which is then sent in the request.
        var artifactId = templatedSystemDto.ProjectDatabaseArtifactReference?.Id ?? Guid.Empty; 
        var systemId = templatedSystemDto.Id;
        try
        {
            var templatedSystemApiService = TelsaTraContainer.GetTemplatedSystemApiService();
            var templatedSystemArtifactApiService = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
            Log.LogInformation("{LogPrefix}Open Templated System | Sending request to fetch templated system artifact using placeId : {PlaceId} and artifactID : {ArtifactId} and SystemID : {SystemId}", logPrefix, placeId, artifactId, systemId);

            templatedArtifactResponseDto = await templatedSystemArtifactApiService.GetTemplatedArtifactLatestVersionAsync(placeId, systemId, artifactId, templatedSystemApiService, cancellationToken);
            Log.LogInformation("{LogPrefix}Open Templated System | Templated system Artifact received : {TemplateArtifactVersionResponseDto}",
                logPrefix, templatedArtifactResponseDto);
        }
        catch (ServiceRequestFailureException e)
        {
            Log.LogError(e,
                "{LogPrefix}Open Templated System | Unable to get the templated system artifact due to ServiceRequestFailureException {FailureType}",
                logPrefix, Enum.GetName(typeof(ServiceRequestFailureType), e.FailureType));
            throw;
        }
        catch (Exception e)
        {
            Log.LogError(e, "{LogPrefix}Open Templated System | Unable to get the templated system artifact", logPrefix);
            throw;
        }

        return templatedArtifactResponseDto;
    }
}
