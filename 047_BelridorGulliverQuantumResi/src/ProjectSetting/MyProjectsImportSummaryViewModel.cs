/*
 * Drives the import summary popup. When the modal dialog for this view opens, it resets the
 * message list and the area and device counters, loads the saved project and solution option, and
 * asks the user to confirm the overwrite. It then runs the import with HandleEventUpdate as the
 * progress callback. Each callback updates a counter, appends a timeline message, shows a dialog,
 * or raises the failure flag once more than half of the devices have failed. Whatever the outcome,
 * OnImportComplete then loads engraving data, and CanClose turns true either at once or, behind a
 * feature flag, only after every queued control station reports back.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.EngravingDataHelper;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Enums;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

/// <summary>
///     This implements a my projects import summary popup view model. This view model is used to kick off my projects import 
///     operation and record a summary of what was done in the import operation. The model is also used to record milestone messages
///     used in the myProjects timeline view, which displays important events that happened during the import.
/// </summary>
[BelridorLogging()]
public class MyProjectsImportSummaryViewModel : ViewModelBase
{
    /// <summary>
    /// Fraction of devices that must fail before the failure state is raised; the comparison is
    /// strict, so exactly half does not count.
    /// </summary>
    private readonly static double FailureThreshold = 0.5;
    /// <summary>
    /// Static, so the lock it guards is shared by every instance of this view model, not just this
    /// popup.
    /// </summary>
    private readonly static object syncObj = new object();

    private bool canClose;
    private bool isImportInProgress;
    private bool isImportInFailureState;
    private MyProjectModelView selectedMyProject;
    private SolutionOptionModelView selectedSolutionOption;
    /// <summary>
    /// Control stations still waiting for an engraving fetch; each is removed when its fetch
    /// reports back, and an empty list ends the wait for CanClose.
    /// </summary>
    private IList<ControlStation> queuedControlStationsForEngravingFetch;
    private ObservableCollection<ActivityMessage> importMessageCollection;
    private ObservableCollection<MyProjectsImportSummary.MyProjectsImportSummaryCount> importSummaryDataCollection;
    /// <summary>
    /// The two summary rows are created once and reused; ConfigureImportSummaryTableData resets
    /// their values and re-adds the same instances for each run.
    /// </summary>
    private MyProjectsImportSummary.MyProjectsImportSummaryCount areaSummaryCount = new ();
    private MyProjectsImportSummary.MyProjectsImportSummaryCount deviceSummaryCount = new ();

    /// <summary>
    /// Defaults to a plain import and is replaced by the loading event's data;
    /// CheckIfImportShouldRun and the import tracking logger both read it.
    /// </summary>
    private MyProjectsOperationType myProjectOperationType = MyProjectsOperationType.Import;

    private static ILogger<MyProjectsImportSummaryViewModel> Log => BelridorLogging<MyProjectsImportSummaryViewModel>.Log;

    /// <summary>
    /// Gets the close commands.
    /// </summary>
    /// <value>The close commands.</value>
    public ICommand CloseMyProjectsSummaryCommand { get; private set; }
    
    /// <summary>
    ///     Configures the view model commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        CloseMyProjectsSummaryCommand = new DelegateCommand<object>(CloseView);
    }

    /// <summary>
    ///     Configures the event listeners/subscribers.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // The dialog-open event fires for any modal dialog; OnDialogLoaded filters by view name
        // before it starts an import.
        SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnDialogLoaded, UICommunicationType.ShowingModalDialog, null, false);
        // The filter admits only events whose Data is a MyProjectsOperationType, which is what
        // lets OnMyProjectsImportSummaryLoading cast without a check.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnMyProjectsImportSummaryLoading, (UICommunicationType)QuantumResiUICommunicationType.MyProjectsImporySummaryDialogLoading, args => args.Data is MyProjectsOperationType, true);
    }

    /// <summary>
    ///     Gets the information collection used to report the the milestone messages for the import operation.
    /// </summary>
    public ObservableCollection<ActivityMessage> ImportMessageCollection
    {
        // Created on first read, so the binding and every writer share one collection instance.
        get {return importMessageCollection ??= new ObservableCollection<ActivityMessage>();}
    }

    /// <summary>
    ///     Gets the collection which holds the summary data of import operation table.
    /// </summary>
    public ObservableCollection<MyProjectsImportSummary.MyProjectsImportSummaryCount> ImportSummaryTableData
    {
        get {return importSummaryDataCollection ??= new ObservableCollection<MyProjectsImportSummary.MyProjectsImportSummaryCount>();}
    }

    /// <summary>
    ///     Used to determine if the user should be allowed to close out the popup.
    /// </summary>
    public bool CanClose
    {
        get { return canClose; }
        private set
        {
            // Notifies only on a real change, the same pattern used by IsImportInProgress and
            // IsImportInFailureState, so repeated assignments raise no PropertyChanged.
            if (value != canClose)
            {
                canClose = value;
                OnPropertyChanged(nameof(CanClose));
            }
        }
    }

    /// <summary>
    ///     Gets if the import process is currently running.
    /// </summary>
    public bool IsImportInProgress
    {
        get { return isImportInProgress; }
        private set
        {
            if (value != isImportInProgress)
            {
                isImportInProgress = value;
                OnPropertyChanged(nameof(IsImportInProgress));
            }
        }
    }

    /// <summary>
    ///     Gets if the import process is in a failure state.
    /// </summary>
    public bool IsImportInFailureState
    {
        get { return isImportInFailureState; }
        private set
        {
            // Only CheckForFailureState sets this to true and only StartImportProcess clears it,
            // so once raised it stays raised for the rest of the run.
            if (value != isImportInFailureState)
            {
                isImportInFailureState = value;
                OnPropertyChanged(nameof(IsImportInFailureState));
            }
        }
    }

    /// <summary>
    ///     Gets the name of the current selected project.
    /// </summary>
    public string ProjectName
    {
        get
        {
            // Falls back to the localized unavailable text while no project is loaded, which is
            // what the title shows between InitializeUI and a successful load.
            return selectedMyProject != null ? selectedMyProject.Name : languageManager.GetString(I18NStringKeys.general_unavailable);
        }
    }

    /// <summary>
    ///     Gets the name of the current selected solution option.
    /// </summary>
    public string SolutionOptionName
    {
        get
        {
            return selectedSolutionOption != null ? selectedSolutionOption.Name : languageManager.GetString(I18NStringKeys.general_unavailable);
        }
    }

    /// <summary>
    /// Called when myProjects Import Summary view is loading
    /// </summary>
    /// <param name="eventArgs"> event data containing the opearation type </param>
    private void OnMyProjectsImportSummaryLoading(UICommunicationEventArgs eventArgs)
    {
        // The subscription filter guarantees the type here; the value stays in effect for later
        // runs until another loading event replaces it.
        myProjectOperationType = (MyProjectsOperationType)eventArgs.Data;
    }

    /// <summary>
    ///     Responds to import event update messages.
    /// </summary>
    /// <param name="status">import event status</param>
    /// <param name="message">event message</param>
    private void HandleEventUpdate(MyProjectsImportMessageType status, object message)
    {
        // Count updates carry a boxed int total and add no timeline message; success and failure
        // events carry a string, bump a counter and log a message. For example,
        // DevicesToImportCount with 10 followed by six DeviceImportFailure events leaves
        // TotalToImport at 10 and TotalFailed at 6, and raises the failure state on the sixth.
        switch (status)
        {
            case MyProjectsImportMessageType.AreasToImportCount:
                areaSummaryCount.TotalToImport = (int)message;
                break;
            case MyProjectsImportMessageType.AreaImportSuccess:
                areaSummaryCount.TotalSuccessful++;
                ProcessEventMessage(status, message);
                break;
            case MyProjectsImportMessageType.AreaImportFailure:
                areaSummaryCount.TotalFailed++;
                ProcessEventMessage(status, message);
                break;
            case MyProjectsImportMessageType.DevicesToImportCount:
                deviceSummaryCount.TotalToImport = (int)message;
                break;
            case MyProjectsImportMessageType.DeviceImportSuccess:
                deviceSummaryCount.TotalSuccessful++;
                ProcessEventMessage(status, message);
                break;
            case MyProjectsImportMessageType.DeviceImportFailure:
                deviceSummaryCount.TotalFailed++;
                ProcessEventMessage(status, message);
                // Only device failures are checked against the threshold; area failures never
                // raise the failure state.
                CheckForFailureState();
                break;
            case MyProjectsImportMessageType.DialogMessage:
                // Shown as an information dialog instead of being added to the message list.
                MessageDialogService.ShowInformation(message.ToString());
                break;
            default:
                // Every other type, such as Ok, Warning and PreComplete, only adds a message,
                // whose status comes from GetTaskStatusFromImportEvent.
                ProcessEventMessage(status, message);
                break;
        }

        UtilityFunctions.DoEventsV2();
    }
       
    private void CheckForFailureState()
    {
        // The TotalToImport check avoids dividing by zero when failures arrive before a device
        // count is known. The casts keep the ratio fractional, since integer division would turn 6
        // of 10 into 0.
        if(deviceSummaryCount != null && 
            deviceSummaryCount.TotalToImport > 0 && 
            ((double)deviceSummaryCount.TotalFailed / (double)deviceSummaryCount.TotalToImport) > FailureThreshold)
        {
            IsImportInFailureState = true;
        }
    }
        
    /// <summary>
    ///     Processes the import event messages.
    /// </summary>
    /// <param name="status">import event status</param>
    /// <param name="message">event message</param>
    private void ProcessEventMessage(MyProjectsImportMessageType status, object message)
    {
        // The message is cast to string, so every event type that reaches this method must carry a
        // string or null.
        ActivityMessage eventMessage = new ActivityMessage((string)message);
        eventMessage.TaskStatus = GetTaskStatusFromImportEvent(status);                

        // Single thread the writes to the updatable collection bound to the ui
        lock (syncObj)
        {
            ImportMessageCollection.Add(eventMessage);                
        }
    }

    /// <summary>
    ///     Static method used to transform import event status codes to my project activity task statuses.
    /// </summary>
    /// <param name="importMessageStatus">the import event status</param>
    /// <returns>the myProject activity message status</returns>
    private static ActivityTaskStatus GetTaskStatusFromImportEvent(MyProjectsImportMessageType importMessageStatus)
    {
        // PreComplete counts as a failure because ShowErrorState and a failed engraving fetch both
        // report through it; Ok and any unlisted type count as succeeded.
        switch (importMessageStatus)
        {
            case MyProjectsImportMessageType.Warning:
                return ActivityTaskStatus.Warning;
            case MyProjectsImportMessageType.PreComplete:
            case MyProjectsImportMessageType.AreaImportFailure:
            case MyProjectsImportMessageType.DeviceImportFailure:
                return ActivityTaskStatus.Failed;
            default:
                return ActivityTaskStatus.Succeeded;
        }
    }
        

    /// <summary>
    /// Listens for UI Event to indicate the popup is open
    /// </summary>
    private void OnDialogLoaded(UIFramework.WpfCore.Events.UICommunicationEventArgs eventArgs)
    {
        // Data is compared as text against the view's name, so dialogs of other views are ignored
        // and this popup restarts the import each time it is shown.
        if (eventArgs.Data != null && eventArgs.Data.ToString() == nameof(MyProjectsImportSummaryView))
        {
            InitializeUI();
        }
    }

    private void InitializeUI()
    {
        // Clearing the selections first makes the title fall back to the unavailable text until
        // the new load succeeds.
        selectedMyProject = null;
        selectedSolutionOption = null;

        TriggerProjectSolutionNameUpdate();

        // Clear the activity messages and table data
        ImportMessageCollection.Clear();
        // The counters must be reset before StartImportProcess, because HandleEventUpdate only
        // ever increments them.
        ConfigureImportSummaryTableData();

        // Start the import process
        StartImportProcess();
    }

    private void OnImportComplete()
    {
        // Runs whether the import succeeded, failed or was declined, since it is called from a
        // finally block.
        LoadEngravingDataForSunata();

        // With the flag on, CanClose stays false here and is set later by
        // UpdateUIWhenAllEngravingsAreFetched.
        if (FeatureFlagType.belridorEG53738AutomatedEngraving.IsFeatureFlagEnabled())
        {
            LoadEngravingDataForPalladiom();
            return;
        }

        CanClose = true;
    }

    private void LoadEngravingDataForSunata()
    {
        // Scans every cached control station device in parallel and loads engraving data for those
        // with a non-empty PersonalizationId. It passes no callback, so these loads add no
        // messages and do not hold back CanClose.
        Parallel.ForEach(CacheManager.GetAll(ObjectType.ControlStationDevice), controlStationDO =>
        {
            if (controlStationDO is ControlStationDevice sunataKeypad)
            {
                if (sunataKeypad.PersonalizationId.HasValue)
                {
                    if (sunataKeypad.PersonalizationId.Value != Guid.Empty)
                    {
                        EngravingDataUpdateHelper engravingDataUpdateHelper = new EngravingDataUpdateHelper(sunataKeypad);
                        engravingDataUpdateHelper.LoadEngravingData();
                    }
                }
            }
        });
    }

    private void LoadEngravingDataForPalladiom()
    {
        // Keeps control stations that are not deleted, have a non-empty PersonalizationId and
        // contain at least one device flagged IsPalladiomKeypad.
        var controlStations = CacheManager.GetAll(ObjectType.ControlStation).Cast<ControlStation>().Where(cs =>
        {
            if (!cs.IsDeleted)
            {
                if(cs.PersonalizationId != null)
                {
                    if (cs.PersonalizationId.Value != Guid.Empty)
                    {
                        return cs.ObservableControlStationDevices.Any(csd => csd.IsPalladiomKeypad);
                    }
                }
            }
            return false;
        });

        // The query is lazy: ToList takes the snapshot used as the pending set, while Any and
        // Parallel.ForEach below enumerate the cache query again.
        queuedControlStationsForEngravingFetch = controlStations.ToList();
        // Check if engraving is present
        if (controlStations.Any())
        {
            // Each station posts a start message to the UI thread and then starts a fetch whose
            // completion is reported through UpdateImportLogsOnEngravingFetch.
            Parallel.ForEach(controlStations, controlStation =>
            {
                RunOnUIThreadAsync(() =>
                {
                    HandleEventUpdate(MyProjectsImportMessageType.Ok, languageManager.GetString(I18NStringKeys.myProjects_engraving_import_start, controlStation.Path.FullPathWithoutRootArea));
                });

                // Fetch engraving data from eep/engserv
                EngravingDataUpdateHelper engravingDataUpdateHelper = new EngravingDataUpdateHelper(controlStation, UpdateImportLogsOnEngravingFetch);
                engravingDataUpdateHelper.LoadEngravingData();
            });
        }
        else
        {
            // With nothing to fetch, the popup becomes closable right away.
            UpdateUIWhenAllEngravingsAreFetched();
        }
    }

    /// <summary>
    /// isSuccess has three values: true logs an Ok success, false a Warning, and null a
    /// PreComplete message that GetTaskStatusFromImportEvent shows as Failed.
    /// </summary>
    private void UpdateImportLogsOnEngravingFetch(bool? isSuccess, IPersonalizableItem personalizableItem)
    {
        // Items that are not control stations add no message and leave the pending list unchanged.
        if (personalizableItem is ControlStation controlStation)
        {
            MyProjectsImportMessageType messageType;
            I18NStringKey messageStringKey;
            if (isSuccess.HasValue)
            {
                if (isSuccess.Value)
                {
                    //SUCCESS
                    messageType = MyProjectsImportMessageType.Ok;
                    messageStringKey = I18NStringKeys.myProjects_engraving_import_success;
                }
                else
                {
                    //WARNING
                    messageType = MyProjectsImportMessageType.Warning;
                    messageStringKey = I18NStringKeys.myProjects_engraving_import_warning;
                }
            }
            else
            {
                //FAILED
                messageType = MyProjectsImportMessageType.PreComplete;
                messageStringKey = I18NStringKeys.myProjects_engraving_import_failed;
            }

            RunOnUIThread(() =>
            {
                HandleEventUpdate(messageType, languageManager.GetString(messageStringKey, controlStation.Path.FullPathWithoutRootArea));
            });
            bool allFetched;
            lock (syncObj)
            {
                // dequeue fetched control station
                bool removed = queuedControlStationsForEngravingFetch.Remove(controlStation);
                // Check if all control stations has been fetched
                allFetched = removed && queuedControlStationsForEngravingFetch?.Any() != true;
            }
            if (allFetched)
            {
                // When the last pending station is removed, the popup is marked closable and a
                // final message is posted.
                UpdateUIWhenAllEngravingsAreFetched();
            }
        }
    }

    /// <summary>
    ///     Prepares the summary table data.
    /// </summary>
    private void ConfigureImportSummaryTableData()
    {
        // Clearing the table and re-adding the same two row objects keeps the area row first and
        // the device row second.
        ImportSummaryTableData.Clear();

        areaSummaryCount.ItemType = languageManager.GetString(I18NStringKeys.myProjects_AppPopup_ImportSummaryTableArea);
        areaSummaryCount.TotalToImport = 0;
        areaSummaryCount.TotalFailed = 0;
        areaSummaryCount.TotalSuccessful = 0;
            
        deviceSummaryCount.ItemType = languageManager.GetString(I18NStringKeys.myProjects_AppPopup_ImportSummaryTableDevice);
        deviceSummaryCount.TotalToImport = 0;
        deviceSummaryCount.TotalFailed = 0;
        deviceSummaryCount.TotalSuccessful = 0;
            
        ImportSummaryTableData.Add(areaSummaryCount);
        ImportSummaryTableData.Add(deviceSummaryCount);
    }

    /// <summary>
    /// Puts the project and solution names into the popup title and updates the form.
    /// </summary>
    private void TriggerProjectSolutionNameUpdate()
    {
        // Raised without a value change so that bindings re-read both names after the selections
        // are replaced.
        OnPropertyChanged(nameof(ProjectName));
        OnPropertyChanged(nameof(SolutionOptionName));
    }

    /// <summary>
    ///     This is the main function of this view model. It kicks off the my projects import process.
    /// </summary>
    private void StartImportProcess()
    {
        // Set before the work is queued so the popup stays unclosable while the import is pending;
        // OnImportComplete or the engraving wait sets it back to true.
        CanClose = false;
        IsImportInFailureState = false;
            
        RunOnUIThreadAsync(() =>
        {
            HandleEventUpdate(MyProjectsImportMessageType.Ok, languageManager.GetString(I18NStringKeys.general_unavailable));
            try
            {
                // A missing project or solution option skips the import and logs the generic
                // failure message instead.
                if (LoadSavedMyProjectData())
                {
                    TriggerProjectSolutionNameUpdate();
                    RunImport();
                }
                else
                {
                    ShowErrorState();
                }
            }
            catch (ServiceRequestFailureException fse)
            {
                // Authorization error -- This could be from any cloud web service call not handled by the code
                Log.LogError(fse, "Authorization error during myProjects Import: {Exception}", fse);
                ShowErrorState();
            }
            catch (BelridorException belridorException)
            {
                Log.LogError(belridorException, "Belridor exception thrown during myProjects Import: {Exception}",belridorException);
                // Belridor exceptions show their own message, while the other handlers fall back to
                // the generic localized failure text.
                ShowErrorState(belridorException.Message);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Unknown error during myProjects Import: {Exception}", ex);
                ShowErrorState();
            }
            finally
            {
                // Runs on every path, so engraving loading and the CanClose update happen even
                // after an error.
                OnImportComplete();
            }
        });
    }

    private void ShowErrorState(string errorMsg)
    {
        // Routed as PreComplete so the message appears in the list with Failed status.
        HandleEventUpdate(MyProjectsImportMessageType.PreComplete, errorMsg);
    }

    private void ShowErrorState()
    {
        ShowErrorState(languageManager.GetString(I18NStringKeys.myProjects_Importfailure_MessageString));
    }

    private bool CheckIfImportShouldRun()
    {
        // Returns false without prompting when no project is loaded.
        bool doRunImport = false;
        if (selectedMyProject != null)
        {
            // Export-and-sync runs without asking; every other operation needs a Yes from one of
            // three confirmation dialogs, chosen by the result of the project's sync check.
            if (myProjectOperationType == MyProjectsOperationType.MyProjectsExportAndSync)
            {
                doRunImport = true;
            }
            else if(selectedMyProject.IsMyProjectsWebSyncedWithGUI() == true)
            {
                //This is where we know that the myProjects project is currently being synced with QR.
                //Either the user set it up as such, or we automatically detected that it does.
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKeys.myProjects_sync_check_message_string_part1), CustomDialogIcons.Information, languageManager.GetString(I18NStringKeys.myProjects_sync_check_message_string_part2), true) == CustomDialogResults.Yes)
                {
                    doRunImport = true;
                }
            }
            //If the GUID is null or an empty, then we know that the data comes from .X3 import instead of myProjects.  We must ask the user
            else if (selectedMyProject.IsMyProjectsWebSyncedWithGUI() == false)
            {
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKeys.myProjects_sync_check_message_string_x3_part1), CustomDialogIcons.Warning, languageManager.GetString(I18NStringKeys.myProjects_webpg_message_string_x3_part2), true) == CustomDialogResults.Yes)
                {
                    doRunImport = true;
                }
            }
            else
            {
                //This is admittedly an edge-case.
                //However, if the project doesn't have one of the scenarios above potentially, we still want a warning because the user
                //should understand what data they are overwriting.
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKeys.myProjects_sync_check_message_string_p1p4p5_part1), CustomDialogIcons.Warning, languageManager.GetString(I18NStringKeys.myProjects_sync_check_message_string_p1p4p5_part2), true) == CustomDialogResults.Yes)
                {
                    doRunImport = true;
                }
            }
        }
        return doRunImport;
    }

    private void RunImport()
    {
        try
        {
            //Prompt user if this data came from a project which the user does not or no longer has a current sync relationship. Or if its .X3 data and not really setup for myProjects collab.
            if(CheckIfImportShouldRun())
            {
                // Tracking data is initialized for the current operation type before Import starts
                // reporting.
                MyProjectExportServicesContainer.GetImportTrackingDataLogger().InitializeData(myProjectOperationType);

                IsImportInProgress = true;
                // HandleEventUpdate is passed as the progress callback, so counters and messages
                // update while Import runs.
                selectedSolutionOption.Import(HandleEventUpdate);

                // Reached only when Import returns without throwing.
                selectedMyProject.UpdateMyProjectDetails(myProjectOperationType);
            }
            else
            {
                HandleEventUpdate(MyProjectsImportMessageType.Ok, languageManager.GetString(I18NStringKeys.MyProjects_Import_Skip));
            }
        }
        catch (Exception e)
        {
            // A failure here is logged and shown as an error dialog and never reaches
            // StartImportProcess's handlers, so no PreComplete message is added for it.
            Log.LogError(e, "Exception occurred while importing from myProjects!");
            MessageDialogService.ShowError(languageManager.GetString(I18NStringKeys.myProjects_loaderror_MessageString));
        }
        finally
        {
            // Cleared on every path, including a declined confirmation.
            IsImportInProgress = false;
        }
    }

    private bool LoadSavedMyProjectData()
    {
        // Both selections must load for the import to run; a project without a solution option
        // returns false.
        selectedMyProject = MyProjectModelView.Load();

        if (selectedMyProject != null)
        {
            selectedSolutionOption = SolutionOptionModelView.Load(selectedMyProject);
            if (selectedSolutionOption != null)
            {
                return true;
            }
        }

        return false;
    }

    private void UpdateUIWhenAllEngravingsAreFetched()
    {
        // Marks the popup closable before posting the final message to the UI thread.
        CanClose = true;

        RunOnUIThread(() =>
        {
            //all engravings are fetched
            HandleEventUpdate(MyProjectsImportMessageType.Ok, languageManager.GetString(I18NStringKeys.MyProjects_Import_Skip));
        });
    }

    private void CloseView(object parameter)
    {
        // Uses the same view name that OnDialogLoaded matches on.
        ClosePopupView(nameof(MyProjectsImportSummaryView));
    }
}
