/*
 * Handles the main window's project-opening and cloud commands, along with a few Tools menu
 * actions. Opening a project starts in OpenProject(object), which first asks whether unsaved work
 * must be handled, then sends the argument either to one of the OpenProjectFile overloads or to a
 * file dialog. Every path ends in OpenProject(string, OpenProjectEventArgs), which takes the
 * file-access lock, records the last folder used, and hands the real load to the background
 * sequencer. Cloud syncing, warnings about denied cloud access, MyProjects import prompts, RA2
 * upgrade checks and project conversion are helpers that the opening flow and the refresh command
 * call. The Tools menu handlers for the service environment and database troubleshooting each
 * change a setting and then rewrite the header of their own menu item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using ProjectLevelConverter = Belridor.Gulliver.QuantumResi.Converter.ProjectLevelConverter;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region CommunicationMode

        /// <summary>
        /// The getter ignores the stored field and recomputes it on every read, comparing the
        /// configured communication mode with the Offline name case-insensitively. The setter only
        /// stores the value and raises the change notification, so a bound view re-reads the value
        /// that comes from configuration.
        /// </summary>
        public bool IsCommunicationModeOffline
        {
            get
            {
                isCommunicationModeOffline = string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
                return isCommunicationModeOffline;
            }
            set
            {
                isCommunicationModeOffline = value;
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }

        /// <summary>
        /// Built the same way as the Offline property and against the same setting, so both can be
        /// false when the configured mode is neither name.
        /// </summary>
        public bool IsCommunicationModeOnline
        {
            get
            {
                isCommunicationModeOnline = string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Online.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
                return isCommunicationModeOnline;
            }
            set
            {
                isCommunicationModeOnline = value;
                RaisePropertyChangedEvent("IsCommunicationModeOnline");
            }
        }
        /// <summary>
        /// The command argument is ignored; whether the command can run depends only on the user's
        /// access to the current product.
        /// </summary>
        private bool CanShowCommunicationModeChange(object commandArgs)
        {
            return IsUserAccessAllowedForCurrentProduct;

        }


        #endregion

        #region SwitchServiceConfig
        public ICommand SwitchServiceConfigCommand { get; private set; }

        /// <summary>
        /// The environment is switched before the header is refreshed, so
        /// GetSwitchServiceConfigMenuItemHeader reads the new environment and offers the way back.
        /// </summary>
        private void OnServiceConfigChange(object commandArg)
        {
            BelridorServiceConnectionUrlProvider.SwitchServiceConfig();
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.AllInformationAboutTheProductWillBeAvailableInTooltipWhenCloudConnectIsntAvailable_1));
            UpdateSwitchServiceConfigMenuItemHeader();
        }

        private void UpdateSwitchServiceConfigMenuItemHeader()
        {
            // If the menu has no Tools entry, the header is left as it was.
            var toolsMenu = MenuItems.FirstOrDefault(menu => menu.MenuItemType == MenuItemTypes.Tools);
            if (toolsMenu != null)
            {
                var serviceConfigMenuItem = toolsMenu.ChildMenuItems.FirstOrDefault(menuItem => menuItem.MenuItemType == MenuItemTypes.SwitchServiceConfig);
                serviceConfigMenuItem.Header = GetSwitchServiceConfigMenuItemHeader();
            }
        }

        /// <summary>
        /// The header names the target environment rather than the current one: outside production
        /// it offers production, and in production it offers staging.
        /// </summary>
        private string GetSwitchServiceConfigMenuItemHeader()
        {
            if (!BelridorServiceConnectionUrlProvider.IsInProductionEnvironment())
            {
                return languageManager.GetString(I18NStringKey.SwitchToProductionServiceConfig_1);
            }
            return languageManager.GetString(I18NStringKey.SwitchToStagingServiceConfig_1);
        }
        #endregion

        #region ToggleMSIXDatabaseTroubleShooting

        public ICommand ToggleMSIXDatabaseTroubleShootingCommand { get; private set; }

        /// <summary>
        /// Flips between disabling and enabling troubleshooting through the core configuration. The
        /// dialog on either path says a restart is needed, so the change is not applied to the
        /// running instance.
        /// </summary>
        private void ToggleMSIXDatabaseTroubleShooting(object commandArg)
        {
            if (isDatabaseTroubleShootingEnabledForMSIX)
            {
                GulliverCoreConfiguration.Instance.DisableDatabaseTroubleShooting();
                MessageDialogService.ShowInformation("Database troubleshooting is disabled and application restart is required.");
            }
            else
            {
                // The package type is passed by name, and isReleaseFromWeb is true only for the
                // MSI package type.
                var packageType = AppAutoUpdater.CurrentPackageInfo.Instance.PackageType;
                string instanceName = GulliverCoreConfiguration.Instance.EnableDatabaseTroubleShooting(packageType.ToString(), packageType == AppAutoUpdater.Enum.MSIXPackageType.MSI);
                // Captures instanceName so that clicking the dialog text copies the full
                // "(localdb)\name" form, not just the bare name.
                MoreInformationDelegate copyInstanceNameToClipboardDelegate = () =>
                {
                    System.Windows.Clipboard.SetText($"(localdb)\\{instanceName}");
                };
                // The segment wrapped in "$#" and "#$" is the clickable text that
                // ShowInformationWithClickableText pairs with the copy delegate.
                string message = $"Database troubleshooting is enabled and application restart is required. Use local db instance '{instanceName}' for database troubleshooting." + Environment.NewLine
                                + Environment.NewLine + "$#Click here to copy instance name to clipboard#$";

                MessageDialogService.ShowInformationWithClickableText(message, copyInstanceNameToClipboardDelegate);
            }

            // The flag is flipped only after the configuration call and the dialog, and before the
            // header refresh, so the header then offers the opposite action.
            isDatabaseTroubleShootingEnabledForMSIX = !isDatabaseTroubleShootingEnabledForMSIX;
            UpdateToggleMSIXDatabaseTroubleShootingMenuItemHeader();
        }

        private void UpdateToggleMSIXDatabaseTroubleShootingMenuItemHeader()
        {
            var toolsMenu = MenuItems.FirstOrDefault(menu => menu.MenuItemType == MenuItemTypes.Tools);
            if (toolsMenu != null)
            {
                var toggleMSIXDatabaseTroubleShootingMenuItem = toolsMenu.ChildMenuItems.FirstOrDefault(menuItem => menuItem.MenuItemType == MenuItemTypes.ToggleMSIXDatabaseTroubleShooting);
                toggleMSIXDatabaseTroubleShootingMenuItem.Header = GetToggleMSIXDatabaseTroubleShootingMenuItemHeader();
            }
        }

        private string GetToggleMSIXDatabaseTroubleShootingMenuItemHeader()
        {
            if (isDatabaseTroubleShootingEnabledForMSIX)
            {
                return "Disable Database Troubleshooting";
            }
            return "Enable Database Troubleshooting";
        }

        #endregion

        public ICommand RefreshCloudStatusCommand { get; private set; }

        /// <summary>
        /// The async void command handler runs the string overload of SyncProjectWithCloud on the
        /// thread pool with the current save path. IsCloudStatusRefreshing is set true before the
        /// await and back to false after it, so the view can show progress while the sync runs.
        /// </summary>
        private async void SyncProjectWithCloud(object parameter)
        {
            IsCloudStatusRefreshing = true;
            try
            {
                await System.Threading.Tasks.Task.Run(() => SyncProjectWithCloud(ModelViews.ProjectModelView.GetInstance.ProjectSavePath));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while refreshing cloud status: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                IsCloudStatusRefreshing = false;
            }
        }
        public ICommand OpenProjectCommand { get; private set; }

        public ICommand OpenProjectShortcutCommand { get; private set; }

        /// <summary>
        /// Offers a help file only for the sample projects. For example, if the save path ends in
        /// "Kitchen.rnp", that path is in SampleProjects, and the key "Kitchen" maps to
        /// "Kitchen.pdf", then "Kitchen.pdf" is combined with the sample projects directory. The
        /// user is prompted only if that file exists.
        /// </summary>
        private void CheckAndDisplaySampleProjectInfo()
        {
            var getSampleProjectSaveFilePath = ModelViews.ProjectModelView.GetInstance.ProjectSavePath;
            if (!string.IsNullOrEmpty(getSampleProjectSaveFilePath) && SampleProjects.Contains(getSampleProjectSaveFilePath))
            {
                var projectNameWithoutExtension = Path.GetFileNameWithoutExtension(getSampleProjectSaveFilePath);

                if (GetSampleProjectsHelpFileKeyValueDictionary.ContainsKey(projectNameWithoutExtension) && !string.IsNullOrEmpty(GetSampleProjectsHelpFileKeyValueDictionary[projectNameWithoutExtension]))
                {
                    string sampleProjectFullPathName = string.Empty;

                    var fileName = Path.GetFileNameWithoutExtension(getSampleProjectSaveFilePath);
                    if (GetSampleProjectsHelpFileKeyValueDictionary.ContainsKey(fileName))
                    {
                        sampleProjectFullPathName = Path.Combine(GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory, GetSampleProjectsHelpFileKeyValueDictionary[fileName]);

                        // File.Exists is checked first, so no prompt appears for a missing file.
                        // The prompt goes through Dispatcher.Invoke so the dialog is shown on the
                        // UI thread whichever thread calls this.
                        if (File.Exists(sampleProjectFullPathName) && Dispatcher.Invoke(() => MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.OpenSampleProjectHelpFileQuestion_1), CustomDialogIcons.Question)) == CustomDialogResults.OK)
                        {
                            LaunchSelectedFile(sampleProjectFullPathName, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the three kinds of argument apart. A path string opens that file as a local
        /// project. OpenProjectEventArgs carries its own flags. Anything else, including null and
        /// the "WelcomeScreen" string, opens the file dialog with an empty product filter.
        /// </summary>
        void OpenProject(object commandArg)
        {
            try
            {
                // Nothing is opened unless the save check returns true.
                if (CheckIfNeedToSaveBeforeProceeding())
                {
                    if (commandArg != null && commandArg.GetType() == typeof(string) && commandArg.ToString() != "WelcomeScreen")
                    {
                        Common.ApplicationViewModel.Instance.IsLocalProject = true;
                        var filePath = commandArg.ToString();
                        OpenProjectFile(filePath);
                        // The path is stored on the save service after OpenProjectFile returns. At
                        // that point the load itself has only been scheduled.
                        SaveFileService.FileName = filePath;
                    }
                    else if (commandArg is OpenProjectEventArgs projectParameters)
                    {
                        OpenProjectFile(projectParameters);
                    }
                    else
                    {
                        Common.ApplicationViewModel.Instance.IsLocalProject = true;
                        OpenFileWithDialog(new List<ProductType>());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while choosing or starting the open goes to the fatal
                // exception handler, with true passed as its second argument.
                FatalExceptionManager.HandleFatalException(ex, true);
            }
        }

        /// <summary>
        /// The product-type list only configures the dialog: OpenProject(object) passes an empty
        /// list, and the parameterless-path case passes the available product types.
        /// </summary>
        private void OpenFileWithDialog(IList<ProductType> filteredProductTypes)
        {
            SetupOpenFileDialog(filteredProductTypes);

            // OpenFile returns false when no file is opened. Otherwise it runs the callback, which
            // opens the dialog's selected full path under its safe file name.
            bool openCanceled = !OpenFile(OpenFileService,
                () => OpenProject(OpenFileService.SafeFileName, new OpenProjectEventArgs { FilePath = OpenFileService.FileName })
            );

            // A cancelled dialog marks recovery as needed only when a project model view already
            // exists. A cancel with no project loaded changes nothing.
            if (openCanceled && ModelViews.ProjectModelView.IsInitialized)
            {
                ProjectStatusFlags.GetInstance.SetRecoveryNeeded();
            }
        }

        /// <summary>
        /// An empty path and a path that fails CanAccessFile both produce the same access-denied
        /// error.
        /// </summary>
        private void OpenProjectFile(string filePath, OpenProjectEventArgs openProjectParameters = null)
        {
            if (!string.IsNullOrEmpty(filePath) && CanAccessFile(filePath))
            {
                var fileName = Path.GetFileName(filePath);

                // Reuses the caller's parameters so that their flags survive. Otherwise it builds
                // parameters that carry only the path.
                var parameters = openProjectParameters ?? new OpenProjectEventArgs { FilePath = filePath };
                OpenProject(fileName, parameters);
            }
            else
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorMessageIOAccessDeniedMessageDialogCouldntOpenFile_1));
            }
        }

        /// <summary>
        /// The flags are copied onto the application view model before anything is opened, so the
        /// later open and conversion steps see them. LocalFilePath is updated only for local
        /// projects and is left as it was otherwise.
        /// </summary>
        private void OpenProjectFile(OpenProjectEventArgs openProjectParameters)
        {
            Common.ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces = openProjectParameters.IsOlderVersionProjectInPlaces;
            Common.ApplicationViewModel.Instance.IsLocalProject = openProjectParameters.IsLocalProject;
            Common.ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit = openProjectParameters.IsTemplatedSystemInLiveEdit;
            if (Common.ApplicationViewModel.Instance.IsLocalProject)
            {
                Common.ApplicationViewModel.Instance.LocalFilePath = openProjectParameters.FilePath;
            }
            string filePath = openProjectParameters.FilePath;
            if (!string.IsNullOrEmpty(filePath))
            {
                OpenProjectFile(filePath, openProjectParameters);
            }
            else
            {
                // With no path, the dialog is filtered by the product types currently available.
                OpenFileWithDialog(Singleton<ProductTypeController>.Instance.AvailableProductTypes);
            }
        }
        /// <summary>
        /// Loads the chosen project file (written from its callers; the first commit lacks it). An RA2
        /// file the user may not upgrade stops here (HandleRA2Upgarde). The load gets a new abort
        /// source, which AbortProjectLoad cancels, and the open-project progress bar, whose close
        /// command aborts it; then 007's ProjectTypeConversionManager.OpenFile imports the file and
        /// hands it to CheckAndProceed, whose converter runs ProceedWithOpen (conversion and the
        /// post-open chain); a failed import or an aborted load closes the project without asking to
        /// save. An open that succeeded then handles legacy panels and Pegasus links without a
        /// channel; the progress bars go and the loading flag clears.
        /// </summary>
        private void OpenFileSelected(string fileName, OpenProjectEventArgs openProjectEventArgs)
        {
            if (!HandleRA2Upgarde(openProjectEventArgs.FilePath))
            {
                return;
            }
            abortLoadTokenSource = new CancellationTokenSource();
            IsProjectLoading = true;
            RunOnUIThread(ShowOpenProjectProgressBar);
            ProjectLevelConverter.OpenSteps = ProceedWithOpen;
            ProjectConversionResult result = Belridor.Gulliver.DomainObjects.ProjectTypeConversionManager.OpenFile(openProjectEventArgs.FilePath, fileName, openProjectEventArgs.OpenAsNewProject,
                CheckAndProceed, CloseProject, abortLoadTokenSource.Token, ShowBelridorConnectMigrationConfirmationView);
            if (!result.status.IsProjectOpenNotSucceed() && ProjectExists && !abortLoadTokenSource.IsCancellationRequested)
            {
                RunOnUIThread(() =>
                {
                    HandleLegacyPanels();
                    NotifyPegasusLinksWithoutChannel();
                });
            }
            RunOnUIThread(() => DisposeProjectProgressBars(null));
            IsProjectLoading = false;
        }

        /// <summary>
        /// Returns false only when the file is missing. True means the load was scheduled, not that
        /// it succeeded.
        /// </summary>
        public bool OpenProject(string fileName, OpenProjectEventArgs openProjectEventArgs)
        {
            string filePath = openProjectEventArgs.FilePath;
            // Notifies the access provider before the existence check, which is why the
            // missing-file branch must call ReleaseLock.
            Singleton<ProjectFileAccessProvider>.Instance.OnProjectOpen(filePath);

            if (!File.Exists(filePath))
            {
                MessageDialogService.ShowError(languageManager.GetString((I18NStringKey)fileNotFoundString));
                Singleton<ProjectFileAccessProvider>.Instance.ReleaseLock();
                // The missing path is also removed from the most-recently-used list, so it is not
                // offered again.
                Belridor.Gulliver.Infrastructure.GuiFramework.MRUManager.RemoveMRUItem(filePath);
                return false;
            }

            SetLastSavedLocationPath(filePath);
            sequencer.ScheduleBackgroundWork(
                () =>
                {
                    // Locking on this instance makes overlapping scheduled opens run
                    // OpenFileSelected one at a time.
                    lock (this)
                    {
                        OpenFileSelected(fileName, openProjectEventArgs);
                    }
                    // For a file under the migration directory, once it has been loaded the file's
                    // containing folder is passed to DeleteParentDirectory. For example, for
                    // "...\Migration\abc\p.rnp" the path "...\Migration\abc" is passed.
                    if (filePath.Contains(PlaceFirst.PlaceFirstUtilities.AthenaMigrationDirectoryPath))
                    {
                        PlaceFirst.PlaceFirstUtilities.DeleteParentDirectory(System.IO.Directory.GetParent(filePath).ToString());
                        Log.LogInformation("Place-first | Deleted Athena Migration Directory");
                    }
                }
            );
            return true;
        }

        private void SetLastSavedLocationPath(string filePath)
        {
            // In place-first mode the last-used location is not updated. Otherwise it stores the
            // file's folder, not the file path.
            if (!Common.ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                UIFramework.WpfCore.Utils.UtilityFunctions.UpdateOrSaveLastLocation(Path.GetDirectoryName(filePath));
            }
        }

        /// <summary>
        /// Sync the .rnp project file with whatever project is present in the cloud
        /// </summary>
        /// <param name="filePath">Path to the project being saved</param>
        /// <param name="syncSystemName">Boolean flag which will indicate if the system is to be renamed based on the project on the cloud</param>
        public void SyncProjectWithCloud(string filePath, bool syncSystemName = false)
        {
            // Does nothing unless the project model view allows cloud sync.
            if (ModelViews.ProjectModelView.GetInstance.CanSyncWithCloud)
            {
                // Templated products only bring their local name in line with the cloud name and
                // skip the place-data steps below.
                if (Infrastructure.MyRoomXCProductTemplateTypeExtensionMethods.IsTemplatedProduct(Common.ApplicationViewModel.Instance.MyRoomXCTemplateType))
                {
                    PlaceIntegration.BelridorConnectTemplatedProjectSaveUIService.Instance.SyncTemplatedProjectLocalNameWithCloudName();
                }
                else
                {
                    // Syncs place details only when the project has place entities and the
                    // mismatch dialog returns false. The outer Task.Run moves the work off the
                    // calling thread, and both Waits block until the sync finishes, so SaveProject
                    // runs only after it completes.
                    if (DomainObjects.Project.Fetch().PlaceEntitesExists() && !PlaceIntegration.BelridorConnectSaveUIService.Instance.ShowSyncDialogWhenPlaceDataMismatch())
                    {
                        Task.Run(() =>
                        {
                            ProjectUploadToCloud.PlaceIntegrationSyncHelper.Instance.SyncPlaceIntegrationDetails(filePath, false, syncSystemName).Wait();
                        }).Wait();
                        DomainObjects.Project.SaveProject(true, true);
                    }
                    // When a HomeworksQSX user has no access to the place, the project's GUID and
                    // cloud data are cleared so that a new place can be created on a later sync.
                    if (GulliverConfiguration.Instance.ProductType == ProductType.HomeWorksQSX && ModelViews.ProjectModelView.GetInstance.CloudSyncStatus == BelteVan.CloudSyncStatusEnum.UserDoesNotHaveAccessToPlace)
                    {
                        Log.LogInformation("User does not have access to current place hence resetting the data so that new place could be created.");
                        DomainObjects.Project.Fetch().ResetGUIDAndCloudDataForNonTemplatedProject();
                    }
                }
            }
        }

        private void WarnUserIfCloudAccessDenied()
        {
            // The whole check runs through RunOnUIThread, so it can be called from background
            // work. No dialog appears unless the sync status is UserDoesNotHaveAccessToPlace.
            RunOnUIThread(() =>
            {
                if (ModelViews.ProjectModelView.GetInstance.CloudSyncStatus == BelteVan.CloudSyncStatusEnum.UserDoesNotHaveAccessToPlace)
                {
                    // The support address is looked up by key when the warning is built. The
                    // delegate starts a process with it only if the user clicks the text.
                    string supportUrl = Infrastructure.BelridorServiceConnectionUrlProvider.GetConnectionString("LearnMoreAboutCloudSharingAddress");
                    MoreInformationDelegate openSupportUrlDelegate = () =>
                    {
                        QuantumResiUtilities.StartProcessWithURL(supportUrl, null);
                    };
                    MessageDialogService.ShowInformationWithClickableText(languageManager.GetString(I18NStringKey.ContractorsMustRequestAccessFromAdminUserToConnectALocalProjectToTheCloudYouCanStillSendUpdatesToTheCloudReadTheCloudSharingFAQsForMoreInformation_1),
                        openSupportUrlDelegate,
                        languageManager.GetString(I18NStringKey.OK_1),
                        CustomDialogIcons.Lock);
                }
            });
        }

        /// <summary>
        /// Returns true only for non-ResiSR products in place-first mode. In that case it takes the
        /// first entry that GetVersionHistory returns carrying MigrateToServerMode or the template-saved
        /// flag, and reports true only if that entry records the migration to server mode. If the first matching
        /// entry is template-saved, or there is no matching entry, it returns false.
        /// </summary>
        private bool ShouldCloseProjectIfMigratedToServer()
        {
            if (GulliverConfiguration.Instance.ProductType == ProductType.ResiSR || !Common.ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                return false;
            }

            var lastOperationOnProject = DomainObjects.VersionHistoryManager.Instance.GetVersionHistory().FirstOrDefault(r => r.OperationType.HasFlag(Infrastructure.DatabaseFramework.VersionOperationTypes.MigrateToServerMode) || r.OperationType.HasFlag(Infrastructure.DatabaseFramework.VersionOperationTypes.Ra3ServerTemplateSaved));
            if (lastOperationOnProject == null)
            {
                return false;
            }

            return lastOperationOnProject.OperationType.HasFlag(Infrastructure.DatabaseFramework.VersionOperationTypes.MigrateToServerMode);
        }

        /// <summary>
        /// Shows a warning notification if the project has more than one circuit selector in a legacy panel
        /// </summary>
        /// <param name="listOfLegacyPanel">List of model view of legacy panels</param>
        private void NotifyWhenMoreThanOneCircuitSelectorInLegacyPanel(List<ModelViews.EnclosureModelView> listOfLegacyPanel)
        {
            // Builds a " ,"-separated list of names. For example, panels P1 and P2 that each have
            // two circuit selectors give "P1 ,P2 ," before trimming.
            string listOfEnclosuresWithCircuitSelectors = "";
            foreach (ModelViews.EnclosureModelView enclosure in listOfLegacyPanel)
            {
                // Only generic panels and interface expansion panels are checked. A non-generic
                // enclosure whose PowerPanelModelSolution is null compares as not equal, so it is
                // skipped too.
                if (enclosure.IsGenericPanel == false && enclosure.PowerPanelModelSolution?.PanelType != InfoObjects.ModelInfo.PanelType.InterfaceExpansionPanel)
                {
                    continue;
                }
                else if (enclosure.DeviceModelViewCollection.Count(d => (d.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.CircuitSelector)) > 1)
                {
                    listOfEnclosuresWithCircuitSelectors += (enclosure.Name + " ,");
                }
            }
            if (!string.IsNullOrEmpty(listOfEnclosuresWithCircuitSelectors))
            {
                listOfEnclosuresWithCircuitSelectors = listOfEnclosuresWithCircuitSelectors.Substring(0, listOfEnclosuresWithCircuitSelectors.Length - 2); //To remove last ", " from the formatted string
                MessageDialogService.ShowWarning(string.Format(languageManager.GetString(I18NStringKey.MulticircuitDeviceFoundAndNotValidInModularPanelRafaelFileread1), listOfEnclosuresWithCircuitSelectors));
            }
        }

        /// <summary>
        /// Does nothing when CanSyncWithMyProjects(null) is false. Any exception from loading or
        /// comparing is logged and not rethrown, so this background check never stops its caller.
        /// </summary>
        private void CheckForMyProjectsUpdates()
        {
            if (CanSyncWithMyProjects(null))
            {
                try
                {
                    var myProjectModelView = ModelViews.MyProjectModelView.Load();
                    if (myProjectModelView != null)
                    {
                        bool shouldImport = false;

                        // IsMyProjectsWebSyncedWithGUI is a nullable result that is called twice.
                        // False asks about importing differing changes, null asks about importing
                        // a shareable project, and true shows no prompt.
                        if (myProjectModelView.IsMyProjectsWebSyncedWithGUI() == false)
                        {
                            RunOnUIThread(() =>
                            {
                                shouldImport = MessageDialogService.ShowOkCancel(
                                    languageManager.GetString(I18NStringKey.LocalProjectAreDifferentThanWebProjectWouldYouLikeToImportMyProjects), CustomDialogIcons.Information,
                                    languageManager.GetString(I18NStringKey.ImportChangesFromMyProjects)) == CustomDialogResults.OK;
                            });
                        }
                        else if (myProjectModelView.IsMyProjectsWebSyncedWithGUI() == null)
                        {
                            RunOnUIThread(() =>
                            {
                                shouldImport = MessageDialogService.ShowOkCancel(
                                                    languageManager.GetString(I18NStringKey.YoureWorkingOnProjectShareableOnMyProjectsDoYouWantToImportChangesFromMyProjects), CustomDialogIcons.Information,
                                                    languageManager.GetString(I18NStringKey.ImportThisProject)) == CustomDialogResults.OK;
                            });
                        }

                        // shouldImport is set inside the UI-thread callbacks and read here. The
                        // import itself is also sent to the UI thread.
                        if (shouldImport)
                        {
                            RunOnUIThread(() => { SyncWithMyProjects(DomainObjects.MyProjectsOperationType.Import); });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception while background checking for myProjects updates: {ExceptionMessage}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns whether the open should continue. Non-RA2 files always continue. RA2 files stop
        /// when the user lacks the RA2 channel, when validation fails, or when the user picks the
        /// second button on the warnings dialog.
        /// </summary>
        private bool HandleRA2Upgarde(string filePath)
        {
            bool continueOpen = true;
            if (DomainObjects.Database.Ra2ProjectChecker.IsRa2Project(filePath))
            {
                if (Infrastructure.myBelridorService.ChannelTypesExtensionMethods.HasRA2ChannelAccess(Infrastructure.myBelridorService.UserManager.Instance.GetCurrentUser().AllChannelTypes))
                {
                    string finalMessage = string.Empty;
                    string checkerMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DataUpgradeWarningOnePlease);
                    string messageToShow = checkerMessage + Environment.NewLine + Environment.NewLine + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BackUpYourRa2ProjectBeforeUpgradingLogLineOneError);

                    // The product type is switched to RadioRA2 (the RadioRA3 product) before validation, so it stays
                    // switched even when the open is later stopped, and also in test mode.
                    if (GulliverConfiguration.Instance.ProductType != ProductType.RadioRA2)
                    {
                        Singleton<ProductTypeController>.Instance.SetProductType(ProductType.RadioRA2);
                    }
                    // Test mode skips validation, the warnings dialog and the report, so an RA2
                    // file with channel access always continues there.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        // finalMessage is filled as an out argument, first by the validity check and
                        // then by the warning check. The same text is shown to the user and
                        // written to the report.
                        if (!DomainObjects.Database.Ra2ProjectChecker.IsValidRa2Project(filePath, out finalMessage))
                        {
                            MessageDialogService.ShowError(finalMessage);
                            continueOpen = false;
                        }
                        else if (DomainObjects.Database.Ra2ProjectChecker.GetWarningMessage(filePath, out finalMessage))
                        {
                            if (MessageDialogService.LogMessageDialogBox(messageToShow, finalMessage, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UpgradeFailureLogTitle), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeepIssuesY), CustomDialogIcons.Warning) == DualStateDialogResult.Button2)
                            {
                                continueOpen = false;
                            }
                        }

                        // The report is written only for opens that continue. Its file name is the
                        // project name, a dash, and the localized log-report label.
                        if (continueOpen)
                        {
                            string projectName = DomainObjects.Database.Ra2ProjectChecker.GetProjectName();
                            string fileName = projectName + "-" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LogReport);
                            var ra2ToRa3ReportTemplateText = UtilityFunctions.GenerateRa2ToRa3Report(projectName, checkerMessage + Environment.NewLine + Environment.NewLine + finalMessage);
                            UtilityFunctions.SaveTextMessage(fileName, ra2ToRa3ReportTemplateText);
                        }
                    }
                }
                else
                {
                    continueOpen = false;
                    // Tells the user which channel type RadioRA2 needs, and stops the open.
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.UserDontHaveAnyChannelEntitlementForCurrentProduct, languageManager.GetString(I18NStringKey.Product), Infrastructure.myBelridorService.ChannelTypesExtensionMethods.GetChannelType(ProductType.RadioRA2)));
                }
            }

            return continueOpen;
        }

        private bool CheckIfInactiveProcessorExists()
        {
            // True only when editing of lower versions is disallowed and the database has an
            // inactive processor. The && short-circuit skips the database query when lower-version
            // editing is allowed.
            return !GulliverConfiguration.Instance.AllowLowerVersionEditing && DomainObjects.Database.DatabaseChecker.InactiveProcessorExists();
        }

        private ProjectConversionResult CheckAndProceed(string filePath, string fileName, bool openAsNew, CancellationToken openToken)
        {
            ProjectConversionResult result = default(ProjectConversionResult);
            // The opened database's product type is recorded before the converter runs, so
            // conversion code can read it.
            ModelViews.ProjectModelView.OpenedProjectDBType = DomainObjects.Project.GetCurrentDBproductType();
            RunOnUIThread(() =>
            {
                // The converter runs inside RunOnUIThread, and its results are written to the
                // captured result variable that is returned afterwards.
                ProjectLevelConverter converter = new ProjectLevelConverter(filePath, openToken);
                bool canConvert = converter.CheckWhetherConversionShouldOccur(fileName, openAsNew, out ProductType fileType, out bool proceedWithOpen);
                result.FileType = fileType;
                result.Proceed = proceedWithOpen;
                // When conversion happens, the whole result is replaced by what
                // PerformConversionSteps returns, so FileType and Proceed from the check are
                // discarded.
                if (canConvert)
                {
                    result = converter.PerformConversionSteps(openToken);
                    Log.LogInformation("Opened project after convert");
                }
            });
            return result;
        }
    }
}
