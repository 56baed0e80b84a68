/*
 * Implements the main window's file and app-level commands: exporting a place, saving a project to
 * a new or chosen path, opening files and place packages, closing the project, and exiting the
 * application. It also opens the about, support, privacy notice, feedback, user profile and quote
 * dialogs. Open and save share access tracking through ProjectFileAccessProvider: a saved path is
 * registered after the save, an open is refused while another instance holds the file, and the
 * entry is released on close or exit. Exit asks in a fixed order: update blockers, then multiple
 * instances, then the exit check, then unsaved changes. Teardown runs only after every one of
 * these agrees.
 */
#region [ Usings ] 

using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.RemoteServiceUtilities;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;

#endregion [ Usings ]

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// This is the main ViewModel for QuantumResi
    /// </summary>
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region [ Private Methods] 

        /// <summary>
        /// Exports the current place as a local file; save metadata is recorded first so the export
        /// handler sees the ExportToFile operation type and the older/local flag.
        /// </summary>
        private void ExportToFile(object commandargs)
        {
            // Errors are logged and not rethrown, so a failed export leaves the app running; the
            // finally block still records the analytics event with the internet state on both
            // paths.
            try
            {
                
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService()!.SetSaveMetaData(VersionOperationTypes.ExportToFile, ApplicationViewModel.Instance.IsOlderOrLocalProject);
                // The export handler gets the dispatcher, SaveProject and RemoveMilestone as
                // callbacks, so saving and milestone removal run from inside the export flow.
                PlaceFirstProjectExportHandler.Instance.ExportProject(Dispatcher,SaveProject,UploadMetaDataPreparationService.RemoveMilestone);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | Failed to export the file due to exception: {ExceptionMessage}", ex.Message);
            }
            finally
            {

                DaldeVoUtilities.LogAppCenterEvent("Export File To Local In Place First", new Dictionary<string, string>
               {
                    {"Internet Available", IsconnectedToInternet.ToString()}
               });
            }
        }

        public ICommand SaveAsProjectCommand { get; private set; }

        /// <summary>
        /// Handles "save as" when the view passes the chosen path in UICommunicationEventArgs.Data;
        /// any other argument type or an empty path does nothing.
        /// </summary>
        private void SaveAsProjectFile(object commandargs)
        {
            if (commandargs is UICommunicationEventArgs args)
            {
                string selectedFilePath = args.Data as string;
                if (selectedFilePath != null && !string.IsNullOrEmpty(selectedFilePath))
                {
                    // Only a local project remembers the new path as its LocalFilePath; other
                    // projects save to the path without updating it.
                    if (ApplicationViewModel.Instance.IsLocalProject)
                    {
                        ApplicationViewModel.Instance.LocalFilePath = selectedFilePath;
                    }
                    // The save runs asynchronously, and SetProjectSavePathAfterSave runs as the
                    // after-save callback to register and apply the new path once the save
                    // completes.
                    SaveProjectParameter saveProjectParameter = new SaveProjectParameter
                    {
                        FilePath = selectedFilePath,
                        IsAsync = true,
                        AfterSaveProject = SetProjectSavePathAfterSave,
                    };
                    ProjectSaveServiceStrategy.GetProjectFileSaveService(saveProjectParameter).SaveExistingProject();
                }
            }
        }

        /// <summary>
        /// A new project in places needs internet. When online it switches the welcome mode,
        /// restricts product type for single product access and shows the creation screen. When
        /// offline it shows an error and treats the request as a cancelled create/open.
        /// </summary>
        private void OnNewProjectRequestFromPlaceMFE(UICommunicationEventArgs args)
        {
            if (IsconnectedToInternet)
            {
                ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.CreateNewProjectInPlaces;
                Singleton<ProductTypeController>.Instance.SetProductTypeForSingleProductAccess();
                SetShowProjectCreationOption(true);
            }
            else
            {
                // The error dialog is shown through the dispatcher because this handler can be
                // invoked off the UI thread.
                Dispatcher.Invoke(() =>
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.BelridorConnect_PlaceRequiresInternetToCreateNewProject));
                });
                CreateOrOpenProjectDialogCancelled();
            }
        }

        /// <summary>
        /// The four Show* screen properties all depend on showProjectCreationOptionInPlaceFirst, so
        /// each one is raised to make the view switch screens together.
        /// </summary>
        private void SetShowProjectCreationOption(bool value)
        {
            showProjectCreationOptionInPlaceFirst = value;
            OnPropertyChanged(nameof(ShowPlaceFirstProjectScreen));
            OnPropertyChanged(nameof(ShowWelcomeScreen));
            OnPropertyChanged(nameof(ShowProductSelectionScreen));
            OnPropertyChanged(nameof(ShowPlaceFirstWorkflowScreen));
        }

        /// <summary>
        /// Starts a new project for the product type carried in args.Data; Data must be a
        /// ProductType or the cast throws. Recovery is marked as not needed before the project is
        /// created, so the fresh project is not treated as one to recover.
        /// </summary>
        private void OnUpdateSystemType(UICommunicationEventArgs args)
        {
            RaiseCanExecuteEventForProjectCommands();
            FileOperationInProgress = false;
            Singleton<ProductTypeController>.Instance.SetProductType((ProductType)args.Data);
            ProjectStatusFlags.GetInstance.SetRecoveryNotNeeded();
            CreateNewProjectAndDisableAutoSave(isCreatedFromMyProjects: false);
        }

        /// <summary>
        /// Saves the current project under a new file. The suggested name is CurrentFileName, or
        /// the project Name when no file name exists yet, for example an unsaved project named
        /// "Smith" suggests "Smith". Any exception goes to the fatal exception handler.
        /// </summary>
        private void SaveAsProject(object commandargs)
        {
            try
            {
                String projectName = string.IsNullOrEmpty(ProjectModelView.GetInstance.CurrentFileName) ? ProjectModelView.GetInstance.Name : ProjectModelView.GetInstance.CurrentFileName;
                SaveProjectParameter saveProjectParameter = new SaveProjectParameter
                {
                    FilePath = projectName,
                    IsAsync = true,
                    AfterSaveProject = SetProjectSavePathAfterSave,
                };
                ProjectSaveServiceStrategy.GetProjectFileSaveService(saveProjectParameter).SaveNewProject();
            }
            catch (Exception exc)
            {
                FatalExceptionManager.HandleFatalException(exc);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a save and reads the final path from SaveFileService, so it
        /// must run after the save dialog has set FileName.
        /// </summary>
        private void SetProjectSavePathAfterSave()
        {
            RunOnUIThread(() =>
            {
                // Track this file to check if another instance has accessed file later.
                Singleton<ProjectFileAccessProvider>.Instance.OnProjectSave(SaveFileService.FileName);
                SetProjectSavePath(SaveFileService.FileName, SaveFileService.SafeFileName);
            });
        }

        /// <summary>
        /// Shows the open dialog and loads the chosen file. Place packages go through the place
        /// import; other files run action only if no other instance holds them. An inaccessible
        /// file shows an error and reopens the dialog recursively, so the loop ends only on an
        /// accessible file or a cancel.
        /// </summary>
        private Boolean OpenFile(IOpenFileService openFileService, Action action)
        {
            Boolean projectOpenFailed = false;
            // Without write access to the version-independent folder under My Documents, the user
            // is told to run as admin and the open is treated as cancelled.
            bool isAccessGranted = UtilityFunctions.DoesUserHavePathAccess(GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments);
            if (!isAccessGranted)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.RunAppAsAdmin), false);
                CreateOrOpenProjectDialogCancelled();
            }
            else if (openFileService.ShowDialog() == true)
            {
                string selectedPath = openFileService.FileName;
                if (ProjectDatabaseFileExtension.IsPlacePackage(selectedPath))
                {
                    // Waits synchronously on the place import result before deciding whether to
                    // switch views.
                    _ = PlaceImportUIService.OpenLocalPlace(selectedPath).Result;

                    // Only when the user came from one of the two create-new-project modes does
                    // the view switch to place-first after opening the package.
                    if (ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode == WelcomeAndProductSelectionScreenMode.CreateNewProjectFromFileBased || ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode == WelcomeAndProductSelectionScreenMode.CreateNewProjectInPlaces)
                    {
                        this.SwitchToPlaceFirstView(false);
                    }
                }
                else
                {
                    projectOpenFailed = true;

                    if (CanAccessFile(openFileService.FileName))
                    {
                        action.Invoke();
                    }
                    else
                    {
                        // An empty or whitespace path reports InvalidPath, and any other path
                        // reports that the file is in use. Only the path length is logged, never
                        // the path itself.
                        I18NStringKey i18NStringKey = string.IsNullOrWhiteSpace(openFileService.FileName) ? I18NStringKey.InvalidPath : I18NStringKey.OpeningFileInUse;
                        int filePathLength = string.IsNullOrWhiteSpace(openFileService.FileName) ? 0 : openFileService.FileName.Length;
                        Log.LogInformation("File path length: {FilePathLength}", filePathLength);
                        MessageDialogService.ShowError(languageManager.GetString(i18NStringKey), false);
                        projectOpenFailed = OpenFile(openFileService, action);
                    }
                }
            }
            else
            {
                CreateOrOpenProjectDialogCancelled();
            }

            return projectOpenFailed;
        }

        /// <summary>
        /// Access is granted in two steps: first, if the open project's save path equals the
        /// requested path, the file belongs to this instance. For example, re-opening the path the
        /// current project was saved to is allowed without asking the provider. Otherwise
        /// ProjectFileAccessProvider decides.
        /// </summary>
        private bool CanAccessFile(string filePath)
        {
            // When there is already a project open, we can use the project file path of open project to determine if we can access the file.
            // This will also protect the scenario when file is accessed by current process for this Instance.

            bool canAccessFile = false;

            if (ProjectModelView.IsInitialized)
            {
                // If we are trying to overwrite give file which is already accessed on by current instance allow it to proceed.
                canAccessFile = (ProjectModelView.GetInstance.ProjectSavePath == filePath);
            }

            if (!canAccessFile)
            {
                // If initial services has already tracked this file as accessed means some other instance is working with file.
                canAccessFile = Singleton<ProjectFileAccessProvider>.Instance.CanAccessFile(filePath);
            }

            return canAccessFile;
        }

        public ICommand AbortProjectLoadCommand { get; private set; }

        /// <summary>
        /// Aborting cancels the load token, flags the progress bar, and unsubscribes the templated
        /// UI service from ProjectLoaded, so a load that still finishes is not handled as a normal
        /// load. Nothing happens when no load token exists.
        /// </summary>
        private void AbortProjectLoad(object commandargs)
        {
            if (abortLoadTokenSource != null)
            {
                abortLoadTokenSource.Cancel();

                if (ApplicationViewModel.Instance.ProgressBar != null)
                {
                    // On UI side show that user has press abort and no callbacks from other services getting handled.
                    ApplicationViewModel.Instance.ProgressBar.IsCancelationRequested = true;
                }

                //  Remove event subscription
                ITemplatedSystemUIService templatedUIService = TemplatedProjectServicesContainer.GetTemplatedSystemUIService();
                EventMessenger.UnsubscribeToUICommunicationEvent<UICommunicationEvent>(templatedUIService, UICommunicationType.ProjectLoaded);
            }
        }

        /// <summary>
        /// The abort command is enabled only while isProjectLoading is set.
        /// </summary>
        private bool CanAbortProjectLoad(object commandargs)
        {
            return isProjectLoading;
        }

        public ICommand CloseProjectCommand { get; private set; }

        private void CloseProject(object commandargs)
        {
            CloseProject();
        }

        /// <summary>
        /// Closing needs an existing project, no running file operation, and user access to the
        /// current product.
        /// </summary>
        private bool CanCloseProject(object commandargs)
        {
            return ProjectExists && !FileOperationInProgress && IsUserAccessAllowedForCurrentProduct;
        }

        /// <summary>
        /// Returns true when the close went ahead. With checkIfNeedToSave false the save prompt is
        /// skipped and the close always proceeds; otherwise the result of the save check decides,
        /// and on false nothing is torn down.
        /// </summary>
        public Boolean CloseProject(Boolean checkIfNeedToSave = true)
        {
            CloseCallOutPopups();
            Boolean saveCanceled = checkIfNeedToSave? CheckIfNeedToSaveBeforeProceeding():true;
            if (saveCanceled)
            {
                FileOperationInProgress = false;
                IsDatabaseSaveAllowed = true;

                // Flags are reset first so later steps do not see a file operation still running
                // or database saves blocked.
                ReturnToOfflineLoginScreenIfNeeded();

                RemovePropertyChangeListeners();
                // Shade validation event handlers and property-change hooks are called with true
                // before the UI is torn down.
                HandleShadeValidationEvents(true);
                HookShadeValidationPropertyChange(true);
                NameSuggestionProvider.Instance.Reset();
                DaldeVoUtilities.LogAppCenterEvent("Project Closed", new Dictionary<string, string>
                    {
                        { "Project Mode", ApplicationViewModel.Instance.IsInPlaceFirstMode? "PlaceFirst":"FileBased" }
                    });

                TearDownUI(false);

                // Releases this instance's claim on the project file so other instances may open
                // it; the load-in-progress notification is hidden in case the close interrupted a
                // load.
                Singleton<ProjectFileAccessProvider>.Instance.OnProjectClose();
                Singleton<GuiNotificationService>.Instance.HideNotification(NotificationType.ProjectLoadInProgress);

                RefreshToShowHideMenuOptions();
            }

            return saveCanceled;
        }

        /// <summary>
        /// Returns true only when every check lets the app exit and full teardown has run. The
        /// checks run in order: update blockers, multiple running instances, CanExitApplication,
        /// then the pending-cancel flag or the save prompt. Any refusal returns false before
        /// anything is torn down.
        /// </summary>
        public Boolean ExitApplication()
        {
            Boolean needToExitApp = CheckIfAppUpdateInProgress(); // We are not closing app if NHA update is in progress.
            if (needToExitApp)
            {
                if (!CanCloseAppForUpdateWithMultipleInstancesRunning())
                {
                    return false;
                }

                // When CanExitApplication refuses, a warning about exiting for update is shown and
                // exit is refused.
                if (!CanExitApplication(null))
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowWarning(languageManager.GetString(I18NStringKey.ExitAppForUpdateWarning));
                    return false;
                }
                else
                {
                    if (IsDialogOpen("ApplicationNotesView"))
                    {
                        ClosePopupView("ApplicationNotesView");
                    }
                    // Give chance to user to cancel current operation if it is running and give save/discard option. 
                    if (cancelClosingMainWindow)
                    {
                        cancelClosingMainWindow = false;
                        needToExitApp = false;
                    }
                    else
                    {
                        needToExitApp = CheckIfNeedToSaveBeforeProceeding();
                    }
                }

                if (needToExitApp)
                {
                    NotificationManager.Instance.ApplicationClosing();
                    // Notifications are told the app is closing and auto-save is disabled before
                    // teardown and before the process database is dropped below.
                    AutoSaveManager.Instance.Disable();
                    Singleton<GulliverBootCommunicatorToolHelper>.Instance.CloseGulliverBootCommunicatorToolPopup();
                    FileOperationInProgress = false;

                    // The privacy notice preference is set to false and saved globally when it
                    // exists, unless the first-run dialog is open, so the notice does not appear
                    // again.
                    if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.ShowPrivacyNoticeDialog) && !Belridor.Gulliver.UIFramework.WpfCore.Services.DialogService.IsFirstDialogOpened)
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ShowPrivacyNoticeDialog, ReferenceInfo.PreferenceTypes.User, false);
                        Singleton<PreferenceManager>.Instance.SaveGlobalPreferences();
                    }

                    NameSuggestionProvider.Instance.Reset();

                    // Full UI teardown comes before file access release, directory clean-up and
                    // the ApplicationClosed event, so handlers of that event see the UI already
                    // gone.
                    TearDownUI(true);

                    Singleton<ProjectFileAccessProvider>.Instance.OnApplicationClose();

                    ClearProcessSpecificDirectories();

                    PublishApplicationClosedEvent();

                    Singleton<ReferenceInfo.ReportInfo>.Cleanup();

                    // The pipe server is stopped, then the service containers are torn down.
                    PipeServer.StopServer();

                    CommonServicesContainer.TearDown();
                    TelsaTraContainer.TearDown();
                    EngravingServicesContainer.TearDown();
                    MyProjectExportServicesContainer.TearDown();
                    ActivationStepContainer.TearDown();
                    InstanceContainer.TearDown();

                    if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
                    {
                        CPUAndMemoryUtilizationLogger.Instance.Dispose();
                    }

                    // RelaunchAfterAppUpdate is published as the last step, after all teardown has
                    // finished.
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.RelaunchAfterAppUpdate);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                    Log.LogInformation("Exit Application ");
                }
            }
            return needToExitApp;
        }

        /// <summary>
        /// Returns true when exit may continue. With an UpdateNotAllowedFileOpen notification the
        /// user's Yes/No decides. With UpdateNotAllowedProjectOpened exit is refused after a
        /// warning. With neither it returns true.
        /// </summary>
        private Boolean CheckIfAppUpdateInProgress()
        {
            if (NotificationManager.Instance.Notifications.Values.FirstOrDefault(notification => notification.Type == NotificationType.UpdateNotAllowedFileOpen) != null)
            {
                if (base.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ExitAppForUpdate), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (NotificationManager.Instance.Notifications.Values.FirstOrDefault(notification => notification.Type == NotificationType.UpdateNotAllowedProjectOpened) != null)
            {
                MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.NHANotAllowToUpdate));

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when a MultipleInstanceRunning notification exists, other instances
        /// are running, and the user picks the right-hand option of the two-choice dialog. Every
        /// other case allows the exit.
        /// </summary>
        private Boolean CanCloseAppForUpdateWithMultipleInstancesRunning()
        {
            if (NotificationManager.Instance.Notifications.Values.FirstOrDefault(notification => notification.Type == NotificationType.MultipleInstanceRunning) != null)
            {
                if (QuantumResiUtilities.IsMultipleInstancesOfAppIsRunning())
                {
                    if (Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDualStateMessageBox(
                          languageManager.GetString(I18NStringKey.MultipleInstanceInstalling),
                          languageManager.GetString(I18NStringKey.UpdateAndClose),
                          languageManager.GetString(I18NStringKey.Cancel),
                          languageManager.GetString(I18NStringKey.MultipleInstanceInstallingInfo),
                          CustomDialogIcons.Information) == DualStateDialogResult.Button2)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Makes sure the per-user project database folder exists; an existing folder is left as it
        /// is.
        /// </summary>
        private void CreateAppDataDirectoryForCurrentInstance()
        {
            string projectDatabasePathWRTCurrentUserName = GulliverCoreConfiguration.Instance.ProjectDatabasePathWRTCurrentUserName;
            if (!Directory.Exists(projectDatabasePathWRTCurrentUserName))
            {
                Directory.CreateDirectory(projectDatabasePathWRTCurrentUserName);
            }
        }

        private void ClearProcessSpecificDirectories()
        {
            //1. Process specific database should get deleted.
            ProjectFileManager.DropProjectDatabase(CoreInfrastructureUtilities.GetDatabaseFromConnectionString(GulliverConfiguration.Instance.CommonProjectConnectionString));
            //2. Newly added attachment files should get deleted which are added after last save operation.
            ProjectFileManager.DeleteProjectDirectory();
        }

        /// <summary>
        /// isApplicationExitInProgress is true only while the ApplicationClosed event is being
        /// published, so code reacting to that event can tell that exit is running.
        /// </summary>
        private void PublishApplicationClosedEvent()
        {
            this.isApplicationExitInProgress = true;
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.ApplicationClosed);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            this.isApplicationExitInProgress = false;
        }

        public ICommand ExitApplicationCommand { get; private set; }

        /// <summary>
        /// Command handler for exit. It shows an info message when a multiple-instance notification
        /// is still listed but no other instance runs. It then publishes CloseApplication instead
        /// of exiting directly, so exit goes through the window's close handling.
        /// </summary>
        private void ExitApplication(object commandArgs)
        {
            NotificationUIData isUpdateNotAllowedDueToMultipleInstance = NotificationManager.Instance.Notifications.Values.FirstOrDefault(
                                                             notification => notification.Type == NotificationType.MultipleInstanceRunning);

            if (!QuantumResiUtilities.IsMultipleInstancesOfAppIsRunning() && isUpdateNotAllowedDueToMultipleInstance != null)
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.MultipleInstanceUpdateInfo));
            }
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.CloseApplication);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        public ICommand ShowUserProfileCommand { get; private set; }

        public Boolean IsUserProfileOpen
        {
            get => isUserProfileOpen;
            set
            {
                isUserProfileOpen = value;
                OnPropertyChanged(nameof(IsUserProfileOpen));
            }
        }

        /// <summary>
        /// Toggles the profile flag and publishes the open-popup event only when the new state is
        /// open; closing just clears the flag.
        /// </summary>
        private void ToggleIsUserProfileOpen(object args)
        {
            IsUserProfileOpen = !IsUserProfileOpen;
            if (IsUserProfileOpen)
            {
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.OpenUserProfilePopUp);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        private void CloseUserProfile(object args)
        {
            IsUserProfileOpen = false;
        }

        private void ShowFlexibleBacnetConversion(object args)
        {
            this.ShowFlexibleBacnetConversionMessage();
        }

        public ICommand ShowAboutDialogCommand { get; private set; }

        /// <summary>
        /// Each dialog helper follows the same order: prepare the dialog handle, publish the
        /// matching open event so its content can set up, then show it modally with a localized
        /// title.
        /// </summary>
        private void ShowAboutDialog(object commandArgs)
        {
            DialogHandle dialogHandle = PrepareDialog("AboutDialog");
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext, UICommunicationType.OpenAboutDialog));
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.About));
        }

        public ICommand OpenFeedbackCommand { get; private set; }
        /// <summary>
        /// Opens the feedback URL resolved from the connection URL provider under feedbackUrlKey.
        /// </summary>
        private void OpenFeedback(object commandArgs) => QuantumResiUtilities.StartProcessWithURL(BelridorServiceConnectionUrlProvider.GetConnectionString(feedbackUrlKey), null);

        public ICommand ShowSupportDialogCommand { get; private set; }

        private void ShowSupportDialog(object commandArgs)
        {
            DialogHandle dialogHandle = PrepareDialog("SupportDialog");
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext, UICommunicationType.OpenSupportDialog));
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.Support));
        }

        /// <summary>
        /// Support is available when no file operation runs and either place-first mode is on or a
        /// product type has been chosen.
        /// </summary>
        private bool CanShowSupportDialog(object commandargs)
        {
            return (!FileOperationInProgress) && (ApplicationViewModel.Instance.IsInPlaceFirstMode || GulliverConfiguration.Instance.ProductType != ProductType.Unknown);
        }

        public ICommand ShowPrivacyNoticeDialogCommand { get; private set; }

        /// <summary>
        /// The privacy notice is shown modally without an open event.
        /// </summary>
        private void ShowPrivacyNoticeDialog(object commandArgs)
        {
            DialogHandle dialogHandle = PrepareDialog("PrivacyNoticeDialog");
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.PrivacyNotice), false, null);
        }

        public ICommand OpenProductSelectionScreenCommand { get; private set; }

        /// <summary>
        /// Resetting the product type to Unknown brings back the product selection screen; the
        /// dependent screen, header and menu properties are refreshed to match.
        /// </summary>
        private void OpenProductSelectionScreen(object commandArgs) 
        {
            GulliverConfiguration.Instance.SetProductType(ProductType.Unknown);
            RaisePropertyChangedEvent(nameof(ShowProductSelectionScreen));
            RaisePropertyChangedEvent(nameof(ShowWelcomeScreen));
            RaisePropertyChangedEvent(nameof(ShowPlaceFirstWorkflowScreen));
            OnPropertyChanged(nameof(HeaderViewModelInstance));
            RefreshToShowHideMenuOptions();

            RaiseCanExecuteEventForProjectCommands();
            FileOperationInProgress = false;
        }

        public ICommand ExtractDataBaseCommand { get; private set; }

        /// <summary>
        /// Only shows the extract-complete message.
        /// </summary>
        private void ExtractDatabase(object commandArgs)
        {
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ExtractCompleteMessage));
        }

        public ICommand ShowGenerateQuoteAndChangeOrderCommand { get; private set; }

        /// <summary>
        /// async void command handler; the quote dialog opens only when CheckQuoteAccess returns
        /// true, while null or false does nothing.
        /// </summary>
        private async void ShowGenerateQuoteAndChangeOrder(object commandArgs)
        {
            var result = await this.CheckQuoteAccess();
            if (result.HasValue && result.Value)
            {
                await ProcessWithShowQuoteDialog(commandArgs);
            }
        }

        #endregion [ Private Methods] 
    }
}
