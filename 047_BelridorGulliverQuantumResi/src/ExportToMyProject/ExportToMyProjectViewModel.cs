/*
 * Drives the modal dialog that uploads the current design as a new revision to the linked project,
 * another listed project or a new one. A UI communication event opens the dialog with default
 * names and mode, and choosing the other-project mode fetches the project list on a background
 * task. UploadToMyProject runs MyProjectExportManager on a background task and feeds its progress
 * steps into the progress bar. Afterwards it copies the rejected items from the shared
 * MyProjectExportErrorHandler into ErrorResponses for display and CSV export. UploadStatus is
 * written by the upload, cancel, failure continuation and close paths, and every change is
 * mirrored to ApplicationViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CommonServices;
using ServiceRequestFailureException = Belridor.Gulliver.Infrastructure.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.Infrastructure.ServiceRequestFailureType;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.ExportToMyProject;

[BelridorLogging]
public class ExportToMyProjectViewModel : ViewModelBase
{
    private ActivityTaskStatus _UploadStatus;
    private ActivityTaskStatus _FetchMyProjectsListStatus;
    /// <summary>
    /// Backing field for the lazily created CancellationTokenSource property; CancelExport reads it
    /// directly so it can cancel, dispose and clear the current source without creating a new one.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource;
    private MyProjectModelView _SelectedMyProject;
    private string _NewProjectName;
    private ObservableCollection<ErrorResponse> _ErrorResponses;
    private bool IsRefreshLinkEnabledBackingField;
    private string _ErrorMessage;
    private string _RevisionName;
    private MyProjectsUploadMode _UploadMode;
    private double _UploadToMyProjectsProgress;
    private UploadToMyProjectProgressSteps _UploadToMyProjectsProgressStep;
    private string _FetchMyProjectListErrorMessage;

    /// <summary>
    /// Suggested file name offered in the save dialog by ExportToCsv.
    /// </summary>
    public const string ExportToCsvDefaultFilename = "My Project Upload Errors";

    public ICommand UploadToMyProjectCommand { get; private set; }

    public ICommand CloseCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    public ICommand OpenExportedProjectCommand { get; private set; }

    public ICommand RefreshMyProjectsDataCommand { get; private set; }

    public ICommand ExportToCsvCommand { get; private set; }
    /// <summary>
    /// No command opens the dialog; it opens whenever the OpenExportToMyProjectView UI
    /// communication event is raised.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OpenExportToMyProjectView, (UICommunicationType)QuantumResiUICommunicationType.OpenExportToMyProjectView);
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        UploadToMyProjectCommand = new DelegateCommand<object>(UploadToMyProject);
        CloseCommand = new DelegateCommand<object>(CloseView);
        CancelCommand = new DelegateCommand<object>(CancelExport);
        OpenExportedProjectCommand = new DelegateCommand<object>(OpenExportedProject);
        RefreshMyProjectsDataCommand = new DelegateCommand<object>(RefreshMyProjectsData);
        ExportToCsvCommand = new DelegateCommand<object>(ExportToCsv);
    }

    public double UploadToMyProjectsProgress
    {
        get => _UploadToMyProjectsProgress;
        private set
        {
            if (value != _UploadToMyProjectsProgress)
            {
                _UploadToMyProjectsProgress = value;
                OnPropertyChanged(nameof(UploadToMyProjectsProgress));
            }
        }
    }

    /// <summary>
    /// Setting a new step also sets UploadToMyProjectsProgress to the bar value that step maps to,
    /// so progress follows the steps except for the reset to 0 after an upload.
    /// </summary>
    public UploadToMyProjectProgressSteps UploadToMyProjectsRecentStep
    {
        get { return this._UploadToMyProjectsProgressStep; }
        private set
        {
            if (value != this._UploadToMyProjectsProgressStep)
            {
                _UploadToMyProjectsProgressStep = value;
                UploadToMyProjectsProgress = _UploadToMyProjectsProgressStep.GetUploadToMyProjectsProgressBarValue();
                OnPropertyChanged(nameof(UploadToMyProjectsRecentStep));
            }
        }
    }

    /// <summary>
    /// Switching to the other-project mode asks for the project list, but GetAvailableMyProjects
    /// skips the fetch while a list is already cached.
    /// </summary>
    public MyProjectsUploadMode UploadMode
    {
        get { return this._UploadMode; }
        set
        {
            if (this._UploadMode != value)
            {
                this._UploadMode = value;
                this.RaisePropertyChangedEvent(nameof(UploadMode));
                if (this._UploadMode == MyProjectsUploadMode.UploadToDifferentProject)
                {
                    this.GetAvailableMyProjects();
                }
            }
        }
    }

    /// <summary>
    /// The value goes to the name validator with the 20-character limit before it is stored and
    /// announced.
    /// </summary>
    public string NewProjectName
    {
        get { return this._NewProjectName; }
        set
        {
            if (this._NewProjectName != value)
            {
                NameValidationHelper.ValidateMyProjectName(value, MaxProjectNameLength);
                this._NewProjectName = value;
                this.RaisePropertyChangedEvent(nameof(NewProjectName));
            }
        }
    }

    /// <summary>
    /// Name and number of the linked project loaded through MyProjectModelView, combined by
    /// AddDisplayIdToName.
    /// </summary>
    public string ExistingProjectName
    {
        get { return AddDisplayIdToName(MyProjectModelView.Load().GetProjectName(), MyProjectModelView.Load().GetProjectNumber()); }
    }

    /// <summary>
    /// Besides notifying the view, every change is copied to the application-wide
    /// UploadToMyProjectOperationStatus so the rest of the application sees the same upload state.
    /// </summary>
    public ActivityTaskStatus UploadStatus
    {
        get =>this._UploadStatus;
        set
        {
            if (this._UploadStatus != value)
            {
                this._UploadStatus = value;
                ApplicationViewModel.Instance.UploadToMyProjectOperationStatus = this._UploadStatus;
                this.OnPropertyChanged(nameof(UploadStatus));
            }
        }
    }

    public ActivityTaskStatus FetchMyProjectsListStatus
    {
        get => this._FetchMyProjectsListStatus; 
        set
        {
            if (this._FetchMyProjectsListStatus != value)
            {
                this._FetchMyProjectsListStatus = value;
                this.OnPropertyChanged(nameof(FetchMyProjectsListStatus));
            }
        }
    }

    /// <summary>
    /// Checked against the 30-character limit before it is stored; SetRevisionName later copies it
    /// onto the project's MyProjectDetails.
    /// </summary>
    public string RevisionName
    {
        get { return this._RevisionName; }
        set
        {
            if (this._RevisionName != value)
            {
                NameValidationHelper.ValidateRevisionName(value, MaxRevisionLength);
                this._RevisionName = value;
                this.OnPropertyChanged(nameof(RevisionName));
            }
        }
    }

    /// <summary>
    /// Null until the first fetch and again after CloseView; FillAvailableMyProjectList raises the
    /// change itself because this auto-property does not.
    /// </summary>
    public ICollection<MyProjectModelView> AvailableMyProjects { get; private set; }

    public MyProjectModelView SelectedMyProject
    {
        get => this._SelectedMyProject;
        set
        {
            if (this._SelectedMyProject != value)
            {
                this._SelectedMyProject = value;
                OnPropertyChanged(nameof(SelectedMyProject));
            }
        }
    }

    /// <summary>
    /// Hands out a fresh source when none exists or the current one was cancelled, so an upload
    /// started after a cancel gets an uncancelled token.
    /// </summary>
    private CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (this.cancellationTokenSource == null || this.cancellationTokenSource.IsCancellationRequested)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
            }

            return this.cancellationTokenSource;
        }
    }

    public ObservableCollection<ErrorResponse> ErrorResponses
    {
        get => this._ErrorResponses;
        private set
        {
            this._ErrorResponses = value;
            this.OnPropertyChanged(nameof(ErrorResponses));
        }
    }

    public bool IsRefreshLinkEnabled
    {
        get { return this.IsRefreshLinkEnabledBackingField; }
        private set
        {
            if (this.IsRefreshLinkEnabledBackingField != value)
            {
                this.IsRefreshLinkEnabledBackingField = value;
                this.RaisePropertyChangedEvent(nameof(IsRefreshLinkEnabled));
            }
        }
    }

    /// <summary>
    /// Only non-empty messages are logged, so the reset to an empty string at the start of an
    /// upload writes no log entry.
    /// </summary>
    public string ErrorMessage
    {
        get => this._ErrorMessage;
        private set
        {
            if (this._ErrorMessage != value)
            {
                this._ErrorMessage = value;
                this.OnPropertyChanged(nameof(ErrorMessage));
                if(!string.IsNullOrEmpty(this._ErrorMessage))
                    Log.LogError("myProject-Export: error: {ErrorMessage}", this._ErrorMessage);
            }
        }
    }

    public string FetchMyProjectListErrorMessage
    {
        get => this._FetchMyProjectListErrorMessage;
        private set
        {
            if (this._FetchMyProjectListErrorMessage != value)
            {
                this._FetchMyProjectListErrorMessage = value;
                this.OnPropertyChanged(nameof(FetchMyProjectListErrorMessage));
            }
        }
    }

    /// <summary>
    /// Uses the exported name that each upload writes through GetExportedMyProjectName, with the
    /// display id stored on the project.
    /// </summary>
    public string ProjectNameWithDisplayId =>
        AddDisplayIdToName(ProjectModelView.Project.ExportedMyProjectName,
            ProjectModelView.Project.MyProjectDetails.MyProjectDisplayId);

    /// <summary>
    /// True when a linked project is saved; it picks the default upload mode when the dialog opens.
    /// </summary>
    public bool CanUploadToExistingProject => MyProjectModelView.HasSavedMyProject();

    private static readonly int MaxRevisionLength = 30;

    private static readonly int MaxProjectNameLength = 20;

    /// <summary>
    /// Resets the dialog on every open: status back to Unknown, a revision name made of the product
    /// name, a dash and today's date as abbreviated month, two-digit day and four-digit year, and
    /// the design's name as the new project name.
    /// </summary>
    private void OpenExportToMyProjectView(UICommunicationEventArgs obj)
    {
        UploadStatus = ActivityTaskStatus.Unknown;
        this.RevisionName = VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.SR30WindowsProductName)
            + " - "
            + DateTime.Now.ToString("MMM dd, yyyy");
        // Names longer than 20 characters are cut to their first 20 and then trimmed, so a
        // 25-character name whose 20th character is a space ends up with 19; shorter names are
        // kept untrimmed.
        this.NewProjectName = ProjectModelView.Project.Name.Length > MaxProjectNameLength
            ? ProjectModelView.Project.Name.Substring(0, MaxProjectNameLength).Trim()
            : ProjectModelView.Project.Name;
        // Defaults to the linked project when one is saved; otherwise the other-project mode,
        // whose setter then starts fetching the project list.
        this.UploadMode = this.CanUploadToExistingProject
            ? MyProjectsUploadMode.UploadToExistingProject
            : MyProjectsUploadMode.UploadToDifferentProject;
        var dialog = this.PrepareDialog("ExportToMyProjectView");
        this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.ShowErrorsWindowHeading));
    }

    /// <summary>
    /// Handler for the manager's UploadProgress event; it runs on the upload task and moves the
    /// step, which also moves the progress bar.
    /// </summary>
    private void ExportToMyProject_UploadProgress(UploadToMyProjectProgressSteps uploadTomyProjectsProgressStep)
    {
        UploadToMyProjectsRecentStep = uploadTomyProjectsProgressStep;
    }

    /// <summary>
    /// Starts the upload and returns at once; the outcome arrives later through UploadStatus,
    /// ErrorResponses and ErrorMessage, all set from the background task or its continuations.
    /// </summary>
    private void UploadToMyProject(object parameter)
    {
        // Tracking data is initialised for an export before the task starts and logged by the last
        // continuation once the task has ended.
        var trackingDataLogger = MyProjectExportServicesContainer.GetTrackingDataLogger();
        trackingDataLogger.InitializeData(MyProjectsOperationType.Export);
        DaldeVoUtilities.LogAppCenterEvent("Upload To myProjects");
        this.UploadStatus = ActivityTaskStatus.InProgress;
        var myProjectExportManager = new MyProjectExportManager();
        this.ErrorMessage = string.Empty;
        Task exportTask = Task.Run(() =>
        {
            // Attached before the export call so every step the manager reports during
            // ExportToMyProject reaches the progress bar; it is detached again at the end of the
            // task body.
            myProjectExportManager.UploadProgress += this.ExportToMyProject_UploadProgress;
            // The revision name and exported project name are written onto the project first, so
            // they are in place when ExportToMyProject runs.
            this.SetRevisionName();
            ProjectModelView.Project.ExportedMyProjectName = this.GetExportedMyProjectName();

            // The token comes through the property, which replaces a cancelled source; in
            // new-project mode the project number is an empty string.
            if (myProjectExportManager.ExportToMyProject(this.CancellationTokenSource.Token, this.GetProjectNumber()))
            {
                // Success can still carry rejected items; the shared handler's list is copied into
                // a new collection for the dialog.
                this.ErrorResponses = new ObservableCollection<ErrorResponse>(
                    Singleton<MyProjectExportErrorHandler>.Instance.ErrorResponses);
                this.UploadStatus = ActivityTaskStatus.Succeeded;
                // After a successful upload autosave is enabled again and the project is saved.
                AutoSaveManager.Instance.Enable();
                DomainObjects.Project.SaveProject();
            }
            else
            {
                this.UploadStatus = ActivityTaskStatus.Failed;
                this.ErrorResponses = new ObservableCollection<ErrorResponse>(Singleton<MyProjectExportErrorHandler>.Instance.ErrorResponses);
                // A false result with no rejected items still gets the fallback message, so the
                // dialog never shows a failure without text.
                if (!this.ErrorResponses.Any())
                {
                    this.UpdateErrorMessage();
                }
            }

            // Rejected items are logged at Information level on success and at Error level on
            // failure.
            if (this.ErrorResponses.Any())
            {
                if (UploadStatus == ActivityTaskStatus.Succeeded)
                {
                    Log.LogInformation("myProject-Export: is succeeded with errors: {ErrorResponses}",
                        string.Join(", ", ErrorResponses));
                }
                else
                {
                    Log.LogError("myProject-Export: is failed with errors: {ErrorResponses}",
                        string.Join(", ", ErrorResponses));
                }
            }
            // Runs after the result is recorded: it clears the bar and detaches the handler from
            // this manager instance.
            ResetUploadToMyProjectsProgress();
            myProjectExportManager.UploadProgress -= this.ExportToMyProject_UploadProgress;
        });
        // Runs on the calling thread right after the task is queued; the step setter also maps
        // Unknown to its progress bar value.
        this.UploadToMyProjectsRecentStep = UploadToMyProjectProgressSteps.Unknown;
        // A thrown exception becomes a failure message unless the user has already cancelled, in
        // which case the Cancelled status set by CancelExport stays.
        exportTask.ContinueWith(
            task =>
            {
                if (this.UploadStatus != ActivityTaskStatus.Cancelled)
                {
                    // task.Exception is an AggregateException, so InnerException is the exception
                    // the task body threw.
                    this.UpdateErrorMessage(task.Exception.InnerException);
                }
            },
            TaskContinuationOptions.OnlyOnFaulted);
        // This continuation has no OnlyOn option, so BOM tracking data is logged after success,
        // failure and faults alike.
        exportTask.ContinueWith(
            task =>
            {
                    trackingDataLogger.LogBOMData();
            },TaskContinuationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>
    /// Fallback message used when a failure yields no other text.
    /// </summary>
    internal void UpdateErrorMessage()
    {
        this.ErrorMessage =
            VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.UploadToMyProjectsNoErrorsOccuredWhileReportingErrorsViewModel);
    }

    /// <summary>
    /// Marks the upload failed and picks a message: a provider-not-found service failure gives the
    /// offline message, any other ServiceRequestFailureException leaves ErrorMessage empty, and
    /// other exceptions use the common-service message built from their inner exception. An empty
    /// result then falls back to the generic message.
    /// </summary>
    internal void UpdateErrorMessage(Exception ex)
    {
        this.UploadStatus = ActivityTaskStatus.Failed;
        if (ex is ServiceRequestFailureException serviceRequestFailureException)
        {
            if (serviceRequestFailureException.FailureType.Equals(ServiceRequestFailureType.ProviderNotFound))
            {
                this.ErrorMessage = VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.UploadToMyProjectsServiceIsOfflineMessageExportViewModel);
            }
        }
        else
        {
            this.ErrorMessage = CommonServicesUtilities.GetCommonServiceFailureErrorMessage(ex.InnerException);
        }

        if (string.IsNullOrEmpty(this.ErrorMessage))
        {
            this.UpdateErrorMessage();
        }
    }

    /// <summary>
    /// Name recorded as ExportedMyProjectName: the linked project's name, the selected project's
    /// name, or in any other mode the typed new name; the other-project case needs
    /// SelectedMyProject to be set.
    /// </summary>
    private string GetExportedMyProjectName()
    {
        var myProjectName = string.Empty;
        switch (UploadMode)
        {
            case MyProjectsUploadMode.UploadToExistingProject:
                myProjectName = MyProjectModelView.Load().GetProjectName();
                break;
            case MyProjectsUploadMode.UploadToDifferentProject:
                myProjectName = SelectedMyProject.GetProjectName();
                break;
            default:
            {
                myProjectName = NewProjectName;
                break;
            }
        }

        return myProjectName;
    }

    /// <summary>
    /// For the linked project the display id stored on the project wins, and the linked project's
    /// number is used only when that id is empty; any other mode apart from the selected-project
    /// one gets an empty number.
    /// </summary>
    private string GetProjectNumber()
    {
        var displayIdOfExistingProject = string.Empty;
        switch (UploadMode)
        {
            case MyProjectsUploadMode.UploadToExistingProject:
                displayIdOfExistingProject = DomainObjects.Project.Fetch().MyProjectDetails.MyProjectDisplayId;
                displayIdOfExistingProject = string.IsNullOrEmpty(displayIdOfExistingProject) ? MyProjectModelView.Load().GetProjectNumber() : displayIdOfExistingProject;
                break;
            case MyProjectsUploadMode.UploadToDifferentProject:
                displayIdOfExistingProject = SelectedMyProject.GetProjectNumber();
                break;
            default:
                displayIdOfExistingProject = string.Empty;
                break;
        }
        return displayIdOfExistingProject;
    }

    private void SetRevisionName()
    {
        DomainObjects.Project.Fetch().MyProjectDetails.RevisionName =this.RevisionName;
    }

    /// <summary>
    /// Cancels, disposes and clears the current source so the property creates a new one for the
    /// next upload; the status becomes Cancelled even when no source existed.
    /// </summary>
    private void CancelExport(object parameter)
    {
        if (this.cancellationTokenSource != null)
        {
            if (this.cancellationTokenSource.Token.CanBeCanceled)
            {
                this.cancellationTokenSource.Cancel();
            }

            this.cancellationTokenSource.Dispose();
            this.cancellationTokenSource = null;
        }
        this.UploadStatus = ActivityTaskStatus.Cancelled;
    }

    /// <summary>
    /// Clearing the list makes the next switch to the other-project mode fetch a fresh list.
    /// </summary>
    private void CloseView(object parameter)
    {
        this.UploadStatus = ActivityTaskStatus.Unknown;
        this.AvailableMyProjects = null;
        this.ClosePopupView("ExportToMyProjectView");
    }

    /// <summary>
    /// The URL is the configured callback base followed by the revision URL stored on the project's
    /// MyProjectDetails.
    /// </summary>
    private void OpenExportedProject(object parameter)
    {
        string urlWithParameters = BelridorServiceConnectionUrlProvider.GetConnectionString("myProjectsCallbackURLKey") + ProjectModelView.Project.MyProjectDetails.RevisionUrl;
        QuantumResiUtilities.StartProcessWithURL(urlWithParameters, null);
    }

    private void GetAvailableMyProjects()
    {
        if (this.AvailableMyProjects == null)
        {
            this.FillAvailableMyProjectList();
        }
    }

    /// <summary>
    /// Disables the refresh link first; only a successful fetch enables it again.
    /// </summary>
    private void RefreshMyProjectsData(object parameter)
    {
        this.UpdateRefreshLinkState(false);
        this.FillAvailableMyProjectList();
    }

    /// <summary>
    /// Fetches on a background task with the status going from InProgress to Succeeded or Failed.
    /// Without internet it fails early with the no-internet message and keeps any old list; service
    /// failures and other exceptions are logged and get different messages.
    /// </summary>
    private void FillAvailableMyProjectList()
    {
        Task.Run(() =>
        {
            try
            {
                this.FetchMyProjectsListStatus = ActivityTaskStatus.InProgress;
                if (!RemoteServiceUtilities.GetInternetStatus())
                {
                    this.FetchMyProjectsListStatus = ActivityTaskStatus.Failed;
                    this.FetchMyProjectListErrorMessage = VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.NoInternetHeading);
                    return;
                }
                this.AvailableMyProjects = MyProjectModelView.GetMyProjectList();
                // Raised by hand because AvailableMyProjects has an auto-implemented setter that
                // does not notify.
                this.RaisePropertyChangedEvent(nameof(this.AvailableMyProjects));
                this.UpdateRefreshLinkState(true);
                this.FetchMyProjectsListStatus = ActivityTaskStatus.Succeeded;
            }
            catch (ServiceRequestFailureException myProjectsServiceFailure)
            {
                this.FetchMyProjectsListStatus = ActivityTaskStatus.Failed;
                Log.LogError(myProjectsServiceFailure);
                this.FetchMyProjectListErrorMessage =
                    VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.GetMyProjectsListErrorResponse);
            }
            catch (Exception ex)
            {
                this.FetchMyProjectsListStatus = ActivityTaskStatus.Failed;
                Log.LogError(ex);
                this.FetchMyProjectListErrorMessage =
                    VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.GetMyProjectsListGenericError);
            }
        });
    }

    private void UpdateRefreshLinkState(bool enabled)
    {
        this.IsRefreshLinkEnabled = enabled;
        UtilityFunctions.DoEventsV2();
    }

    /// <summary>
    /// Joins the name, a space and the display id framed by two localized labels; for name Lobby
    /// and id 1234 the result is Lobby, a space, the opening label, 1234 and the closing label.
    /// </summary>
    private string AddDisplayIdToName(string name, string displayId)
    {
        return $"{name} " +
               $"{VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.ProjectDisplayIdInParenthesesLabelStartLineTaskInformationView)}" +
               $"{displayId}" +
               $"{VisualIdManager.GetManager().GetI18NManager().GetString(StringKeys.ProjectDisplayIdInParenthesesLabelEndLineTaskInformationView)}";
    }

    /// <summary>
    /// File dialog filter in description|pattern form, offering only .csv files.
    /// </summary>
    protected readonly string CsvFilterString = $"{languageManager.GetString(StringKeys.CSVFileName)} (*.csv)|*.csv";
    protected readonly string CsvFileExtension = ".csv";

    /// <summary>
    /// Does nothing when there are no rejected items. Each row lists the fields in header order;
    /// the Device Model No. column is filled from LineItemIdentifier and Area Name from AreaPath.
    /// </summary>
    private void ExportToCsv(object parameter)
    {
        try
        {
            if (ErrorResponses.Any())
            {
                var csv = new System.Text.StringBuilder();
                var columnHeadings = new List<string>() { "Area Name", "Device Type", "Device Name", "Device Model No.","Reason"};
                ExportCsvUtility.AddHeadersInCSVFile(csv, columnHeadings);
                csv.AppendLine();
                foreach (var errorResponse in ErrorResponses)
                {
                    List<KeyValuePair<string, object>> errorsResponseList = new()
                    {
                        new(nameof(errorResponse.AreaPath),errorResponse.AreaPath),
                        new(nameof(errorResponse.DeviceType),errorResponse.DeviceType),
                        new(nameof(errorResponse.DeviceName),errorResponse.DeviceName),
                        new(nameof(errorResponse.LineItemIdentifier),errorResponse.LineItemIdentifier),
                        new(nameof(errorResponse.Error),errorResponse.Error)
                    };

                    ImportExportCsvUtility.AddCSVData(csv, errorsResponseList);
                    csv.AppendLine();
                }
                // An empty path, as when the save dialog is dismissed, writes nothing; in test
                // mode the file is written but not opened.
                var saveFilePath = UtilityFunctions.GetFileNameFromFileService(CsvFilterString, ExportToCsvDefaultFilename, doCustomFileNameValidation: true, CsvFileExtension);
                if (!string.IsNullOrEmpty(saveFilePath))
                {
                    ImportExportCsvUtility.ExportCSVFile(csv.ToString(), saveFilePath);
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        UtilityFunctions.OpenFile(saveFilePath);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any exception ends here with a fixed message and no log entry, including the one Any
            // throws while ErrorResponses is still null before a first upload.
            MessageBox.Show("Unable to export the file into the CSV");
        }
    }
    /// <summary>
    /// Sets the bar to 0 without changing the recorded step.
    /// </summary>
    private void ResetUploadToMyProjectsProgress()
    {
        this.UploadToMyProjectsProgress = 0;
    }

    private static ILogger<ExportToMyProjectViewModel> Log => BelridorLogging<ExportToMyProjectViewModel>.Log;
}
