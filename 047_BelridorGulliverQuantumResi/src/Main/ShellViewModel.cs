/*
 * Acts as the main window's view model and holds many flags, counters and resource ids that other
 * members of the class read and change. The constructor fixes the work sequencer, and
 * ConfigureCommands pairs each command with a handler and, for most, a can-execute predicate.
 * Initialize then runs a fixed start-up sequence: it prepares dialogs, registers a product-type
 * listener, reads the internet status and then subscribes to its changes, checks databases and
 * recovery files, and finally starts a product-mapping cache reload that it does not await.
 * OnDispose removes the product-type listener and the recent-files handler and disposes the
 * notification manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.QuantumResi.Main.Training;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Shell view model class
    /// </summary>
    [BelridorLogging]
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Gets the CRUD menu items.
        /// </summary>
        public ObservableCollection<BelridorMenuItem> MenuItems
        {
            // Only this class can replace the collection, and the initializer below means it is
            // never null once the object is constructed.
            get;
            private set;
        } = new();
        /// <summary>
        /// Declared nullable but starts as an empty list, so it is not null until something assigns
        /// null to it.
        /// </summary>
        private List<string>? loadedAreaNames = new();
        #region OpenFileConstants
        /// <summary>
        /// Upgrade processor firmware string Resource Id
        /// </summary>
        private const int upgradeProcessorFirmwareString = 11370;

        /// <summary>
        /// Clear MRU Confirmation Message Resource Id
        /// </summary>
        private const int clearMruConfirmationMessage = 6448;

        /// <summary>
        /// File not available string Resource Id
        /// </summary>
        private const int fileNotFoundString = 7657;
        /// <summary>
        /// Holds a wildcard pattern rather than a bare extension, which is the form that directory
        /// search patterns expect.
        /// </summary>
        private const string xmlExtension = "*.xml";
        #endregion
        /// <summary>
        /// Dictionary object for helpfile key values
        /// </summary>
        private Dictionary<string, string> helpFileKeyValue;

        /// <summary>
        /// Xml attribute representing Sample Project Key.
        /// </summary>
        private const string SampleProjectKey = "SampleProject";

        /// <summary>
        /// Xml attribute representing pproject File.
        /// </summary>
        private const string ProjectDatabase = "\\Project.fdb";
        /// <summary>
        /// Attribute names that sit with SampleProjectKey and the helpFileKeyValue dictionary
        /// declared above.
        /// </summary>
        private const string KeyAttribute = "Key";
        private const string ValueAttribute = "Value";
        /// <summary>
        /// Created once with the instance; the field is readonly, so it is never swapped for a
        /// different header view model.
        /// </summary>
        private readonly HeaderViewModel headerViewModel = new HeaderViewModel();
        /// <summary>
        /// Both communication-mode flags are static, so every ShellViewModel instance shares them;
        /// both start false.
        /// </summary>
        private static bool isCommunicationModeOffline = false;
        private static bool isCommunicationModeOnline = false;
        /// <summary>
        /// Starts true, so the user profile counts as enabled until code sets it otherwise.
        /// </summary>
        private bool isUserProfileEnabled = true;
        /// <summary>
        /// A readonly field initializer, so the localized text is read once at construction and
        /// does not follow a later language change.
        /// </summary>
        private readonly string createProjectOptionName = languageManager.GetString(I18NStringKey.CreateProjectOptionName);
        /// <summary>
        /// Has no access modifier, which makes it private by default like the fields around it.
        /// </summary>
        bool isFilePublishing = false;
        /// <summary>
        /// Holds the recursive delete as an Action&lt;string&gt;, so deleting is done through this
        /// field and not by calling UtilityFunctions directly.
        /// </summary>
        private readonly Action<string> deleteDirectory = UtilityFunctions.DeleteDirectoryRecursive;
        /// <summary>
        /// Fixed count of 5 delete trials; being const, the value is compiled into each place that
        /// uses it.
        /// </summary>
        private const int numberOfTrialsForProjectDelete = 5;
        /// <summary>
        /// The ten group ids from here on run without gaps from 8 to 17.
        /// </summary>
        private const int SeeTouchMaestroGroupId = 8;
        private const int SeeTouchGroupId = 9;
        private const int MaestroGroupId = 10;
        private const int PicoGroupId = 11;
        private const int InternationalSeeTouchGroupId = 12;
        private const int TabletopGroupId = 13;
        private const int ArchitraveGroupId = 14;
        private const int GrafikeyeGroupId = 15;
        private const int HWISeeTouchGroupId = 16;
        private const int HWIInternationalSeeTouchGroupId = 17;
        /// <summary>
        /// Includes the leading dot, matching the form Path.GetExtension returns, for example
        /// ".fpb" for "a.fpb".
        /// </summary>
        private const string FpbFileExtension = ".fpb";
        /// <summary>
        /// Public constants, so other types can use these option names without holding a
        /// ShellViewModel.
        /// </summary>
        public const string MyProjectsOptionName = "MyProjects";
        public const string ImportDesignerFileOptionName = "ImportDesignerFile";
        /// <summary>
        /// Computed once at construction: it is true only when the configured troubleshooting
        /// instance name is neither null nor empty.
        /// </summary>
        private bool isDatabaseTroubleShootingEnabledForMSIX = !string.IsNullOrEmpty(GulliverCoreConfiguration.Instance.LocalDbInstanceNameForTroubleshooting);
        /// <summary>
        /// Public resource id; its meaning is set by the string table it indexes.
        /// </summary>
        public const int belridorProjectsMessage = 7134;

        /// <summary>
        /// Name of the key used to look up the feedback address.
        /// </summary>
        private const string feedbackUrlKey = "FeedbackUrlKey";
        private const string DownloadLatestDesignerUrl = "www.designer-downloads.example/downloadlatestdesigner";

        private bool isCloudStatusRefreshing = false;
        private bool fileOperationInProgress;
        private bool isUserAccessAllowedForCurrentProduct;
        private bool isInActivationDeactivationMode;
        /// <summary>
        /// Menus and database saving start out allowed, unlike most of the other flags here, which
        /// start false.
        /// </summary>
        private bool isMenuEnabled = true;
        private bool isDatabaseSaveAllowed = true;
        private bool isReportsMenuEnabled;
        /// <summary>
        /// A flag indicating whether migration from Onprem to Belridor Connect is available or not.
        /// </summary>
        private bool canMigrateToBelridorConnect;
        /// <summary>
        /// Used with cancelClosingMainWindow while the window is closing.
        /// </summary>
        private bool isApplicationExitInProgress;
        /// <summary>
        /// Starts true, so the remote-limit or IHA setting counts as enabled until code sets it
        /// otherwise.
        /// </summary>
        private bool isRemoteLimitOrIHASettingEnabled = true;
        private bool showYellowGUIForSupportFile;
        /// <summary>
        /// Starts true, so content counts as not loaded until a load clears the flag.
        /// </summary>
        private bool isContentNotLoaded = true;
        private bool showProjectRecoveryScreen;
        private EditOption selectedEditOptions;
        private ProjectFileOperationsProgressBar projectLoadingProgressBar;
        private bool isProjectLoading;
        private bool isFileOpenedLocally;
        private bool showListOfRecoveryFiles;
        /// <summary>
        /// Each pair holds a name and the FileInfo of a recovery candidate; the collection starts
        /// empty and raises change events for bound views.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, FileInfo>> filesToRecover = new ObservableCollection<KeyValuePair<string, FileInfo>>();
        /// <summary>
        /// Starts in the Application context, before any other UI context has been selected.
        /// </summary>
        private UIContext currentlySelectedUIContext = UIContext.Application;
        /// <summary>
        /// These loaded flags all start true and are separate from each other, so each view is
        /// tracked on its own.
        /// </summary>
        private bool isReportCenterLoaded = true;
        private bool isPowerBoostPercentageLoaded = true;
        private bool isTerminalWindowLoaded = true;
        private bool viewTransitionInProgress;
        private bool cancelClosingMainWindow;
        private bool isFirmwareUpdatePopupLoaded = true;
        private bool isUpdateProcessorFirmwareLoaded = true;
        private bool isLinkAndDeviceTypeSelectionViewLoaded = true;
        /// <summary>
        /// Counts pushes that are queued but not finished; it is a plain int, so reads and writes
        /// are not guarded against threads.
        /// </summary>
        private int numberOfQueuedProjectPushes;
        /// <summary>
        /// Backing field that Initialize seeds from RemoteServiceUtilities.GetInternetStatus before
        /// the change event is subscribed.
        /// </summary>
        private bool isConnectedToInternet;
        /// <summary>
        /// Gets or sets the list of options that can be selected for project creation while using the plus icon in header.
        /// </summary>
        private ObservableCollection<CreateProjectOption> createProjectOptionsCollection;
        /// <summary>
        /// Whether the CCX device auto firmware upgrade is enabled.
        /// </summary>
        private bool isCCXDeviceAutoFirmwareUpgradeEnabled;

        /// <summary>
        /// The time offset after which the CCX device auto firmware upgrade is deployed.
        /// </summary>
        private int? ccxDeviceAutoFirmwareUpgradeTimeOffset;

        /// <summary>
        /// The send quote manager.
        /// </summary>
        private SendQuoteManager sendQuoteManager = null;

        /// <summary>
        /// Starts false, so no processor counts as activated until code sets this flag.
        /// </summary>
        private bool isAnyProcessorActivated = false;

        private bool isUserProfileOpen = false;
        private bool showAthenaMigrationWizard = false;
        private BusyAnimationIndicator systemDiagnosticAnimationIndicator;

        /// <summary>
        /// Selects the place-first creation option in the project-creation choices.
        /// </summary>
        private bool showProjectCreationOptionInPlaceFirst;

        /// <summary>
        /// Shows if quote option has to be in enabled or disabled mode.
        /// </summary>
        private bool? canUserCreateQuote = null;

        /// <summary>
        /// The manage quotes salesforce url.
        /// </summary>
        private string? manageQuotesUrl = null;
        /// <summary>
        /// Cancellation source for an open-file operation; it is separate from abortLoadTokenSource
        /// below.
        /// </summary>
        private CancellationTokenSource openFileCancellationToken;
        /// <summary>
        /// Readonly and set only in the constructor, so every piece of work queued through it goes
        /// to the same sequencer for the object's lifetime.
        /// </summary>
        private readonly IWorkSequencer sequencer;
        /// <summary>
        /// Handler used for training-file saves.
        /// </summary>
        private ITrainingFileSaveHandler sqliteSaveHandler;
        private string windowTitle;
        private bool isVisible;

        #region CreateProjectOptionRIDs
        /// <summary>
        /// The parameter defaults to null, so callers may pass their own sequencer (for example in
        /// tests) or rely on the fallback below.
        /// </summary>
        public ShellViewModel(IWorkSequencer workSequencer = null)
        {
            // A null argument, whether passed explicitly or by default, is replaced here, so the
            // sequencer field is never null after construction.
            if (workSequencer == null)
            {
                // The fallback sequencer is bound to this view model's Dispatcher.
                workSequencer = new DefaultWorkSequencer(Dispatcher);
            }

            sequencer = workSequencer;
        }
        private bool isEasterEggImageVisible;
        private ProgressBar OpenFileProgressBar;
        /// <summary>
        /// Because both are doubles, dividing one by the other gives a fraction with no integer
        /// truncation; for example, 3 loaded of 12 gives 0.25.
        /// </summary>
        private double maxAreas;
        private double loadedAreas;
        /// <summary>
        /// Token source for aborting a project load, separate from openFileCancellationToken.
        /// </summary>
        private CancellationTokenSource abortLoadTokenSource;
        #endregion
        #region Initializers

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are configured first; every assignment below then sets a command
            // property of this class.
            base.ConfigureCommands();
            RefreshCloudStatusCommand = new DelegateCommand<object>(SyncProjectWithCloud);
            // Each command takes its handler first and, where one is given, a can-execute
            // predicate second; the predicate decides whether the bound menu item or button is
            // enabled.
            NewProjectCommand = new DelegateCommand<object>(NewProject, CanPerformNewOperation);
            CreateNewProjectCommand = new DelegateCommand<object>(CreateNewProject, CanCreateNewProject);
            // Shares CanCreateNewProject with CreateNewProjectCommand, so both ways of creating a
            // project are enabled or disabled together.
            CreateNewProjectFromMyProjectsCommand = new DelegateCommand<object>(this.CreateNewProjectFromMyProjects, CanCreateNewProject);
            SyncWithMyProjectsCommand = new DelegateCommand<object>(this.SyncWithMyProjects, CanSyncWithMyProjects);
            ExportToMyProjectCommand = new DelegateCommand<object>(this.ExportToMyProject, CanExportToMyProjects);
            OpenProjectCommand = new DelegateCommand<object>(OpenProject, CanOpenProject);
            // Runs the same OpenProject handler as OpenProjectCommand but has its own predicate,
            // so the shortcut can be disabled while the menu entry stays enabled.
            OpenProjectShortcutCommand = new DelegateCommand<object>(OpenProject, CanOpenProjectShortcut);
            SaveProjectCommand = new DelegateCommand<object>(SaveProject, CanSaveProject);
            SaveWithNotesCommand = new DelegateCommand<object>(ShowSaveWithNotesDialog, CanSaveWithNotes);
            ExportToFileCommand = new DelegateCommand<object>(ExportToFile);
            SaveAsProjectCommand = new DelegateCommand<object>(SaveAsProject, CanSaveAsProject);
            SaveTrainingFileCommand = new DelegateCommand<object>(SaveTrainingFile, CanSaveTrainingFile);
            NewAsBuiltProjectCommand = new DelegateCommand<object>(NewAsBuiltProject, CanCreateNewAsBuiltProject);
            MergeDatabaseCommand = new DelegateCommand<object>(MergeDatabase, CanMergeDatabase);
            OpenAthenaMigrationWizardCommand = new DelegateCommand<object>(InitializeAndShowAthenaMigrationWizard, CanOpenAthenaMigrationWizard);
            AbortProjectLoadCommand = new DelegateCommand<object>(this.AbortProjectLoad, this.CanAbortProjectLoad);
            CloseProjectCommand = new DelegateCommand<object>(CloseProject, CanCloseProject);
            ExitApplicationCommand = new DelegateCommand<object>(ExitApplication, CanExitApplication);
            // Commands built with only a handler, such as this one, are given no can-execute
            // predicate.
            EscapeKeyCommand = new DelegateCommand<object>(HandleEscapeKey);
            ShowUserProfileCommand = new DelegateCommand<object>(this.ToggleIsUserProfileOpen);
            OpenFeedbackCommand = new DelegateCommand<object>(OpenFeedback);
            ShowAboutDialogCommand = new DelegateCommand<object>(ShowAboutDialog);
            ShowReportCenterCommand = new DelegateCommand<object>(ShowReportCenter, CanShowReportCenter);
            ClearRecentProjectListCommand = new DelegateCommand<object>(ClearRecentProjectList, CanShowRecentProjectList);
            OpenHelpMeChooseCommand = new DelegateCommand<object>(OpenHelpMeChoose);
            CloseHelpMeChooseCommand = new DelegateCommand<object>(CloseHelpMeChoose);
            ShowSupportDialogCommand = new DelegateCommand<object>(ShowSupportDialog, CanShowSupportDialog);
            // The release-notes, user-guide, FAQ and tutorial commands all share
            // CanShowHelpMenuOptions, so they change state together.
            LaunchReleaseNotesCommand = new DelegateCommand<object>(LaunchReleaseNotes, CanShowHelpMenuOptions);
            LaunchUserGuideCommand = new DelegateCommand<object>(this.LaunchUserGuide, CanShowHelpMenuOptions);
            LaunchFAQFileCommand = new DelegateCommand<object>(this.LaunchFAQFile, CanShowHelpMenuOptions);
            ShowLoadBoostPercentageCommand = new DelegateCommand<object>(ShowLoadBoostPercentageWindow, CanShowLoadBoostPercentageWindow);
            ShowSavedColorsCommand = new DelegateCommand<object>(ShowSavedColorsTemplatesWindow, CanShowSavedColorsTemplatesWindow);
            ShowWhereProgrammedWindowCommand = new DelegateCommand<object>(ShowWhereProgrammedWindow, CanShowWhereProgrammedWindow);
            ShowVerifyDimmerLowEndWindowCommand = new DelegateCommand<object>(ShowVerifyDimmerLowEndWindow, CanShowVerifyDimmerLowEndWindow);
            ShowEvaluateAllSystemsWindowCommand = new DelegateCommand<object>(ShowEvaluateAllSystemsWindow, CanShowEvaluateAllSystemsWindowCommand);
            ShowHyperionProjectSettingsWindowCommand = new DelegateCommand<object>(ShowHyperionProjectSettingsWindow, CanShowHyperionProjectSettingsWindowCommand);
            RecoverProjectCommand = new DelegateCommand<object>(this.RecoverProject);
            AbortRecoverProjectCommand = new DelegateCommand<object>(this.AbortRecoverProject);
            HideRecoveryScreenCommand = new DelegateCommand<object>(this.HideRecoveryScreen);
            ShowFirmwareUpgradeViewCommand = new DelegateCommand<object>(this.ShowFirmwareUpgradeView, this.CanShowFirmwareUpgradeView);
            ShowGenerateQuoteAndChangeOrderCommand = new DelegateCommand<object>(ShowGenerateQuoteAndChangeOrder, CanShowGenerateQuote);
            ShowRestoreFromCloudCommand = new DelegateCommand<object>(this.ShowRestoreFromCloud, this.CanShowRestoreFromCloud);
            ShowTerminalWindowCommand = new DelegateCommand<object>(ShowTerminalWindow, this.CanShowTerminalWindow);
            ShowNetworkDiagnosticsCommand = new DelegateCommand<object>(ShowNetworkDiagnostics, this.CanShowNetworkDiagnostics);
            ShowMoveSystemClusterCommand = new DelegateCommand<object>(ShowMoveSystemCluster, CanShowMoveSystemCluster);
            UpdateProcessorFirmwareCommand = new DelegateCommand<object>(UpdateProcessorFirmware, CanUpdateProcessorFirmware);
            SyncHomeownersEditCommand = new DelegateCommand<object>(SyncHomeownersEdit, CanSyncHomeownersEdit);
            GenesisImportCommand = new DelegateCommand<object>(GenesisImport, CanGenesisImport);
            ShowOnPremPackageDialogCommand = new DelegateCommand<object>(this.ShowOnPremPackageDialog);
            ShowDeletePlacesOnServerDialogCommand = new DelegateCommand<object>(this.ShowDeletePlacesOnServerDialog);
            QSGOSUpgradeCommand = new DelegateCommand<object>(DisplayQSGOSUpgradeTool, this.CanShowQSGOSUpgradeView);
            DMXOSUpgradeCommand = new DelegateCommand<object>(ShowDMXOSUpgradePopUp, CanShowDMXUpgradeOption);
            DPMOSUpgradeCommand = new DelegateCommand<object>(ShowDPMOSUpgradePopup, CanShowDPMUpgradeOption);
            UpgradeOblaniaDevicesCommand = new DelegateCommand<object>(UpgradeOblaniaDevices, CanUpgradeOblaniaDevices);
            SetShadeLimitsCommand = new DelegateCommand<object>(SetShadeLimits, CanSetShadeLimits);
            SetShadeSpeedAlignmentCommand = new DelegateCommand<object>(SetShadeSpeedAlignment, CanSetShadeSpeedAlignment);
            CutCommand = new DelegateCommand<object>(Cut, CanExecuteCut);
            CopyCommand = new DelegateCommand<object>(Copy, CanExecuteCopy);
            PasteCommand = new DelegateCommand<object>(Paste, CanExecutePaste);
            ShowPasteSpecialPopupCommand = new DelegateCommand<object>(ShowPasteSpecialPopup, CanExecuteShowPasteSpecialPopup);
            ShowEditIntegrationCommandSetsCommand = new DelegateCommand<object>(ShowEditIntegrationCommandSets, CanShowEditIntegrationCommandSets);
            ShowEditBACnetIntegrationCommandSetsCommand = new DelegateCommand<object>(ShowEditBACnetIntegrationCommandSets, CanShowEditBACnetIntegrationCommandSets);
            ExtractDataBaseCommand = new DelegateCommand<object>(ExtractDatabase, CanExtractDatabase);
            DALIParameterValuesExtractionCommand = new DelegateCommand<object>(ExtractDALIParameterValues, CanExtractDALIParameterValues);
            OpenTutorialCommand = new DelegateCommand<object>(OpenTutorials, CanShowHelpMenuOptions);
            ShowUserPreferenceCommand = new DelegateCommand<object>(ShowUserPreference, CanShowUserPreference);
            SwitchBetweenPlaceFirstAndLegacyViewCommand = new DelegateCommand<object>(SwitchBetweenLegacyAndPlaceFirstMode);
            ShowPlacesCommand = new DelegateCommand<object>(ShowPlaces);
            ShowProjectInformationCommand = new DelegateCommand<object>(ShowProjectInformation, CanShowProjectInformation);
            ConfigureOnPremCommand = new DelegateCommand<object>(ShowConfigureOnPremDialog);
            // The predicate here always returns true, so this command is enabled in every state.
            ShowFeatureFlagOverridesCommand = new DelegateCommand<object>(ShowFeatureFlagOverrides, c => true);
            RepairProjectFileCommand = new DelegateCommand<object>(RepairProjectFile, CanRepairProjectFile);
            HelpManualCommand = new DelegateCommand<object>(OpenHelpManual, CanOpenHelpManual);
            ProductSelectionMenuCommand = new DelegateCommand<object>(OpenProductSelection);
            CommunicationModeCommand = new DelegateCommand<object>(OnCommunicationModeChange, CanShowCommunicationModeChange);
            SwitchServiceConfigCommand = new DelegateCommand<object>(OnServiceConfigChange);
            ToggleMSIXDatabaseTroubleShootingCommand = new DelegateCommand<object>(ToggleMSIXDatabaseTroubleShooting);
            DownloadLatestDesignerCommand = new DelegateCommand<object>(DownloadLatestDesigner);
            // Runs ShellViewLoaded; it is given no can-execute predicate.
            ShellViewLoadedCommand = new DelegateCommand<object>(ShellViewLoaded);
            SwitchProjectModeCommand = new DelegateCommand<object>(SwitchProjectMode, CanSwitchProjectMode);
            ImportFloorPlanCommand = new DelegateCommand<object>(ImportFloorPlan, CanImportFloorPlan);
            LedControlCenterCommand = new DelegateCommand<object>(LedControlCenter);
            QSUpgradeCommand = new DelegateCommand<object>(DisplayQSUpgradeTool, CanDisplayQSUpgradeTool);
            ShowShortcutDialogCommand = new DelegateCommand<object>(ShowShortcutDialog);
            ShowPrivacyNoticeDialogCommand = new DelegateCommand<object>(ShowPrivacyNoticeDialog);
            SalesforceManageQuoteCommand = new DelegateCommand<object>(SalesforceManageQuote);
            OpenProductSelectionScreenCommand = new DelegateCommand<object>(this.OpenProductSelectionScreen);
            SwitchWorkFlowCommand = new DelegateCommand<object>(OnSwitchWorkFlow);
            MigrateBetweenOnPremAndBelridorConnectCommand = new DelegateCommand<object>(HandleMigrateBetweenOnPremAndBelridorConnectCommand);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Base initialization runs before any of the start-up steps below.
            base.Initialize();


            // Prepares three dialogs by name before any command can open them.
            PrepareDialog("DatabaseIntegrityDetailsView");
            PrepareDialog("ProjectInformationMainView");
            PrepareDialog("SupportDialog");
            // Registers a listener on the product-type controller singleton; OnDispose removes
            // this same listener.
            AddPropertyChangeListener(Singleton<ProductTypeController>.Instance, ProductTypeController_PropertyChanged);

            // The current status is read before the handler is subscribed, so
            // IsConnectedToInternet has a value even if no change event ever fires.
            IsConnectedToInternet = RemoteServiceUtilities.GetInternetStatus();
            RemoteServiceUtilities.OnInternetStatusChanged += InternetStatusChanged;
            CreateAppDataDirectoryForCurrentInstance();
            InitializeProjectFileAccessProvider();

            // The product name comes from the localized SoftwareVersion string, and the window
            // title starts with an empty name and false.
            ProductName = languageManager.GetString(I18NStringKey.SoftwareVersion);
            SetWindowTitle(string.Empty, false);
            SetLoginScreenVisibility();
            InitializeMenuItems();
            // Runs after the menu items are initialized.
            Singleton<ProductTypeController>.Instance.SetProductTypeForSingleProductAccess();

            // Database connections are checked before the recovery-screen visibility is set.
            CheckConnectionToDatabases();
            SetProjectRecoveryScreenVisibility();
            DownloadFirmwareFile();
            HeaderViewModelInstance.Initialize();
            RefreshPlaceFirstMode();
            // Passes OnHandleCachedException to the exception cache manager's
            // HandleCachedException.
            LastSessionExceptionCacheManager.Instance.HandleCachedException(OnHandleCachedException);
            // The returned task is not awaited, so Initialize returns while the reload is still
            // running; its errors are only logged by the continuation inside the method.
            InitializeProductMappingCacheAsync();
        }

        /// <summary>
        /// Asynchronously initializes the product mapping cache by reloading its contents.
        /// </summary>
        /// <returns>A task that represents the asynchronous initialization operation.</returns>
        private async Task InitializeProductMappingCacheAsync()
        {
            // Awaits the continuation and not the reload itself; because the continuation never
            // rethrows, a failed reload does not fault this task and is only logged.
            await TelsaTra.TelsaTraContainer.GetProductMappingCache()
                .ReloadCacheAsync()
                .ContinueWith(t =>
                {
                    // A cancelled or successful reload skips logging, since only IsFaulted leads
                    // here.
                    if (t.IsFaulted && t.Exception != null)
                    {
                        // Flatten unwraps nested AggregateExceptions, and InnerException gives the
                        // first inner one, which yields a message such as an
                        // HttpRequestException's text; if there is no inner exception, the whole
                        // aggregate's text is used.
                        var errorMessage = t.Exception.Flatten().InnerException?.ToString() ?? t.Exception.ToString();
                        // Runs on the default scheduler because the continuation uses
                        // TaskScheduler.Default, not the UI thread.
                        Log.LogError("Error in loading Product Mapping Cache: {ErrorMessage}", errorMessage);
                    }
                }, TaskScheduler.Default);
        }

        #endregion

        private void RefreshPlaceFirstMode()
        {
       
            // Raises a change notification for IsInPlaceFirstMode so bound views read the value
            // again before the check below uses it.
            ApplicationViewModel.Instance.OnPropertyChanged(nameof(ApplicationViewModel.IsInPlaceFirstMode));
            // The sync service starts only outside test mode and only in place-first mode.
            if (!UtilityFunctions.IsInTestMode && ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                LaunchConnectSyncService();

            }
            // Screens and menus are refreshed in every case, whether or not the sync service was
            // started.
            RefreshScreensAndMenus();
       
        }

        /// <summary>
        /// Releases the listeners and the notification manager.
        /// </summary>
        protected override void OnDispose()
        {
            // Removes the product-type listener that Initialize added, using the same handler.
            RemovePropertyChangeListener(Singleton<ProductTypeController>.Instance, ProductTypeController_PropertyChanged);
            // Detaches the recent-files handler so the recent-files collection no longer calls
            // into this view model.
            MRUManager.RecentFilesCollection.CollectionChanged -= RecentFilesCollection_CollectionChanged;
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
            ((IDisposable)NotificationManager.Instance).Dispose();
            // The base cleanup runs last, after this class has released its own handlers and the
            // notification manager.
            base.OnDispose();
        }
    }

}
