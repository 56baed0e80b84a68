/*
 * Opens, creates and updates room projects that are linked to cloud templates, talking to the UI
 * only through published UI communication events and one-shot ProjectLoaded subscriptions. Opening
 * prepares the system database and then asks the application to load the file; when the load
 * finishes, a handler stamps the cloud ID. Updating exports the current room data, attaches the
 * template, imports the room data back and saves it, then reopens the exported file; a
 * ProjectLoaded handler then publishes the save. Creation opens the template as a new project and
 * names it from a model-view initialization callback. Live Edit template data is held in the
 * shared TemplatedProjectLiveEditData singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows.Threading;


using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
namespace Belridor.Gulliver.TemplateProjectFramework;

[BelridorLogging]
public class TemplatedSystemUIService : ITemplatedSystemUIService
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    #region Private Variables

    /// <summary>
    /// Resolved once in the constructor and used for every localized error, warning and information
    /// text shown by this service.
    /// </summary>
    private readonly IBelridorI18NReaderInstance languageManager;

    /// <summary>
    /// Fixed at construction. BackgroundWorkerMode skips the UI reopen and save-event path, and skips
    /// message dialogs in several failure branches. UserInteractionMode is the only mode in which
    /// ShowErrorMessageAndRaiseEventToRefreshPlaces shows a dialog and refreshes places.
    /// </summary>
    private readonly ApplicationModeType currentApplicationMode;

    /// <summary>
    /// Resolved through the service locator on every access rather than cached, so each subscribe,
    /// publish and unsubscribe uses whatever messenger the locator returns at that moment.
    /// </summary>
    private IUIEventMessenger EventMessenger => Singleton<ServiceLocator>.Instance.GetEventMessenger();

    #endregion Private Variables

    #region Constructor

    /// <summary>
    /// Internal, so instances come from within the assembly with the mode decided by the caller.
    /// </summary>
    internal TemplatedSystemUIService(ApplicationModeType applicationMode)
    {
        currentApplicationMode = applicationMode;
        languageManager = BelridorI18NReader.GetReader().GetInstance();
    }

    #endregion Constructor

    #region Public functions
    /// <summary>
    /// This function opens templated system project
    /// </summary>
    /// <param name="openRecord">
    /// openRecord contains
    /// <para>SystemFilePath - Path of the system file to open</para>
    /// <para>TemplateFilePath - Path of the most recently known template file of the system</para>
    /// <para>TemplateArtifactLatestVersionId - Latest known versionId of the template</para>
    /// <para>IsLocal - Indicates if the system is created locally</para>
    /// <para>IsLiveEdit -  A boolean flag indicating whether the templated system is in Live Edit mode,
    /// such that the checked-out template holds the latest changes for the system.</para>
    /// </param>
    /// <returns>
    /// Tuple with:
    /// <para>bool - Success indicator of the operation</para>
    /// <para>string - Error message in case of failure</para>
    /// </returns>
    public (bool, string) OpenCloudConnectedTemplatedSystem(TemplatedSystemOpenRecord openRecord)
    {
        // The && short-circuits, so template data is exported into the Live Edit cache only for
        // Live Edit opens. A failed export has already shown its own message and refreshed places,
        // which is why the error returned here is empty.
        if (openRecord.IsLiveEdit && !ExportTemplateProjectInstanceData(openRecord.TemplateFilePath, openRecord.TemplateArtifactLatestVersionId))
        {
            return (false, string.Empty);
        }

        (bool isSuccess, string errorMessage) = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().PrepareTemplatedSystem(openRecord);
        if (!isSuccess)
        {
            // On failure the details prepared so far are cleared by
            // ShowErrorMessageAndRaiseEventToRefreshPlaces. An empty error message skips the
            // dialog, but it still returns failure.
            Log.LogError("myRoomXC | Failed to attach templated system file: {SystemFilePath} with error: {ErrorMessage}", openRecord.SystemFilePath, errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                ShowErrorMessageAndRaiseEventToRefreshPlaces(errorMessage);
            }

            return (false, errorMessage);
        }

        // In BackgroundWorkerMode the database prepared above is used directly: the cloud ID is stamped
        // now and no OpenProject event is published, so no ProjectLoaded handler is needed.
        if (currentApplicationMode == ApplicationModeType.BackgroundWorkerMode)
        {
            UpdateProcessorSystemCloudId();
            return (true, errorMessage);
        }

        // Checked after PrepareTemplatedSystem because
        // TemplatedProjectUtilities.CanOpenTemplatedSystemInLiveEdit inspects the prepared room
        // for an activated processor. Without one, Live Edit opening is refused with a localized
        // message.
        if (openRecord.IsLiveEdit && !TemplatedProjectUtilities.CanOpenTemplatedSystemInLiveEdit())
        {
            Log.LogWarning("myRoomXC | Live Edit - Room doesn't have any activate processor");
            errorMessage = languageManager.GetString(I18NStringKey.CannotOpenSmartProjectInLiveEdit);
            ShowErrorMessageAndRaiseEventToRefreshPlaces(errorMessage);
            return (false, errorMessage);
        }

        // OpenTemplateSystemFileInUI publishes OpenProject before this subscription is added.
        // OnTemplatedSystemOpened then stamps the cloud ID and removes itself when the project
        // reports ProjectLoaded.
        if (OpenTemplateSystemFileInUI(openRecord))
        {
            EventMessenger.SubscribeToUICommunicationEvent(this, OnTemplatedSystemOpened, UICommunicationType.ProjectLoaded);
            return (true, errorMessage);
        }

        errorMessage = languageManager.GetString(I18NStringKey.VT_Instance_ProjectOpenFailed);
        ShowErrorMessageAndRaiseEventToRefreshPlaces(errorMessage);
        return (false, errorMessage);
    }

    public bool ImportInstanceDataForLiveEdit(ReadOnlyDictionary<ObjectType, IList<InstanceData>> instanceData)
    {
        var success = false;
        try
        {
            // In test mode the import runs on the calling thread. Otherwise it is marshalled to
            // the WPF application dispatcher, since the import touches UI-bound project state.
            if (PlaceFirstUtilities.IsInTestMode)
            {
                success = ImportInstanceData(instanceData);
            }
            else
            {
                // success is assigned inside the lambda and read after RunOnUIThread returns, so
                // the value returned reflects the import only once the lambda has run. Any
                // exception from the import is logged and reported as false.
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => success = ImportInstanceData(instanceData));
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "myRoomXC | Import failed");
        }

        return success;
    }

    public (TemplatedSystemUpdateResult Result, string ErrorMessage) UpdateCloudConnectedTemplatedSystem(TemplatedSystemUpdateRecord updateRecord)
    {
        var updateResult = TemplatedSystemUpdateResult.NoUpdate;
        var errorMessage = string.Empty;
        try
        {
            Log.LogInformation("myRoomXC | Begins to sync System project: [{SystemFilePath}] with Template project: [{TemplateFilePath}] and VersionID: {TemplateVersionId}", updateRecord.SystemFilePath, updateRecord.TemplatedSystemRecord.TemplateFilePath,
            updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId);
            // The current room data is exported before any template database is attached. It is
            // later imported into the project built from the template, which is how room-specific
            // data survives a template update.
            var exportedSystemData = TemplatedProjectServicesContainer.GetSystemDataExportService().Export();
            if (exportedSystemData == null)
            {
                Log.LogError("myRoomXC | Export System data failed {TemplateFilePath} VersionID: {TemplateVersionId} to system project: {SystemFilePath}", updateRecord.TemplatedSystemRecord.TemplateFilePath,
                    updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId, updateRecord.SystemFilePath);
                errorMessage = languageManager.GetString(I18NStringKey.DBE_OP_Instance_Export_Failed);
                ShowErrorMessageAndRaiseEventToRefreshPlaces(errorMessage);
                return (TemplatedSystemUpdateResult.SystemDataExportFailed, errorMessage);
            }

            // Live Edit updates take the template data from ExportTemplateProjectInstanceData,
            // which also refreshes the shared Live Edit cache. Other updates attach and convert
            // the template database directly. Either failure path has already cleared the
            // templated details and refreshed places.
            if(updateRecord.IsLiveEdit)
            {
                if(!ExportTemplateProjectInstanceData(updateRecord.TemplatedSystemRecord.TemplateFilePath, updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId))
                {
                    return (TemplatedSystemUpdateResult.TemplateDataExportFailed, errorMessage);
                }
            }
            else
            {
                (var result, var error) = TemplatedProjectUtilities.AttachAndConvertProjectDatabase(updateRecord.TemplatedSystemRecord.TemplateFilePath);
                if (result != ProjectConversionStatus.Successful)
                {
                    Log.LogError("myRoomXC | Failed to attach or convert templated file: {TemplateFilePath} with error: {ErrorMessage}", updateRecord.TemplatedSystemRecord.TemplateFilePath, error);
                    errorMessage = error;
                    ShowErrorMessageAndRaiseEventToRefreshPlaces(errorMessage);
                    return (TemplatedSystemUpdateResult.CannotOpenTemplateDb, errorMessage);
                }
            }

            // Builds the new templated system from the attached template. Only when that succeeds
            // is the exported room data imported and saved.
            if (TemplatedProjectServicesContainer.GetTemplatedSystemDBService().CreateCloudConnectedTemplatedSystem(updateRecord.TemplatedSystemRecord))
            {
                Log.LogInformation("myRoomXC | Start importing system data of system database: {SystemId} into template database: {TemplateId} and VersionID: {TemplateVersionId}", updateRecord.TemplatedSystemRecord.SystemId,
                updateRecord.TemplatedSystemRecord.TemplateId, updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId);
                // ImportSystemDataAndSave may return Success, a failure code,
                // TemplateUpdateWaiting or ActivatedProcessorRemovedFromTemplate. Its result is
                // passed through unchanged, and errorMessage stays empty here.
                updateResult = ImportSystemDataAndSave(exportedSystemData, updateRecord);
                if (updateResult == TemplatedSystemUpdateResult.UpdateSucceeded)
                {
                    Log.LogInformation("myRoomXC | Sync Successful! System project: {SystemId}:{SystemFilePath} is synced with Template project: {TemplateId}:{TemplateFilePath} and VersionID:{TemplateVersionId}",
                    updateRecord.TemplatedSystemRecord.SystemId, updateRecord.SystemFilePath, updateRecord.TemplatedSystemRecord.TemplateId, updateRecord.TemplatedSystemRecord.TemplateFilePath,
                    updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId);
                }

                return (updateResult, errorMessage);
            }
            else
            {
                // A failed creation returns None with an empty message. Unlike the earlier
                // failures, no dialog is shown and places are not refreshed.
                updateResult = TemplatedSystemUpdateResult.NoUpdate;
                Log.LogError("myRoomXC | Failed to create new templated system project: {SystemId} from template: {TemplateId} and VersionID:{TemplateVersionId}",
                updateRecord.TemplatedSystemRecord.SystemId, updateRecord.TemplatedSystemRecord.TemplateId, updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId);
            }
        }
        catch (Exception e)
        {
            // Any exception in the sequence is logged and ends with the current updateResult,
            // which is None unless it was set earlier.
            Log.LogError(e, "myRoomXC | Failed to apply selected template: {TemplateFilePath} VersionID: {TemplateVersionId} to system project: {SystemFilePath}", updateRecord.TemplatedSystemRecord.TemplateFilePath,
            updateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId, updateRecord.SystemFilePath);
        }

        return (updateResult, errorMessage);
    }

    public bool CreateCloudConnectedTemplatedSystem(TemplatedSystemCreateRecord createRecord)
    {
        // result is captured by the local handler below and returned as it stands when the publish
        // call returns. It is true only if OnModelViewInitialized has already run and the database
        // service created the system.
        var result = false;
        DomainObjectModelViewBase.OnModelViewInitialized -= OnModelViewInitialized;
        DomainObjectModelViewBase.OnModelViewInitialized += OnModelViewInitialized;
        var openProjectEventArgs = new OpenProjectEventArgs
        {
            FilePath = createRecord.TemplateFilePath,
            OpenAsNewProject = true,
            IsLocalProject = createRecord.IsLocal
        };

        var eventArgs = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, openProjectEventArgs);
        // Opening the template file as a new project makes model views initialize. The first
        // ProjectModelView among them triggers the rest of creation in the local handler.
        EventMessenger.PublishUICommunicationEvent(eventArgs);
        return result;
        void OnModelViewInitialized(DomainObjectModelViewBase modelView, double value)
        {
            // Every model view raises the static event, so other types are ignored. The handler
            // detaches itself on the first ProjectModelView, so naming and creation run once per
            // call.
            if (modelView is ProjectModelView projectModelView)
            {
                DomainObjectModelViewBase.OnModelViewInitialized -= OnModelViewInitialized;
                try
                {
                    // The room name is trimmed before it becomes the project name. If validation
                    // rejects it, the user is told and creation still continues with the
                    // template's name.
                    projectModelView.Name = createRecord.SystemName.Trim();
                    Log.LogInformation("myRoomXC | Project name is set to system's name: {SystemName} successfully", createRecord.SystemName);
                }
                catch (PreValidationException ex)
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(
                        $"Project name could not set as Room Name due to error {ex.Message}");
                    Log.LogError(ex, "myRoomXC | Failed to set Project name as system's name: {SystemName}", createRecord.SystemName);
                }
                
                if (TemplatedProjectServicesContainer.GetTemplatedSystemDBService().CreateCloudConnectedTemplatedSystem(createRecord))
                {
                    // ResetXid is called only on the first processor system, and
                    // AddBACnetIDsForAreasAndProcessors is called with no exported data. Every
                    // BACnet-capable processor and every non-region leaf area therefore receives a
                    // BACnet ID.
                    projectModelView.ProcessorSystemsCollection[0].ProcessorSystem.ResetXid();
                    AddBACnetIDsForAreasAndProcessors();
                    EventMessenger.SubscribeToUICommunicationEvent(this, OnTemplatedSystemCreated, UICommunicationType.ProjectLoaded); // created system will be saved here
                    result = true;
                }
                else
                {
                    Log.LogError("myRoomXC | Failed to create templated system project: {SystemName} from template: {TemplateFilePath}", createRecord.SystemName, createRecord.TemplateFilePath);
                    ShowErrorMessageAndRaiseEventToRefreshPlaces(languageManager.GetString(I18NStringKey.WarmWelcomeSystemAPIError));
                }
            }
        }
    }
    #endregion Public Functions

    #region Private Functions

    private void ShowChannelSelectionScreenIfAnyLinkChannelIsAbsent()
    {
        // The channel selection screen is requested when any Pegasus link has no channel. When the
        // VITCONNECTUseSpin feature flag is on, it is also requested when any CCA link has no
        // system RF channel.
        if (Project.Fetch().GetPegasusLinks().Any(link => !link.Channel.HasValue) || 
            (FeatureFlagType.VITCONNECTUseSpin.IsFeatureFlagEnabled() 
                && Project.Fetch().GetCcaLinks().Any(link => !link.SystemRFChannel.HasValue)))
        {
            Log.LogInformation("myRoomXC | Templated system project created/updated. Publishing Open CCXChannel Selection event.");
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenCCXChannelSelection));
        }
    }

    /// <summary>
    /// One-shot ProjectLoaded handler for opens. It unsubscribes itself so that later project loads
    /// don't stamp the cloud ID or show the Live Edit popup again.
    /// </summary>
    private void OnTemplatedSystemOpened(UICommunicationEventArgs obj)
    {
        UpdateProcessorSystemCloudId();
        EventMessenger.UnsubscribeToUICommunicationEvent(this, UICommunicationType.ProjectLoaded);
        ShowInformationPopupForLiveEditProjects();
    }
    
    /// <summary>
    /// Always returns true. Success only means the OpenProject request was published; the load
    /// itself completes later and is reported through ProjectLoaded.
    /// </summary>
    private bool OpenTemplateSystemFileInUI(TemplatedSystemOpenRecord openRecord)
    {
        var openProjectEventArgs = new OpenProjectEventArgs
        {
            FilePath = openRecord.SystemFilePath,
            IsLocalProject = openRecord.IsLocal,
            IsTemplatedSystemInLiveEdit = openRecord.IsLiveEdit
        };
        var eventArgs = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, openProjectEventArgs);
        EventMessenger.PublishUICommunicationEvent(eventArgs);
        return true;
    }

    /// <summary>
    /// One-shot handler for creation. It unsubscribes first, then stamps the cloud ID and resets
    /// processor DNS to defaults before deciding between a plain save and a save-as.
    /// </summary>
    private void OnTemplatedSystemCreated(UICommunicationEventArgs obj)
    {
        EventMessenger.UnsubscribeToUICommunicationEvent(this, UICommunicationType.ProjectLoaded);
        UpdateProcessorSystemCloudId();
        ResetDNSForProcessorSystem();
        var data = obj.Data as object[];
        // The ProjectLoaded payload is read as an object array: index 2 flags a system save
        // operation and index 3 holds the template file path. A missing or non-bool index 2 counts
        // as false.
        var isSystemSaveOperation = data[2] is bool && (bool)data[2];
        ShowChannelSelectionScreenIfAnyLinkChannelIsAbsent();
        var systemArtifactId = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem.TemplatedSystemArtifactID;
        
        if(isSystemSaveOperation) 
        {
            var templateFilePath = data[3] as string;
            // The save-as target is derived from the template path. For example,
            // root\Templates\t.db with artifact id A becomes root\Systems\A. The file name,
            // extension included, is replaced by the artifact id.
            var systemFilePath = templateFilePath.Replace("Templates", "Systems").Replace(Path.GetFileName(templateFilePath), systemArtifactId.ToString());
            PublishSaveEventForConnectedProject(VersionOperationTypes.CloudLinkTemplateUI, systemFilePath);
        }
        else
        {
            // publish event for save system project
            PublishSaveEventForConnectedProject(VersionOperationTypes.CloudLinkTemplateUI);
        }
    }

    private void ResetDNSForProcessorSystem()
    {
        // DNS is reset on every processor system of the newly created project, not only the first
        // one.
        Project.Fetch().AllProcessorSystems.ForEach(processorSystem => processorSystem.SetDNSAddressToDefault());
    }

    /// <summary>
    /// One-shot handler registered by SaveProjectAfterImport once the updated system file has been
    /// exported and reopened. It stamps the cloud ID, publishes the save with the update milestone,
    /// then checks channels and shows the Live Edit popup.
    /// </summary>
    private void OnTemplatedSystemUpdated(UICommunicationEventArgs obj)
    {
        UpdateProcessorSystemCloudId();
        EventMessenger.UnsubscribeToUICommunicationEvent(this, UICommunicationType.ProjectLoaded);
        PublishSaveEventForConnectedProject(VersionOperationTypes.CloudLinkUpdateTemplate);
        ShowChannelSelectionScreenIfAnyLinkChannelIsAbsent();
        ShowInformationPopupForLiveEditProjects();
    }

    private void UpdateProcessorSystemCloudId()
    {
        var service = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
        // Only the first processor system is stamped, with the templated system's SystemID. A null
        // SystemID makes the null-forgiving .Value throw InvalidOperationException.
        var processorSystem = Project.Fetch().AllProcessorSystems[0];
        processorSystem.GetCloudSyncableObjectDetails().UpdateCloudObjectDetails(service.TemplatedSystem.SystemID!.Value);
    }

    /// <summary>
    /// Publishes event for save project
    /// </summary>
    /// <param name="saveMileStone">the save VersionOperationType for Version manager</param>
    /// <param name="saveAsFilePath">if not null indicates, this is a special scenario to facilitate
    /// publishing events for "save as" in case of creating system project from UI</param>
    private void PublishSaveEventForConnectedProject(VersionOperationTypes saveMileStone, string? saveAsFilePath = null)
    {
        var service = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
        // Nothing is published unless the loaded database is a templated system. For such a
        // system, the save metadata is reset before the save is queued.
        if (service.IsTemplatedSystemDB)
        {
            Log.LogInformation("myRoomXC | Templated system project created/updated. Publishing Save Project event.");
            PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
            // The publish is queued on the dispatcher rather than raised inline, so the save
            // request is handled after the current ProjectLoaded handling returns.
            Dispatcher.CurrentDispatcher.RunOnUIThreadAsync(() =>
            {
                // With no save-as path the milestone is sent as a SaveProject payload; otherwise
                // the path alone is sent as a SaveAsProject payload.
                var data = saveAsFilePath == null ? (object)saveMileStone : saveAsFilePath;
                var messageType = saveAsFilePath == null ? UICommunicationType.SaveProject : UICommunicationType.SaveAsProject;
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext.Application, messageType, data));
            });
        }
    }

    private void ShowErrorMessageAndRaiseEventToRefreshPlaces(string errorMessage)
    {
        // Templated system details are cleared in every mode, so any failure leaves no
        // half-prepared templated state behind. The dialog and place refresh happen only in
        // UserInteractionMode.
        TemplatedProjectServicesContainer.GetTemplatedSystemDBService().ClearTemplatedSystemDetails();

        if (currentApplicationMode == ApplicationModeType.UserInteractionMode)
        {
            // The error dialog is queued on the dispatcher, while the refresh event below is
            // published immediately.
            Dispatcher.CurrentDispatcher.RunOnUIThreadAsync(
                () =>
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(errorMessage);
                });

            var eventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
    }

    /// <summary>
    /// Retrieves the instance data from the template project by attaching and converting the database, then prepares it for live edit mode.
    /// </summary>
    /// <param name="templateFilePath">The file path of the template project to export data from.</param>
    /// <param name="templateArtifactVersionID">The version ID of the template artifact.</param>
    /// <returns>True if the template instance data was exported, or false if the operation fails at any step.</returns>
    private bool ExportTemplateProjectInstanceData(string templateFilePath, Guid? templateArtifactVersionID)
    {
        // The shared Live Edit cache is filled here and read later by
        // ShowInformationPopupForLiveEditProjects, so it outlives this call.
        var cacheInstance = Singleton<TemplatedProjectLiveEditData>.Instance;
        (var result, var error) = TemplatedProjectUtilities.AttachAndConvertProjectDatabase(templateFilePath);
        if (result != ProjectConversionStatus.Successful)
        {
            Log.LogError("myRoomXC | Edit Live | Failed to attach/convert template file: {TemplateFilePath} with error: {ErrorMessage}", templateFilePath, error);
            ShowErrorMessageAndRaiseEventToRefreshPlaces(error);
            return false;
        }

        // Read after the attach and convert step, because the project template database service
        // describes the template just attached.
        cacheInstance.ProjectTemplateArtifactId = TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate.TemplateArtifactID;
        
        // Renaming from the cloud template is attempted only when online. Offline, the local
        // project keeps its current name and export still proceeds.
        if (RemoteServiceUtilities.IsconnectedToInternet)
        {
            UpdateLocalProjectNameAsTemplateName();
        }

        Log.LogInformation("myRoomXC | Edit Live | Exporting Template project data");
        // An export that yields null or no entries fails here: a null Count makes the lifted
        // comparison false. The cache is then rebuilt from a dictionary copy of its own contents.
        cacheInstance.SetProjectTemplateInstanceData(TemplatedProjectServicesContainer.GetTemplateDataExportService().Export());
        if (cacheInstance.ProjectTemplateInstanceData?.Count > 0)
        {
            cacheInstance.SetProjectTemplateInstanceData(cacheInstance.ProjectTemplateInstanceData?.ToDictionary());

            if (!UtilityFunctions.IsInTestMode)
            {
                // The JSON log file name is the export service's base name plus an underscore and
                // the version id, for example Base_ followed by the guid. A null version id leaves
                // a trailing underscore.
                var logfileName = $"{TemplatedProjectServicesContainer.GetTemplateDataExportService().LogFileName}_{templateArtifactVersionID}";
                TemplatedProjectServicesContainer.GetTemplateDataExportService().WriteIntoJsonLogFile(cacheInstance.ProjectTemplateInstanceData?.ToDictionary(), logfileName);
                Log.LogInformation("myRoomXC | Edit Live | Template project data exported successfully from: {TemplateFilePath}", templateFilePath);
            }

            return true;
        }

        Log.LogError("myRoomXC | Edit Live | Failed to export Template data from: {TemplateFilePath}", templateFilePath);
        ShowErrorMessageAndRaiseEventToRefreshPlaces(
            languageManager.GetString(I18NStringKey.VT_Instance_ProjectOpenFailed));
        return false;
    }

    private static void UpdateLocalProjectNameAsTemplateName()
    {
        // Both ids are read with the null-forgiving .Value outside the try below. A project
        // without a place id, or a template without a template id, therefore throws to the caller
        // instead of being logged here.
        var placeId = Project.Fetch().PlaceIntegrationDetails.PlaceId!.Value;
        var templateId = TemplatedProjectServicesContainer.GetProjectTemplateDBService().ProjectTemplate.TemplateID!.Value;
        {
            try
            {
                // Task.Run(...).Result blocks the calling thread until the cloud lookup completes.
                // Failures surface as an AggregateException, which the catch logs while the name
                // stays unchanged.
                var template = Task.Run(() => TemplatedProjectSaveBackendService.GetTemplateFromCloudAsync(placeId, templateId, null)).Result;
                // A blank or whitespace template name leaves the project name as it was.
                if (!string.IsNullOrWhiteSpace(template.Name))
                {
                    var prevName = Project.Fetch().Name;
                    Project.Fetch().Name = template.Name;
                    Log.LogInformation("myRoomXC | Associated template name updated from {OldTemplateName} to {NewTemplateName}", prevName, template.Name);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | Associated template name could not be updated");
            }
        }
    }

    /// <summary>
    /// Import live edit data to existing room.
    /// </summary>
    private bool ImportInstanceData(ReadOnlyDictionary<ObjectType, IList<InstanceData>> instanceData)
    {
        // The import is all or nothing from the caller's point of view: one result that isn't
        // Success makes it fail. The non-empty info messages are then shown, one per line, after
        // the localized failure text.
        var importResult = TemplatedProjectServicesContainer.GetSystemDataImportService().Import(instanceData.ToDictionary());
        if (importResult.Any(result => result.ImportStatus != ImportStatus.Success))
        {
            var infoMessages = string.Join(Environment.NewLine, 
                importResult
                .Where(result => !string.IsNullOrEmpty(result.InfoMessage))
                .Select(result => result.InfoMessage));
            Log.LogWarning("myRoomXC | Import failed: following data has failed to import:\r\n{InfoMessages}",
                infoMessages);
            var message = languageManager.GetString(I18NStringKey.TemplateUpdateRoomFailed) + infoMessages;
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(message);
            return false;
        }

        Log.LogInformation("myRoomXC | Import Finished successfully.");
        return true;
    }



    /// <summary>
    /// Imports member objects, Validate, saves and exports the project.
    /// </summary>
    private TemplatedSystemUpdateResult ImportSystemDataAndSave(Dictionary<ObjectType, IList<InstanceData>> exportedData, TemplatedSystemUpdateRecord updateRecord)
    {
        // Starts as a failure, so an exception during import or save yields
        // FailedToImportTemplatedData unless a branch has already set a value.
        var updateResult = TemplatedSystemUpdateResult.SystemDataImportFailed;
        try
        {
            var importResult = TemplatedProjectServicesContainer.GetSystemDataImportService().Import(exportedData);
            // A clean import goes straight to saving. Any non-Success result is passed to
            // HandleImportFailure, which may still save, or may instead ask about deleted
            // processors.
            if (importResult.Any(result => result.ImportStatus != ImportStatus.Success))
            {
                updateResult = HandleImportFailure(importResult, exportedData, updateRecord);
            }
            else
            {
                Log.LogInformation("myRoomXC | Import Finished successfully, now proceeding to save system project");
                if (SaveProjectAfterImport(updateRecord, exportedData))
                {
                    updateResult = TemplatedSystemUpdateResult.UpdateSucceeded;
                }
            }
        }
        catch (Exception e)
        {
            Log.LogError(e, "myRoomXC | Import failed");
        }

        return updateResult;
    }

    private bool SaveProjectAfterImport(TemplatedSystemUpdateRecord updateRecord, Dictionary<ObjectType, IList<InstanceData>> exportedData)
    {
        var result = false;
        try
        {
            Log.LogInformation("myRoomXC | Generating BACnet IDs for new Areas and Processors");
            // BACnet IDs are assigned only to processors and areas whose ids are not among the
            // exported room data, so objects carried over from the room keep their existing IDs.
            AddBACnetIDsForAreasAndProcessors(exportedData);

            if (!PrepareObjectProcessorMap())
            {
                Log.LogInformation($"myRoomXC | Imported system data - Table ObjectToProcessorMap could not create");
                ShowErrorMessageAndRaiseEventToRefreshPlaces(languageManager.GetString(I18NStringKey.VT_ProjectSave_ObjToProc));
            }

            // The import is saved to the domain objects before the mode split, so BackgroundWorkerMode and
            // UserInteractionMode both persist it. Only UserInteractionMode continues with a disk export and
            // reopen.
            Project.SaveProject(false, true);
            if (currentApplicationMode == ApplicationModeType.BackgroundWorkerMode)
            {
                UpdateProcessorSystemCloudId();
                result = true;
            }
            else
            {
                Log.LogInformation("myRoomXC | Imported system data are saved to domain objects.");
                // The saved project is written to the system file, and that file is then reopened
                // in the UI. The ProjectLoaded handler is subscribed before the open request is
                // published.
                if (ProjectFileManager.ExportProject(updateRecord.SystemFilePath))
                {
                    Log.LogInformation("myRoomXC | System project is successfully exported to disk file: {SystemFilePath}", updateRecord.SystemFilePath);
                    EventMessenger.SubscribeToUICommunicationEvent(this, OnTemplatedSystemUpdated, UICommunicationType.ProjectLoaded); // updated system will be saved here
                    result = OpenTemplateSystemFileInUI(
                    new TemplatedSystemOpenRecord
                    {
                        SystemFilePath = updateRecord.SystemFilePath,
                        IsLocal = updateRecord.TemplatedSystemRecord.IsLocal,
                        IsLiveEdit = updateRecord.IsLiveEdit
                    });
                }
                else
                {
                    Log.LogError("myRoomXC | Failed to export the system project to disk file: {SystemFilePath}.", updateRecord.SystemFilePath);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "myRoomXC | Failed to save the system project after successful import");
        }

        return result;
    }

    private TemplatedSystemUpdateResult HandleImportFailure(IList<InstanceDataImportResult> importResult, Dictionary<ObjectType, IList<InstanceData>> exportedData, TemplatedSystemUpdateRecord updateRecord)
    {
        var updateResult = TemplatedSystemUpdateResult.SystemDataImportFailed;
        // Non-empty info messages from all results are joined, one per line, for logging and for
        // the dialogs below.
        var infoMessages = string.Join(Environment.NewLine, importResult.Where(x => !string.IsNullOrEmpty(x.InfoMessage)).Select(result => result.InfoMessage));
        Log.LogWarning("myRoomXC | Import failed: following system data are failed to import:\r\n{InfoMessages}", infoMessages);
        // The exported room data is written to the JSON log under the export service's default
        // file name, so the failed input can be inspected later.
        TemplatedProjectServicesContainer.GetSystemDataExportService().WriteIntoJsonLogFile(exportedData, null);
        // Failures are tolerable only when every result passes ShouldUpdateRoomOnErrorResult: no
        // result is Fail and none deletes a processor with a serial number. In that case the
        // template is applied anyway and skipped items are reported afterwards.
        if (importResult.All(ShouldUpdateRoomOnErrorResult))
        {
            Log.LogInformation("myRoomXC | Import Finished with some warnings, now proceeding to apply template and save system project.");
            // A tolerated import returns Success only if SaveProjectAfterImport succeeds;
            // otherwise it returns None.
            updateResult = SaveProjectAfterImport(updateRecord, exportedData) ? TemplatedSystemUpdateResult.UpdateSucceeded : TemplatedSystemUpdateResult.NoUpdate;
            if (currentApplicationMode == ApplicationModeType.UserInteractionMode && !string.IsNullOrEmpty(infoMessages))
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(
                    languageManager.GetString(I18NStringKey.TemplateUpdatedWithSkippedDataSuccessfully, infoMessages));
            }
        }
        else
        {
            Log.LogInformation("myRoomXC | Import Finished with some errors, now proceeding to check if there is any activated processor which has been deleted");
            // Collects the Delete results for processors whose serial number is non-zero, which
            // are the ones that must be unclaimed before the room can drop them.
            var deletedActivatedProcessorsImportResult = importResult.Where(x => x.ImportStatus == ImportStatus.Delete && x.InstanceData is ProcessorInstanceData { SerialNumber: not 0 });
            if (deletedActivatedProcessorsImportResult.Any())
            {
                // BackgroundWorkerMode cannot run the unclaim flow, so it returns
                // ActivatedProcessorRemovedFromTemplate. In UserInteractionMode, choosing Cancel leaves
                // FailedToImportTemplatedData.
                if (currentApplicationMode == ApplicationModeType.BackgroundWorkerMode)
                {
                    updateResult = TemplatedSystemUpdateResult.ActivatedProcessorRemovedFromTemplate;
                }
                else if (Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowContinueCancel(languageManager.GetString(I18NStringKey.ProcessorDeletedButUnclaimRequired)) == CustomDialogResults.Continue)
                {
                    // Deactivation runs asynchronously and later re-runs the whole update itself.
                    // The result is TemplateUpdateWaiting rather than Success, because nothing has
                    // been saved yet.
                    DeactivateDeletedProcessors(deletedActivatedProcessorsImportResult, updateRecord, exportedData);
                    updateResult = TemplatedSystemUpdateResult.TemplateUpdateWaiting;
                }
            }
            else if (currentApplicationMode == ApplicationModeType.UserInteractionMode)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(languageManager.GetString(I18NStringKey.TemplateUpdateRoomError, infoMessages));
            }
        }

        return updateResult;
    }

    /// <summary>
    /// Decides whether one import result still allows the room to be updated. For example, Delete
    /// of a processor with serial number 1234 gives false, Delete of a processor with serial number
    /// 0 gives true, Fail gives false, and any other status gives true.
    /// </summary>
    private static bool ShouldUpdateRoomOnErrorResult(InstanceDataImportResult importResult) =>
    importResult.ImportStatus switch
    {
        ImportStatus.Delete when importResult.InstanceData is ProcessorInstanceData { SerialNumber: > 0 } => false,
        ImportStatus.Fail => false,
        _ => true
    };

    /// <summary>
    /// Deactivates the deleted processors.
    /// If the deactivated processor is the last active processor, change the system's WCR.
    /// Unclaims the deleted processors and then updates the templated system.
    /// </summary>
    private void DeactivateDeletedProcessors(IEnumerable<InstanceDataImportResult> deletedActivatedProcessorsImportResult, TemplatedSystemUpdateRecord updateRecord, Dictionary<ObjectType, IList<InstanceData>> exportedData)
    {
        (var result, var error) = TemplatedProjectUtilities.AttachAndConvertProjectDatabase(updateRecord.SystemFilePath);
        if (result != ProjectConversionStatus.Successful)
        {
            Log.LogError("myRoomXC | Update Room | Unable to attach room DB while Deactivating deleted Processor.");
            return;
        }
        
        try
        {
            ModelViewCache.IsReady = true;
            // The dispatcher of the calling thread is captured here, because the continuation
            // below runs on a thread pool thread and must marshal its UI work back to this
            // dispatcher.
            var currentUiDispatcher = Dispatcher.CurrentDispatcher;
            var unclaimTasks = new List<Task<ProcessorStatus>>();
            var processorsToDeactivate = new List<ProcessorModelView>();
            foreach (var importResult in deletedActivatedProcessorsImportResult)
            {
                var processorId = importResult.InstanceData.Id;
                Log.LogInformation("myRoomXC | Update Room | Deactivating deleted Processor {ProcessorId}.", processorId);
                // Finds the exported processor entry that holds this id and resolves its model
                // view from the domain object. If no entry holds the id, the lookup produces a
                // null and the exception is logged by the catch below.
                var exportedProcessors = exportedData.FirstOrDefault(x => x.Key == MemberObjectConstants.PROCESSORTYPE && x.Value.Any(c => c.Id == processorId));
                var processorToDeactivate = ModelViewCache.GetModelView<ProcessorModelView>(exportedProcessors.Value.FirstOrDefault(x => x.Id == processorId).GetDomainObject());
                processorsToDeactivate.Add(processorToDeactivate);
                // All unclaim tasks are started before any is awaited, so the processors are
                // unclaimed concurrently.
                var unclaimTask = processorToDeactivate.UnclaimProcessor(new CancellationTokenSource());
                unclaimTasks.Add(unclaimTask);
            }

            // OnlyOnRanToCompletion means that if any unclaim task faults or is cancelled, the
            // continuation is skipped and no dialog, deletion or update follows.
            Task.WhenAll(unclaimTasks).ContinueWith((status) =>
            {
                // Success means every unclaim task reported Good. Only then are all the
                // collected processors deleted and the update re-run on the UI thread.
                if (unclaimTasks.TrueForAll(task => task.Result == ProcessorStatus.Good))
                {
                    Log.LogInformation("myRoomXC | Update Room | Unclaimed deleted Processors successfully.");
                    UtilityFunctions.RunOnUIThread(currentUiDispatcher, () =>
                    {
                        UpdateTemplatedSystemAfterProcessorDeactivation(updateRecord, processorsToDeactivate);
                    });
                }
                else
                {
                    // Failures are identified by each model view's Status after unclaiming. Their
                    // id, status and tooltip are logged together.
                    var processorFailedToDeactivate = processorsToDeactivate.FindAll(x => x.Status != ProcessorStatus.Good);
                    Log.LogError("myRoomXC | Update Room | Failed to unclaim deleted Processors: {ProcessorFailures}", 
                        string.Join(", ", processorFailedToDeactivate.Select(x => $"{x.Id}| {x.Status}| {x.StatusToolTipMessage}")));
                    UtilityFunctions.RunOnUIThread(currentUiDispatcher, () =>
                    {
                        if(Singleton<ServiceLocator>.Instance.GetMessageDialogService()
                            .ShowYesNo(languageManager.GetString(I18NStringKey.ProcessorUnclaimFailWarning), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                        {
                            // Answering Yes deactivates only the processors that failed to
                            // unclaim, and only these are passed on for deletion and the update
                            // re-run.
                            processorFailedToDeactivate.ForEach(proc => proc.DeactivateDevice());
                            UpdateTemplatedSystemAfterProcessorDeactivation(updateRecord, processorFailedToDeactivate);
                        }
                        else
                        {
                            // Answering No clears the loaded project and shows the first failing
                            // processor's tooltip as the error.
                            ProjectModelView.GetInstance.ClearProject();
                            ShowErrorMessageAndRaiseEventToRefreshPlaces(processorFailedToDeactivate[0].StatusToolTipMessage!);
                        }
                    });
                }
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "myRoomXC | Update Room | An error occurred while deactivating deleted processors.");
        }
    }

    private void UpdateTemplatedSystemAfterProcessorDeactivation(TemplatedSystemUpdateRecord updateRecord, IEnumerable<ProcessorModelView> deactivatedProcessors)
    {
        try
        {
            // Deletion errors are logged and do not stop the method: the project is saved and the
            // update re-run regardless.
            deactivatedProcessors.ForEach(proc => proc.Delete());
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "myRoomXC | Update Room | Failed to delete processor after deactivation");
        }

        // The deletions are saved, application state is reset and the project is cleared before
        // the update runs again. The rerun then starts from a fresh export of the saved room.
        Project.SaveProject(false, true);
        Project.ResetApplicationStateBeforeLoadingOrCreatingProject();
        ProjectModelView.GetInstance.ClearProject();
        
        // Recursive re-entry into UpdateCloudConnectedTemplatedSystem. .Result here is the Result
        // element of the returned tuple, not a Task, so nothing blocks on a task.
        var updateResult = UpdateCloudConnectedTemplatedSystem(updateRecord).Result;
        if (updateResult != TemplatedSystemUpdateResult.UpdateSucceeded)
        {
            Log.LogWarning("myRoomXC | Update Room | After deactivating deleted processor, Import failed with result : {UpdateResult} for system: {SystemId} and template database: {TemplateId}",
            updateResult, updateRecord.TemplatedSystemRecord.SystemId, updateRecord.TemplatedSystemRecord.TemplateId);
            ShowErrorMessageAndRaiseEventToRefreshPlaces(languageManager.GetString(I18NStringKey.DBE_OP_Instance_Export_Failed));
        }
    }

    private static bool PrepareObjectProcessorMap()
    {
        // The evaluator is disposed in finally even when initialization or evaluation throws. Any
        // exception propagates to SaveProjectAfterImport, which logs it.
        var evalutor = new DomainObjectEvaluator(new TransferStatusObject());
        var bResult = false;

        try
        {
            evalutor.InitializeCompilerProcessor();
            evalutor.Evaluate();
            bResult = true;
        }
        finally
        {
            evalutor.Dispose();
        }

        return bResult;
    }

    private static void AddBACnetIDsForAreasAndProcessors(Dictionary<ObjectType, IList<InstanceData>>? exportedData = null)
    {
        // Non-templated databases get no BACnet IDs from here.
        if (!TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB) return;

        // TryGetValue assigns null to its out variable on a miss, so both lists are reset whenever
        // the data is null or either key is missing. For example, data with areas but no
        // processors resets both lists, and every eligible processor and area then gets an ID.
        if (exportedData == null || !exportedData.TryGetValue(AreaConstants.OBJECTTYPE, out var exportedAreas) ||
            !exportedData.TryGetValue(MemberObjectConstants.PROCESSORTYPE, out var exportedProcessors))
        {
            exportedAreas = new List<InstanceData>();
            exportedProcessors = new List<InstanceData>();
        }

        // BACnet ID support is switched on before any object is flagged.
        BACNetIdManager.GetManager().SetIsBACnetIDSupported(true);

        // Only processors assigned to the first processor system that support BACnet integration
        // are considered. Processors whose id is in the exported list are skipped.
        foreach (var proc in Project.Fetch().AllProcessorSystems[0].GetAssignedProcessors()
            .Where(p => p.SupportsBACnetIntegration()))
        {
            if (exportedProcessors.Any(exportedProcessor => exportedProcessor.Id == proc.Id))
            {
                continue;
            }

            // Each HasBACNetId change is wrapped in its own BeginEdit and EndEdit pair on the
            // BACnet ID manager.
            BACNetIdManager.GetManager().BeginEdit();
            proc.HasBACNetId = true;
            BACNetIdManager.GetManager().EndEdit();

            Log.LogInformation("myRoomXC | Added bacnet Id {BacnetId} to processor with Id {ProcessorId}", proc.BACNetId, proc.Id);
        }

        foreach (var area in Project.Fetch().GetRootArea().GetAllLeafAreas(false))
        {
            // Regions never receive an ID, and neither do leaf areas already present in the
            // exported room data.
            if (area.IsRegion || exportedAreas.Any(exportedArea => exportedArea.Id == area.Id))
            {
                continue;
            }

            BACNetIdManager.GetManager().BeginEdit();
            area.HasBACNetId = true;
            BACNetIdManager.GetManager().EndEdit();
            Log.LogInformation("myRoomXC | Added bacnet Id {BacnetId} to processor with Id {AreaId}", area.BACNetId, area.Id);
        }
    }

    private void ShowInformationPopupForLiveEditProjects()
    {
        // Show Live Edit pop up if project is in Live Edit mode with template changes
        if (Singleton<TemplatedProjectLiveEditData>.Instance.ProjectTemplateInstanceData != null)
        {
            // The name comes from the first project entry in the cached template data. If the
            // cache has no project-type key, the indexer throws, and an empty list throws as well.
            var name = Singleton<TemplatedProjectLiveEditData>.Instance.ProjectTemplateInstanceData?[ProjectConstants.ProjectObjectType.ObjectTypeId][0].Name;
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(languageManager.GetString(I18NStringKey.StndProjectUpdatedInLiveEdit, name),
                languageManager.GetString(I18NStringKey.General_Information));
        }
    }
    #endregion Private Functions
}
