/*
 * Pulls the edits stored on a lighting processor back into the open project and reports the
 * outcome, as a process-wide singleton. A sync starts from one of the StartProjectSyncProcess
 * overloads or from StartSyncForActivation. It pings the processors and checks the PC clock
 * against the processor clock. DownloadAndPopulateTweaks then downloads the change database; the
 * download status events reach UpdateProjectSyncStatus, which on DownloadedDatabase reads device
 * changes from SQLite and fills the tweak lists. SyncTweaks applies activation and programming
 * changes and asks the user about unrecognized or duplicate objects, and a result dialog built
 * from the diagnostic collector closes the run. The ProjectSyncStatus property drives both the
 * progress display and these branches, a non-null transferStatusObject switches every dialog to
 * the transfer flow, and SyncSessionCleanup clears the per-session message lists after analytics
 * are sent.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Text;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.CcxActivation;
    using Belridor.Gulliver.DomainObjects.NetworkFormatter;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Container;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.ProjectSyncManager;
    using Belridor.Gulliver.QuantumResi.Activate;
    using Belridor.Gulliver.QuantumResi.Reports;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.PCDesigner.SourceGeneratorDataReader;
    using Belridor.PCDesigner.SystemSync;
    using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
    using Belridor.PCDesigner.SystemSync.OverallProcess;
    using Belridor.PCDesigner.SystemSync.OverallProcess.DI;
    using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
    using Belridor.PCDesigner.SystemSync.SyncingErrors;
    using Belridor.PCDesigner.SystemSync.SyncingWarnings;
    using Belridor.PCDesigner.SystemSyncCommon;
    using Microsoft.Extensions.Logging;
    using System.Windows;

    /// <summary>
    /// ProjSyncHelper class.
    /// </summary>
    /// <pseudocode>
    /// Singleton class to manage the complete SYNC process.
    /// </pseudocode>
    [BelridorLogging]
    public class ProjectSyncHelper
    {
        /// <summary>
        /// Maximum Value of the progressbar.
        /// </summary>
        internal const double MaximumProgressBarValue = 100d;

        /// <summary>
        /// Composite format for the SQLite connection; SyncARDModifications puts the extracted
        /// database path of the first processor system in {0}.
        /// </summary>
        private const string sqliteConnectionString = "Data Source={0};";

        /// <summary>
        /// Synching starting process. Calculation of no. of tweaks and Downloading sync database.
        /// </summary>
        internal const int ProgressBarValueAtDBDownloadStart = 20;

        /// <summary>
        /// Final part of download process.
        /// </summary>
        internal const int ProgressBarValueAtDBDownloading = ProgressBarValueAtDBDownloadStart + 10;

        /// <summary>
        /// Modifications and Sync process.
        /// </summary>
        internal const int ProgressBarValueAtSyncingARDModifications = ProgressBarValueAtDBDownloading + 10;

        /// <summary>
        /// Tweak population, calculation of no.of tweaks completed.
        /// </summary>
        internal const int ProgressBarValueAtTweaksPopulated = ProgressBarValueAtSyncingARDModifications + 20;

        /// <summary>
        /// Starting of actual sync tweaks.
        /// </summary>
        internal const int ProgressBarValueAtSyncing = ProgressBarValueAtTweaksPopulated + 10;

        /// <summary>
        /// Flags for test runs; when IsExecutingTestCases is set, progress text is updated on the
        /// calling thread instead of going through the WPF dispatcher.
        /// </summary>
        internal static DummyOptions dummyOptions = DummyOptions.None;

        /// <summary>
        /// Static reader used for the newer message keys; stringReaderLegacy below is fetched with
        /// the same calls and serves the older dialog captions and buttons.
        /// </summary>
        private static readonly Infrastructure.I18N.IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Volatile so a thread that skips the lock in Instance still sees a fully built helper;
        /// Cleanup sets it back to null so the next access creates a new one with fresh fields.
        /// </summary>
        private static volatile ProjectSyncHelper instance;
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Resolved once when the helper is built; every prompt below goes through it, always
        /// wrapped in ShowDialogMessage so it runs on the UI thread.
        /// </summary>
        private readonly UIFramework.WpfCore.Services.IMessageDialogService MessageDialogService = CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetMessageDialogService();
        private readonly IBelridorI18NReaderInstance stringReaderLegacy = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Set at the start of each StartProjectSyncProcess(transfer, list) call; non-null selects
        /// the transfer flow, where progress text goes to its CurrentTransferCommand and failures
        /// raise its command-failed event.
        /// </summary>
        private TransferStatusObject transferStatusObject;
        /// <summary>
        /// Chosen in GetDialogMessageResult and read by ShowDialogBoxAndReturnResponse to pick
        /// which result dialog, if any, is shown.
        /// </summary>
        private UIFramework.WpfCore.Services.CustomDialogIcons dialogPopupIcon;

        /// <summary>
        /// Created fresh by each SyncARDModifications run and null in a session without one; the
        /// result dialog and the analytics events read it only when it is set.
        /// </summary>
        private IDiagnosticCollector diagnosticCollector;
        /// <summary>
        /// User-facing lines collected from the diagnostic collector; recoverable errors marked
        /// ReportAsError also land in the non-recoverable list, and SyncSessionCleanup empties both
        /// lists after each sync.
        /// </summary>
        private List<string> userFacingNonRecoverableErrorMessages = new List<string>();
        private List<string> userFacingRecoverableErrorMessages = new List<string>();
        /// <summary>
        /// Maximum width passed to the error, warning and continue/cancel result dialogs.
        /// </summary>
        internal const int errorDialogWidth = 700;
        /// <summary>
        /// Prefix that indents each listed error or warning under its heading in the result dialog
        /// body.
        /// </summary>
        internal const string dialogListSpacing = "\u00A0\u00A0\u00A0 ";

        /// <summary>
        /// Values reported as "Sync Called From" in the end-of-sync analytics event.
        /// </summary>
        private const string TransferScreen = "Transfer Screen";
        private const string DeviceActivationScreen = "Device Activation Screen";
        private const string ToolsMenu = "Tools Menu";

        /// <summary>
        /// Private so that callers can only reach the helper through Instance.
        /// </summary>
        private ProjectSyncHelper()
        {
        }

        private static ILogger<ProjectSyncHelper> Log => BelridorLogging<ProjectSyncHelper>.Log;

        /// <summary>
        /// Processor systems and processors are read from here; the code always takes index 0 of
        /// AllProcessorSystemModelViewCollection as the system being synced.
        /// </summary>
        DomainModelView CurrentDomainModelView => ProjectModelView.GetInstance.SelectedDomainModelView;

        /// <summary>
        /// Created by InitializeApplicationProgressBar when a non-transfer sync reaches Started;
        /// UpdateProgressBarText skips it while it is null.
        /// </summary>
        internal ProgressBar ApplicationProgressBarForTweakSync { get; set; }

        /// <summary>
        /// Null when there is no current WPF Application, as in test runs that set
        /// IsExecutingTestCases.
        /// </summary>
        private System.Windows.Threading.Dispatcher UIThreadDispatcher => System.Windows.Application.Current?.Dispatcher;

        /// <summary>
        /// Looked up from the service locator on every access instead of being cached.
        /// </summary>
        private UIFramework.WpfCore.Events.IUIEventMessenger EventMessenger => CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetEventMessenger();

        /// <summary>
        /// Gets a value indicating whether an app sync is in progress.
        /// </summary>
        /// <value>
        /// True while an app sync is running.
        /// </value>
        public bool IsAppSyncInProgress { get; private set; }

        /// <summary>
        /// A non-null transfer status object marks a sync started from the transfer screen.
        /// </summary>
        private bool IsSyncRequestedFromTransfer => (transferStatusObject != null);

        /// <summary>
        /// Bit test: true only when the IsExecutingTestCases bit is set in dummyOptions, whatever
        /// other bits are present.
        /// </summary>
        private static bool IsExecutingTestCases => (dummyOptions & DummyOptions.IsExecutingTestCases) == DummyOptions.IsExecutingTestCases;

        /// <summary>
        /// Set by the parameterless-overload entry point; read only for the analytics location
        /// label.
        /// </summary>
        private bool IsSyncRequestedFromToolsMenu { get; set; }

        /// <summary>
        /// Gets the project sync manager instance.
        /// </summary>
        /// <value>
        /// The project sync manager instance.
        /// </value>
        /// <pseudocode>
        /// Gives the Project Sync manager instance.
        /// </pseudocode>
        private ProjectSyncManager ProjectSyncManagerInstance => ProjectSyncManager.Instance;

        /// <summary>
        /// Gets instance of ProjectSyncHelper class.
        /// </summary>
        /// <value>
        /// An instance of ProjectSyncHelper.
        /// </value>
        public static ProjectSyncHelper Instance
        {
            get
            {
                // Double-checked creation: the unlocked test avoids taking the lock once the
                // helper exists, and the second test inside the lock stops two racing threads from
                // each building one.
                if (instance == null)
                {
                    lock (InstanceLock)
                    {
                        // Rechecked because another thread may have created the instance while
                        // this one waited for InstanceLock.
                        if (instance == null)
                        {
                            instance = new ProjectSyncHelper();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Current stage of the sync; most writers go through UpdateProjectSyncStatus so that the
        /// matching progress and failure side effects run, while
        /// UpdateProjectSyncStatusBasedOnErrorInfo sets some values directly to skip them.
        /// </summary>
        internal ProjectSyncStatus ProjectSyncStatus { get; private set; }

        /// <summary>
        /// True only while StartSyncForActivation runs; it limits which statuses produce a result
        /// dialog and labels the analytics.
        /// </summary>
        internal bool IsSyncRequestedFromActivationScreen { get; private set; }

        /// <summary>
        /// Reset at the start of ProcessDbModifications and set after a successful device sync; it
        /// goes into analytics and into the report shown by ShowTweakReport.
        /// </summary>
        internal bool IsDeviceAddedOrRemovedDuringSyncing = false;

        /// <summary>
        /// Set once device or programming changes have been written into the project;
        /// ContinueSyncAfterProcessorResponse then saves the project at once.
        /// </summary>
        private bool mandatoryModificationsSynced = false;
        /// <summary>
        /// Gets the synced object IDs.
        /// </summary>
        public static IEnumerable<uint> GetSyncedObjectIds(ISyncProcessResult result)
        {
            // A null result, for example when no syncer was returned, yields an empty sequence and
            // not null.
            if (result == null)
            {
                return Array.Empty<uint>();
            }

            var syncedStagedObjects = result.GetSyncedStagedObjects();
            // Objects that raised CannotSyncWithNewFramework are taken out of the synced set, so
            // PopulateTweaks does not exclude them and they still go through the tweak path.
            var unsupportedDeviceIds = result.RecoverableErrors.Keys
                                        .OfType<CannotSyncWithNewFramework>()
                                        .Select(e => e.ProblemDomainObject.Id);
            // Flattens the per-key lists of synced staged objects into one list.
            var allSyncedStagedObjects = new List<IStagedObject>();

            foreach (var objList in syncedStagedObjects.Values)
            {
                allSyncedStagedObjects.AddRange(objList);
            }

            // Except also drops repeated IDs and is evaluated lazily; for example, staged IDs 5,
            // 7, 7, 9 with unsupported ID 7 give 5 and 9.
            return allSyncedStagedObjects
                .Select(s => s.ObjectId)
                .Except(unsupportedDeviceIds);
        }

        /// <summary>
        /// Determines whether [device is added or removed] [the specified result].
        /// </summary>
        public static bool IsDeviceAddedOrRemoved(ISyncProcessResult result)
        {
            // A null result counts as no device added or removed.
            if (result == null)
            {
                return false;
            }

            // True when any list contains a staged object whose modification type is not Modify,
            // meaning an add or a remove; the projection to empty objects does not change the
            // count, so the test reduces to Any over the lists, and lists holding only
            // modifications give false.
            var syncedStagedObjects = result.GetSyncedStagedObjects();
            // Determine if a device was synced
            if (syncedStagedObjects.Values
                    .Where((IEnumerable<IStagedObject> objList) => objList
                        .Any((IStagedObject stagedObject) => stagedObject.ModificationType != EntityModificationType.Modify)).Select((IEnumerable<IStagedObject> objList) => new { }).Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the sync for activation.
        /// </summary>
        /// <pseudocode>
        /// Starts project
        /// </pseudocode>
        public void StartSyncForActivation()
        {
            try
            {
                // Set before the sync so that ShouldDisplayDialogBox and the analytics label treat
                // this run as coming from the activation screen.
                this.IsSyncRequestedFromActivationScreen = true;
                Log.LogInformation("ProjectSyncHelper: Start Project Sync");
                // Passing false records the run as not started from the tools menu.
                this.StartProjectSyncProcess(false);
                Log.LogInformation("ProjectSyncHelper: Project Sync completed");
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the activation screen carries on
                // without a sync result.
                Log.LogError(ex);
            }
            finally
            {
                // Cleared even when the sync throws, so a later tools-menu or transfer sync is not
                // labelled as an activation sync.
                this.IsSyncRequestedFromActivationScreen = false;
            }
        }

        /// <summary>
        /// Returns false only when the user declines at a clock mismatch warning; no processors, no
        /// successful reply, or a failed time request all let the sync continue.
        /// </summary>
        private bool CanProceedAfterValidatingPCTimeWithProcTime(IEnumerable<ProcessorModelView> processorList)
        {
            string message;
            bool canContinue = true;

            // A null or empty processor list skips the check and returns true.
            if (processorList != null && processorList.Any())
            {
                // Only the first processor that answered the ping with Success is asked for its
                // UTC time; Item1 holds the time and Item2 the HTTP status text.
                var procTimeUTCInfo = processorList.Where(proc => proc.ProcessorResponseState == DeviceResponseStateEnum.Success).
                    FirstOrDefault()?.GetProcessorUTCTime();

                if (procTimeUTCInfo?.Item2 == "200 OK")
                {
                    var timeDifference = string.Empty;
                    // Returns an empty message when the clocks agree within tolerance and writes
                    // the measured difference into timeDifference for analytics.
                    message = TimeComparer.GetTimeMismatchWarning(procTimeUTCInfo.Item1, ref timeDifference);

                    if (!string.IsNullOrEmpty(message))
                    {
                        // canContinue is written inside this UI-thread callback and read after it
                        // for the analytics event and the return value.
                        this.ShowDialogMessage(() =>
                        {
                            // With automatic time setting on, the user only picks yes or no;
                            // otherwise the dialog also offers to open the system date settings.
                            if (MachineData.IsSetTimeAutomaticallyOn())
                            {
                                canContinue = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning, stringReader.GetString(I18NStringKey.TimeMismatchWarningTitle), true) == UIFramework.WpfCore.Services.CustomDialogResults.Yes;
                            }
                            else
                            {
                                DualStateDialogResult result = MessageDialogService.ShowDualStateMessageBox(
                                    message,
                                    stringReader.GetString(I18NStringKey.TimeMismatchWarningTitle),
                                    stringReader.GetString(I18NStringKey.OpenDateAndTimeSettings),
                                    stringReader.GetString(I18NStringKey.ContinueAnyway),
                                    CustomDialogIcons.Warning,
                                    true,
                                    null);

                                // Accept opens the Windows date and time settings page and stops
                                // this sync; Reject continues; Cancel stops; any other result
                                // leaves canContinue true.
                                if (result == DualStateDialogResult.Button1)
                                {
                                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ms-settings:dateandtime") { UseShellExecute = true });
                                    canContinue = false;
                                }
                                else if (result == DualStateDialogResult.Button2)
                                {
                                    canContinue = true;
                                }
                                else if (result == DualStateDialogResult.Close)
                                {
                                    canContinue = false;
                                }
                            }
                        });

                        // Logged whatever the user picked, recording the measured difference and
                        // whether the sync went on.
                        DaldeVoUtilities.LogAppCenterEvent("Timemismatch", new System.Collections.Generic.Dictionary<string, string>()
                        {
                            {"Proc vs Pc time diff", timeDifference },
                            {"Proc vs Pc Timemismatch | warning displayed", canContinue? "User opted to proceeded further" : "User cancelled further process"}
                        });

                        // Wait for user response only for project transfer.
                        if (canContinue && this.IsSyncRequestedFromTransfer)
                        {
                            // Tells the transfer screen that the user accepted the warning, so the
                            // transfer can move on.
                            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.UserOptedToProceedFurtherAfterTimeMismatchWarningMesssage));
                        }
                    }
                }
                else if (procTimeUTCInfo?.Item2 != "404 NotFound")
                {
                    // Also reached when no processor answered with Success, since the null status
                    // text differs from "404 NotFound"; a 404 reply continues with no log entry.
                    Log.LogInformation("Unable to fetch date time information from the processor, continuing with syncing..");
                }
            }

            return canContinue;
        }

        /// <summary>
        /// Entry for syncs not started from the transfer screen: uses the activated processors of
        /// the first processor system and no transfer status object, so progress goes to the
        /// application progress bar.
        /// </summary>
        public bool StartProjectSyncProcess(bool isFromToolsMenu = false)
        {
            try
            {
                this.IsSyncRequestedFromToolsMenu = isFromToolsMenu;
                var processors = CurrentDomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection.Where(proc => proc.IsActivated).ToList();
                return this.StartProjectSyncProcess(null, processors);
            }
            catch (DuplicateKeyInCacheException dke)
            {
                // Captured so the exception can be rethrown with its original stack trace on the
                // UI thread; this call returns false, and the throw happens later when the
                // dispatcher runs the queued action.
                var capturedEx = ExceptionDispatchInfo.Capture(dke);
                this.UIThreadDispatcher.BeginInvoke((Action)(() =>
                {
                    capturedEx.Throw();
                }), System.Windows.Threading.DispatcherPriority.Normal);
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the database definition singleton never
                // outlives one sync.
                Singleton<DatabaseDefinitionManager>.Cleanup();
            }
        }

        /// <summary>
        /// Starts the project sync process.
        /// </summary>
        /// <param name="transferStatusObject">The transfer status object.</param>
        /// <param name="processorList">The processor list.</param>
        /// <returns>A Boolean stating Project Sync completion status.</returns>
        public bool StartProjectSyncProcess(TransferStatusObject transferStatusObject, IEnumerable<ProcessorModelView> processorList)
        {
            try
            {
                // The started and finished events bracket the whole sync; the finally block below
                // sends the finished event and clears the flag even if the sync throws.
                this.IsAppSyncInProgress = true;
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.AppEditSyncStarted));
                // Stored before the sync so that every later dialog and progress update can tell a
                // transfer run from a standalone one; null means standalone.
                this.transferStatusObject = transferStatusObject;
                return this.StartProjectSyncProcess(processorList);
            }
            finally
            {
                this.IsAppSyncInProgress = false;
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.AddEditSyncFinished));
            }
        }

        private bool StartProjectSyncProcess(IEnumerable<ProcessorModelView> processorList)
        {
            // Optional resource snapshot controlled by configuration.
            if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
            {
                CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage();
            }

            var canProceedBaseProcess = true;
            // Computed before the list is filtered, so it decides the not-found error below even
            // if every activated processor lacks a client.
            var isAnyProcActivated = processorList.Any(proc => proc.IsActivated);
            Log.LogInformation("Proj sync helper : StartProjectSyncProcess  called isAnyProcActivated {IsAnyProcActivated}", isAnyProcActivated);
            // Started creates the progress bar outside transfer runs and shows the first progress
            // text.
            this.UpdateProjectSyncStatus(ProjectSyncStatus.Started);
            var processorsResponse = this.CurrentDomainModelView.GetProcessorResponseState(processorList, true);
            // Processors without a communication client are dropped before the time check and the
            // download.
            processorList = processorList.Where(proc => proc.DoesCommunicationClientExist).ToList();
            Log.LogInformation("Proj sync helper : ProjectSyncStatus {ProjectSyncStatus}", ProjectSyncStatus);
            Log.LogInformation("Proj sync helper : pingAllProcessorsResult.ProcessorResponseStateEnum {ProcessorResponseStateEnum}", processorsResponse.ProcessorResponseStateEnum);

            // Incompatible follows the same path as Success; Error and OtherError show a not-found
            // message only outside transfer and when some processor is activated; any other state
            // ends the sync with true.
            switch (processorsResponse.ProcessorResponseStateEnum)
            {
                case DeviceResponseStateEnum.Incompatible:
                case DeviceResponseStateEnum.Success:
                    canProceedBaseProcess = this.ContinueSyncAfterProcessorResponse(processorList);
                    break;
                case DeviceResponseStateEnum.Error:
                case DeviceResponseStateEnum.OtherError:
                    if (!this.IsSyncRequestedFromTransfer & isAnyProcActivated)
                    {
                        this.ShowDialogMessage(() =>
                        {
                            MessageDialogService.ShowError(this.stringReaderLegacy.GetString(I18NStringKey.UnableToFindProcessorOnLocalNetwork));
                        });
                    }

                    break;
            }

            // Analytics and cleanup run after every response state but not if an exception
            // escapes, because they are not in a finally block.
            this.PushSyncEndAnalytics();
            this.SyncSessionCleanup();
            return canProceedBaseProcess;
        }

        private void PushSyncEndAnalytics()
        {
            // One new ID is shared by the errors, warnings and end events so they can be tied to
            // this run.
            string syncId = Guid.NewGuid().ToString();
            this.LogSyncAppEditsErrorsEvent(syncId);
            this.LogSyncAppEditsWarningsEvent(syncId);
            this.LogSyncAppEditsEndEvent(syncId);
        }

        /// <summary>
        /// Cleanup Pseudocode.
        /// </summary>
        /// <pseudocode>
        /// Code Flow:
        ///   Set the instance to null (so it gets recreated when someone needs it again).
        /// </pseudocode>
        public static void Cleanup()
        {
            instance = null;
        }

        /// <summary>
        /// Cleanup for sync sessions.
        /// </summary>
        public void SyncSessionCleanup()
        {
            // Clears the per-session message lists and lets the sync manager reset, so the next
            // sync starts without earlier messages or tweak counts.
            this.userFacingNonRecoverableErrorMessages.Clear();
            this.userFacingRecoverableErrorMessages.Clear();
            this.diagnosticCollector = null;
            ProjectSyncManager.Cleanup();
        }

        private bool ContinueSyncAfterProcessorResponse(IEnumerable<ProcessorModelView> processors)
        {
            // The clock check comes first, so declining the warning stops the sync before anything
            // is downloaded.
            if (!this.CanProceedAfterValidatingPCTimeWithProcTime(processors))
            {
                return false;
            }

            // Downloads and, through status events, applies device changes and fills the tweak
            // lists before any tweak prompt below.
            this.DownloadAndPopulateTweaks(processors);

            var canProceedBaseProcess = false;
            // If the user declines the unsupported-object prompt, canProceedBaseProcess stays
            // false and neither tweaks nor the result dialog follow.
            if (this.ProceedWithUnrecognizedObjectTweaks())
            {
                canProceedBaseProcess = this.SyncTweaks();
                if (mandatoryModificationsSynced)
                {
                    // Saves at once, without a backup, because device or programming changes have
                    // already been written into the project.
                    Project.SaveProject(false, true);
                }


            }

            // A status of ReadyToSync here means the user skipped the changes or a duplicate reset
            // the progress bar, so no result dialog is shown; other statuses may get one.
            if (canProceedBaseProcess && this.ProjectSyncStatus != ProjectSyncStatus.ReadyToSync)
            {
                canProceedBaseProcess = this.CanProceedBasedOnSyncStatus();
            }


            return canProceedBaseProcess;
        }

        /// <summary>
        /// Determines whether [is unsupporteddevice present].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is unsupporteddevice present]; otherwise, <c>false</c>.
        /// </returns>
        /// <pseudocode>
        /// If the count of UnsupportedObjectCount is greater than 0
        /// Set canProceedBaseProcess to the value from dialog service
        /// else
        /// Set canProceedBaseProcess to true.
        /// </pseudocode>
        private bool ProceedWithUnrecognizedObjectTweaks()
        {
            // Without unsupported objects the sync continues with no prompt.
            bool canProceedBaseProcess = true;
            if (this.ProjectSyncManagerInstance.UnsupportedObjectsCount > 0)
            {
                // Starts at No, so only an explicit Accept lets the sync go on; closing the dialog
                // counts as declining.
                DualStateDialogResult result = DualStateDialogResult.Button2;
                this.ShowDialogMessage(
                   () =>
                   {
                       result = this.MessageDialogService.ShowDualStateMessageBox(
                        this.stringReaderLegacy.GetString(I18NStringKey.ProjectContainsUnsupportedDevices),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogCaptionWarning),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogButtonContinue),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogButtonCancel),
                        CustomDialogIcons.Question,
                        true,
                        null);
                   });

                canProceedBaseProcess = result == DualStateDialogResult.Button1;
            }

            return canProceedBaseProcess;
        }

        internal bool SyncTweaks()
        {
            bool canProceedBaseProcess = true;

            // A duplicate found while reading the database stops tweak syncing; the return value
            // then depends only on the duplicate prompt.
            if (this.ProjectSyncStatus == ProjectSyncStatus.DuplicateObjectFound)
            {
                return this.ShowDuplicateSyncableObjectPopUp();
            }

            // Only ReadyToSync applies tweaks; any other status skips straight to the failed-tweak
            // check below.
            if (this.ProjectSyncStatus == ProjectSyncStatus.ReadyToSync)
            {
                // While subscribed, status changes raised by the manager during the tweak sync
                // flow into UpdateProjectSyncStatus and the progress display.
                this.SubscribeForProjectSyncUpdates();
                this.UpdateProjectSyncStatus(ProjectSyncStatus.SyncingAppliedLastTweak);
                // Checks the first processor system for duplicate syncable objects before anything
                // is written to the project.
                if (ProjectSyncManager.Instance.IsDuplicateSyncableObject(this.CurrentDomainModelView.AllProcessorSystemModelViewCollection.First().Id))
                {
                    return this.ShowDuplicateSyncableObjectPopUp();
                }

                // Autosave is held off while changes are applied and resumes when the using block
                // disposes the token.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    // Activation tweaks are applied before programming changes.
                    this.ProjectSyncManagerInstance.SyncActivationTweaks();
                    this.ProjectSyncManagerInstance.SyncARDProgrammingModificationsToProject();
                    // Marks the project for an immediate save unless reading the database
                    // modifications failed during this step.
                    if(ProjectSyncStatus != ProjectSyncStatus.DbModificationsRetrievalFailed)
                        mandatoryModificationsSynced = true;

                    ActivateDevicesLogging logging = ActivateDevicesLogging.Instance;
                    IList<IBleapActivatableObject> recentlyActivatedDevices = this.ProjectSyncManagerInstance.RecentlyActivatedDevices;
                    List<ActivatableObjectAnalyticsData> activationAnalyticsDataList = new List<ActivatableObjectAnalyticsData>();
                    // Only mock objects that carry activation analytics data are reported,
                    // together with the recently activated devices.
                    activationAnalyticsDataList.AddRange(ProjectSyncManagerInstance.ActivatableMockObjectsCollection.Where(mock => mock.ActivationAnalyticsData != null).
                    Select(m => m.ActivationAnalyticsData));
                    logging.LogActivationActivity(recentlyActivatedDevices, activationAnalyticsDataList);
                }

                // When confirmation is needed, the open edit report is closed before the user is
                // asked whether to apply the remaining changes.
                if (this.ProjectSyncManagerInstance.IsSyncConfirmationRequired)
                {
                    this.UpdateProjectSyncStatus(ProjectSyncStatus.WaitingForSyncConfirmation);
                    // Invoke waits until the UI thread has published the close event, so the
                    // report is closed before the prompt appears.
                    this.UIThreadDispatcher.Invoke(() =>
                    {
                        this.EventMessenger.PublishUICommunicationEvent(
                            new UICommunicationEventArgs(QuantumResiUIContext.HomeOwnerEditReport, QuantumResiUICommunicationType.CloseReport, ReportType.HomeOwnerEdits));
                    });
                    canProceedBaseProcess = this.CanContinueSyncingBasedOnUserResponse();
                }
                else if (this.ProjectSyncStatus == ProjectSyncStatus.SyncingAppliedLastTweak ||
                         this.ProjectSyncStatus == ProjectSyncStatus.NoSyncableObjects)
                {
                    this.UpdateProjectSyncStatus(ProjectSyncStatus.Completed);
                }

                // Paired with the subscription above, so the handler is attached only while this
                // block runs.
                this.UnsubscribeFromProjectSyncUpdates();
            }

            // After a confirmed or unprompted sync, any failed activation or programming tweak
            // turns the status into TweaksFailed, which later picks the result dialog.
            if (canProceedBaseProcess && this.ProjectSyncStatus.CanDisplayUnrecognizedTweaks())
            {
                if (this.ProjectSyncManagerInstance.FailedActivationTweaksCount > 0 || this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount > 0)
                {
                    this.UpdateProjectSyncStatus(ProjectSyncStatus.TweaksFailed);
                }
            }

            return canProceedBaseProcess;
        }

        /// <summary>
        /// Returns false only when the user cancels; the transfer flow uses a four-button dialog
        /// that adds Cancel, while the standalone flow offers skip, sync and learn more.
        /// </summary>
        private bool CanContinueSyncingBasedOnUserResponse()
        {
            bool canContinueSyncing = true;
            TriStateDialogResult result = TriStateDialogResult.No;
            if (!this.IsSyncRequestedFromTransfer)
            {
                this.ShowDialogMessage(
                () =>
                {
                    result = this.MessageDialogService.ShowTriStateMessageBox(
                      stringReader.GetString(I18NStringKey.UnrecognizedOrChangedDeviceRequireActionWhileSyncing),
                       this.stringReaderLegacy.GetString(I18NStringKey.DialogCaptionWarning),
                      this.stringReaderLegacy.GetString(I18NStringKey.NoAndSkipChanges),
                      this.stringReaderLegacy.GetString(I18NStringKey.YesandSync),
                      this.stringReaderLegacy.GetString(I18NStringKey.LearnMore),
                      CustomDialogIcons.Question,
                      null, null, null,
                      this.ShowTweakReport,
                      true);
                });
            }
            else
            {
                this.ShowDialogMessage(() =>
                {
                    result = this.MessageDialogService.ShowQuadStateMessageBox(
                        stringReader.GetString(I18NStringKey.UnrecognizedOrChangedDeviceRequireActionWhileTransferring),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogCaptionWarning),
                        this.stringReaderLegacy.GetString(I18NStringKey.NoAndSkipChanges),
                        this.stringReaderLegacy.GetString(I18NStringKey.YesandSync),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogButtonCancel),
                        this.stringReaderLegacy.GetString(I18NStringKey.LearnMore),
                        this.ShowTweakReport,
                        CustomDialogIcons.Question,
                        true);
                });
            }

            // The second button (yes and sync) applies the remaining tweaks; the third (cancel, in
            // the transfer flow) stops the sync; the first (no and skip) outside transfer resets the
            // progress bar, and inside transfer it lets the transfer continue with the changes
            // skipped.
            if (result == TriStateDialogResult.Button2)
            {
                this.ProceedToSyncTweaksWithProject();
            }
            else if (result == TriStateDialogResult.Button3)
            {
                canContinueSyncing = false;
            }
            else if (result == TriStateDialogResult.Button1 && !this.IsSyncRequestedFromTransfer)
            {
                this.ResetProgressbar();
            }

            return canContinueSyncing;
        }

        private void ProceedToSyncTweaksWithProject()
        {
            // Tweaks are applied with autosave held off, and the UI dispatcher is passed on for
            // any work that must run on the UI thread.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                this.ProjectSyncManagerInstance.SyncTweaksWithProject(this.UIThreadDispatcher);
            }

            // Listeners learn that the project now holds the processor's changes.
            this.PublishSyncComplete();
        }

        /// <summary>
        /// Returns true only in the transfer flow when the user accepts; the standalone flow only
        /// informs the user, resets the progress bar and returns false.
        /// </summary>
        private bool ShowDuplicateSyncableObjectPopUp()
        {
            bool result = false;

            if (this.IsSyncRequestedFromTransfer)
            {
                var dialogResult = TriStateDialogResult.No;
                this.ShowDialogMessage(() =>
                {
                    dialogResult = this.MessageDialogService.ShowTriStateMessageBox(
                        stringReader.GetString(I18NStringKey.DuplicateDevicesDetectedandRequireAction),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogCaptionError),
                        this.stringReaderLegacy.GetString(I18NStringKey.Cancel),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogButtonCancel),
                        this.stringReaderLegacy.GetString(I18NStringKey.LearnMore),
                        CustomDialogIcons.Warning,
                        null,null,null,
                        this.ShowTweakReport, 
                        true);
                });

                if (dialogResult == TriStateDialogResult.Accept)
                {
                    result = true;
                }
            }
            else
            {
                this.ShowDialogMessage(() =>
                {
                    // The button chosen here is not read; this dialog only informs and offers the
                    // report.
                    this.MessageDialogService.ShowDualStateMessageBox(
                        stringReader.GetString(I18NStringKey.DuplicateDevicesDetected),
                        this.stringReaderLegacy.GetString(I18NStringKey.DialogCaptionError),
                        this.stringReaderLegacy.GetString(I18NStringKey.OK),
                        this.stringReaderLegacy.GetString(I18NStringKey.LearnMore),
                        CustomDialogIcons.Warning, true,
                        this.ShowTweakReport);
                });
                this.ResetProgressbar();
            }

            return result;
        }

        private void ResetProgressbar()
        {
            // ReadyToSync updates the progress text and also tells
            // ContinueSyncAfterProcessorResponse to skip the result dialog; the progress bar is
            // then closed.
            this.UpdateProjectSyncStatus(ProjectSyncStatus.ReadyToSync);
            this.CloseProgressBar(null);
        }

        private void ShowTweakReport()
        {
            // Used as the learn-more callback of the sync dialogs; logs the click with whether
            // devices were added or removed.
            DaldeVoUtilities.LogAppCenterEvent("Sync App Edits | User clicked preview app edits during sync", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"ARD Operations", IsDeviceAddedOrRemovedDuringSyncing.ToString() }
            });
            CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetDialogService().PrepareDialog("StandaloneReportWindow");
            // The report is told whether devices were added or removed during this sync.
            this.EventMessenger.PublishUICommunicationEvent(
                new UICommunicationEventArgs(QuantumResiUIContext.HomeOwnerEditReport, QuantumResiUICommunicationType.ShowReport, this.IsDeviceAddedOrRemovedDuringSyncing));
        }

        /// <summary>
        /// Subscribes for changes of ProjectSyncStatus.
        /// </summary>
        private void SubscribeForProjectSyncUpdates()
        {
            // Adds the handler on every call, so each call must be matched by
            // UnsubscribeFromProjectSyncUpdates to avoid duplicate status updates.
            this.ProjectSyncManagerInstance.ProjectSyncStatusUpdate += this.ProjectSyncManager_ProjectSyncStatusUpdate;
        }

        private string GetUserFacingErrorMessageDialogBody()
        {
            // Body order is header, then errors, then warnings; each part is empty when it has
            // nothing to show.
            var messageBody = new StringBuilder();
            messageBody.Append(this.GetDialogBoxHeader());
            messageBody.Append(this.GetErrorMessages());
            messageBody.Append(this.GetWarningMessages());

            return messageBody.ToString();
        }

        private string GetDialogBoxHeader()
        {
            var header = new StringBuilder();
            // Precedence: non-recoverable messages, then failed tweaks, then warnings; with none
            // of these the header is empty.
            if (this.userFacingNonRecoverableErrorMessages.Count > 0)
            {
                header.AppendLine(stringReader.GetString(I18NStringKey.SyncCannotBeCompletedDueToIssues));
            }
            else if (this.ProjectSyncManagerInstance.FailedActivationTweaksCount > 0 || this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount > 0)
            {
                header.AppendLine(stringReader.GetString(I18NStringKey.SyncCompletedWithIssues));
            }
            else if (this.userFacingRecoverableErrorMessages.Count > 0)
            {
                header.AppendLine(stringReader.GetString(I18NStringKey.SyncCompletedWithWarnings));
            }

            return header.ToString();
        }

        private string GetErrorMessages()
        {
            var errorMessage = new StringBuilder();

            // The failed-tweak counts are listed first, then every collected non-recoverable
            // message, each on its own indented line.
            if (this.SyncContainsNonRecoverableErrors())
            {
                errorMessage.AppendLine(stringReader.GetString(I18NStringKey.ErrorsTheSyncProcessCouldntOvercome));

                if (this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount > 0)
                {
                    errorMessage.AppendLine($"{dialogListSpacing}{stringReader.GetString(I18NStringKey.ProgrammingDeviceFailedToBeSynced, this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount)}");
                }

                if (this.ProjectSyncManagerInstance.FailedActivationTweaksCount > 0)
                {
                    // The activation line adds advice to activate the devices again.
                    errorMessage.AppendLine($"{dialogListSpacing}{stringReader.GetString(I18NStringKey.ActivationDeviceFailedToBeSynced, this.ProjectSyncManagerInstance.FailedActivationTweaksCount)}. {stringReader.GetString(I18NStringKey.PlsActivateDevicesToFixTheIssue)}");
                }

                foreach (string nonRecoverableError in this.userFacingNonRecoverableErrorMessages)
                {
                    errorMessage.AppendLine($"{dialogListSpacing}{nonRecoverableError}");
                }
            }

            return errorMessage.ToString();
        }

        private string GetWarningMessages()
        {
            var warningMessage = new StringBuilder();

            if (this.userFacingRecoverableErrorMessages.Count > 0)
            {
                warningMessage.AppendLine(stringReader.GetString(I18NStringKey.WarningsFromSyncProcess));
                foreach (string recoverableError in this.userFacingRecoverableErrorMessages)
                {
                    warningMessage.AppendLine($"{dialogListSpacing}{recoverableError}");
                }

                // The trailing blank line separates the warnings from whatever follows in the
                // dialog body.
                warningMessage.AppendLine();
            }

            return warningMessage.ToString();
        }

        private bool SyncContainsNonRecoverableErrors()
        {
            // Failed tweaks count as errors even when the diagnostic collector reported none.
            return this.userFacingNonRecoverableErrorMessages.Count > 0 ||
            this.ProjectSyncManagerInstance.FailedActivationTweaksCount > 0 || this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount > 0;
        }

        /// <summary>
        /// Starts at Information, becomes Warning with warnings present, may be overridden by the
        /// status, and is forced to Error by any non-recoverable message; for example, warnings
        /// with a Completed status give Warning, and PartialSyncCompleted with a non-recoverable
        /// message gives Error.
        /// </summary>
        private UIFramework.WpfCore.Services.CustomDialogIcons GetCustomDialogIcons()
        {
            var icon = CustomDialogIcons.Information;
            if (this.userFacingRecoverableErrorMessages.Count > 0)
            {
                icon = CustomDialogIcons.Warning;
            }

            switch (this.ProjectSyncStatus)
            {
                case ProjectSyncStatus.NotConnected:
                case ProjectSyncStatus.NoProcessor:
                case ProjectSyncStatus.ProcessorIsResetDueToReacquireFailure:
                case ProjectSyncStatus.ProcessorIsOnOlderSchema:
                case ProjectSyncStatus.Error:
                case ProjectSyncStatus.ProcessorDateTimeMismatch:
                    icon = CustomDialogIcons.Error;
                    break;
                case ProjectSyncStatus.PartialSyncCompleted:
                case ProjectSyncStatus.TweaksFailed:
                case ProjectSyncStatus.DbModificationsRetrievalFailed:
                    icon = CustomDialogIcons.Warning;
                    break;
            }

            if (this.userFacingNonRecoverableErrorMessages.Count > 0)
            {
                icon = CustomDialogIcons.Error;
            }

            return icon;
        }

        /// <summary>
        /// Returns Error and Warning string from diagnostic collector present in I sync process.
        /// </summary>
        private void PopulateErrorStringsFromDiagnosticCollector()
        {
            this.ParseNonRecoverableErrors();
            this.ParseRecoverableErrors();
        }

        private void ParseNonRecoverableErrors()
        {
            foreach (INonRecoverableError nonRecoverableError in this.diagnosticCollector.NonRecoverableErrors)
            {
                // Errors marked Unspecified are never shown to the user.
                if (nonRecoverableError.UserReport != UserReportOptions.Unspecified)
                {
                    this.userFacingNonRecoverableErrorMessages.Add(nonRecoverableError.UserFacingErrorDescription());
                }
            }
        }

        private void ParseRecoverableErrors()
        {
            foreach (KeyValuePair<IRecoverableError, Remedy> recoverableError in this.diagnosticCollector.RecoverableErrors)
            {
                if (recoverableError.Key.UserReport != UserReportOptions.Unspecified)
                {
                    // The remedy, when present, adds the action the sync took after the error
                    // description.
                    string actionTakenMessage = recoverableError.Key.UserFacingErrorDescription();
                    if (recoverableError.Value != null)
                    {
                        actionTakenMessage = actionTakenMessage + " " + recoverableError.Value.UserFacingActionTakenMessage;
                    }

                    // ReportAsError moves a recoverable error into the error list, so it raises
                    // the dialog to Error.
                    if (recoverableError.Key.UserReport == UserReportOptions.ReportAsError)
                    {
                        this.userFacingNonRecoverableErrorMessages.Add(actionTakenMessage);
                    }
                    else
                    {
                        this.userFacingRecoverableErrorMessages.Add(actionTakenMessage);
                    }
                }
            }
        }

        private bool GetDialogMessageResult()
        {
            var showError = false;
            // Starts with the plain status text, replaced by the detailed body whenever there is
            // anything to report.
            var displayMessage = this.GetProjectSyncStatusDisplayMessage();
            if (this.diagnosticCollector != null)
            {
                // Appends to the message lists; they are only emptied by SyncSessionCleanup at the
                // end of the sync.
                this.PopulateErrorStringsFromDiagnosticCollector();
            }

            if (this.userFacingNonRecoverableErrorMessages.Count > 0 ||
                this.userFacingRecoverableErrorMessages.Count > 0 ||
                this.ProjectSyncStatus.ShowFailedTweakDetails())
            {
                showError = true;
                displayMessage = this.GetUserFacingErrorMessageDialogBody();
            }

            this.dialogPopupIcon = this.GetCustomDialogIcons();
            
            if (this.IsSyncRequestedFromTransfer)
            {
                // In transfer, a detailed body is wrapped in the device-sync-complete message,
                // while a run with nothing to report gets icon None, for which no dialog is shown.
                if (showError)
                {
                    displayMessage = stringReader.GetString(I18NStringKey.ProjectSyncWithDeviceComplete, displayMessage);
                }
                else
                {
                    this.dialogPopupIcon = CustomDialogIcons.None;
                }
            }

            return this.ShowDialogBoxAndReturnResponse(displayMessage);
        }

        /// <summary>
        /// Only a continue/cancel dialog during transfer can return false; standalone error,
        /// warning and information dialogs always return true, as does icon None, which shows
        /// nothing.
        /// </summary>
        private bool ShowDialogBoxAndReturnResponse(string displayMessage)
        {
            bool canProceedBaseProcess = true;
            switch (this.dialogPopupIcon)
            {
                case CustomDialogIcons.Error:
                    this.ShowDialogMessage(() =>
                    {
                        if (this.IsSyncRequestedFromTransfer)
                        {
                            // During transfer the user chooses whether to go on to the transfer
                            // despite the errors; only Continue lets it proceed.
                            canProceedBaseProcess = CustomDialogResults.Continue == this.MessageDialogService.ShowContinueCancel(displayMessage,
                                                     stringReaderLegacy.GetString(I18NStringKey.DialogCheckBoxProceedToTransfer),
                                                     prominentButton: CustomDialogProminentButton.Right, dialogIcon: this.dialogPopupIcon, dialogWidth: errorDialogWidth);
                        }
                        else
                        {
                            MessageDialogService.ShowError(displayMessage, dialogWidth: errorDialogWidth);
                        }
                    });
                    break;
                case CustomDialogIcons.Information:
                    this.ShowDialogMessage(() => { this.MessageDialogService.ShowInformation(displayMessage); });
                    break;
                case CustomDialogIcons.Warning:
                     this.ShowDialogMessage(() =>
                     {
                         if (this.IsSyncRequestedFromTransfer)
                         {
                             canProceedBaseProcess = CustomDialogResults.Continue == this.MessageDialogService.ShowContinueCancel(displayMessage, stringReaderLegacy.GetString(I18NStringKey.DialogCaptionError),
                                            prominentButton: CustomDialogProminentButton.Right, dialogIcon: this.dialogPopupIcon, dialogWidth: errorDialogWidth);
                         }
                         else
                         {
                             this.MessageDialogService.ShowWarning(displayMessage, dialogWidth: errorDialogWidth);
                         }
                      });
                     break;
            }

            return canProceedBaseProcess;
        }

        /// <summary>
        /// UnSubscribes from the project sync process status.
        /// </summary>
        private void UnsubscribeFromProjectSyncUpdates()
        {
            this.ProjectSyncManagerInstance.ProjectSyncStatusUpdate -= this.ProjectSyncManager_ProjectSyncStatusUpdate;
        }

        private void ProjectSyncManager_ProjectSyncStatusUpdate(object sender, ProjectSyncStatus projectSyncStatus)
        {
            this.UpdateProjectSyncStatus(projectSyncStatus);
        }

        public void UpdateLastTweakTimestamp()
        {
            // Offline mode never moves the last tweak timestamp.
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                // A completed sync records the timestamp only with no failed tweaks, while any
                // other status records it without checking the counts.
                if (this.ProjectSyncStatus == ProjectSyncStatus.Completed)
                {
                    if (this.ProjectSyncManagerInstance.FailedActivationTweaksCount == 0 && this.ProjectSyncManagerInstance.FailedProgrammingTweaksCount == 0)
                    {
                        ProjectSyncManager.SetLastTweakTimestamp();
                    }
                }
                else
                {
                    ProjectSyncManager.SetLastTweakTimestamp();
                }
            }
        }

        private void UpdateProgressAndResetOtherProcessors()
        {
            // Test runs update the text directly and leave processor states alone.
            if (IsExecutingTestCases)
            {
                this.UpdateProgressBarText();
            }
            else
            {
                // Invoke waits for the progress update before the processor states are reset.
                this.UIThreadDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { this.UpdateProgressBarText(); }));
                this.CurrentDomainModelView.ResetActivatedAndRespondingProcessors();
            }
        }

        private void ShowDialogMessage(Action callback)
        {
            // All dialogs go through here so they run on the UI thread at normal priority.
            UtilityFunctions.RunOnUIThread(this.UIThreadDispatcher, callback, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void UpdateProgressBarText()
        {
            string sequenceString = this.GetProjectSyncStatusDisplayMessage();
            if (this.IsSyncRequestedFromTransfer)
            {
                // During transfer the status text replaces the transfer's current command text
                // instead of updating a progress bar.
                this.transferStatusObject.CurrentTransferCommand = sequenceString;
            }
            else if (this.ApplicationProgressBarForTweakSync != null)
            {
                // Value comes from the current status through GetCurrentSyncProgressValue.
                this.ApplicationProgressBarForTweakSync.Update(sequenceString, this.GetCurrentSyncProgressValue());
            }
        }

        private void CloseProgressBar(object parameter)
        {
            // The command parameter is not used; it exists so the method fits the close command
            // created in InitializeApplicationProgressBar.
            ApplicationViewModel.Instance.DisposeProgressBar(this.ApplicationProgressBarForTweakSync);
        }

        private string GetProjectSyncStatusDisplayMessage()
        {
            string displayMessage;
            if (this.ProjectSyncStatus == ProjectSyncStatus.ProcessorIsOnOlderSchema)
            {
                // The older-schema message is filled with the processor's schema version and the
                // version this application expects.
                displayMessage = BelridorEnum.GetValueString(this.ProjectSyncStatus, CoreInfrastructure.Singleton<SchemaVersionProvider>.Instance.GetInvalidProcessorSchemaVersion(), CoreInfrastructure.Singleton<SchemaVersionProvider>.Instance.SchemaVersion);
            }
            else
            {
                displayMessage = this.ProjectSyncStatus.GetValueString();
            }

            return displayMessage;
        }

        private void PublishSyncComplete()
        {
            var eventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.TweaksSynced);
            this.EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        private bool CanProceedBasedOnSyncStatus()
        {
            bool canProceedBaseProcess = true;
            // When no dialog is due the sync counts as able to proceed.
            if (this.ShouldDisplayDialogBox())
            {
                canProceedBaseProcess = this.GetDialogMessageResult();
            }

            return canProceedBaseProcess;
        }

        private bool ShouldDisplayDialogBox()
        {
            bool shouldDisplayDialog = false;

            // Transfer and activation runs only show a dialog for the problem statuses listed
            // here; tools-menu and other runs always show the result.
            if (this.IsSyncRequestedFromTransfer || this.IsSyncRequestedFromActivationScreen)
            {
                if (this.ProjectSyncStatus == ProjectSyncStatus.NotConnected ||
                                this.ProjectSyncStatus == ProjectSyncStatus.NoProcessor ||
                                this.ProjectSyncStatus == ProjectSyncStatus.ProcessorIsResetDueToReacquireFailure ||
                                this.ProjectSyncStatus == ProjectSyncStatus.ProcessorIsOnOlderSchema ||
                                this.ProjectSyncStatus == ProjectSyncStatus.Error ||
                                this.ProjectSyncStatus == ProjectSyncStatus.PartialSyncCompleted ||
                                this.ProjectSyncStatus == ProjectSyncStatus.DbModificationsRetrievalFailed ||
                                this.ProjectSyncStatus == ProjectSyncStatus.TweaksFailed ||
                                this.ProjectSyncStatus == ProjectSyncStatus.ProcessorDateTimeMismatch)
                {
                    shouldDisplayDialog = true;
                }
            }
            else
            {
                shouldDisplayDialog = true;
            }

            return shouldDisplayDialog;
        }

        internal void InitializeApplicationProgressBar()
        {
            // A progress bar left over from an earlier sync is disposed before a new one is shown.
            if (this.ApplicationProgressBarForTweakSync != null)
            {
                ApplicationViewModel.Instance.DisposeProgressBar(this.ApplicationProgressBarForTweakSync);
            }

            this.ApplicationProgressBarForTweakSync = new ProgressBar();
            ApplicationViewModel.Instance.InitializeProgressBar(this.ApplicationProgressBarForTweakSync);
            // Only the status text is shown, not the numeric value.
            this.ApplicationProgressBarForTweakSync.ShowValueInStatusText = false;
            this.ApplicationProgressBarForTweakSync.CloseProgressBarCommand = new DelegateCommand<object>(this.CloseProgressBar);
        }

        internal void DownloadAndPopulateTweaks(IEnumerable<ProcessorModelView> processors)
        {
            bool isSchemaVersionValid = false;
            bool isInvalidProcessorVersion = false;

            try
            {
                isSchemaVersionValid = SchemaVersionValidator.IsSchemaVersionValid(processors);
            }
            catch (ProcessorVersionNotFoundException pvnfe)
            {
                isInvalidProcessorVersion = true;
                DaldeVoUtilities.LogAppCenterEvent("ProcessorVersionNotFound");
                Log.LogError(pvnfe);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            if (isInvalidProcessorVersion)
            {
                this.UpdateProjectSyncStatus(ProjectSyncStatus.ProcessorIsBusy);
            }
            else
            {
                // The manager is disposed after use, and the finally block detaches the handler
                // first.
                using (DatabaseDownloadManager syncDownloadManager = new DatabaseDownloadManager(processors))
                {
                    try
                    {
                        // Download statuses are routed into UpdateProjectSyncStatus, where
                        // DownloadedDatabase starts ProcessDbModifications.
                        syncDownloadManager.DownloadStatusUpdate += this.SyncDatabaseDownloader_DownloadStatusUpdate;
                        uint tweaks = syncDownloadManager.GetNumberOfTweaks();
                        Log.LogInformation("Number of tweaks found: {TweaksCount}", tweaks);
                        // With zero tweaks nothing is downloaded and the status stays as the
                        // download manager left it.
                        if (tweaks > 0)
                        {
                            if (isSchemaVersionValid)
                            {
                                syncDownloadManager.DownloadSyncDatabase();
                            }
                            else
                            {
                                this.UpdateProjectSyncStatus(ProjectSyncStatus.ProcessorIsOnOlderSchema);
                            }
                        }
                    }
                    finally
                    {
                        syncDownloadManager.DownloadStatusUpdate -= this.SyncDatabaseDownloader_DownloadStatusUpdate;
                    }
                }
            }
        }

        private void SyncDatabaseDownloader_DownloadStatusUpdate(object sender, ProjectSyncStatus status)
        {
            this.UpdateProjectSyncStatus(status);
        }

        private int GetCurrentSyncProgressValue()
        {
            var currentProgressBarValue = 0;
            // Statuses not listed, such as ProcessorIsBusy or DuplicateObjectFound, show 0.
            switch (this.ProjectSyncStatus)
            {
                case ProjectSyncStatus.Started:
                    currentProgressBarValue = ProgressBarValueAtDBDownloadStart;
                    break;
                case ProjectSyncStatus.ReadyToDownload:
                    currentProgressBarValue = ProgressBarValueAtDBDownloading;
                    break;
                case ProjectSyncStatus.ReadingDatabaseModifications:
                    currentProgressBarValue = ProgressBarValueAtSyncingARDModifications;
                    break;
                case ProjectSyncStatus.ReadyToSync:
                    currentProgressBarValue = ProgressBarValueAtTweaksPopulated;
                    break;
                case ProjectSyncStatus.SyncingAppliedLastTweak:
                case ProjectSyncStatus.WaitingForSyncConfirmation:
                case ProjectSyncStatus.SyncingDeviceActivationStatus:
                    currentProgressBarValue = ProgressBarValueAtSyncing;
                    break;
                case ProjectSyncStatus.Completed:
                case ProjectSyncStatus.NoModificationsFound:
                case ProjectSyncStatus.Error:
                case ProjectSyncStatus.NotConnected:
                case ProjectSyncStatus.NoProcessor:
                case ProjectSyncStatus.PartialSyncCompleted:
                case ProjectSyncStatus.TweaksFailed:
                case ProjectSyncStatus.DbModificationsRetrievalFailed:
                case ProjectSyncStatus.ProcessorIsResetDueToReacquireFailure:
                case ProjectSyncStatus.ProcessorIsOnOlderSchema:
                    currentProgressBarValue = 100;
                    break;
                default:
                    break;
            }

            return currentProgressBarValue;
        }

        private IEnumerable<uint> SyncARDModifications()
        {
            // Shows the reading stage before the SQLite file is opened.
            this.UpdateProjectSyncStatus(ProjectSyncStatus.ReadingDatabaseModifications);
            uint processorId = this.CurrentDomainModelView.AllProcessorSystemModelViewCollection[0].Id;
            // Opens the database extracted for the first processor system's ID; the using block
            // disposes the connection on every path.
            using (SQLiteConnection conn = new SQLiteConnection(string.Format(sqliteConnectionString, SftpFileManager.Instance.GetExtractionFilePath(processorId))))
            {
                IEnumerable<uint> syncedObjectIds = null;
                // A new collector per run, so errors and warnings come only from this read.
                diagnosticCollector = SystemSyncContainer.Instance.GetDiagnosticCollector();
                try
                {
                    conn.Open();
                    // If no syncer is returned, processResult is null and the ID helpers give an
                    // empty set and false.
                    var processResult = SystemSyncContainer.Instance.GetSystemSyncer(this.diagnosticCollector, new SQLiteProcessorDataSource(conn), new DomainObjectLoader())?.Sync();
                    QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
                    // Sets the status from the collected diagnostics; only SyncingCompleted
                    // records synced IDs and the add/remove flag.
                    this.UpdateProjectSyncStatusBasedOnErrorInfo(diagnosticCollector);
                    if (this.ProjectSyncStatus == ProjectSyncStatus.SyncingCompleted)
                    {
                        mandatoryModificationsSynced = true;
                        syncedObjectIds = ProjectSyncHelper.GetSyncedObjectIds(processResult);
                        this.IsDeviceAddedOrRemovedDuringSyncing = ProjectSyncHelper.IsDeviceAddedOrRemoved(processResult);
                    }
                }
                catch (SyncException sqlLite)
                {
                    // A SyncException counts as Error when the collector already holds a
                    // SqliteError, and as DbModificationsRetrievalFailed otherwise.
                    var status = this.diagnosticCollector != null && this.diagnosticCollector.NonRecoverableErrors.OfType<SqliteError>().Any() ? ProjectSyncStatus.Error : ProjectSyncStatus.DbModificationsRetrievalFailed;
                    this.UpdateProjectSyncStatus(status);
                    Log.LogError(sqlLite, "ProcSync | Failed to read sqlite database due to error: {ErrorMessage}", sqlLite.Message);
                }
                catch (Exception ex)
                {
                    this.UpdateProjectSyncStatus(ProjectSyncStatus.DbModificationsRetrievalFailed);
                    Log.LogError(ex, "ProcSync | Failed to sync devices due to error: {ErrorMessage}", ex.Message);
                }
                finally
                {
                    conn.Close();
                }

                // Null unless the sync completed, which means no objects are excluded from the
                // tweak population.
                return syncedObjectIds;
            }
        }

        internal void ProcessDbModifications()
        {
            IEnumerable<uint> syncedObjectIds = null;
            // Both flags are reset so values from an earlier sync do not carry over.
            IsDeviceAddedOrRemovedDuringSyncing = false;
            mandatoryModificationsSynced = false;
            // With incremental sync off, device changes are not read from SQLite and every tweak
            // is populated.
            if (FeatureFlagType.IncrementalSyncEnabled.IsFeatureFlagEnabled())
            {
                syncedObjectIds = this.SyncARDModifications();
            }

            // A failed read, an error or a duplicate object stops tweak population; SyncTweaks
            // then reacts to the status.
            if (this.ProjectSyncStatus != ProjectSyncStatus.DbModificationsRetrievalFailed &&
                this.ProjectSyncStatus != ProjectSyncStatus.Error &&
                this.ProjectSyncStatus != ProjectSyncStatus.DuplicateObjectFound)
            {
                this.PopulateTweaks(syncedObjectIds);
            }
        }

        private void PopulateTweaks(IEnumerable<uint> excludeObjectIds)
        {
            // While subscribed, statuses raised during population, such as ReadyToSync, reach this
            // helper.
            SubscribeForProjectSyncUpdates();
            ProcessorSystemModelView processorSystemModelView = this.CurrentDomainModelView.AllProcessorSystemModelViewCollection[0];
            // Objects already synced from the database are excluded so they are not applied a
            // second time as tweaks.
            this.ProjectSyncManagerInstance.PopulateTweaksIfAvailable(processorSystemModelView.Id, excludeObjectIds);
            UnsubscribeFromProjectSyncUpdates();
        }

        private void UpdateProjectSyncStatusBasedOnErrorInfo(IDiagnosticCollector diagnosticCollector)
        {
            // Precedence: a no-modification warning wins over duplicate errors, which win over
            // database read errors; with none of them the read counts as SyncingCompleted.
            if (diagnosticCollector.Warnings.Any(warning => warning is NoModificationFoundWarning))
            {
                // Assigned directly, skipping the side effects of UpdateProjectSyncStatus at this
                // point.
                this.ProjectSyncStatus = ProjectSyncStatus.NoModificationsFound;
                return;
            }

            if (diagnosticCollector.NonRecoverableErrors.Any(error => error is DuplicateObjectFoundError))
            {
                this.ProjectSyncStatus = ProjectSyncStatus.DuplicateObjectFound;
                return;
            }

            if (diagnosticCollector.NonRecoverableErrors.Any(error => error is SqliteError || error is DbModificationReadingError))
            {
                // Goes through UpdateProjectSyncStatus so the progress update and the transfer
                // failure event both run.
                this.UpdateProjectSyncStatus(ProjectSyncStatus.DbModificationsRetrievalFailed);
                return;
            }

            this.ProjectSyncStatus = ProjectSyncStatus.SyncingCompleted;
        }

        private void DisplayProgressText()
        {
            if (IsExecutingTestCases)
            {
                this.UpdateProgressBarText();
            }
            else
            {
                // BeginInvoke queues the text update without waiting, unlike the synchronous
                // Invoke in UpdateProgressAndResetOtherProcessors.
                this.UIThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => { this.UpdateProgressBarText(); }));
            }
        }

        internal void UpdateProjectSyncStatus(ProjectSyncStatus newProjectSyncStatus)
        {
            // The new status is adjusted first, then the switch runs the side effects that belong
            // to the final value.
            this.ProjectSyncStatus = this.EvaluateCurrentSyncStatus(newProjectSyncStatus);

            switch (this.ProjectSyncStatus)
            {
                case ProjectSyncStatus.Started:
                    // Transfer runs report progress through the transfer object, so no application
                    // progress bar is created.
                    if (!this.IsSyncRequestedFromTransfer)
                    {
                        this.InitializeApplicationProgressBar();
                    }

                    this.DisplayProgressText();
                    break;
                case ProjectSyncStatus.DownloadedDatabase:
                    // Processing the downloaded database re-enters this method for the statuses
                    // raised along the way.
                    this.ProcessDbModifications();
                    break;
                case ProjectSyncStatus.ReadyToDownload:
                case ProjectSyncStatus.ReadyToSync:
                case ProjectSyncStatus.SyncingAppliedLastTweak:
                case ProjectSyncStatus.SyncingDeviceActivationStatus:
                case ProjectSyncStatus.WaitingForSyncConfirmation:
                case ProjectSyncStatus.ReadingDatabaseModifications:
                    this.DisplayProgressText();
                    break;
                case ProjectSyncStatus.NoModificationsFound:
                    // No changes also moves the last tweak timestamp forward.
                    this.DisplayProgressText();
                    this.UpdateLastTweakTimestamp();
                    break;
                case ProjectSyncStatus.Completed:
                    this.UpdateProgressAndResetOtherProcessors();
                    this.UpdateLastTweakTimestamp();
                    break;
                case ProjectSyncStatus.NotConnected:
                case ProjectSyncStatus.NoProcessor:
                case ProjectSyncStatus.Error:
                case ProjectSyncStatus.TweaksFailed:
                case ProjectSyncStatus.DbModificationsRetrievalFailed:
                case ProjectSyncStatus.PartialSyncCompleted:
                case ProjectSyncStatus.ProcessorIsResetDueToReacquireFailure:
                    this.UpdateProgressAndResetOtherProcessors();
                    // In transfer, failures end the current transfer command.
                    if (this.IsSyncRequestedFromTransfer)
                    {
                        this.transferStatusObject.RaiseCurrentCommandFailedEvent();
                    }

                    break;
                case ProjectSyncStatus.ProcessorIsBusy:
                case ProjectSyncStatus.ProcessorIsOnOlderSchema:
                    this.DisplayProgressText();
                    if (this.IsSyncRequestedFromTransfer)
                    {
                        this.transferStatusObject.RaiseCurrentCommandFailedEvent();
                    }

                    break;
                case ProjectSyncStatus.ProcessorDateTimeMismatch:
                    this.DisplayProgressText();
                    // On a clock mismatch, and when nothing is syncable, the timestamp moves only
                    // if the manager holds no mock objects and no tweak data.
                    this.UpdateLastTweakTimestampOnActivationSyncCompleted();
                    break;
                case ProjectSyncStatus.NoSyncableObjects:
                    this.UpdateLastTweakTimestampOnActivationSyncCompleted();
                    break;
            }
        }

        private void UpdateLastTweakTimestampOnActivationSyncCompleted()
        {
            // Both collections must be empty, so pending activation or tweak data keeps the old
            // timestamp.
            if (this.ProjectSyncManagerInstance.ProjectMockObjectsCollection.Count == 0 && this.ProjectSyncManagerInstance.SyncDataForTweakableObjects.Count == 0)
            {
                this.UpdateLastTweakTimestamp();
            }
        }

        private ProjectSyncStatus EvaluateCurrentSyncStatus(ProjectSyncStatus newProjectSyncStatus)
        {
            // A NoModificationsFound raised after device changes were already synced becomes
            // Completed, so the run is not reported as having found nothing; any other status
            // passes through unchanged.
            if (newProjectSyncStatus == ProjectSyncStatus.NoModificationsFound && this.ProjectSyncStatus == ProjectSyncStatus.SyncingCompleted)
            {
                return ProjectSyncStatus.Completed;
            }

            return newProjectSyncStatus;
        }

        private void LogSyncAppEditsEndEvent(string sessionId)
        {
            // Reports the final status, whether devices were added or removed, and where the sync
            // was started.
            var analyticsData = new Dictionary<string, string>()
            {
                { "Sync Id", sessionId },
                { "Sync Status", this.ProjectSyncStatus.ToString() },
                { "ARD Operations", this.IsDeviceAddedOrRemovedDuringSyncing.ToString() },
                { "Sync Called From", this.GetSyncLocationInGUIFlow() }
            };
            DaldeVoUtilities.LogAppCenterEvent("Sync App Edits | Ended", analyticsData);
        }

        private void LogSyncAppEditsErrorsEvent(string sessionId)
        {
            Dictionary<string, string> analyticsData = new Dictionary<string, string>();

            // Without a collector the error event is built only from the failed tweak counts.
            if (this.diagnosticCollector != null)
            {
                analyticsData = ParseIErrorsForAnalytics(this.diagnosticCollector.NonRecoverableErrors);
            }

            if (ProjectSyncManagerInstance.FailedActivationTweaksCount > 0)
            {
                analyticsData.Add("Failed activation tweaks", ProjectSyncManagerInstance.FailedActivationTweaksCount.ToString());
            }

            if (ProjectSyncManagerInstance.FailedProgrammingTweaksCount > 0)
            {
                analyticsData.Add("Failed programming tweaks", ProjectSyncManagerInstance.FailedProgrammingTweaksCount.ToString());
            }

            // The event is sent only when there is something to report; the ID is added last so it
            // does not count as content.
            if(analyticsData.Count > 0)
            {
                analyticsData.Add("Sync Id", sessionId);
                DaldeVoUtilities.LogAppCenterEvent("Sync App Edits | User facing error types and count", analyticsData);
            }
        }

        private void LogSyncAppEditsWarningsEvent(string sessionId)
        {
            Dictionary<string, string> analyticsData = new Dictionary<string, string>();
            if (this.diagnosticCollector != null)
            {
                // Only recoverable errors are counted as warnings here, including those shown to
                // the user as errors.
                analyticsData = ParseIErrorsForAnalytics(this.diagnosticCollector.RecoverableErrors.Keys);
            }

            if (analyticsData.Count > 0)
            {
                analyticsData.Add("Sync Id", sessionId);
                DaldeVoUtilities.LogAppCenterEvent("Sync App Edits | User facing warning types and count", analyticsData);
            }
        }

        private static Dictionary<string, string> ParseIErrorsForAnalytics<T>(IEnumerable<T> errors) where T : IError
        {
            Dictionary<string, string> analyticsData = new Dictionary<string, string>();

            // Get all errors that need to be reported to the user
            var userFacingErrors = errors
               .Where(error => error.UserReport != UserReportOptions.Unspecified);

            // Groups by readable type name and records one count per group; for example, two
            // SetPropertyError<Area, Name> and one DuplicateObjectFoundError give the counts 2 and
            // 1.
            var errorsGroupedByType = userFacingErrors.GroupBy(error => FormatErrorTypeForAnalytics(error));

            foreach (var errorGroup in errorsGroupedByType)
            {
                analyticsData.Add(errorGroup.Key, errorGroup.Count().ToString());
            }

            return analyticsData;
        }

        private static string FormatErrorTypeForAnalytics(IError error)
        {
            Type errorType = error.GetType();
            // Reflection names generic types with a backtick and arity, such as
            // SetPropertyError`2, so the suffix is cut before the names are compared.
            var typeName = errorType.Name.Split('`')[0];

            // Generic SetPropertyError types also report the property name, other generic types
            // list their type arguments, and non-generic types use their plain name.
            if (errorType.IsGenericType && typeName == typeof(SetPropertyError<,>).Name.Split('`')[0])
            {
                return FormatSetPropertyError(error, errorType);
            }
            else if (errorType.IsGenericType)
            {
                return FormatGenericErrorType(errorType);
            }
            else
            {
                return errorType.Name;
            }
        }

        private static string FormatSetPropertyError(IError error, Type errorType)
        {
            // Read by reflection; a missing property or a null value leaves "Unknown".
            PropertyInfo propertyNameProperty = errorType.GetProperty("PropertyName");
            string propertyNameString = "Unknown";
            if (propertyNameProperty != null)
            {
                propertyNameString = propertyNameProperty.GetValue(error)?.ToString() ?? propertyNameString;
            }

            // Only the first generic argument, the errored object type, appears in the label.
            string erroredObjectTypeName = errorType.GetGenericArguments()[0].Name;
            return $"SetPropertyError<{erroredObjectTypeName}, {propertyNameString}>";
        }

        private static string FormatGenericErrorType(Type errorType)
        {
            // For example, a type named Foo`1 with the argument Bar yields Foo<Bar>.
            string typeName = errorType.Name.Split('`')[0];
            Type[] genericArgs = errorType.GetGenericArguments();
            string argsString = string.Join(", ", genericArgs.Select(t => t.Name));
            return typeName + "<" + argsString + ">";
        }

        private string GetSyncLocationInGUIFlow()
        {
            // Precedence is transfer, then tools menu, then activation screen; a run matching none
            // is reported as Unknown.
            if (this.IsSyncRequestedFromTransfer)
            {
                return ProjectSyncHelper.TransferScreen;
            }
            else if (this.IsSyncRequestedFromToolsMenu)
            {
                return ProjectSyncHelper.ToolsMenu;
            }
            else if (this.IsSyncRequestedFromActivationScreen)
            {
                return ProjectSyncHelper.DeviceActivationScreen;
            }

            return "Unknown";
        }
    }
}
