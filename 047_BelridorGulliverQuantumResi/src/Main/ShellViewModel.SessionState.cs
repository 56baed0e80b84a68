/*
 * Decides which start screens the shell shows and keeps menu and project commands enabled or
 * disabled as the session changes. Most handlers here receive UI communication events. They update
 * flags such as IsMenuEnabled, IsDatabaseSaveAllowed and isInActivationDeactivationMode, then
 * raise property-changed or CanExecuteChanged notifications so bound views query the computed
 * getters again. The screen getters only combine flags, so any code that changes one of their
 * inputs must raise the matching property names or the view stays stale. The login, offline-mode
 * and close paths grant or revoke IsUserAccessAllowedForCurrentProduct and then refresh the same
 * set of access-dependent screens and commands.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;

using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using File = System.IO.File;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Public Properties

        #region Place-First Screens

        /// <summary>
        /// True only when all of these hold: place-first mode is on, the user has access to the
        /// current product, no project is open or loading, and none of the recovery, privacy,
        /// migration, welcome or product-selection screens is showing. The workflow stage must also
        /// be PlaceFirst. The value is computed on every get, so a change to any input reaches the
        /// view only when some caller raises this property name, as the ShowAthenaMigrationWizard
        /// setter and the login handlers do.
        /// </summary>
        public bool ShowPlaceFirstProjectScreen
        {
            get

            {
                // New Place-First workflow, to lead users to diff start options.
                bool show = ApplicationViewModel.Instance.IsInPlaceFirstMode && IsUserAccessAllowedForCurrentProduct
                       && !ProjectExists && !fileOperationInProgress && !ShowProjectRecoveryScreen
                       && !ShowAccountPrivacySettings && !ShowAthenaMigrationWizard
                       && !ShowWelcomeScreen && !ShowProductSelectionScreen
                       && Singleton<ProductTypeController>.Instance.WorkFlowController.GetWorkFlowStage() == WorkFlowStageType.PlaceFirst;
                return show;
           }
        }

        /// <summary>
        /// Unlike the place-first project screen, this getter does not check IsInPlaceFirstMode,
        /// the welcome screen or the product-selection screen. It does require the user
        /// acknowledgment screen to be hidden and the stage to be WorkFlowGroupSelection. The two
        /// getters test different stage values, so they cannot both be true while the stage stays
        /// the same between reads.
        /// </summary>
        public bool ShowPlaceFirstWorkflowScreen
        {
            get
            {
                bool isPlaceFirstWorkflowScreenShown = (IsUserAccessAllowedForCurrentProduct && !ProjectExists
                      && !fileOperationInProgress && !ShowProjectRecoveryScreen && !ShowAccountPrivacySettings && !DoesShowUserAcknowlegmentScreen
                      && Singleton<ProductTypeController>.Instance.WorkFlowController.GetWorkFlowStage() == WorkFlowStageType.WorkFlowGroupSelection);
                return isPlaceFirstWorkflowScreenShown;
            }
        }
        
        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged. It also
        /// raises ShowPlaceFirstProjectScreen, because that getter reads this flag and would
        /// otherwise not be re-queried.
        /// </summary>
        public bool ShowAthenaMigrationWizard
        {
            get { return this.showAthenaMigrationWizard; }
            set
            {
                this.showAthenaMigrationWizard = value;
                //Notify Screen Change
                OnPropertyChanged("ShowAthenaMigrationWizard");
                OnPropertyChanged("ShowPlaceFirstProjectScreen");
            }
        }
        /// <summary>
        /// Resolved from the service locator on every get instead of being cached, so each binding
        /// read gets whatever IWebViewRequestService is registered at that moment.
        /// </summary>
        public IWebViewRequestService WebViewDataContext
        {
            get
            {
                return (Singleton<ServiceLocator>.Instance.Get<IWebViewRequestService>());
            }
        }

        #endregion

        #region Activation/Deactivation Related Properties and Methods

        /// <summary>
        /// A plain flag whose setter raises the notification on every assignment, including
        /// assignments of the same value.
        /// </summary>
        public bool IsAnyProcessorActivated
        {
            get
            {
                return isAnyProcessorActivated;
            }
            set
            {
                isAnyProcessorActivated = value;
                OnPropertyChanged("IsAnyProcessorActivated");
            }
        }

        /// <summary>
        /// Resolved lazily from the service locator on the first get and then cached in
        /// sqliteSaveHandler. Assigning null makes the next get resolve the handler again.
        /// Assigning another handler replaces it for this view model only.
        /// </summary>
        public Training.ITrainingFileSaveHandler SqliteSaveHandler
        {
            get
            {
                if(sqliteSaveHandler == null)
                {
                    sqliteSaveHandler = Singleton<ServiceLocator>.Instance.Get<Training.ITrainingFileSaveHandler>();
                }
                return sqliteSaveHandler;
            }
            set
            {
                sqliteSaveHandler = value;
            }
        }

        /// <summary>
        /// Short-circuits on ProjectExists, so NeedsSave is read from ProjectModelView.GetInstance
        /// only while a project is open.
        /// </summary>
        private bool ProjectNeedsSave
        {
            get
            {
                return ProjectExists && ProjectModelView.GetInstance.NeedsSave;
            }
        }

        /// <summary>
        /// Marks or clears UI operation in progress
        /// through the session of a project
        /// </summary>
        internal bool FileOperationInProgress
        {
            get
            {
                return fileOperationInProgress;
            }

            set
            {
                // Notifications fire only on a real change, so setting the same value again does
                // not send CanExecuteChanged to every bound command. The save commands are
                // refreshed first, then the property itself, then the help, project, firmware and
                // tool commands listed below.
                if (fileOperationInProgress != value)
                {
                    fileOperationInProgress = value;

                    RaiseCanExecuteEventForProjectSaveCommands();
                    RaisePropertyChangedEvent("FileOperationInProgress");

                    RaiseCanExecuteChanged(LaunchReleaseNotesCommand);
                    RaiseCanExecuteChanged(LaunchUserGuideCommand);
                    RaiseCanExecuteChanged(LaunchFAQFileCommand);
                    RaiseCanExecuteChanged(ShowSupportDialogCommand);
                    RaiseCanExecuteChanged(NewProjectCommand);
                    RaiseCanExecuteChanged(CreateNewProjectCommand);
                    RaiseCanExecuteChanged(CreateNewProjectFromMyProjectsCommand);
                    RaiseCanExecuteChanged(OpenProjectCommand);
                    RaiseCanExecuteChanged(ExitApplicationCommand);
                    RaiseCanExecuteChanged(AbortProjectLoadCommand);
                    RaiseCanExecuteChanged(CloseProjectCommand);
                    RaiseCanExecuteChanged(ShowFirmwareUpgradeViewCommand);
                    RaiseCanExecuteChanged(OpenTutorialCommand);
                    RaiseCanExecuteChanged(ExtractDataBaseCommand);
                    RaiseCanExecuteChanged(ShowProjectInformationCommand);
                    RaiseCanExecuteChanged(RepairProjectFileCommand);
                    RaiseCanExecuteChanged(ImportFloorPlanCommand);
                    RaiseCanExecuteChanged(SwitchProjectModeCommand);
                    RaiseCanExecuteChanged(DALIParameterValuesExtractionCommand);
                    RaiseCanExecuteChanged(QSUpgradeCommand);
                }
            }
        }


        #endregion

        /// <summary>
        /// True while at least one cloud push is queued. numberOfQueuedProjectPushes is a counter,
        /// so overlapping pushes keep this true until the count drops back to zero.
        /// </summary>
        private bool IsPushProjectOnCloudOperationInProcess
        {
            get
            {
                return numberOfQueuedProjectPushes > 0;
            }
        }

        /// <summary>
        /// Raises the can execute event.
        /// </summary>
        private void RaiseCanExecuteEventForProjectSaveCommands()
        {
            // FileOperationInProgress, the activation handler and the broad project refresh all
            // call this method. A new save-type command added here is therefore refreshed on all
            // of those paths.
            RaiseCanExecuteChanged(SaveAsProjectCommand);
            RaiseCanExecuteChanged(SaveProjectCommand);
            RaiseCanExecuteChanged(SaveWithNotesCommand);
            RaiseCanExecuteChanged(SaveTrainingFileCommand);
            RaiseCanExecuteChanged(ExportToFileCommand);
        }

        /// <summary>
        /// Raises the can execute event.
        /// </summary>
        private void RaiseCanExecuteEventForProjectCommands()
        {
            // Begins with the save refresh, so this broad refresh covers everything the save
            // refresh does. It runs when one of the tracked popups reports that it has loaded.
            RaiseCanExecuteEventForProjectSaveCommands();

            RaiseCanExecuteChanged(NewProjectCommand);
            RaiseCanExecuteChanged(AbortProjectLoadCommand);
            RaiseCanExecuteChanged(CloseProjectCommand);

            RaiseCanExecuteChanged(ShowReportCenterCommand);
            RaiseCanExecuteChanged(ShowLoadBoostPercentageCommand);
            RaiseCanExecuteChanged(ShowSavedColorsCommand);
            RaiseCanExecuteChanged(ShowWhereProgrammedWindowCommand);
            RaiseCanExecuteChanged(ShowVerifyDimmerLowEndWindowCommand);
            RaiseCanExecuteChanged(ShowEvaluateAllSystemsWindowCommand);

            RaiseCanExecuteChanged(LaunchReleaseNotesCommand);
            RaiseCanExecuteChanged(LaunchUserGuideCommand);
            RaiseCanExecuteChanged(LaunchFAQFileCommand);
            RaiseCanExecuteChanged(ShowSupportDialogCommand);
            RaiseCanExecuteChanged(UpdateProcessorFirmwareCommand);

            RaiseCanExecuteChanged(SetShadeLimitsCommand);
            RaiseCanExecuteChanged(SetShadeSpeedAlignmentCommand);
            RaiseCanExecuteChanged(SyncHomeownersEditCommand);

            RaiseCanExecuteChanged(ShowTerminalWindowCommand);
            RaiseCanExecuteChanged(ShowNetworkDiagnosticsCommand);
            RaiseCanExecuteChanged(ShowMoveSystemClusterCommand);
            RaiseCanExecuteChanged(ShowEditIntegrationCommandSetsCommand);
            RaiseCanExecuteChanged(ShowEditBACnetIntegrationCommandSetsCommand);
            RaiseCanExecuteChanged(OpenTutorialCommand);
            RaiseCanExecuteChanged(QSGOSUpgradeCommand);
            RaiseCanExecuteChanged(DMXOSUpgradeCommand);
            RaiseCanExecuteChanged(DPMOSUpgradeCommand);
            RaiseCanExecuteChanged(ExtractDataBaseCommand);
            RaiseCanExecuteChanged(ShowProjectInformationCommand);
            RaiseCanExecuteChanged(RepairProjectFileCommand);
            RaiseCanExecuteChanged(HelpManualCommand);
            RaiseCanExecuteChanged(ProductSelectionMenuCommand);
            RaiseCanExecuteChanged(CommunicationModeCommand);
            RaiseCanExecuteChanged(ClearRecentProjectListCommand);
            RaiseCanExecuteChanged(ShowUserPreferenceCommand);
            RaiseCanExecuteChanged(CreateNewProjectCommand);
            RaiseCanExecuteChanged(NewAsBuiltProjectCommand);
            RaiseCanExecuteChanged(CreateNewProjectFromMyProjectsCommand);
            RaiseCanExecuteChanged(OpenProjectCommand);
            RaiseCanExecuteChanged(DownloadLatestDesignerCommand);
            RaiseCanExecuteChanged(SwitchProjectModeCommand);
            RaiseCanExecuteChanged(ImportFloorPlanCommand);
            RaiseCanExecuteChanged(ShowHyperionProjectSettingsWindowCommand);
            RaiseCanExecuteChanged(DALIParameterValuesExtractionCommand);
            RaiseCanExecuteChanged(QSUpgradeCommand);
            RaiseCanExecuteChanged(UpgradeOblaniaDevicesCommand);
            RaiseCanExecuteChanged(SyncWithMyProjectsCommand);
            RaiseCanExecuteChanged(ExportToMyProjectCommand);
            RaiseCanExecuteChanged(ShowGenerateQuoteAndChangeOrderCommand);
            RaiseCanExecuteChanged(ShowRestoreFromCloudCommand);
            RaiseCanExecuteChanged(ShowMoveSystemClusterCommand);
            RaiseCanExecuteChanged(MergeDatabaseCommand);
            RaiseCanExecuteChanged(GenesisImportCommand);
        }

        private void OnSaveProject(UICommunicationEventArgs args)
        {
            // If the payload is not recognised, the operation stays NONE and the notes stay null.
            // SetSaveMetaDataForPlaceFirst then records the save as a manual one.
            VersionOperationTypes saveOperation = VersionOperationTypes.None;
            string savedNotes = null;

            // Two payload shapes are accepted. One is SaveProjectWithNotesEventArgs, which carries
            // both the operation and the notes. The other is a bare boxed VersionOperationTypes
            // value. Any other Data, or null args, keeps the defaults above.
            var saveWithNotesEventArgs = args?.Data as SaveProjectWithNotesEventArgs;
            if (saveWithNotesEventArgs != null)
            {
                saveOperation = saveWithNotesEventArgs.VersionOperationType;
                savedNotes = saveWithNotesEventArgs.Notes;
            }
            else if (args?.Data is VersionOperationTypes)
            {
                saveOperation = (VersionOperationTypes)args.Data;
            }

            // The conditional operator binds more loosely than ||. So a SAVE_MANUAL_WITH_NOTES
            // request is gated only by CanSaveWithNotes. Every other request goes ahead if
            // CanSaveProject allows it or if the request is SILENT_EDIT. For example, a
            // SAVE_SCHEDULED request while CanSaveProject returns false is skipped, and Cancel is
            // not set.
            if (saveOperation == VersionOperationTypes.SaveWithNotes ? CanSaveWithNotes(null) : CanSaveProject(null) || saveOperation == VersionOperationTypes.SILENT_EDIT)
            {
                // Metadata is recorded before SaveProject runs. Outside place-first mode this call
                // writes nothing.
                SetSaveMetaDataForPlaceFirst(saveOperation, savedNotes);
                bool saveSuccessful = false;
                // Only a scheduled save during a templated-system live edit takes the
                // three-argument path. A manual save in the same state still uses
                // SaveProject(false).
                if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit && saveOperation == VersionOperationTypes.AutoSaved)
                {
                    // Auto save does not perform backup and local save for Templated System 
                    saveSuccessful = this.SaveProject(false, false, false);
                }
                else
                {
                    saveSuccessful = this.SaveProject(false);
                }

                // A failed save sets Cancel on the event args, so the code that published the save
                // event can see that the save did not complete.
                if(!saveSuccessful && args != null)
                {
                    args.Cancel = true;
                }
            }
        }


        /// <summary>
        /// Takes object so any event payload can be passed in unchanged. Anything that is not a
        /// VersionOperationTypes, and the NONE value, is recorded as SAVE_MANUAL. For example,
        /// SAVE_SCHEDULED is logged and stored as it is, while NONE falls through to the manual
        /// branch. IsOlderOrLocalProject and the comments are passed on in both branches.
        /// </summary>
        private void SetSaveMetaDataForPlaceFirst(object data, [Optional]string comments)
        {
            if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                if (data is VersionOperationTypes)
                {
                    VersionOperationTypes requestedSaveMetaDataType = (VersionOperationTypes)data;
                    if (requestedSaveMetaDataType != VersionOperationTypes.None)
                    {
                        Log.LogInformation("Place-first | Setting Save Meta data to {OperationType}", requestedSaveMetaDataType);
                        PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SetSaveMetaData(requestedSaveMetaDataType,
                            ApplicationViewModel.Instance.IsOlderOrLocalProject, comments);
                        return;
                    }
                }
                Log.LogInformation("Place-first | Setting Save Meta data to Manual Save.");
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SetSaveMetaData(VersionOperationTypes.Save,
                    ApplicationViewModel.Instance.IsOlderOrLocalProject, comments);
            }
        }

        /// <summary>
        /// Disables the menu and marks activation mode. The flag stays set until an
        /// AddressingModeExited or ProcessorActivationStateChanged event clears it. While it is
        /// set, transfer end events leave the menu disabled.
        /// </summary>
        private void OnAddressingModeEntered(UICommunicationEventArgs args)
        {
            IsMenuEnabled = false;
            this.isInActivationDeactivationMode = true;
        }

        private void OnActivationStateEvent(UICommunicationEventArgs args)
        {
            // args.Data must be a boxed ActivationState. The cast unboxes it and throws for any
            // other type. States not listed change no flags but still reach the command refresh
            // below.
            switch ((ActivationState)args.Data)
            {
                case ActivationState.AddressingModeExited:
                    IsMenuEnabled = true;
                    this.isInActivationDeactivationMode = false;

                    // Shade operations are re-checked only when addressing mode is exited, not on
                    // the other activation states.
                    CheckIfShadeOperationsEnabled();
                    break;
                // Leaving or starting activation verification toggles only the menu. The
                // activation-mode flag is left as it was.
                case ActivationState.ExitActivationVerification:
                    IsMenuEnabled = true;
                    break;
                case ActivationState.InitiateActivationVerification:
                    IsMenuEnabled = false;
                    break;
                case ActivationState.ProcessorActivationStateChanging:
                    this.isInActivationDeactivationMode = true;
                    break;
                case ActivationState.ProcessorActivationStateChanged:
                    this.isInActivationDeactivationMode = false;
                    break;
                default:
                    break;
            }
           
            // Runs for every state, so the save, report center and sync commands re-query
            // CanExecute after the flags above change.
            RaiseCanExecuteEventForProjectSaveCommands();

            RaiseCanExecuteChanged(ShowReportCenterCommand);

            RaiseCanExecuteChanged(SyncWithMyProjectsCommand);
        }

        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            // Events that an earlier handler has already cancelled are ignored completely.
            if (!args.Cancel)
            {
                TransferState transferState;
                // Data is either a boxed TransferState or a list whose first element is the state.
                // Any further items in the list are not read here.
                if (args.Data is List<object>)
                {
                    transferState = (TransferState)((List<object>)args.Data)[0];
                }
                else
                {
                    transferState = (TransferState)args.Data;
                }

                switch (transferState)
                {
                    // These intermediate states change no flags in this handler.
                    case TransferState.SuccessfulOnline:
                    case TransferState.SuccessfulOffline:
                    case TransferState.Compile:
                    case TransferState.CleanMem:
                    case TransferState.SendFiles:
                    case TransferState.PostTransferOffline:
                    case TransferState.PostTransferOnline:
                    case TransferState.StartComponentTransfer:
                    case TransferState.RetryComponentTransfer:
                        break;
                    case TransferState.PreCompile:
                        // Database saves are blocked from PreCompile or Start onward. Only Cancel,
                        // Finish, Fail and FinishWithNoComponentToTransfer turn them back on.
                        IsDatabaseSaveAllowed = false;
                        break;
                    case TransferState.Start:
                        IsMenuEnabled = false;
                        IsDatabaseSaveAllowed = false;
                        break;
                    case TransferState.Cancel:
                    case TransferState.Finish:
                    case TransferState.Fail:
                    case TransferState.FinishWithNoComponentToTransfer:
                        // The menu is re-enabled only when no activation or addressing mode is
                        // active. A transfer that ends during activation therefore leaves the menu
                        // locked until the activation events release it.
                        if (!this.isInActivationDeactivationMode)
                        {
                            IsMenuEnabled = true;
                        }
                        IsRemoteLimitOrIHASettingEnabled = true;
                        IsDatabaseSaveAllowed = true;
                        break;
                    case TransferState.ComponentTransfer:
                        if (!this.isInActivationDeactivationMode)
                        {
                            IsMenuEnabled = true;
                        }
                        // During a component transfer the menu can be used, but remote limit and
                        // IHA settings stay off. They come back on at ComponentTransferFinished,
                        // at ComponentTransferFail, or at one of the overall end states.
                        IsRemoteLimitOrIHASettingEnabled = false;
                        break;
                    case TransferState.ComponentTransferFinished:
                    case TransferState.ComponentTransferFail:
                        IsRemoteLimitOrIHASettingEnabled = true;
                        break;
                    case TransferState.StartFilePublishing:
                        // IsFilePublishing is tracked separately from the menu and save flags and
                        // is changed only by the three publishing states.
                        IsFilePublishing = true;
                        break;
                    case TransferState.FilePublishingFinished:
                    case TransferState.FilePublishingFail:
                        IsFilePublishing = false;
                        break;
                    
                }
            }
        }

        private void OnDatabaseExtractionComplete(UICommunicationEventArgs args)
        {
            // The event carries the path of the extracted database. File.Exists returns false for
            // a null or missing path, so a payload that is not a string does nothing.
            string sourcepath = args.Data as string;
            if (File.Exists(sourcepath))
            {
                // The save dialog is preset with the extracted file's name, the project file
                // filter and extension, and an overwrite confirmation.
                this.SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(ViewModelBase.languageManager.GetString((I18NStringKey)belridorProjectsMessage));
                this.SaveFileService.FileName = Path.GetFileNameWithoutExtension(sourcepath);
                this.SaveFileService.OverwritePrompt = true;
                this.SaveFileService.DefaultExt = GetDefaultExtension();
                if (this.SaveFileService.ShowDialog(Application.Current.MainWindow) == true)
                {
                    // The copy overwrites the chosen target. The extracted file is then deleted,
                    // and the copy is opened as an existing project, not as a new one. If the user
                    // cancels the dialog, the extracted file is left where it is.
                    FileManager.Copy(sourcepath, this.SaveFileService.FileName, true);
                    FileManager.TryDelete(sourcepath);
                    OpenFileSelected(Path.GetFileName(SaveFileService.FileName), new OpenProjectEventArgs() { FilePath = SaveFileService.FileName, OpenAsNewProject = false });
                }
            }
        }

        private void PopupLoaded(UIEventArgs<string> arg)
        {
            // Only the known popup keys set their loaded flag. An unknown key, for example
            // "SomeOtherView", leaves doneSomething false and skips the broad command refresh.
            var doneSomething = false;
            switch (arg.Data)
            {
                case "ReportCenterWindow":
                    IsReportCenterLoaded = doneSomething = true;
                    break;
                case "LoadBoostPercentageWindow":
                    IsPowerBoostPercentageLoaded = doneSomething = true;
                    break;
                case "TerminalWindowMainViewKey":
                    IsTerminalWindowLoaded = doneSomething = true;
                    break;
                case "FirmwareUpgradeMainViewKey":
                    IsFirmwareUpdatePopupLoaded = doneSomething = true;
                    break;
                case "ProcessorsOSUpgradeKey":
                    IsUpdateProcessorFirmwareLoaded = doneSomething = true;
                    break;
                case "LinkAndDeviceTypeSelectionView":
                    IsLinkAndDeviceTypeSelectionViewLoaded = doneSomething = true;
                    break;
            }

            if (doneSomething)
            {
                RaiseCanExecuteEventForProjectCommands();
            }
        }

        /// <summary>
        /// Navigating to any context other than Programming clears cut and copy data. Navigation
        /// that stays in Programming keeps it.
        /// </summary>
        private void NavigationActionChanged<T>(UIEventArgs<T> eventArgs)
        {
            // Cut/Copy operations is cleared when navigating to another page.
            if (eventArgs.UIContext != UIContext.Programming)
            {
                this.ClearClipboard();
            }
        }

        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            // Cut/Copy operations is cleared when navigating to another page.
            this.ClearClipboard();
            // Entering the Design tab also resets the edit option to Select. Other tabs keep the
            // last option, though the clipboard is always cleared.
            if (args.Data == ApplicationMainTab.Design)
            {
                selectedEditOptions = EditOption.Select;
            }
        }

        private void OnClipboardDataChanged(UICommunicationEventArgs eventArgs)
        {
            // Only the paste-type commands depend on clipboard content, so only they are
            // refreshed.
            RaiseCanExecuteChanged(PasteCommand);
            RaiseCanExecuteChanged(ShowPasteSpecialPopupCommand);
        }

        private void OnEditOptionsChange(UIEventArgs eventArgs)
        {
            // Data must be a boxed EditOption. The option and its UI context are stored before the
            // refresh, so the CanExecute checks for cut, copy and paste see the new values.
            selectedEditOptions = (EditOption) eventArgs.Data;
            currentlySelectedUIContext = eventArgs.UIContext;
            RaiseCanExecuteChanged(CutCommand);
            RaiseCanExecuteChanged(CopyCommand);
            RaiseCanExecuteChanged(PasteCommand);
            RaiseCanExecuteChanged(ShowPasteSpecialPopupCommand);
        }

        private void OnLoginSuccessful(UICommunicationEventArgs args)
        {
            FeatureFlagServiceHandler.ResetOverrideFeatureFlagService();
            CloseDialog("LoginView");
            // Access is granted before the FIPS check. So even on the logout path below, the flag
            // is true until the published logout is handled.
            IsUserAccessAllowedForCurrentProduct = true;

            // When FIPS mode is on and usage tracking is not blocked for the user, an error is
            // shown and a Logout event is published instead of starting a project. Login continues
            // only when FIPS is off or tracking is blocked for this user. The notifications below
            // run in both cases.
            if (MachineData.IsFIPSEnabled() && !UserManager.Instance.GetCurrentUser().IsUsageTrackingBlockedForUser)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString((I18NStringKey)29818), false);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext,UICommunicationType.Logout, false));
            }
            else
            {
                RefreshPlaceFirstMode();
                StartProjectInitialization();
            }

            // After either branch, the project-creation option is hidden and every start-screen
            // property is raised again. This lets the view work out which screen to show from the
            // new access state.
            SetShowProjectCreationOption(false);
            RaisePropertyChangedEvent("IsUserProfileEnabled");
            OnPropertyChanged("ShowAccountPrivacySettings");
            OnPropertyChanged("ShowProductSelectionScreen");
            OnPropertyChanged("ShowWelcomeScreen");
            OnPropertyChanged("HeaderViewModelInstance");
            // Placefirst workflow
            OnPropertyChanged("ShowPlaceFirstProjectScreen");
            OnPropertyChanged("DoesShowUserAcknowlegmentScreen");
            OnPropertyChanged("ShowPlaceFirstWorkflowScreen");
            RefreshToShowHideMenuOptions();
            // The notification manager is told about the login only after all screen and menu
            // state has been refreshed.
            NotificationManager.Instance.ApplicationLogin();
        }

        private void OnPrivacySettingsSaved(UICommunicationEventArgs args)
        {
            // Closing the dialog and raising the start screens again lets the view move from
            // privacy settings to whichever screen the updated state now selects.
            this.CloseDialog("AccountPrivacySettingsView");
            RaisePropertyChangedEvent("IsUserProfileEnabled");
            RaisePropertyChangedEvent("ShowAccountPrivacySettings");
            RaisePropertyChangedEvent("ShowWelcomeScreen");
            RaisePropertyChangedEvent("ShowProjectRecoveryScreen");
            RaisePropertyChangedEvent("ShowProductSelectionScreen");

            //Place first workflow
            RaisePropertyChangedEvent("ShowPlaceFirstProjectScreen");
            RaisePropertyChangedEvent("ShowPlaceFirstWorkflowScreen");
        }

        private void OnLoginUnsuccessful(UICommunicationEventArgs args)
        {
            this.CloseDialog("LoginView");
            // Access is revoked before the prompt, whatever the user answers.
            IsUserAccessAllowedForCurrentProduct = false;
            var result = MessageDialogService.ShowYesNo(languageManager.GetString((I18NStringKey)34379), CustomDialogIcons.Question);
            if (result == CustomDialogResults.Yes)
            {
                // The request-access dialog is offered only when there is an internet connection.
                // Otherwise an error is shown and no logout is triggered.
                if (RemoteServiceUtilities.GetInternetStatus())
                {
                    var dialog = PrepareDialog("RequestAccessDialogKey");
                    ShowViewAsModalDialog(dialog, ViewModelBase.languageManager.GetString((I18NStringKey)28899));
                }
                else
                {
                    MessageDialogService.ShowError(ViewModelBase.languageManager.GetString((I18NStringKey)27755), false);
                }
            }
            else
            {
                // User choose NO, thus logging out
                OnLogOut(null);
            }
        }

        private void OnOpenOfflineServerModeProject(UICommunicationEventArgs args)
        {
            IsUserAccessAllowedForCurrentProduct = true; // Offline Server Mode has some access to files as no login available.
            // The offline channels are set before the access-dependent screens are refreshed and
            // before AvailableProductTypes is read for the open dialog.
            Singleton<ProductTypeController>.Instance.SetOfflineServerModeChannels();
            RaiseAccessDependentScreensChanged();
            OpenFileWithDialog(Singleton<ProductTypeController>.Instance.AvailableProductTypes);
        }

        /// <summary>
        /// Reads the user manager on every get. Nothing is cached in this view model.
        /// </summary>
        public bool IsOfflineServerModeSession
        {
            get
            {
                return IsOfflineUnauthenticatedSession();
            }
        }

        private static bool IsOfflineUnauthenticatedSession()
        {
            return UserManager.Instance.IsOfflineServerModeUser;
        }

        /// <summary>
        /// Return to Offline login screen when user closes an open offline project.
        /// </summary>
        private void ReturnToOfflineLoginScreenIfNeeded()
        {
            // Only offline server-mode sessions lose access when a project closes. Clearing the
            // security token and the access flag, then raising the screens again, returns the
            // window to the offline login state. Normal sessions are left unchanged.
            if (IsOfflineUnauthenticatedSession())
            {
                UserManager.Instance.SecurityToken = string.Empty;
                IsUserAccessAllowedForCurrentProduct = false;
                RaiseAccessDependentScreensChanged();
            }
        }

        /// <summary>
        /// Shared by the offline open and close paths. It raises every start-screen and
        /// user-display property again and refreshes the create and open commands, so a change to
        /// IsUserAccessAllowedForCurrentProduct shows up in the view.
        /// </summary>
        private void RaiseAccessDependentScreensChanged()
        {
            OnPropertyChanged("ShowAccountPrivacySettings");
            OnPropertyChanged("ShowProductSelectionScreen");
            OnPropertyChanged("ShowWelcomeScreen");

            // Placefirst workflow
            OnPropertyChanged("ShowPlaceFirstProjectScreen");
            OnPropertyChanged("ShowPlaceFirstWorkflowScreen");
            OnPropertyChanged("DoesShowUserAcknowlegmentScreen");

            OnPropertyChanged("ShowProjectRecoveryScreen");
            OnPropertyChanged("IsUsernameDisplayed");
            OnPropertyChanged("UserFullName");
            RaiseCanExecuteChanged(NewProjectCommand);
            RaiseCanExecuteChanged(CreateNewProjectCommand);
            RaiseCanExecuteChanged(CreateNewProjectFromMyProjectsCommand);
            RaiseCanExecuteChanged(NewAsBuiltProjectCommand);
            RaiseCanExecuteChanged(OpenProjectCommand);
            RefreshToShowHideMenuOptions();
        }

        private void OpenChannelSelection(UICommunicationEventArgs eventArgs)
        {
            // ChannelUpdate is published after the dialog view is prepared and before it is shown
            // modally with its title string.
            var dialog = PrepareDialog("ChannelView");
            Log.LogInformation("ShellViewModel | Publishing ChannelUpdate event.");
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ChannelUpdate));
            ShowViewAsModalDialog(dialog, ViewModelBase.languageManager.GetString((I18NStringKey)37952), true);
        }

        #endregion       
    }
}
