/*
 * Runs a templated-system operation for one system cluster. A derived class assigns
 * systemClusterId, placeId and optionally localPackagePath; Initialize then routes logs per
 * cluster, turns on bulk remote transfer and builds the templated, cloud, common and PlaceFirst
 * containers. OpenTemplatedSystem asks the processing service for a workflow, loads the system
 * only for the download-and-load workflows and maps every other outcome to a session error. While
 * working, an operation streams progress to the parent with WriteProgressToPipe;
 * FinalizeAndCleanup sends the terminal result, removes the staging folder on success and runs the
 * caller's cleanup, such as CleanUp.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.IO;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.RuntimeServerProxy;
using Belridor.Gulliver.TemplateProjectFramework;
using Microsoft.Extensions.Logging;
using Unity;
using Unity.Lifetime;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;

/// <summary>
/// Executes a PlaceFirst templated-system job under an isolated background process. Derived
/// operations supply their context and execution routine.
/// </summary>
[BelridorLogging]
public abstract class DesignerAsBackgroundServiceForTemplatedSystem : DesignerAsBackgroundServiceBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Cluster System Id of the cluster being operated on.
    /// </summary>
    protected System.Guid systemClusterId = Guid.Empty;

    /// <summary>
    /// Sent as text in the open request's PlaceId.
    /// </summary>
    protected Guid placeId = Guid.Empty;

    /// <summary>
    /// A non-blank value marks a local place package: it is handed to PlaceImportUIService and put
    /// in the open request as PackagePath.
    /// </summary>
    protected string localPackagePath = string.Empty;

    /// <summary>
    /// We need these from within DesignerAsBackgroundServiceForTemplatedSystem,
    /// eventhough this is available from TemplateProject.cs after a template is opened.
    /// </summary>
    protected string openedSystemFilePath = string.Empty;
    /// <summary>
    /// Always BackgroundWorkerMode; it selects which message processing service handles the open
    /// workflow.
    /// </summary>
    protected readonly ApplicationModeType currentApplicationMode = ApplicationModeType.BackgroundWorkerMode;

    protected DesignerAsBackgroundServiceForTemplatedSystem(string[] args, IUserManager userManager)
        : base(args, userManager)
    {
    }

    /// <summary>
    /// Is this a local place package or a place shared via place management console (PS User)?
    /// </summary>
    protected bool IsLocalPlacePackage => !string.IsNullOrWhiteSpace(localPackagePath);

    public override void Initialize()
    {
        // These assignments must precede base.Initialize, which reads them when configuring
        // logging and product type; systemClusterId must already be set, since the suffix is "-"
        // followed by its text.
        LogDirectoryName = "BulkOperation";
        LogSuffix = $"-{systemClusterId}";
        ProductType = ProductType.ALL;
        if (IsLocalPlacePackage)
        {
            // Set before base.Initialize builds the containers.
            PlaceImportUIService.LocalPlacePackagePath = localPackagePath;
        }
        // Common early initialization
        base.Initialize();

        // Turned on only after the common initialization has returned; CleanUp turns it back off.
        GulliverConfiguration.Instance.SetBulkRemoteTransfer(true);
    }

    protected override void InitializeContainers()
    {
        // Initialize Containers
        TemplatedProjectServicesContainer.Init();
        // Containers are initialized in this fixed order, ending with the providers for
        // communication clients and database downloaders.
        TelsaTraContainer.Init();
        CommonServicesContainer.Init();
        PlaceFirstServicesContainer.Init();
        InitializeCommunicationClientFactoryProvider();
    }

    private static void InitializeCommunicationClientFactoryProvider()
    {
        // One container backs both providers, and ContainerControlledLifetimeManager makes each
        // factory a single instance within that container.
        UnityContainer unityContainer = new UnityContainer();

        unityContainer.RegisterType<ICommunicationClientFactory, CommunicationClientFactory>(new ContainerControlledLifetimeManager());
        unityContainer.RegisterType<IDatabaseDownloaderFactory, DatabaseDownloaderFactory>(new ContainerControlledLifetimeManager());

        CommunicationClientFactoryProvider.Instance.Container = unityContainer;
        DatabaseDownloaderFactoryProvider.Instance.Container = unityContainer;
    }

    protected internal static Guid GetGuidFromArgument(string arg, string parameterName)
    {
        // Removes the first occurrence of parameterName wherever it sits and parses the rest, so
        // arg must contain parameterName; removing "-sid=" from "-sid=" plus a GUID leaves the
        // GUID text. A blank or non-GUID remainder gives Guid.Empty.
        string cleanedArgument = arg.Remove(arg.IndexOf(parameterName), parameterName.Length);

        if (string.IsNullOrWhiteSpace(cleanedArgument) || !Guid.TryParse(cleanedArgument, out var guid))
        {
            return Guid.Empty;
        }

        return guid;
    }

    /// <summary>
    /// Returns (true, null) only when the system was actually loaded; a false result carries a
    /// session error, or null when the workflow was missing or of an unhandled type.
    /// </summary>
    protected (bool IsSuccess, SystemSessionError<ISystemSessionError> SystemSessionInfo) OpenTemplatedSystem()
    {
        // Create a message for opening the existing system
        PlaceFirstMessageDto placeFirstMessageDto = new()
        {
            ID = Guid.NewGuid().ToString(),
            MessageType = PlaceFirstMessageTypeEnum.OpenTemplatedSystemRequest.ToString(),
            Payload = new OpenTemplatedSystemRequestDto
            {
                PlaceId = placeId.ToString(),
                SystemId = systemClusterId,
                IgnorePlaceInUploadQueue = true,
                IsLocal = IsLocalPlacePackage,
                PackagePath = IsLocalPlacePackage ? localPackagePath : null
            }
        };

        // The request carries a fresh message id and sets IgnorePlaceInUploadQueue, with
        // PackagePath filled only for local packages; a null workflow means failure with no
        // session error.
        TemplatedSystemWorkflowResponse templateSystemWorkFlow = TemplatedProjectServicesContainer
            .GetTemplatedSystemMessageProcessingService(currentApplicationMode)
            .GetTemplateSystemWorkFlow(placeFirstMessageDto);

        if (templateSystemWorkFlow == null)
        {
            return (false, null);
        }

        Log.LogInformation("Background worker | OpenTemplatedSystem workflow type: {WorkflowType}", templateSystemWorkFlow.WorkflowType);

        // NoEditDownload is reported as NoProcessorFoundForSystem and an already loaded project as
        // SystemStateChanged; only the open and apply-update workflows open the system, and any
        // other type fails with no error detail.
        return templateSystemWorkFlow.WorkflowType switch
        {
            OpenTemplatedSystemWorkflowType.NoEditDownload => (false, GetSystemSessionError("NoProcessorFoundForSystem")),
            OpenTemplatedSystemWorkflowType.ProjectLoaded => (false, GetSystemSessionError("SystemStateChanged")),
            OpenTemplatedSystemWorkflowType.OpenTemplatedSystem or
            OpenTemplatedSystemWorkflowType.ApplyUpdateOnTemplatedSystem => OpenTemplatedSystemInternal(placeFirstMessageDto, templateSystemWorkFlow),
            _ => (false, null),
        };
    }

    private (bool IsSuccess, SystemSessionError<ISystemSessionError> SystemSessionInfo) OpenTemplatedSystemInternal(
        PlaceFirstMessageDto placeFirstMessageDto,
        TemplatedSystemWorkflowResponse workflowResponse)
    {
        OpenTemplatedSystemResult openTemplatedSystemResult = TemplatedProjectServicesContainer
            .GetTemplatedSystemMessageProcessingService(currentApplicationMode).OpenTemplatedSystem(placeFirstMessageDto, workflowResponse);

        // A null path from the open result is stored as an empty string.
        openedSystemFilePath = openTemplatedSystemResult.SystemFilePath ?? string.Empty;

        // A project load has now been attempted, so the project database is cleaned up on exit.
        IsProjectLoadAttempted = true;

        // To process the response
        switch (openTemplatedSystemResult.StatusCode)
        {
            case StatusCode.Success:
                return (true, null);
            case StatusCode.Error:
                // A type not applicable to the project or a missing processor is reported as
                // SystemStateChanged; any other failure or unknown status becomes
                // DbGenerationError carrying the result's ErrorDetails.
                if (openTemplatedSystemResult.UpdateResult == TemplatedSystemUpdateResult.TypeNotApplicableForProject ||
                    openTemplatedSystemResult.ServiceRequestFailureType == ServiceRequestFailureType.NoProcessorFoundForSystem)
                {
                    return (false, GetSystemSessionError("SystemStateChanged"));
                }
                return (false, GetSystemSessionError("DbGenerationError", [openTemplatedSystemResult.ErrorDetails]));
            default:
                return (false, GetSystemSessionError("DbGenerationError", [openTemplatedSystemResult.ErrorDetails]));
        }
    }

    /// <summary>
    /// Translates the PlaceFirst open result into the system session error contract surfaced to the operator.
    /// </summary>
    protected static SystemSessionError<ISystemSessionError> GetSystemSessionError(string systemSessionErrorString, string[] userMessages = null)
    {
        // Unknown error strings fall through to the default case and return null.
        SystemSessionError<ISystemSessionError> systemSessionError = null;
        switch (systemSessionErrorString)
        {
            case "DbGenerationError":
                var lstErrors = new System.Collections.Generic.List<DBGenerationError>();
                // Each message becomes one DBGenerationError; a null entry, such as a missing
                // ErrorDetails wrapped in a one-element array, gets the localized default text,
                // and a null or empty array yields a single default entry.
                if (userMessages is { Length: > 0 })
                {
                    userMessages.ForEach(message => lstErrors.Add(new DBGenerationError { UserMessage = message ?? BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)35798) }));
                }
                else
                {
                    lstErrors.Add(new DBGenerationError { UserMessage = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)35798) });
                }

                DbGenerationErrorDetails dbGenErrorDetail = new();
                dbGenErrorDetail.Errors = [.. lstErrors];
                systemSessionError = new SystemSessionError<ISystemSessionError>
                {
                    ErrorType = systemSessionErrorString,
                    ErrorDetails = dbGenErrorDetail
                };
                break;
            case "UnsynchronizedEdits":
            case "SystemStateChanged":
            case "NoProcessorFoundForSystem":
                // These three types carry only the type name, with no details.
                systemSessionError = new SystemSessionError<ISystemSessionError> { ErrorType = systemSessionErrorString };
                break;
            default:
                break;
        }
        return systemSessionError;
    }

    #region Shared .xc Bulk Operation staging, reporting and cleanup

    /// <summary>
    /// Disposable staging area for a system cluster operation. It is wiped when execution succeeds.
    /// Rooted under the OS temp directory.
    /// </summary>
    protected string PackageStagingRoot =>
        System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BulkOperation", systemClusterId.ToString());

    /// <summary>
    /// Best-effort removal of the staging area. Failures are logged and swallowed so cleanup can never
    /// mask the real outcome of the operation.
    /// </summary>
    protected void TryCleanupStagingArea()
    {
        try
        {
            // The folder is computed afresh from the temp path as BulkOperation/<clusterId>; a
            // missing folder makes this a no-op, and the delete is recursive.
            if (System.IO.Directory.Exists(PackageStagingRoot))
            {
                System.IO.Directory.Delete(PackageStagingRoot, recursive: true);
                Log.LogInformation("XC Bulk Operation | Cleaned staging area for {SystemClusterId} at {Path}.", systemClusterId, PackageStagingRoot);
            }
        }
        catch (Exception ex)
        {
            // Never let cleanup failure mask the real outcome.
            Log.LogWarning(ex, "XC Bulk Operation | Failed to clean staging area for {SystemClusterId} at {Path}.", systemClusterId, PackageStagingRoot);
        }
    }

    /// <summary>
    /// Serializes and sends the final (inner) result to the parent instance over the shared pipe.
    /// </summary>
    protected void WriteResultToPipe(XCBulkOperationSystemResult result)
    {
        // Progress and final messages all go to the same fixed pipe name as JSON; the boolean
        // returned by SendPipeMessage is not used here.
        SendPipeMessage("Belridor.BulkOperationResult", JsonConvert.SerializeObject(result));
        Log.LogInformation("XC Bulk Operation | Result sent via shared pipe for {SystemClusterId}. Success={Success}", systemClusterId, result.Success);
    }

    /// <summary>
    /// Terminal path: reports the final result to the parent instance, then cleans up.
    /// The staging area is removed only on success; a failure leaves it behind for diagnosis.
    /// </summary>
    protected void FinalizeAndCleanup(bool success, string errorMessage, Action performCleanUp)
    {
        // The terminal result, with IsProgress false, is sent before any cleanup, so the parent
        // receives the outcome before staging removal or performCleanUp runs.
        WriteResultToPipe(new XCBulkOperationSystemResult
        {
            SystemClusterId = systemClusterId.ToString(),
            Success = success,
            ErrorMessage = errorMessage,
            IsProgress = false
        });
        if (success)
        {
            TryCleanupStagingArea();
        }
        else
        {
            Log.LogInformation("XC Bulk Operation | Preserving staging area for {SystemClusterId} at {Path} for diagnosis.", systemClusterId, PackageStagingRoot);
        }
        // Runs last, after the staging folder is handled, whether the operation succeeded or not.
        performCleanUp.Invoke();
    }

    /// <summary>
    /// Tear-down shared by every system cluster operation: marks the model cache not ready, clears the
    /// bulk remote transfer flag, tears down the local runtime connection and resets the project state.
    /// </summary>
    protected static void CleanUp()
    {
        // The model cache is marked not ready and the bulk flag cleared before the runtime
        // connection is disposed and the project state reset.
        ModelViewCache.IsReady = false;
        GulliverConfiguration.Instance.SetBulkRemoteTransfer(false);

        // disconnect from the local runtime server
        RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).Dispose();

        // switch back from project to no place so another platform operation can be processed next
        Project.ResetApplicationStateBeforeLoadingOrCreatingProject();
        // In test mode the project database and directory are left in place.
        if (!PlaceFirstUtilities.IsInTestMode)
        {
            ProjectFileManager.DropProjectDatabase(CoreInfrastructureUtilities.GetDatabaseFromConnectionString(GulliverConfiguration.Instance.CommonProjectConnectionString));
            ProjectFileManager.DeleteProjectDirectory();
        }
    }

    /// <summary>
    /// Publishes a progress (or terminal failure) snapshot to the parent over the shared pipe.
    /// </summary>
    protected void WriteProgressToPipe(int totalSteps, int stepNumber, string message, bool isProgress)
    {
        // Progress messages carry step fields but no Success or ErrorMessage; totalSteps 5 with
        // stepNumber 2 reports step 2 of 5, and passing isProgress false marks the snapshot as
        // terminal.
        var progress = new XCBulkOperationSystemResult
        {
            SystemClusterId = systemClusterId.ToString(),
            IsProgress = isProgress,
            StepNumber = stepNumber,
            TotalSteps = totalSteps,
            StepMessage = message
        };
        WriteResultToPipe(progress);
    }
    #endregion
}
