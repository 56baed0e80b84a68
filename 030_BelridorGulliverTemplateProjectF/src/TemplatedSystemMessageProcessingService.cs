/*
 * Decides how a request to open a templated lighting-control system should be handled, runs that
 * workflow, and turns every outcome into an OpenTemplatedSystemResult. OpenTemplatedSystem asks
 * the sync service for the workflow type through GetTemplateSystemWorkFlow, unless the caller
 * passes one in. It then either creates a new project from a downloaded template, opens the stored
 * system file, or downloads both the template and the system to apply template updates. Every
 * failure path goes through ShowErrorAndRefreshScreen, which clears the stored templated-system
 * details and, in standalone mode only, shows the message and refreshes the place screen.
 * Sync-service calls run on the thread pool and are waited on synchronously, so callers block
 * until each response arrives.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TemplateProjectFramework;

/// <summary>
/// Keeps one application mode for its whole lifetime; that mode picks the UI service at
/// construction and gates every UI event this class publishes.
/// </summary>
[BelridorLogging]
public class TemplatedSystemMessageProcessingService : ITemplatedSystemMessageProcessingService
{
    /// <summary>
    /// Error code the sync service reports when the place is still being uploaded;
    /// GetErrorMessageForDefaultCase matches it exactly to pick a more specific message than the
    /// generic unknown error.
    /// </summary>
    private const string UploadInProgressError = "UploadInProgress";
    private readonly ApplicationModeType currentApplicationMode;
    private readonly ITemplatedSystemUIService templatedSystemUIService;
    /// <summary>
    /// Resolved through the service locator on every access rather than cached, so each publish
    /// uses whatever messenger the locator returns at that moment.
    /// </summary>
    private IUIEventMessenger EventMessenger => Singleton<ServiceLocator>.Instance.GetEventMessenger();
    private static ILogger<TemplatedSystemMessageProcessingService> Log => BelridorLogging<TemplatedSystemMessageProcessingService>.Log;

    public TemplatedSystemMessageProcessingService(ApplicationModeType applicationMode)
    {
        this.currentApplicationMode = applicationMode;
        // The UI service is chosen once here from the mode, so the create, open and update
        // workflows all share the same mode-specific implementation.
        this.templatedSystemUIService = TemplatedProjectServicesContainer.GetTemplatedSystemUIService(this.currentApplicationMode);
    }

    /// <summary>
    /// Never returns null: when no branch produced a result, or an exception was caught, it returns
    /// an empty OpenTemplatedSystemResult, so callers must check its status instead of testing for
    /// null. Passing in a workflow response skips the round trip to the sync service.
    /// </summary>
    public OpenTemplatedSystemResult OpenTemplatedSystem(PlaceFirstMessageDto openTemplatedSystemRequestDto, TemplatedSystemWorkflowResponse templatedSystemWorkflowResponse = null)
    {
        OpenTemplatedSystemResult result = null;
        // The payload must be an OpenTemplatedSystemRequestDto; the as operator yields null for
        // any other type, and the following steps read its members directly.
        var openTemplatedSystemRequestDtoPayload = openTemplatedSystemRequestDto.Payload as OpenTemplatedSystemRequestDto;
        try
        {
            // Only the standalone host gets this project-opening notice, tagged as a templated
            // Synergy project, and it goes out before the workflow is known, so it is sent even
            // when the workflow later fails.
            if (this.currentApplicationMode == ApplicationModeType.UserInteractionMode)
            {
                var args = new UICommunicationEventArgs(
                    UIContext.Application,
                    UICommunicationType.ProjectOpening,
                    (isTemplatedSystemRelatedProject: true, productType: ProductType.Synergy));
                this.EventMessenger.PublishUICommunicationEvent(args);
            }
            // The package path must be replaced before the workflow request is built, because
            // GetTemplateSystemWorkFlow forwards this same payload object and DownloadTemplate
            // later copies PackagePath from it.
            if (openTemplatedSystemRequestDtoPayload.IsLocal) {
                openTemplatedSystemRequestDtoPayload.PackagePath = PlaceImportUIService.LocalPlacePackagePath;
                 Log.LogInformation("myRoomXC | Processing Open templated system request; Setting local package path to: {PackagePath}", openTemplatedSystemRequestDtoPayload.PackagePath);
            }
            
            // The ??= keeps a response supplied by the caller; only a null one triggers the
            // blocking sync-service query.
            templatedSystemWorkflowResponse ??= this.GetTemplateSystemWorkFlow(openTemplatedSystemRequestDto);
            // The null-conditional read sends a null response to the default branch, where it is
            // reported with the generic unknown-error text.
            switch (templatedSystemWorkflowResponse?.WorkflowType)
            {
                case OpenTemplatedSystemWorkflowType.CreateTemplatedSystem:
                    result = this.CreateConnectedTemplatedSystemProject(templatedSystemWorkflowResponse, openTemplatedSystemRequestDtoPayload);
                    break;
                case OpenTemplatedSystemWorkflowType.OpenTemplatedSystem:
                    result = this.OpenConnectedTemplatedSystemProject(openTemplatedSystemRequestDto, templatedSystemWorkflowResponse);
                    break;
                // Both update workflow types take the same path; this method makes no distinction
                // between checks and migration.
                case OpenTemplatedSystemWorkflowType.TemplatedSystemUpdateChecks:
                case OpenTemplatedSystemWorkflowType.ApplyUpdateOnTemplatedSystem:
                    result = this.ApplyUpdateOnTemplatedSystemProject(templatedSystemWorkflowResponse.TemplatedSystemDTO, openTemplatedSystemRequestDto, templatedSystemWorkflowResponse.AssociatedTemplateArtifactVersionId);
                    break;
                // Any other workflow type, or no response at all, is shown as an error and leaves
                // result null, so the caller receives an empty result.
                default:
                    this.ShowErrorAndRefreshScreen(GetErrorMessageForDefaultCase(templatedSystemWorkflowResponse));
                    break;
            }
        }
        catch (ServiceRequestFailureException serviceFailureException)
        {
            // A service failure maps its failure type to a specific localized message; every other
            // exception goes to the general handler below, which shows the unknown-error text.
            Log.LogError(serviceFailureException, "myRoomXC | Failed to open templated system: {SystemId} due to ServiceRequestFailureException: {FailureType}", openTemplatedSystemRequestDtoPayload.SystemId, serviceFailureException.FailureType);
            this.ShowErrorAndRefreshScreen(PlaceFirstUtilities.GetServiceErrorMessage(serviceFailureException.FailureType));
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "myRoomXC | Failed to open templated system: {SystemId}", openTemplatedSystemRequestDtoPayload.SystemId);
            this.ShowErrorAndRefreshScreen(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.myRoomXC_UnknownError, null));
        }

        return result ?? new OpenTemplatedSystemResult();
    }

    /// <summary>
    /// Builds a workflow-type request that reuses the original message ID and the same payload
    /// object, so the service sees any package path already set on it. Returns null when the
    /// response payload is not a TemplatedSystemWorkflowResponse.
    /// </summary>
    public TemplatedSystemWorkflowResponse GetTemplateSystemWorkFlow(PlaceFirstMessageDto openTemplatedSystemRequestDto)
    {
        var getTemplatedSystemWorkflowTypeRequest = new PlaceFirstMessageDto
        {
            ID = openTemplatedSystemRequestDto.ID,
            MessageType = PlaceFirstMessageTypeEnum.OpenTemplatedSystemCssRequest.ToString(),
            Payload = openTemplatedSystemRequestDto.Payload as OpenTemplatedSystemRequestDto
        };
        var guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
        // Task.Run moves the call onto the thread pool, and .Result blocks the calling thread
        // until the response arrives, wrapping any failure in an AggregateException.
        return Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(getTemplatedSystemWorkflowTypeRequest, typeof(TemplatedSystemWorkflowResponse))).Result.Payload as TemplatedSystemWorkflowResponse;
    }
    
    /// <summary>
    /// Clears the stored templated-system details in every mode, so a failed attempt leaves no
    /// partly set system state. The message box and place-screen refresh happen only in standalone
    /// mode; other modes get only the cleared state and whatever the returned result carries.
    /// </summary>
    private void ShowErrorAndRefreshScreen(string message)
    {
        TemplatedProjectServicesContainer.GetTemplatedSystemDBService().ClearTemplatedSystemDetails();

        if (this.currentApplicationMode == ApplicationModeType.UserInteractionMode)
        {
            TemplatedProjectServicesContainer.GetProjectTemplateUIService().ShowError(message);
            var args = new UICommunicationEventArgs(
                UICommunicationType.RefreshPlaceScreen,
                PlaceFirstUtilities.PlaceFirstScreen);
            this.EventMessenger.PublishUICommunicationEvent(args);
        }
    }

    /// <summary>
    /// The property pattern matches only a non-null response whose ErrorInformation is non-null and
    /// whose Code equals the upload-in-progress constant. A null response, or any other code, falls
    /// through to the unknown-error text.
    /// </summary>
    private static string GetErrorMessageForDefaultCase(TemplatedSystemWorkflowResponse templatedSystemWorkflowResponse)
    {
        if (templatedSystemWorkflowResponse is { ErrorInformation.Code: UploadInProgressError })
        {
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.myRoomXC_FailureToOpenSystemUploadInProgress, null);
        }

        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.myRoomXC_UnknownError, null);
    }

    /// <summary>
    /// First-time open: downloads the template and builds a new cloud-connected project from it.
    /// The result keeps its default status unless both the download and the UI service's create
    /// call succeed; a false from the create call sets no error details and shows no message here.
    /// </summary>
    private OpenTemplatedSystemResult CreateConnectedTemplatedSystemProject(TemplatedSystemWorkflowResponse workflowResponse, OpenTemplatedSystemRequestDto openSystemRequestPayload)
    {
        var result = new OpenTemplatedSystemResult();
        // Live edit is refused on a first open, because no downloaded templated system exists yet;
        // the user sees the localized message and the empty result is returned.
        if (openSystemRequestPayload.IsLiveEdit) {
            ShowErrorAndRefreshScreen(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.myRoomXC_LiveEditRequiresDownloadedTemplatedSystem, null));
            return result;
        }
        var templateFilePathResult = DownloadTemplate(workflowResponse.TemplatedSystemDTO, openSystemRequestPayload);
        // The pattern also covers a null download response, which goes to the else branch and is
        // reported as an unknown-reason failure.
        if (templateFilePathResult is { StatusCode: StatusCode.Success })
        {
            // The area ID and local flag come from the request, while the template version ID
            // comes from the workflow response.
            var cloudConnectedTemplatedSystemCreateRecord = new TemplatedSystemCreateRecord(workflowResponse.TemplatedSystemDTO, templateFilePathResult.TemplatePath, workflowResponse.AssociatedTemplateArtifactVersionId, openSystemRequestPayload.AreaId, openSystemRequestPayload.IsLocal);
            if (this.templatedSystemUIService.CreateCloudConnectedTemplatedSystem(cloudConnectedTemplatedSystemCreateRecord))
            {
                result.StatusCode = StatusCode.Success;
            }
        }
        else
        {
            result.ServiceRequestFailureType = templateFilePathResult?.ErrorType;
            Log.LogWarning("myRoomXC | Template File path could not been retrieved from Connect Sync Service. PlaceId : {PlaceId}, templateId: {TemplateId}, systemId: {SystemId}",
                workflowResponse.TemplatedSystemDTO.PlaceId, workflowResponse.TemplatedSystemDTO.TemplateId, workflowResponse.TemplatedSystemDTO.Id);
            this.ShowErrorAndRefreshScreen(PlaceFirstUtilities.GetServiceErrorMessage(templateFilePathResult?.ErrorType ?? ServiceRequestFailureType.Unknown));
	    }
        
        return result;
    }

    /// <summary>
    /// Subsequent open: downloads the stored system file and opens it through the UI service. In
    /// live edit the template is downloaded first so its path can travel in the open record; if
    /// that download fails, the method returns before the system download is requested.
    /// </summary>
    private OpenTemplatedSystemResult OpenConnectedTemplatedSystemProject(PlaceFirstMessageDto openTemplatedSystemPlaceFirstMessageDto, TemplatedSystemWorkflowResponse templatedSystemWorkflowResponse)
    {
        var openTemplatedSystemResult = new OpenTemplatedSystemResult();
        var systemGuid = templatedSystemWorkflowResponse.TemplatedSystemDTO.ProjectDatabaseArtifactReference.Id;
        var templateArtifactLatestVersionId = templatedSystemWorkflowResponse.AssociatedTemplateArtifactVersionId;
        var openTemplatedSystemRequestPayload = openTemplatedSystemPlaceFirstMessageDto.Payload as OpenTemplatedSystemRequestDto;
        // Stays empty outside live edit, so in that case the open record carries an empty template
        // path.
        var templateFilePath = string.Empty;

        if (openTemplatedSystemRequestPayload.IsLiveEdit) {
            var templateDownloadRes = DownloadTemplate(templatedSystemWorkflowResponse.TemplatedSystemDTO, openTemplatedSystemRequestPayload);
            if (templateDownloadRes is { StatusCode: StatusCode.Success }) {
                templateFilePath = templateDownloadRes.TemplatePath;
            } else {
                openTemplatedSystemResult.ServiceRequestFailureType = templateDownloadRes?.ErrorType;
                Log.LogWarning("myRoomXC | Edit Live | Template File path could not been retrieved from Connect Sync Service. PlaceId : {PlaceId}, templateId: {TemplateId}",
                templatedSystemWorkflowResponse.TemplatedSystemDTO.PlaceId, templatedSystemWorkflowResponse.TemplatedSystemDTO.TemplateId);
                this.ShowErrorAndRefreshScreen(PlaceFirstUtilities.GetServiceErrorMessage(templateDownloadRes?.ErrorType ?? ServiceRequestFailureType.Unknown));
                return openTemplatedSystemResult;
            }
        }
        
        Log.LogInformation("myRoomXC | Sending request to download templated system's artifact for systemId:{SystemId}", openTemplatedSystemRequestPayload.SystemId);
        // The original request message, not a newly built one, is forwarded to download the system
        // artifact.
        var templatedSystemDownloadResponse = DownloadTemplatedSystem(openTemplatedSystemPlaceFirstMessageDto);
        if (templatedSystemDownloadResponse != null && templatedSystemDownloadResponse.StatusCode == StatusCode.Success)
        {
            var templatedSystemOpenRecord = new TemplatedSystemOpenRecord
            {
                TemplatedSystemDTO = templatedSystemWorkflowResponse.TemplatedSystemDTO,
                TemplateId = templatedSystemWorkflowResponse.TemplatedSystemDTO.TemplateId,
                SystemFilePath = templatedSystemDownloadResponse.TemplatedSystemPath,
                SystemArtifactId = systemGuid,
                TemplateArtifactLatestVersionId = templateArtifactLatestVersionId,
                IsLocal = openTemplatedSystemRequestPayload.IsLocal,
                IsLiveEdit = openTemplatedSystemRequestPayload.IsLiveEdit,
                TemplateFilePath = templateFilePath
            };
            // Unlike the create path, a UI-service failure here sets Failure status and passes on
            // its error message, but this method shows nothing for it.
            var (wasSuccessful, errorMessage) = this.templatedSystemUIService.OpenCloudConnectedTemplatedSystem(templatedSystemOpenRecord);
            openTemplatedSystemResult.StatusCode = wasSuccessful ? StatusCode.Success : StatusCode.Error;
            openTemplatedSystemResult.ErrorDetails = errorMessage;
            openTemplatedSystemResult.SystemFilePath = templatedSystemOpenRecord.SystemFilePath;
        }
        else
        {
            // The null-conditional reads keep a null download response on this failure path: the
            // failure type stays null and the message falls back to UnknownReason.
            openTemplatedSystemResult.ServiceRequestFailureType = templatedSystemDownloadResponse?.ErrorType;
            openTemplatedSystemResult.ErrorDetails = PlaceFirstUtilities.GetServiceErrorMessage(templatedSystemDownloadResponse?.ErrorType ?? ServiceRequestFailureType.Unknown);
            Log.LogWarning("myRoomXC | Templated system File path could not been retrieved from Connect Sync Service for SystemId:{SystemId}", openTemplatedSystemRequestPayload.SystemId);
            this.ShowErrorAndRefreshScreen(openTemplatedSystemResult.ErrorDetails);
        }

        return openTemplatedSystemResult;
    }

    /// <summary>
    /// Update workflow: downloads the template, then the system file, then prepares the system and
    /// applies the template changes. Each download failure records its failure type and message and
    /// stops the sequence, so the system is downloaded only after the template download succeeded.
    /// </summary>
    private OpenTemplatedSystemResult ApplyUpdateOnTemplatedSystemProject(TemplatedSystemDTO templateSystemDto, PlaceFirstMessageDto openTemplatedSystemRequestDto, Guid templateArtifactLatestVersionId)
    {
        var result = new OpenTemplatedSystemResult();
        var openTemplatedSystemRequestPayload = openTemplatedSystemRequestDto.Payload as OpenTemplatedSystemRequestDto;
        var templateFilePathResult = DownloadTemplate(templateSystemDto, openTemplatedSystemRequestPayload);
        if (templateFilePathResult is { StatusCode: StatusCode.Success })
        {
            Log.LogInformation("myRoomXC | Sending request to download templated system's artifact for systemId:{SystemId}", templateSystemDto.Id);
            var templatedSystemDownloadResponse = DownloadTemplatedSystem(openTemplatedSystemRequestDto);
            if (templatedSystemDownloadResponse is { StatusCode: StatusCode.Success })
            {
                var templatedSystemUpdateRecord = new TemplatedSystemUpdateRecord(
                    templateSystemDto,
                    templateFilePathResult.TemplatePath,
                    templateArtifactLatestVersionId,
                    templatedSystemDownloadResponse.TemplatedSystemPath,
                    openTemplatedSystemRequestPayload.AreaId,
                    openTemplatedSystemRequestPayload.IsLocal)
                { IsLiveEdit = openTemplatedSystemRequestPayload.IsLiveEdit };
                (result.UpdateResult, result.ErrorDetails) = this.UpdateCloudConnectedTemplatedSystem(templatedSystemUpdateRecord);
                result.SystemFilePath = templatedSystemUpdateRecord.SystemFilePath;
                // Only NoContentUpdateRequired and UpdateSucceeded count as success;
                // FailedToApplyTemplateChanges is only logged and keeps the default status.
                switch (result.UpdateResult)
                {
                    case TemplatedSystemUpdateResult.NoContentUpdateRequired:
                    case TemplatedSystemUpdateResult.UpdateSucceeded:
                        result.StatusCode = StatusCode.Success;
                        Log.LogInformation("myRoomXC | Template changes applied on template system: {SystemId}, TemplateId: {TemplateId} TemplateVersionId: {TemplateVersionId} and PlaceId: {PlaceId} Update result: {UpdateResult}",
                            templatedSystemUpdateRecord.TemplatedSystemRecord.SystemId, templatedSystemUpdateRecord.TemplatedSystemRecord.TemplateId,
                            templatedSystemUpdateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId, templatedSystemUpdateRecord.TemplatedSystemRecord.PlaceId, result.UpdateResult);
                        break;
                    case TemplatedSystemUpdateResult.FailedToApplyTemplateChanges:
                        Log.LogWarning("myRoomXC | Template changes failed to apply on template system: {SystemId} and update result: {UpdateResult}",
                            templatedSystemUpdateRecord.TemplatedSystemRecord.SystemId, result.UpdateResult);
                        break;
                    // Any other outcome, such as UpdateNotApplied or
                    // TemplatedSystemProcessingFailure, refreshes the place screen in standalone
                    // mode only. No message is shown here, because a processing failure produced
                    // by UpdateCloudConnectedTemplatedSystem has already shown its own message.
                    default:

                        if (this.currentApplicationMode != ApplicationModeType.UserInteractionMode)
                        {
                            break;
                        }
                        var eventMessengerArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
                        this.EventMessenger.PublishUICommunicationEvent(eventMessengerArgs);
                        break;
                }
            }
            else
            {
                result.ServiceRequestFailureType = templatedSystemDownloadResponse?.ErrorType;
                result.ErrorDetails = PlaceFirstUtilities.GetServiceErrorMessage(templatedSystemDownloadResponse?.ErrorType ?? ServiceRequestFailureType.Unknown);
                Log.LogWarning("myRoomXC | Templated system file path could not been retrieved from Connect Sync Service. PlaceId : {PlaceId}, SystemId: {SystemId}", templateSystemDto.PlaceId, templateSystemDto.Id);
                this.ShowErrorAndRefreshScreen(result.ErrorDetails);
            }
        }
        else
        {
            result.ServiceRequestFailureType = templateFilePathResult?.ErrorType;
            result.ErrorDetails = PlaceFirstUtilities.GetServiceErrorMessage(templateFilePathResult?.ErrorType ?? ServiceRequestFailureType.Unknown);
            Log.LogWarning("myRoomXC | Template File path could not been retrieved from Connect Sync Service. PlaceId : {PlaceId}, templateId: {TemplateId}",
                templateSystemDto.PlaceId, templateSystemDto.TemplateId);
            this.ShowErrorAndRefreshScreen(result.ErrorDetails);
        }

        return result;
    }

    /// <summary>
    /// Prepares the system file through the DB service, then lets the UI service apply the update.
    /// Returns UpdateNotApplied when preparation fails without a message or live edit is refused,
    /// and TemplatedSystemProcessingFailure when preparation fails with a message.
    /// </summary>
    private (TemplatedSystemUpdateResult UpdateResult, string ErrorMessage) UpdateCloudConnectedTemplatedSystem(TemplatedSystemUpdateRecord updateRecord)
    {
        var (wasSuccessful, errorMessage) = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().PrepareTemplatedSystem(updateRecord);
        var updateResult = TemplatedSystemUpdateResult.ProjectOpenedWithoutApplyingUpdate;
        if (wasSuccessful)
        {
            // Live edit is checked only after preparation has succeeded. When live edit is not
            // allowed, the user sees the localized message, and UpdateNotApplied is returned
            // together with the preparation's error message.
            if (updateRecord.IsLiveEdit && !TemplatedProjectUtilities.CanOpenTemplatedSystemInLiveEdit()) {
                ShowErrorAndRefreshScreen(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.myRoomXC_LiveEditRequiresDownloadedTemplatedSystem, null));
                return (updateResult, errorMessage);
            }
            (updateResult, errorMessage) = this.templatedSystemUIService.UpdateCloudConnectedTemplatedSystem(updateRecord);
        }
        else if (!string.IsNullOrWhiteSpace(errorMessage))
        {
            // A preparation failure with a null or blank message is not shown and keeps
            // UpdateNotApplied; the caller answers that with only a screen refresh in standalone
            // mode.
            updateResult = TemplatedSystemUpdateResult.TemplatedSystemProcessingFailure;
            Log.LogError("myRoomXC | Failed to attach or convert templated system file: {SystemFilePath} with error: {ErrorMessage}", updateRecord.SystemFilePath, errorMessage);
            this.ShowErrorAndRefreshScreen(errorMessage);
        }

        return (updateResult, errorMessage);
    }

    /// <summary>
    /// Builds a get-template request with a fresh message ID. The place and template IDs come from
    /// the system DTO and the remaining open options from the request payload. The download itself
    /// is then handed to the template message-processing service.
    /// </summary>
    private static ConnectSyncToGuiOpenTemplateResponse DownloadTemplate(TemplatedSystemDTO templateSystemDto, OpenTemplatedSystemRequestDto openSystemRequestDto)
    {
        var templateMessagePayload = new OpenTemplateRequestDto
        {
            PlaceId = templateSystemDto.PlaceId, 
            TemplateId = templateSystemDto.TemplateId,
            IsLocal = openSystemRequestDto.IsLocal,
            OnCloseUrl = openSystemRequestDto.OnCloseUrl,
            PackagePath = openSystemRequestDto.PackagePath,
            IgnorePlaceInUploadQueue = openSystemRequestDto.IgnorePlaceInUploadQueue
        };
        var openTemplateRequest = new PlaceFirstMessageDto
        {
            ID = Guid.NewGuid().ToString(),
            MessageType = PlaceFirstMessageTypeEnum.DownloadTemplateRequest.ToString(),
            Payload = templateMessagePayload
        };
        var templateMessageProcessingService = TemplatedProjectServicesContainer.GetTemplateMessageProcessingService();
        Log.LogInformation("myRoomXC | Sending request to download template's artifact for templateId:{TemplateId} and placeId: {PlaceId}", templateMessagePayload.TemplateId, templateMessagePayload.PlaceId);
        return templateMessageProcessingService.DownloadTemplate(openTemplateRequest);
    }

    /// <summary>
    /// Forwards the given message as the sync service's templated-system download request and passes
    /// null where GetTemplateSystemWorkFlow passes a response type; blocks the caller the same way.
    /// Returns null when the response payload is not a ConnectSyncToGuiOpenTemplatedSystemResponse.
    /// </summary>
    private static ConnectSyncToGuiOpenTemplatedSystemResponse DownloadTemplatedSystem(PlaceFirstMessageDto guiToConnectSyncRequestDto)
    {
        guiToConnectSyncRequestDto.MessageType = PlaceFirstMessageTypeEnum.DownloadTemplatedCssRequest.ToString();
        var guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
        return Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(guiToConnectSyncRequestDto, null)).Result.Payload as ConnectSyncToGuiOpenTemplatedSystemResponse;
    }
}
