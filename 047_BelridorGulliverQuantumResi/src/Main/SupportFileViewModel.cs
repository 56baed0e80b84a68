/*
 * Drives the support-file dialog: opening it resets all state and snapshots the activated
 * processors that have CCX links, and the create command confirms the options, asks for the
 * project to be saved, makes a temp folder and runs SupportFileProvider.Create on a background
 * thread with this object as the consumer. The provider reports back through UpdateProgress,
 * OnUploadStarted, OnError and OnComplete, and each of these is marshalled to the UI thread with
 * RunOnUIThread. FileCreationProgress is the shared state: it moves from NotStarted through
 * CreatingFile and UploadingFile to a terminal state, and it gates the create command,
 * ProcessComplete and the prompt shown on close. Two stopwatches time the run for an analytics
 * event logged on error or completion, and closing the dialog cancels the token and deletes the
 * saved file.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Holds no state set in the constructor; every field a previous run touched is reset on each
    /// OpenSupportFileDialog event instead.
    /// </summary>
    [BelridorLogging]
    public class SupportFileViewModel : PrivacyNoticeAwareViewModelBase, ISupportFileConsumer
    {
        /// <summary>
        /// Support File view model.
        /// </summary>
        public SupportFileViewModel()
        {

        }

        /// <summary>
        /// Custom pattern of month/day/year and 24-hour time, used only in the logging-end-time
        /// confirmation; "/" takes the current culture's date separator.
        /// </summary>
        private const string dateDisplayFormat = "MM/dd/yyyy HH:mm";
        /// <summary>
        /// Set from the project when a processor is activated at dialog open; otherwise reset to
        /// the DateTime default, which is never later than now, so no confirmation
        /// appears.
        /// </summary>
        private DateTime processorLoggingEndTime;
        /// <summary>
        /// Starts true and is set back to true on every dialog open.
        /// </summary>
        private bool includeProcessorLogs = true;
        private bool canExtractDeviceLogs;
        private bool isAnyProcessorActivated;
        /// <summary>
        /// Analytics value, "NA" until a create run that gets past the offline check replaces it.
        /// </summary>
        private string processorLogsStatus = "NA";
        private SupportFileModalProgress fileCreationProgress;
        private string fileCreationStatusMessage;
        private string fileCreationStatus;
        private string uploadStatus;
        private string errorMessage;
        private string identifierCode;
        private bool identifierCodeCopied;
        /// <summary>
        /// Holds the temp working directory while the file is built, then the finished file path
        /// from OnComplete; the download and delete checks use File.Exists, so they act only once
        /// this names a file.
        /// </summary>
        private string filePath;
        private bool supportFileDownloaded;
        /// <summary>
        /// Measures from the start of creation to completion or error; null until the first run,
        /// which analytics reports as "0".
        /// </summary>
        private Stopwatch totalProgressClock;
        /// <summary>
        /// Started in OnUploadStarted, so it stays null when creation fails before upload.
        /// </summary>
        private Stopwatch uploadProgressClock;
        /// <summary>
        /// One per create run; cancelled and cleared when the dialog closes.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Filled on dialog open and cleared when the application-level project closes, so it can
        /// be empty while the dialog is shown.
        /// </summary>
        private List<ProcessorModelView> allActivatedCCXProcessors = new List<ProcessorModelView>();

        private static ILogger<SupportFileViewModel> Log => BelridorLogging<SupportFileViewModel>.Log;

        /// <summary>
        /// A change of phase alters whether Create can run, whether the process counts as complete
        /// and the finished text, so all three are re-raised together with the value.
        /// </summary>
        public SupportFileModalProgress FileCreationProgress
        {
            get => fileCreationProgress;
            set
            {
                fileCreationProgress = value;
                RaisePropertyChangedEventAsync(nameof(FileCreationProgress));
                RaiseCanExecuteChanged(CreateSupportFileCommand);
                RaisePropertyChangedEventAsync(nameof(ProcessComplete));
                RaisePropertyChangedEventAsync(nameof(FinishedUploadingMessage));
            }
        }

        public string FinishedUploadingMessage
        {
            get
            {
                // Rebuilt on every read, formatted with the support address from
                // QuantumResiUtilities.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_37555, QuantumResiUtilities.GetSupportEmailAddress(false));
            }
        }

        public string FileCreationStatusMessage
        {
            get => fileCreationStatusMessage;
            set
            {
                fileCreationStatusMessage = value;
                RaisePropertyChangedEventAsync(nameof(FileCreationStatusMessage));
            }
        }

        public string FileCreationStatus
        {
            get => fileCreationStatus;
            set
            {
                fileCreationStatus = value;
                RaisePropertyChangedEventAsync(nameof(FileCreationStatus));
            }
        }

        public string UploadStatus
        {
            get => uploadStatus;
            set
            {
                uploadStatus = value;
                RaisePropertyChangedEventAsync(nameof(UploadStatus));
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                RaisePropertyChangedEventAsync(nameof(ErrorMessage));
            }
        }

        public string DeviceLogExtractionTimeWarningString
        {
            get
            {
                // The helper's longest expected extraction time across the snapshot, shown in
                // whole minutes rounded up: 150000 ms is 2.5 minutes, shown as 3.
                TimeSpan maxExtractionTime = TimeSpan.FromMilliseconds(SupportFileProviderHelper.GetMaximumTimeInMiliSecondForExtractingDeviceLog(allActivatedCCXProcessors));
                return languageManager.GetString(I18NStringKey.STR_37018, Math.Ceiling(maxExtractionTime.TotalMinutes));
            }
        }

        /// <summary>
        /// Needs the feature flag, at least one activated CCX processor and online communication;
        /// the snapshot is taken at open, so this is re-raised there.
        /// </summary>
        public bool CanShowExtractDeviceLogsOption => FeatureFlagType.RFFY_130_TAP_Extract_Device_Logs_Flag.IsFeatureFlagEnabled() && allActivatedCCXProcessors.Count > 0 && !ActivateViewModel.IsCommunicationModeOffline;

        /// <summary>
        /// Uses the activation flag captured at dialog open, not the live project.
        /// </summary>
        public bool CanShowIncludeProcessorLogsOption => isAnyProcessorActivated && !ActivateViewModel.IsCommunicationModeOffline;

        public bool IncludeProcessorLogs
        {
            get => includeProcessorLogs;
            set
            {
                includeProcessorLogs = value;
                OnPropertyChanged(nameof(IncludeProcessorLogs));
            }
        }

        /// <summary>
        /// The time warning is re-raised only when the option is switched on, so it is recomputed
        /// from the current snapshot at that moment.
        /// </summary>
        public bool CanExtractDeviceLogs
        {
            get => canExtractDeviceLogs;
            set
            {
                canExtractDeviceLogs = value;
                OnPropertyChanged(nameof(CanExtractDeviceLogs));

                if (value)
                {
                    OnPropertyChanged(nameof(DeviceLogExtractionTimeWarningString));
                }
            }
        }

        public string IdentifierCode
        {
            get => identifierCode;
            set
            {
                identifierCode = value;
                RaisePropertyChangedEventAsync(nameof(IdentifierCode));
            }
        }

        public bool IdentifierCodeCopied
        {
            get => identifierCodeCopied;
            set
            {
                identifierCodeCopied = value;
                RaisePropertyChangedEventAsync(nameof(IdentifierCodeCopied));
            }
        }

        /// <summary>
        /// True for the three terminal states, success or either error, and false while idle or
        /// running.
        /// </summary>
        public bool ProcessComplete
        {
            get
            {
                switch (FileCreationProgress)
                {
                    case SupportFileModalProgress.NotStarted:
                    case SupportFileModalProgress.CreatingFile:
                    case SupportFileModalProgress.UploadingFile:
                        return false;
                    case SupportFileModalProgress.ErrorCreatingFile:
                    case SupportFileModalProgress.ErrorUploadingFile:
                    case SupportFileModalProgress.FinishedCreatingAndUploading:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool SupportFileDownloaded
        {
            get => supportFileDownloaded;
            set
            {
                supportFileDownloaded = value;
                RaisePropertyChangedEventAsync(nameof(SupportFileDownloaded));
            }
        }

        #region Commands

        public ICommand CopyIdentifierCodeToClipboardCommand { get; private set; }
        public ICommand CreateSupportFileCommand { get; private set; }
        public ICommand DownloadSupportFileCommand { get; private set; }

        #endregion

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Copying has no can-execute check; the handler itself does nothing while no tracker
            // code is set.
            CopyIdentifierCodeToClipboardCommand = new DelegateCommand<object>(CopyIdentifierCodeToClipboard);
            // Its can-execute depends on FileCreationProgress, whose setter re-raises it on every
            // phase change.
            CreateSupportFileCommand = new DelegateCommand<object>(CreateSupportFile, CanCreateSupportFile);
            // A directory path fails File.Exists, so this stays disabled during creation and
            // becomes available once OnComplete stores the file path.
            DownloadSupportFileCommand = new DelegateCommand<object>(DownloadSupportFile, arg => !string.IsNullOrEmpty(filePath) && File.Exists(filePath));
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only application-level project closes clear the processor snapshot.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, args => ((UIEventArgs<object>)args).UIContext == UIContext.Application);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenSupportFileDialog, UICommunicationType.OpenSupportFileDialog);
            // Reacts only to closing events whose data reads "SupportFileDialog", ignoring other
            // modeless dialogs.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCloseDialog, UICommunicationType.ClosingModelessDialog, args => ((UIEventArgs<object>)args).Data != null && ((UIEventArgs<object>)args).Data.ToString() == "SupportFileDialog");
        }

        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            allActivatedCCXProcessors.Clear();
        }

        /// <summary>
        /// Asks before closing when a successful upload's code was neither copied nor saved
        /// locally, or when an upload failed and no local copy exists; any answer but Yes cancels
        /// the close.
        /// </summary>
        private void OnCloseDialog(UICommunicationEventArgs args)
        {
            string message = string.Empty;
            if (FileCreationProgress == SupportFileModalProgress.FinishedCreatingAndUploading && !IdentifierCodeCopied && !SupportFileDownloaded)
            {
                message = languageManager.GetString(I18NStringKey.STR_37668);
            }
            else if (FileCreationProgress == SupportFileModalProgress.ErrorUploadingFile && !SupportFileDownloaded)
            {
                message = languageManager.GetString(I18NStringKey.STR_37672);
            }

            if (!string.IsNullOrEmpty(message) && MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question, null, true) != CustomDialogResults.Yes)
            {
                // Tells the dialog host to stay open; the token, file and UI state are left
                // untouched.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
                return;
            }

            // Signals a running generation to stop; dropping the source makes a second close skip
            // the cancel.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = null;

            // Removes the saved package when it exists as a file; the final path is only known
            // after OnComplete.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                FileManager.TryDelete(filePath);
            }

            // Restores the UI that CreateSupportFile disabled, in case the dialog closes mid-run.
            EnableUI();
        }


        private void OnOpenSupportFileDialog(UICommunicationEventArgs args)
        {
            // The null check runs first and && short-circuits, so GetInstance is never read
            // without a project.
            isAnyProcessorActivated = ProjectModelView.IsProjectNull == false && ProjectModelView.GetInstance.IsAnyProcessorActivated;
            if (isAnyProcessorActivated)
            {
                processorLoggingEndTime = ProjectModelView.GetInstance.LoggingEndTime.ToLocalTime();
            }
            else
            {
                processorLoggingEndTime = default;
            }
            // Resets to NotStarted so Create is enabled again after an earlier success.
            FileCreationProgress = SupportFileModalProgress.NotStarted;
            FileCreationStatusMessage = languageManager.GetString(I18NStringKey.STR_11066);
            FileCreationStatus = languageManager.GetString(I18NStringKey.STR_16587);
            UploadStatus = languageManager.GetString(I18NStringKey.STR_16587);
            ErrorMessage = string.Empty;
            filePath = string.Empty;
            IdentifierCode = null;
            IdentifierCodeCopied = false;
            SupportFileDownloaded = false;
            CanExtractDeviceLogs = false;
            IncludeProcessorLogs = true;
            // ToList fixes the set of processors for this opening; later activations are not seen
            // until the next open.
            allActivatedCCXProcessors = GetAllActivatedCCXProcessors().ToList();
            OnPropertyChanged(nameof(CanShowExtractDeviceLogsOption));
            OnPropertyChanged(nameof(CanShowIncludeProcessorLogsOption));
        }

        /// <summary>
        /// Lazily yields activated processors from every processor system, and yields nothing
        /// when no project is loaded.
        /// </summary>
        private static IEnumerable<ProcessorModelView> GetListOfActivatedProcessors()
        {
            if (!ProjectModelView.IsProjectNull)
            {
                foreach (ProcessorModelView activatedProcessor in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(x => x.ProcessorModelViewCollection))
                {
                    if (activatedProcessor.IsActivated)
                    {
                        yield return activatedProcessor;
                    }
                }
            }
        }
        /// <summary>
        /// Keeps processors having at least one link of type CCX; the others cannot supply device
        /// logs.
        /// </summary>
        private static IEnumerable<ProcessorModelView> GetAllActivatedCCXProcessors()
        {
            return GetListOfActivatedProcessors().Where(proc => proc.LinkNodeModelViewCollection.Any(ln => ln.LinkType == LinkType.CCX));
        }

        private void CopyIdentifierCodeToClipboard(object parameter)
        {
            if (string.IsNullOrEmpty(IdentifierCode))
                return;

            // Set false first so the bound view sees a change even when the code was already
            // copied.
            IdentifierCodeCopied = false;
            BelridorWindowsClipboard.Instance.SetData(GetInformationToCopy());
            IdentifierCodeCopied = true;
        }

        /// <summary>
        /// Builds five lines: the same localized line opens and closes the block, around the file
        /// type, MAC address and tracker code.
        /// </summary>
        private string GetInformationToCopy()
        {
            StringBuilder informationToCopy = new StringBuilder();
            informationToCopy.AppendLine(languageManager.GetString(I18NStringKey.STR_37847));
            informationToCopy.AppendLine($"{languageManager.GetString(I18NStringKey.STR_37848)}: {GetFileTypeInformationToCopy()}");
            informationToCopy.AppendLine($"{languageManager.GetString(I18NStringKey.STR_12064)}: {GetMacAddressInformationToCopy()}");
            informationToCopy.AppendLine($"{languageManager.GetString(I18NStringKey.STR_37849)}: {IdentifierCode}");
            informationToCopy.AppendLine(languageManager.GetString(I18NStringKey.STR_37847));
            return informationToCopy.ToString();
        }

        /// <summary>
        /// Returns a fixed string when there is no project, otherwise one chosen by the configured
        /// product type, with a fallback string for any type not listed.
        /// </summary>
        private static string GetFileTypeInformationToCopy()
        {
            if (ProjectModelView.IsProjectNull)
            {
                return languageManager.GetString(I18NStringKey.STR_37853);
            }

            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.Ra2Select:
                    return languageManager.GetString(I18NStringKey.STR_33296);
                case ProductType.QsWireless:
                    return languageManager.GetString(I18NStringKey.STR_37847);
                case ProductType.RA3:
                    return languageManager.GetString(I18NStringKey.STR_12498);
                case ProductType.BelridorHomebaseWireless:
                    return languageManager.GetString(I18NStringKey.STR_36441);
                case ProductType.Caseta:
                    return languageManager.GetString(I18NStringKey.STR_12705);
                default:
                    return languageManager.GetString(I18NStringKey.STR_12681);
            }
        }

        /// <summary>
        /// Prefers the master processor when it is activated, else the first activated processor in
        /// the first system, with distinct fallback texts for no project, nothing activated and no
        /// match.
        /// </summary>
        private static string GetMacAddressInformationToCopy()
        {
            if (ProjectModelView.IsProjectNull)
            {
                return languageManager.GetString(I18NStringKey.STR_37850);
            }

            if (!ProjectModelView.GetInstance.IsAnyProcessorActivated)
            {
                return languageManager.GetString(I18NStringKey.STR_37851);
            }

            ProcessorSystemModelView processorSystemModelView = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0];
            ProcessorModelView processor = processorSystemModelView.MasterProcessor;
            if (processor == null || !processor.IsActivated)
            {
                processor = processorSystemModelView.ProcessorModelViewCollection.FirstOrDefault(p => p.IsActivated);
            }

            if (processor != null)
            {
                return processor.MacAddress;
            }

            return languageManager.GetString(I18NStringKey.STR_37852);
        }

        /// <summary>
        /// Allowed only in NotStarted and the two error states, so a failed run can be retried but
        /// a running or successful one cannot be started again.
        /// </summary>
        private bool CanCreateSupportFile(object arg)
        {
            return FileCreationProgress != SupportFileModalProgress.CreatingFile &&
                   FileCreationProgress != SupportFileModalProgress.UploadingFile &&
                   FileCreationProgress != SupportFileModalProgress.FinishedCreatingAndUploading;
        }

        /// <summary>
        /// Runs on the UI thread; each confirmation or the project save can cancel the run before
        /// any state changes.
        /// </summary>
        private void CreateSupportFile(object parameter)
        {
            // Asks before proceeding while processor logging is still set to run past the current
            // time.
            if (IncludeProcessorLogs && processorLoggingEndTime > DateTime.Now)
            {
                if (MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.STR_33571, processorLoggingEndTime.ToString(dateDisplayFormat)), CustomDialogIcons.Question) == CustomDialogResults.Cancel)
                {
                    return;
                }
            }

            // Captured on the UI thread before the worker starts, so later option changes do not
            // affect this run.
            List<ProcessorModelView> selectedProcsForDeviceLogExtraction = GetProcessorsToExtractDeviceLogs();
            bool includeProjectLogs = false;
            if (!ProjectModelView.IsProjectNull)
            {
                includeProjectLogs = true;
                // Asks the application to save the project first; a handler that sets Cancel stops
                // the whole run.
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ProjectSaveForSupportFile);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                if (args.Cancel)
                    return;
            }

            if (CanGenerateSupportFile(out bool effectiveIncludeProcessorLogs))
            {
                // Computed before the UI is disabled so analytics records what was actually sent,
                // not what was ticked.
                processorLogsStatus = GetProcessorLogsAnalyticsStatus(effectiveIncludeProcessorLogs);
                DisableUI();
                totalProgressClock = new Stopwatch();
                totalProgressClock.Start();
                uploadProgressClock = null;
                FileCreationProgress = SupportFileModalProgress.CreatingFile;

                // A GUID in the folder name gives each run its own temp directory, so repeated
                // runs never share files.
                filePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"{languageManager.GetString(I18NStringKey.STR_29957)} {Guid.NewGuid()}")).FullName;

                if (!UtilityFunctions.IsInTestMode)
                {
                    // The extended-length prefix lets Windows paths exceed the classic length
                    // limit; test mode keeps the plain path.
                    filePath = @"\\?\" + filePath;
                }

                cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = cancellationTokenSource.Token;

                // The parameter object, including the file name with its timestamp, is built on
                // the worker thread when it starts, reading filePath as it stands then.
                Thread generateSupportFileThread = new Thread(() =>
                {
                    SupportFileParameter supportFileParameter = new SupportFileParameter
                    {
                        IncludeProcessorLogs = effectiveIncludeProcessorLogs,
                        IncludeProjectLogs = includeProjectLogs,
                        IncludeSystemLogs = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3(),
                        FileFullName = GetSupportFileFullName(filePath, includeProjectLogs),
                        SupportFileType = SupportFileTypes.BelridorSupportFile,
                        IsInPlaceFirstMode = ApplicationViewModel.Instance.IsInPlaceFirstMode,
                        ProcessorsToExtractDeviceLogs = selectedProcsForDeviceLogExtraction,
                        GeneratePlaceFirstFileList = file => PlaceFirstUtilities.GeneratePlaceFirstFileList(file)
                    };

                    SupportFileProvider.Create(this, supportFileParameter, cancellationToken);

                });
                // Background threads do not keep the process alive if the application exits
                // mid-run.
                generateSupportFileThread.IsBackground = true;
                generateSupportFileThread.Start();
            }
        }

        /// <summary>
        /// Returns an empty list unless both options are on; otherwise it hands over the open-time
        /// snapshot itself.
        /// </summary>
        private List<ProcessorModelView> GetProcessorsToExtractDeviceLogs()
        {
            if (!IncludeProcessorLogs || !CanExtractDeviceLogs)
            {
                return new List<ProcessorModelView>();
            }

            return allActivatedCCXProcessors;
        }

        /// <summary>
        /// While offline, requested processor logs are always dropped; the Continue/Cancel answer
        /// only decides whether to go on. Returns false only on Cancel.
        /// </summary>
        private bool CanGenerateSupportFile(out bool effectiveIncludeProcessorLogs)
        {
            bool canCreateSupportFile = true;
            effectiveIncludeProcessorLogs = IncludeProcessorLogs;

            if (effectiveIncludeProcessorLogs && ActivateViewModel.IsCommunicationModeOffline)
            {
                canCreateSupportFile = MessageDialogService.ShowContinueCancel(
                    languageManager.GetString(I18NStringKey.STR_29784),
                    languageManager.GetString(I18NStringKey.STR_397),
                    CustomDialogProminentButton.Primary,
                    CustomDialogIcons.Warning) != CustomDialogResults.Cancel;
                effectiveIncludeProcessorLogs = false;
            }

            return canCreateSupportFile;
        }

        /// <summary>
        /// Chooses among three fixed analytics strings: requested, declined while online, or
        /// dropped while offline.
        /// </summary>
        private string GetProcessorLogsAnalyticsStatus(bool effectiveIncludeProcessorLogs)
        {
            if (effectiveIncludeProcessorLogs)
            {
                return "Processor Logs Requested";
            }

            if (!ActivateViewModel.IsCommunicationModeOffline)
            {
                return "User did not request Processor Logs";
            }

            return "Processor Logs Skipped In Offline Mode";
        }

        /// <summary>
        /// Name is the localized prefix, the project file name when included, a space, the
        /// invariant-culture timestamp with "/" and ":" removed, and the product's log extension;
        /// the invariant pattern MM/dd/yyyy HH:mm:ss becomes the shape MMddyyyy HHmmss.
        /// </summary>
        private static string GetSupportFileFullName(string folderLocation, bool includeProject)
        {
            StringBuilder fileName = new StringBuilder(languageManager.GetString(I18NStringKey.STR_15501));
            if (includeProject)
            {
                // In PlaceFirst mode the name is the project name plus the save extension;
                // otherwise the current file name.
                var projectName = ApplicationViewModel.Instance.IsInPlaceFirstMode ? ProjectModelView.GetInstance.Name + GulliverConfiguration.Instance.SaveFileExtension : ProjectModelView.GetInstance.CurrentFileName;
                fileName.Append(projectName);
            }

            fileName.Append(' ')
               .Append(DateTime.Now.ToString(I18NManager.InvariantCulture).Replace("/", "").Replace(":", ""))
               .Append(GulliverConfiguration.Instance.ProductType.GetLogFileExtensionName());

            return Path.Combine(folderLocation, fileName.ToString());
        }

        private void DownloadSupportFile(object args)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return;

            // Opens the folder browser at the last saved location when one is known.
            string lastSavedLocation = UtilityFunctions.GetLastSavedLocation();
            if (!string.IsNullOrEmpty(lastSavedLocation))
            {
                FolderBrowserService.SelectedPath = lastSavedLocation;
            }

            var dialogResult = FolderBrowserService.ShowDialog();
            if (dialogResult == FolderBrowserCustomDialogResults.OK)
            {
                // Cleared before the copy, so a copy that throws leaves it false and the close
                // prompt still warns.
                SupportFileDownloaded = false;
                // The target name comes from FileManager.GetNextAvailableFileName for the chosen
                // folder, keeping the original file name as its base.
                FileManager.Copy(filePath, Path.Combine(FolderBrowserService.SelectedPath, FileManager.GetNextAvailableFileName(Path.GetFileName(filePath), FolderBrowserService.SelectedPath)));
                SupportFileDownloaded = true;
            }
        }

        /// <summary>
        /// Reads the current phase, so callers must set FileCreationProgress before calling; an
        /// upload error still counts creation as a success because the file exists.
        /// </summary>
        private void LogAnalyticsForSupportFileGeneration(SupportFileCreationResult supportFileCreationResult)
        {
            var supportFileGenerationStatus = FileCreationProgress == SupportFileModalProgress.FinishedCreatingAndUploading || FileCreationProgress == SupportFileModalProgress.ErrorUploadingFile
                ? "Success"
                : "Failure";

            var supportFileSizeInMiB = "0";
            if(!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // Bytes to MiB to three decimals: 3145728 bytes gives 3. A path that still names
                // the temp directory fails File.Exists and reports "0".
                supportFileSizeInMiB = Math.Round((fileInfo.Length / 1024.0 / 1024.0), 3).ToString();
            }

            var totalTime = totalProgressClock is not null ? Math.Round(totalProgressClock.ElapsedMilliseconds / 1000.0, 3).ToString() : "0";
            var deviceLogExtractionStatus = "User did not request CCX Logs";
            // A null result means device logs were not part of this run.
            if (supportFileCreationResult.IsDeviceLogExtractionResultSuccessful.HasValue)
            {
                deviceLogExtractionStatus = supportFileCreationResult.IsDeviceLogExtractionResultSuccessful.Value ? "Success" : "Failure";
            }

            var supportFileUploadStatus = FileCreationProgress == SupportFileModalProgress.FinishedCreatingAndUploading
                ? "Success"
                : "Failure";

            var uploadTime = uploadProgressClock is not null ? Math.Round(uploadProgressClock.ElapsedMilliseconds / 1000.0, 3).ToString() : "0";

            // Sends one event per run with all statuses, sizes and timings as strings; the tracker
            // code is "NA" when none was issued.
            DaldeVoUtilities.LogAppCenterEvent("Support File Generation", new Dictionary<string, string>
            {
                { "Processor Logs Status", processorLogsStatus },
                { "CCX Logs Creation Status", deviceLogExtractionStatus },
                { "Time To Create CCX Logs", $"{supportFileCreationResult.DeviceLogExtractionTimeInSec} s" },
                { "Support File Creation Status", supportFileGenerationStatus },
                { "Support File Size", supportFileSizeInMiB + " MiB" },
                { "Time To Create ZIP File", $"{supportFileCreationResult.ZipFileCreationTimeInSec} s" },
                { "Support File Upload Status", supportFileUploadStatus },
                { "Time To Upload Support File", uploadTime + " s" },
                { "Tracker Code", IdentifierCode ?? "NA" },
                { "Total Time", totalTime + " s" }
            });
        }

        /// <summary>
        /// Called from the worker thread; the percent goes to the creation or the upload field
        /// according to the current phase, and is ignored in other phases.
        /// </summary>
        public void UpdateProgress(int statusPercent, string statusText)
        {
            RunOnUIThread(() =>
            {
                switch (FileCreationProgress)
                {
                    case SupportFileModalProgress.CreatingFile:
                        // Blank provider text falls back to the default creation message.
                        FileCreationStatusMessage = string.IsNullOrWhiteSpace(statusText) ? languageManager.GetString(I18NStringKey.STR_11066) : statusText;
                        FileCreationStatus = $"{statusPercent}%";
                        break;
                    case SupportFileModalProgress.UploadingFile:
                        UploadStatus = $"{statusPercent}%";
                        break;
                }
            });
        }

        /// <summary>
        /// Marks the failed phase, picks a message, stops the total clock, logs analytics and
        /// re-enables the UI, all on the UI thread.
        /// </summary>
        public void OnError(Exception ex, SupportFileError supportFileError, SupportFileCreationResult supportFileCreationResult)
        {
            RunOnUIThread(() =>
            {
                switch (supportFileError)
                {
                    case SupportFileError.ErrorCreatingFile:
                        FileCreationProgress = SupportFileModalProgress.ErrorCreatingFile;
                        break;
                    case SupportFileError.ErrorUploadingFile:
                        FileCreationProgress = SupportFileModalProgress.ErrorUploadingFile;
                        // The upload clock stops here, so analytics reports the time up to the
                        // failure.
                        uploadProgressClock?.Stop();
                        break;
                }

                string errorMessage = ex.Message;
                // Service request failures show one of two localized messages, one for a
                // secure-channel failure and one for all other failure types.
                if (ex is ServiceRequestFailureException exception)
                {
                    errorMessage = exception.FailureType == ServiceRequestFailureType.ConnectionSecureChannelFailure ? languageManager.GetString(I18NStringKey.STR_37664) : languageManager.GetString(I18NStringKey.STR_37663);
                }
                else if (ex is AggregateException aggregateException)
                {
                    Log.LogError(ex);
                    // Flattening unwraps nested aggregates; the first inner message is shown, with
                    // a newline added only when missing, followed by a localized suffix.
                    AggregateException flattenedEx = aggregateException.Flatten();
                    if (flattenedEx.InnerException != null)
                    {
                        errorMessage = flattenedEx.InnerException.Message + (flattenedEx.InnerException.Message.EndsWith(Environment.NewLine) ? string.Empty : Environment.NewLine) + languageManager.GetString(I18NStringKey.STR_29808);
                    }
                    else
                    {
                        errorMessage = flattenedEx.Message + (flattenedEx.Message.EndsWith(Environment.NewLine) ? string.Empty : Environment.NewLine) + languageManager.GetString(I18NStringKey.STR_29808);
                    }
                }

                ErrorMessage = errorMessage;

                // Stopped before analytics so the reported total matches the moment of failure.
                totalProgressClock?.Stop();

                LogAnalyticsForSupportFileGeneration(supportFileCreationResult);

                EnableUI();
            });
        }

        /// <summary>
        /// Switches to the upload phase, resets the creation line, starts the upload clock and
        /// re-enables the UI while the upload runs.
        /// </summary>
        public void OnUploadStarted()
        {
            RunOnUIThread(() =>
            {
                FileCreationProgress = SupportFileModalProgress.UploadingFile;
                FileCreationStatusMessage = languageManager.GetString(I18NStringKey.STR_11066);
                FileCreationStatus = languageManager.GetString(I18NStringKey.STR_3454);
                uploadProgressClock = new Stopwatch();
                uploadProgressClock.Start();
                EnableUI();
            });
        }

        /// <summary>
        /// The filePath parameter shadows the field, so this.filePath is used to store the final
        /// package path.
        /// </summary>
        public void OnComplete(string filePath, SupportFileCreationResult supportFileCreationResult, SupportFileUploadResult supportFileUploadResult)
        {
            RunOnUIThread(() =>
            {
                uploadProgressClock?.Stop();
                totalProgressClock?.Stop();

                this.filePath = filePath;

                // Only an uploaded result yields a tracker code; a null result takes the failure
                // branch.
                if (supportFileUploadResult != null && supportFileUploadResult.IsUploaded)
                {
                    IdentifierCode = supportFileUploadResult.TrackerCode;
                    FileCreationProgress = SupportFileModalProgress.FinishedCreatingAndUploading;
                    LogAnalyticsForSupportFileGeneration(supportFileCreationResult);
                }
                else if (FileCreationProgress != SupportFileModalProgress.ErrorUploadingFile)
                {
                    FileCreationProgress = SupportFileModalProgress.ErrorUploadingFile;
                    ErrorMessage = languageManager.GetString(I18NStringKey.STR_37663);
                    LogAnalyticsForSupportFileGeneration(supportFileCreationResult);
                }

                // filePath now names a file, so the download command's can-execute is
                // re-evaluated.
                RaiseCanExecuteChanged(DownloadSupportFileCommand);
                EnableUI();
            });
        }

        /// <summary>
        /// Has no effect in this dialog; the body is empty.
        /// </summary>
        public void OnCustomerFileGenerationComplete(string filePath)
        {
        }
    }
}
