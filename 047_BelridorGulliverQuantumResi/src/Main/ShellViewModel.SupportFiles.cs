/*
 * Builds support and activity-report files from processor logs, handles the Help menu, recovers or
 * discards projects left after a crash, refreshes menus, and opens the terminal, network
 * diagnostics, system-move and firmware-update dialogs. Support files are written on background
 * threads through SupportFileProvider.Create, with this view model passed as the consumer. For
 * activity reports, the written file is then parsed and its processor logs are published to the UI
 * as an event. Project recovery runs its file and database work on the UI thread, under a lock,
 * and uses the FilesToRecover list shared by the recover, abort and hide handlers.
 * FileOperationInProgress is set while these operations run, and the Can* predicates read it to
 * block new, open and exit.
 */
#region USING STATEMENTS

using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using FluentFTP;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.MoveSystemCluster;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

#endregion USING STATEMENTS

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Private Methods
        /// <summary>
        /// Runs on the worker thread started by CreateActivityReportFile, so every cursor change,
        /// dialog and event publish is sent to the UI thread. Returns true once a log strategy is
        /// found for the file, even if parsing failed or no processor logs were found, because
        /// those cases have already shown their own error. Returns false when the file can't be
        /// accessed, when no strategy exists (with no message), or when an exception is thrown.
        /// </summary>
        private bool ProcessActivityFile(string filePath)
        {
            bool status = false;

            try
            {
                // An unreadable file shows the file-crash error and returns false without trying
                // any strategy.
                if(CanAccessFile(filePath))
                {
                    Log.LogInformation("Extracting .. {FilePath}", filePath);
                    RunOnUIThread(() => UtilityFunctions.SetWaitCursor());

                    // The factory picks a parser from the file path. A null result skips
                    // everything else; the finally block still restores the cursor.
                    ILogStrategy logStrategy = new LogStrategyFactory().GetLogStrategy(filePath);
                    if (logStrategy != null)
                    {
                        var getFilesResult = logStrategy.ParseFiles(filePath);
                        // The cursor is restored as soon as parsing ends, before any error dialog
                        // or load event, so the user never sees a wait cursor over a dialog.
                        RunOnUIThread(() => UtilityFunctions.SetDefaultCursor());

                        if (!getFilesResult.Success)
                        {
                            RunOnUIThread(() => MessageDialogService.ShowError(getFilesResult.ErrorMessage));
                        }
                        else
                        {
                            // Only processor logs are passed on; an empty result counts as a
                            // system with no processors and gets its own error.
                            var processorLogs = logStrategy.GetProcessorLogFilePaths(getFilesResult.FilePaths);
                            if (processorLogs.Count > 0)
                            {
                                Log.LogInformation("Processor Logs Found .. {FilePath}", filePath);
                                // Receivers of ActivityReportFileLoaded get a list holding the
                                // processor log paths at index 0 and the strategy at index 1, so
                                // this order must not change.
                                var loadEventParameters = new List<object>() { processorLogs, logStrategy };
                                RunOnUIThread(() => EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.ActivityReportFileLoaded, loadEventParameters)));
                                Log.LogInformation("{AppDataDirectory}", GulliverCoreConfiguration.Instance.AppDataDirectory);
                            }
                            else
                            {
                                RunOnUIThread(() => MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(StringKeyDefinitions.ID_S_GSM_NO_PROCESSOR_SYS_ERR_MSG, ReportUtilities.ReportCultureInfo)));
                            }
                        }
                        status = true;
                    }
                }
                else
                {
                    RunOnUIThread(() => MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(StringKeyDefinitions.ID_S_FILE_CRASH_ERROR, ReportUtilities.ReportCultureInfo)));
                    status = false;
                }
            }
            catch (Exception ex)
            {
                // Logging runs inside the UI-thread callback together with the dialog, so the
                // error is recorded only when that callback runs.
                RunOnUIThread(() =>
                {
                    MessageDialogService.ShowError(ex.Message);
                    Log.LogError(ex, "{ErrorMessage}", ex.Message);
                });
                status = false;
            }
            finally
            {
                // Runs on every path, including exceptions and a null strategy, so the wait cursor
                // set earlier is always cleared.
                RunOnUIThread(() => UtilityFunctions.SetDefaultCursor());
            }
            return status;
        }

        /// <summary>
        /// Writes an activity report into the application's report location and then loads it, both
        /// on one background thread, so ProcessActivityFile reads the file only after
        /// SupportFileProvider.Create has returned.
        /// </summary>
        private void CreateActivityReportFile()
        {
            // Processor checks apply only while a project is open; with no project, the report is
            // built without pinging anything.
            if (!ModelViews.ProjectModelView.IsProjectNull)
            {
                if (!CanGenerateCustomerSupportFile())
                {
                    return;
                }
            }

            // Setting this makes CanCreateNewProject, CanOpenProject and CanExitApplication return
            // false while the file is being built.
            FileOperationInProgress = true;

            SupportFileProgressBar = new();
            ShowProgressBar(SupportFileProgressBar, languageManager.GetString(StringKeyDefinitions.ID_S_PROGRESS_GENERATING_SUPPORT_FILE));
  
            string activityReportFile = GetActivityReportFileFullName();
            // Creates the target folder, including missing parent folders, before the provider
            // writes into it; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(activityReportFile));
            // The busy indicator is taken here and disposed in the thread's finally block, so it
            // goes away even if Create throws.
            systemDiagnosticAnimationIndicator = BusyAnimationIndicator.Instance;
            Thread invokerThread = new(() =>
            {
               
                try
                {
                    SupportFileParameter supportFileParameter = new()
                    {
                        IncludeProcessorLogs = true,
                        IncludeProjectLogs = false,
                        IncludeSystemLogs = false,
                        FileFullName = activityReportFile,
                        SupportFileType = Services.Core.LAPFramework.SupportFileTypes.CustomerSupportFile,
                        IsInPlaceFirstMode = ApplicationViewModel.Instance.IsInPlaceFirstMode,
                        GeneratePlaceFirstFileList = PlaceFirstUtilities.GeneratePlaceFirstFileList
                    };

                    SupportFileProvider.Create(this, supportFileParameter);
                }
                finally
                {
                    systemDiagnosticAnimationIndicator?.Dispose();
                }

                // Called only when Create returns normally; an exception from Create skips loading
                // the report.
                ProcessActivityFile(activityReportFile);
            })
            {
                // As a background thread it does not keep the process alive if the application
                // exits mid-generation.
                IsBackground = true
            };

            invokerThread.Start();
        }
       

        /// <summary>
        /// Like CreateActivityReportFile, but writes to a folder the user chooses and does not load
        /// the result afterwards.
        /// </summary>
        private void CreateCustomerSupportLog()
        {
            if (!ModelViews.ProjectModelView.IsProjectNull)
            {
                if (!CanGenerateCustomerSupportFile())
                {
                    return;
                }
            }

            // If the folder dialog is cancelled, nothing happens: no progress bar appears and
            // FileOperationInProgress is left alone.
            if (FolderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
            {
                FileOperationInProgress = true;

                SupportFileProgressBar = new();
                ShowProgressBar(SupportFileProgressBar, languageManager.GetString(StringKeyDefinitions.ID_S_PROGRESS_GENERATING_SUPPORT_FILE));

                Thread invokerThread = new(() =>
                {
                        SupportFileParameter supportFileParameter = new()
                        {
                        IncludeProcessorLogs = true,
                        IncludeProjectLogs = false,
                        IncludeSystemLogs = false,
                        FileFullName = GetCustomerSupportFileFullName(FolderBrowserService.SelectedPath),
                        SupportFileType = Services.Core.LAPFramework.SupportFileTypes.CustomerSupportFile,
                        IsInPlaceFirstMode = ApplicationViewModel.Instance.IsInPlaceFirstMode,
                        GeneratePlaceFirstFileList = PlaceFirstUtilities.GeneratePlaceFirstFileList
                        };

                        SupportFileProvider.Create(this, supportFileParameter);
                });
                
                invokerThread.IsBackground = true;
                invokerThread.Start();
            }
        }

        /// <summary>
        /// Builds the name from a product-specific prefix, a localized support-file prefix, the
        /// project name, a space, the current time, and a product-specific extension, then places
        /// it inside folderLocation.
        /// </summary>
        private string GetCustomerSupportFileFullName(string folderLocation)
        {
            StringBuilder fileFullName = new StringBuilder(
                GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                ? customerSupportFilePrefixHWQS
                : customerSupportFilePrefixQuantum);

            // In place-first mode the project name gets the configured save extension added;
            // otherwise the current file name is used as it is.
            string projectName = ApplicationViewModel.Instance.IsInPlaceFirstMode
                ? ProjectModelView.GetInstance.Name + GulliverConfiguration.Instance.SaveFileExtension
                : ProjectModelView.GetInstance.CurrentFileName;

            fileFullName.Append(VisualIdManager.GetManager().GetString(StringKeyDefinitions.ID_S_SUPPORT_FILE_PREFIX)).Append(projectName);
            // Slashes and colons are removed from the time stamp because both are illegal in
            // Windows file names. For example, a date and time formatted like MM/dd/yyyy HH:mm:ss
            // becomes MMddyyyy HHmmss, keeping the space between date and time.
            fileFullName.Append(" ").Append(DateTime.Now.ToString(I18NManager.InvariantCulture).Replace("/", "").Replace(":", "")).Append(GulliverConfiguration.Instance.ProductType.GetCustomerLogFileExtensionName());

            return Path.Combine(folderLocation, fileFullName.ToString());
        }

        /// <summary>
        /// Decides whether support-file generation may go ahead, and shows any needed dialog on the
        /// calling thread. Offline mode always blocks. For product types that need processor
        /// checks, all processors are pinged. Partial success blocks generation. Total failure asks
        /// the user, and any answer except Cancel allows generation. Every other ping state allows
        /// generation without a prompt.
        /// </summary>
        private bool CanGenerateCustomerSupportFile()
        {
            bool validToCreateCustomerSupportFile = true;

            if (ActivateViewModel.IsCommunicationModeOffline)
            {
                validToCreateCustomerSupportFile = false;
                MessageDialogService.ShowError(languageManager.GetString(StringKeyDefinitions.ID_S_OFFLINE_SYSTEM_SUPPORT));
                return validToCreateCustomerSupportFile;
            }
            else
            {
                if (ShouldValidateProcessorStatusForSupportFile())
                {
                    Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorsResponse processorResponse = ModelViews.ProjectModelView.GetInstance.DomainModelView.PingAllProcessorsWithResponse();

                    // Only PartialSuccess and Failed are handled; any other state falls through
                    // and leaves the result true.
                    switch (processorResponse.ProcessorResponseStateEnum)
                    {
                        case DeviceResponseStateEnum.PartialSuccess:
                            MessageDialogService.ShowError(languageManager.GetString(StringKeyDefinitions.ID_S_OFFLINE_SYSTEM_SUPPORT));
                            validToCreateCustomerSupportFile = false;
                            return validToCreateCustomerSupportFile;

                        case DeviceResponseStateEnum.Failed:

                            var result = MessageDialogService.ShowOkCancel(languageManager.GetString(StringKeyDefinitions.ID_S_PROCESSOR_UNREACHABLE), CustomDialogIcons.Warning, languageManager.GetString(StringKeyDefinitions.ID_S_OK));

                            // Only an explicit Cancel blocks generation; OK or any other dialog
                            // result lets it go ahead with unreachable processors.
                            validToCreateCustomerSupportFile = result != CustomDialogResults.Cancel;

                            return validToCreateCustomerSupportFile;
                    }

                }
            }

            return validToCreateCustomerSupportFile;
        }

        /// <summary>
        /// Returns true for exactly three product types; every other type, including unset, skips
        /// the processor ping.
        /// </summary>
        private bool ShouldValidateProcessorStatusForSupportFile()
        {
            bool ret = false;
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.Aeris:
                case ProductType.QuantumResi:
                case ProductType.RadioRA2:
                    ret = true;
                    break;
                default:
                    break;
            }
            return ret;
        }

        private void LaunchReleaseNotes(object parameter)
        {
            ApplicationViewModel.Instance.OpenReleaseNotesCommand.Execute(parameter);
        }

        /// <summary>
        /// The command parameter is ignored; the path comes from configuration, and the file's
        /// existence is checked before it opens.
        /// </summary>
        private void LaunchUserGuide(object parameter)
        {
            LaunchSelectedFile(GulliverCoreConfiguration.Instance.UserGuideFile);
        }

        private void LaunchFAQFile(object parameter)
        {
            LaunchSelectedFile(GulliverCoreConfiguration.Instance.FAQFile);
        }

        /// <summary>
        /// Opening the tutorial file 
        /// </summary>
        /// <param name="commandArg"></param>
        private void OpenTutorials(object commandArg)
        {
            // A null argument, or one that is not a SampleTutorial, does nothing.
            if (commandArg != null)
            {
                var tutorial = commandArg as SampleTutorial;
                if (tutorial != null)
                {
                    Uri? fileUri;
                    // A path that parses as an absolute URI, such as a web address or a rooted
                    // path like C:\docs\a.pdf, opens directly with no existence check. A relative
                    // name such as Intro.pdf fails to parse and is joined to the tutorials
                    // directory.
                    bool isValid = Uri.TryCreate(tutorial.FilePath, UriKind.Absolute, out fileUri);

                    if (!isValid)
                    {
                        LaunchSelectedFile(Path.Combine(GulliverCoreConfiguration.Instance.TutorialsFileDirectory, tutorial.FilePath));
                    }
                    else
                    {
                        LaunchSelectedFile(tutorial.FilePath, false);
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle the Help menu click events for user guide, release notes and FAQ, and other supporting documents
        /// </summary>
        /// <param name="filePath"></param>
        private void LaunchSelectedFile(String filePath, bool checkIfFileExists = true)
        {
            // checkIfFileExists is passed through unchanged; only absolute tutorial URIs turn it
            // off.
            QuantumResiUtilities.LaunchSelectedFile(filePath, checkIfFileExists);           
        }

        private bool CanShowHelpMenuOptions(object commandargs)
        {
            return !IsProjectLoading && IsUserAccessAllowedForCurrentProduct;
        }

        /// <summary>
        /// The new modifier hides an inherited member with the same name, so calls made through
        /// this class use this version. Project creation also needs a known product type and no
        /// offline-server session.
        /// </summary>
        private new bool CanCreateNewProject(object commandargs)
        {
            bool canCreateNewProject = IsUserAccessAllowedForCurrentProduct &&
                   !FileOperationInProgress &&
                   (GulliverConfiguration.Instance.ProductType != ProductType.Unknown) &&
                   (!IsOfflineServerModeSession);

            return canCreateNewProject;
        }

        private bool CanExitApplication(object commandargs)
        {
            // Exit is blocked while an exit is already under way or while a file operation runs.
            bool canExitApplications = isApplicationExitInProgress is false
                && FileOperationInProgress is false;

            return canExitApplications;
        }

        private bool CanPerformNewOperation(object commandargs)
        {
            // Same as CanCreateNewProject, and also requires the welcome screen to be hidden.
            return CanCreateNewProject(commandargs) && !ShowWelcomeScreen;
        }

        private bool CanOpenProject(object commandargs)
        {
            return IsUserAccessAllowedForCurrentProduct &&
                   !FileOperationInProgress &&
                   !DoesShowUserAcknowlegmentScreen &&
                   (!IsOfflineServerModeSession);
        }

        /// <summary>
        /// Unlike CanOpenProject, this ignores offline-server mode and the acknowledgement screen,
        /// but is blocked in place-first mode.
        /// </summary>
        private bool CanOpenProjectShortcut(object commandargs)
        {
            return IsUserAccessAllowedForCurrentProduct &&
                   !FileOperationInProgress &&
                   !ApplicationViewModel.Instance.IsInPlaceFirstMode;
        }

        public ICommand RecoverProjectCommand { get; private set; }

        /// <summary>
        /// Recover the project after application crashed while working on a project.
        /// </summary>
        /// <param name="parameter">FileInfo of file containing the server data. Should be null if all the files need to be recovered.</param>
        void RecoverProject(object parameter)
        {
            // Records the user's choice (recover = true) before any work starts, so the choice is
            // logged even if recovery later fails.
            LogProjectRecoveryAppCenterEvent(true);

            FileInfo? fileToRecover = null;
            if (parameter != null)
            {
                // Direct cast: any parameter that is not a KeyValuePair<string, FileInfo> throws
                // InvalidCastException. A null parameter leaves fileToRecover null.
                fileToRecover = ((KeyValuePair<string, FileInfo>)parameter).Value;
            }

            RunOnBackgroundThread(() =>
            {
                // The lock makes recovery requests run one at a time. The flag is read inside the
                // lock, so each request sees the recovery-screen state left by the one before it.
                lock (this)
                {
                    if (showProjectRecoveryScreen)
                    {
                        RecoverProject(fileToRecover);
                    }
                }
            });
        }

        /// <summary>
        /// Recovers the project from the given file so that it comes back in the state it was last saved.
        /// </summary>
        /// <param name="fileToRecover"></param>
        void RecoverProject(FileInfo fileToRecover)
        {
            // Assigned inside the UI-thread callback and then disposed in the finally block.
            ProgressBar recoveryProgressBar = null!;
            bool proceedWithRecovery = true;

            try
            {
                RunOnUIThread(() =>
                {
                    recoveryProgressBar = new ProjectFileOperationsProgressBar();
                    ShowProgressBar(recoveryProgressBar, recoveringProjectMessage);

                    FileOperationInProgress = true;

                    // With exactly one candidate, that file is used whatever was passed, so a null
                    // parameter works in that case.
                    if (FilesToRecover.Count == 1)
                    {
                        fileToRecover = FilesToRecover[0].Value;
                    }

                    // A missing or unselected file shows a warning and skips every recovery step; the finally
                    // block then shows the recovery screen again instead of updating shades.
                    if (fileToRecover == null || !File.Exists(fileToRecover.FullName))
                    {
                        MessageDialogService.ShowWarning(languageManager.GetString(StringKeyDefinitions.ID_S_RECOVER_FAILED_TO_EXIST));
                        proceedWithRecovery = false;
                    }

                    if (proceedWithRecovery)
                    {
                        ProjectFileManager.RecoverProject(fileToRecover.FullName);

                        // Pools are cleared for every candidate, not only the recovered one, so no
                        // pooled connection keeps any of those files open.
                        foreach (var defaultConnectionFile in FilesToRecover)
                        {
                            ProjectFileManager.ClearConnectionPool(defaultConnectionFile.Value.FullName);
                        }

                        // The directory holding the recovered file is removed only after
                        // ProjectFileManager.RecoverProject has returned.
                        deleteDirectory.Invoke(fileToRecover.DirectoryName);
                    }

                    if (proceedWithRecovery)
                    {
                        ModelViewCache.IsReady = true;

                        ProjectModelView.OpenedProjectDBType = Project.GetCurrentDBproductType();
                        // The result of CanOpenDB decides the outcome: true reloads the recovered
                        // project in the UI, false closes it.
                        var isOldDbNeedsMigration = CanOpenDB(ProjectModelView.OpenedProjectDBType);

                        // The workflow is set for recovery before the UI is reloaded or the
                        // project is closed.
                        Singleton<ProductTypeController>.Instance.WorkFlowController.SetWorkflowOnProjectRecovery();

                        if (isOldDbNeedsMigration)
                        {
                            // With an empty save path and the recovered name as its file name, the
                            // reloaded project has no save location of its own, and the title
                            // shows the recovered name.
                            ModelViews.ProjectModelView.GetInstance.ProjectSavePath = string.Empty;
                            ModelViews.ProjectModelView.GetInstance.CurrentFileName = recoveredProjectName;
                            ModelViews.ProjectModelView.GetInstance.RefreshProjectStatusFlags();
                            SetWindowTitle(languageManager.GetString(StringKeyDefinitions.ID_S_MAIN_TITLE) + recoveredProjectName, false);
                            RefreshToShowHideMenuOptions();
                            ReloadUI(false);
                        }
                        else
                        {
                            CloseProject(false);
                        }
                    }
                });
            }
            catch (BelridorException belridorException)
            {
                // Only Error-severity exceptions of this type go to ExceptionProcessor; every one
                // of them is still shown to the user.
                if (belridorException.Severity.Equals(ExceptionSeverity.Error))
                {
                    ExceptionProcessor.ProcessException(belridorException, belridorException.Severity);
                }
                MessageDialogService.ShowError(belridorException.Message);
                proceedWithRecovery = false;
            }
            catch (IOException e)
            {
                // IO failures are passed on at Information severity and their message is shown.
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Information);
                MessageDialogService.ShowError(e.Message);
                proceedWithRecovery = false;
            }
            finally
            {
                // These resets run on every path, so file-operation commands become available
                // again and the recovery screen flag is cleared even after a failure.
                FileOperationInProgress = false;
                ShowProjectRecoveryScreen = false;

                // Disposal is queued on the UI thread and not awaited, so the finally block goes
                // on without waiting for it.
                _ = RunOnUIThreadAsync(() => DisposeProgressBar(recoveryProgressBar));
                if (proceedWithRecovery)
                {
                    // Shades are updated through the service only when the configured product type
                    // is one the controller lists as available.
                    if (Singleton<ProductTypeController>.Instance.AvailableProductTypes.Contains(GulliverConfiguration.Instance.ProductType))
                    {
                        UpdateShadesViaService();
                    }

                    HookShadeValidationPropertyChange(false);
                }
                else
                {
                    // Dispatcher.Invoke runs synchronously on the UI thread and updates the
                    // recovery screen's visibility after the failed attempt.
                    Dispatcher.Invoke(() => SetProjectRecoveryScreenVisibility());
                }
            }
        }

        /// <summary>
        /// Goes through every menu item at every depth, not only the top-level menus, and refreshes
        /// each one's command parameters.
        /// </summary>
        private void RefreshMenuItemCommandParameters()
        {
            foreach (var topMenu in MenuItems)
            {
                foreach (var menuItem in topMenu.GetAllMenuItems())
                {
                    menuItem.RefreshCommandParameters();
                }
            }
        }

        /// <summary>
        /// Raises IsAvailable and refreshes commands on every nested menu item, so bindings query
        /// availability again. It then raises several shell properties by their string names; these
        /// strings must exactly match the property names, or the bindings won't update.
        /// </summary>
        private void RefreshToShowHideMenuOptions()
        {
            foreach (var topMenu in MenuItems)
            {
                foreach (var menuItem in topMenu.GetAllMenuItems())
                {
                    menuItem.OnPropertyChanged(nameof(BelridorMenuItem.IsAvailable));
                    menuItem.RefreshCommands();
                }
            }
            RaisePropertyChangedEvent("ProductName");
            RaisePropertyChangedEvent("IsBACnetReportVisible");
            RaisePropertyChangedEvent("IsConfigureBACnetIntegrationVisible");
            RaisePropertyChangedEvent("IsBelridorConnectHeaderVisible");
            ApplicationViewModel.Instance.RefreshSelectedProjectMode();
            UpdateSwitchToViewMenuItemHeader();
        }

        /// <summary>
        /// Touches only the top-level menus and raises IsEnabled on each; nested items are not
        /// refreshed.
        /// </summary>
        private void RefreshTitleMenuAvailability()
        {
           foreach (var topMenu in MenuItems)
            {
                topMenu.OnPropertyChanged(nameof(BelridorMenuItem.IsEnabled));
            }
        }

        /// <summary>
        /// The event arguments are not read. Only the Reports menu's items have IsAvailable raised
        /// again.
        /// </summary>
        private void OnUpdateAvailableReportList(UICommunicationEventArgs args)
        {
            foreach (var menuItem in MenuItems.FirstOrDefault(menu => menu.MenuItemType == MenuItemTypes.Reports).GetAllMenuItems())
            {
                menuItem.OnPropertyChanged(nameof(menuItem.IsAvailable));
            }
        }

        public ICommand AbortRecoverProjectCommand { get; private set; }

        /// <summary>
        /// Deletes the temporary files created. 
        /// </summary>
        /// <param name="parameter"></param>
        void AbortRecoverProject(object parameter)
        {
            // Logs the abort choice (recover = false) before anything is deleted.
            LogProjectRecoveryAppCenterEvent(false);
            
            ShowProjectRecoveryScreen = false;
            // Place-first mode is refreshed right after the recovery screen is hidden and before
            // the recovery files are removed.
            RefreshPlaceFirstMode();

            foreach (var defaultConnectionFile in FilesToRecover)
            {
                // Candidates whose file is already gone are skipped; they have no pool to clear
                // and no database to drop.
                if (File.Exists(defaultConnectionFile.Value.FullName))
                {
                    FileInfo existingFileInfo = defaultConnectionFile.Value;

                    // The connection pool is cleared before the drop, so no pooled connection
                    // keeps the database in use when it is dropped.
                    ProjectFileManager.ClearConnectionPool(existingFileInfo.FullName);

                    // The database name is derived from the file name only, not from its full
                    // path.
                    string? defaultConnectionString = GetDatabaseName(existingFileInfo.Name);

                    ProjectFileManager.DropProjectDatabase(defaultConnectionString);

                    deleteDirectory.Invoke(defaultConnectionFile.Value.DirectoryName);
                }
            }
        }

        private void LogProjectRecoveryAppCenterEvent(bool isRecoverSelected)
        {
            DaldeVoUtilities.LogAppCenterEvent("Project recovery", new Dictionary<string, string>
            {
            { "Recover project selected", isRecoverSelected.ToString()}
            });
        }

        public ICommand HideRecoveryScreenCommand { get; private set; }

        /// <summary>
        /// Hides the recovery screen without deleting the files.
        /// </summary>
        /// <param name="parameter"></param>
        private void HideRecoveryScreen(object parameter)
        {
            // Connection pools for the kept files are released, so the files are not held open
            // while the project goes unrecovered.
            ShowProjectRecoveryScreen = false;

            foreach (var file in FilesToRecover)
            {
                ProjectFileManager.ClearConnectionPool(file.Value.FullName);
            }
        }

        #endregion Private Methods

        #region Terminal Window

        public bool IsTerminalWindowLoaded
        {
            get { return isTerminalWindowLoaded; }
            set
            {
                // Raises the change on every assignment, even when the value has not changed.
                isTerminalWindowLoaded = value;
                RaisePropertyChangedEvent("IsTerminalWindowLoaded");
            }
        }

        public ICommand ShowTerminalWindowCommand { get; private set; }

        private void ShowTerminalWindow(object commandArgs)
        {
            // Lower-casing the mode before comparing to "offline" makes the check
            // case-insensitive; offline mode shows an error and opens nothing.
            if (GulliverConfiguration.Instance.CommunicationMode.ToLower().Equals("offline"))
            {
                MessageDialogService.ShowError(languageManager.GetString(StringKeyDefinitions.ID_S_OFFLINE_TERMINAL_ERROR));
            }
            else
            {
                DialogHandle handle = PrepareDialog("TerminalWindowMainViewKey");
                // The opening event is published only when the dialog is not already open, so
                // listeners prepare for a fresh window once. The modeless dialog is shown either
                // way.
                if (!DialogService.IsDialogOpen("TerminalWindowMainViewKey"))
                {
                    UICommunicationEventArgs uiCommunicationEventArgs = new(QuantumResiUICommunicationType.TerminalWindowOpening);
                    EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                }
                base.ShowViewAsModelessDialog(handle, languageManager.GetString(StringKeyDefinitions.ID_S_NETWORK_DIAGNOSTICS));
                DaldeVoUtilities.LogAppCenterEvent("Terminal Opened");
            }
        }

        private bool CanShowTerminalWindow(object commandArgs)
        {
            // Requires a project, no activation or deactivation in progress, and no project
            // loading.
            return ProjectExists && !isInActivationDeactivationMode && !IsProjectLoading;
        }

        #endregion Terminal Window

        #region Network Diagnostics

        public ICommand ShowNetworkDiagnosticsCommand { get; private set; }

        private void ShowNetworkDiagnostics(object commandArgs)
        {
            DialogHandle handle = PrepareDialog("NetworkDiagnosticsView");
            base.ShowViewAsModelessDialog(handle, NetworkDiagnosticsStrings.Get("networkDiagnostics.tool.name"));
        }

        private bool CanShowNetworkDiagnostics(object commandArgs)
        {
            // Availability depends first on the tool-access rule, then on the same activation and
            // loading checks as the terminal.
            return NetworkDiagnosticToolAndScreensAccess.Current().CanOpenTool && !isInActivationDeactivationMode && !IsProjectLoading;
        }

        #endregion Network Diagnostics

        #region Move System Cluster

        public ICommand ShowMoveSystemClusterCommand { get; private set; }

        private void ShowMoveSystemCluster(object commandArgs)
        {
            // The dialog is prepared by its key and then announced through the event messenger;
            // this method calls no show method itself.
            PrepareDialog("MoveSystemClusterView");
            UICommunicationEventArgs uiCommunicationEventArgs = new(QuantumResiUICommunicationType.MoveSystemClusterOpening);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        private bool CanShowMoveSystemCluster(object commandArgs)
        {
            // The && order matters: ProjectExists and IsProjectLoading are checked before
            // ProjectModelView.GetInstance is read, and the first processor system is read only
            // after every cloud and connectivity check has passed.
            return ProjectExists && !IsProjectLoading && 
                ProjectModelView.GetInstance.CanSyncWithCloud &&
                ProjectModelView.GetInstance.CloudSyncStatus == CloudSyncStatusEnum.Success &&
                IsConnectedToInternet &&
                //Migrated project should have a SiteID assigned
                ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorSystem.GetCloudSyncableObjectDetails().CloudObjectId.HasValue;
        }

        #endregion Move System Cluster

        #region Firmware Upgrade

        public bool IsFirmwareUpdatePopupLoaded
        {
            get { return isFirmwareUpdatePopupLoaded; }
            set
            {
                // Notifies only on a real change. It raises CanExecuteChanged on
                // ShowFirmwareUpgradeViewCommand so the command's availability is evaluated again
                // when the popup opens or closes.
                if (isFirmwareUpdatePopupLoaded != value)
                {
                    isFirmwareUpdatePopupLoaded = value;
                    RaiseCanExecuteChanged(ShowFirmwareUpgradeViewCommand);
                    RaisePropertyChangedEvent("IsFirmwareUpdatePopupLoaded");
                }
            }
        }

        public ICommand ShowFirmwareUpgradeViewCommand { get; private set; }

        private void ShowFirmwareUpgradeView(object commandArgs)
        {
            // Does nothing when there is no root area.
            if (RootAreaModelView != null)
            {
                DialogHandle handle = PrepareDialog("FirmwareUpgradeMainViewKey");
                // The previous device-type selection is cleared before the opening event, so the
                // dialog starts in device-type selection mode with nothing chosen.
                ModelViews.ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = null;
                var eventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.FirmwareUpgrade, 
                    QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog
                    , FirmwareUpgradeScreenMode.WithDeviceTypeSelection);

                EventMessenger.PublishUICommunicationEvent(eventArgs);
                // Shown as a modal dialog, after the opening event has been published so listeners
                // can prepare before it appears.
                base.ShowViewAsModalDialog(handle, BelridorI18NReader.GetReader().GetInstance().GetString(StringKeyDefinitions.ID_S_FIRMWARE_UPDATE));            
            }
        }

        #endregion Firmware Upgrade
    }
}
