/*
 * Handles the shell's project lifecycle and mode commands: creating, opening, merging and
 * migrating projects, syncing with or exporting to myProjects, switching between panel and canvas
 * view, logging out, restarting and changing communication mode. Most commands work the same way:
 * PrepareDialog sets up a view, then a UICommunicationEvent is published for that view to act on,
 * sometimes followed by a modal dialog. New-project creation sets up the progress bar and teardown
 * on the UI thread, builds the database on a background thread under a lock, then marshals the UI
 * rebuild back to the UI thread. Shared flags such as FileOperationInProgress,
 * viewTransitionInProgress, ProjectExists and the communication-mode pair control when commands
 * can execute, so each handler that changes them raises CanExecuteChanged or property
 * notifications afterwards.
 */
using myBelridorService = Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : UIFramework.WpfCore.ViewModelBase, ISupportFileConsumer
    {
        /// <summary>
        /// Re-evaluates project command availability, unless the product selection screen is
        /// showing, and then raises notifications so that bound screens and menus re-read their
        /// visibility after the project state changes.
        /// </summary>
        private void StartProjectInitialization()
        {
            if (!ShowProductSelectionScreen)
            {
                // Enable commands so that refresh to show/hide menus.
                RaiseCanExecuteEventForProjectCommands();
            }


            // Both notification helpers are used here and each takes the property name as a
            // string, so renaming a bound property means updating these literals too.
            OnPropertyChanged("IsMenuEnabled");
            OnPropertyChanged("ShowProjectRecoveryScreen");
            OnPropertyChanged("ShowWelcomeScreen");
            OnPropertyChanged("ShowAccountPrivacySettings");
            OnPropertyChanged("IsUsernameDisplayed");
            OnPropertyChanged("UserFullName");
            OnPropertyChanged("IsAsBuiltSupported");
            OnPropertyChanged("SourceCollection");
            RaisePropertyChangedEvent("ShowPlaceFirstProjectScreen");
            OnPropertyChanged("DoesShowUserAcknowlegmentScreen");
        }

        /// <summary>
        /// Passes a one-element channel list containing only MyALSChannel to the current user.
        /// </summary>
        public void SetDefaultChannel()
        {
            //set the default Channel type to 'ALS'
            myBelridorService.UserManager.Instance.SetCurrentUserChannels(new List<string> { myBelridorService.ChannelTypes.MyALSChannel.ToString() });
        }

        /// <summary>
        /// Runs when a processor's status changes. It refreshes the cached activation flag and
        /// re-queries the three commands whose availability depends on it, such as sync, which is
        /// blocked while any processor is activated.
        /// </summary>
        private void OnProcessorStatusChange(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            // The && short-circuits, so ProjectModelView.GetInstance is only read when a project
            // exists. With no project the flag is simply false.
            isAnyProcessorActivated = ProjectExists && Belridor.Gulliver.ModelViews.ProjectModelView.GetInstance.IsAnyProcessorActivated;
            RaiseCanExecuteChanged(UpdateProcessorFirmwareCommand);
            RaiseCanExecuteChanged(SwitchProjectModeCommand);
            RaiseCanExecuteChanged(SyncWithMyProjectsCommand);
        }

        /// <summary>
        /// Clears the flag that SwitchProjectMode sets, so the switch command becomes clickable
        /// again only once the view reports that the transition has finished.
        /// </summary>
        private void OnViewTransitionComplete(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            viewTransitionInProgress = false;
            RaiseCanExecuteChanged(SwitchProjectModeCommand);
        }

        /// <summary>
        /// Marks content as loaded. For QuantumResi or RadioRa3 products it refreshes the
        /// switch-view menu header before passing the wizard's event args to ProjectWizardFinished.
        /// </summary>
        private void OnFinishFromProjectWizard(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            IsContentNotLoaded = false;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                UpdateSwitchToViewMenuItemHeader();
            }
            ProjectWizardFinished(args);
        }

        /// <summary>
        /// Sets the cancelClosingMainWindow flag when a cancel-close event arrives. The flag is
        /// only ever set to true here.
        /// </summary>
        private void CancleClosingMainWindow(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            cancelClosingMainWindow = true;
        }

        /// <summary>
        /// Re-raises the two BACnet visibility properties so that their menu entries appear once
        /// BACnet reporting is enabled.
        /// </summary>
        private void OnBACnetReportEnabled(object parameter)
        {
            RaisePropertyChangedEvent("IsBACnetReportVisible");
            RaisePropertyChangedEvent("IsConfigureBACnetIntegrationVisible");
        }

        /// <summary>
        /// Expects args.Data to be an object array of exactly two Actions: index 0 restarts the
        /// application and index 1 closes the pending message box. Any other shape, or a non-Action
        /// element, is ignored without any effect.
        /// </summary>
        private void OnApplicationRestart(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            if (args.Data is object[] && ((object[])(args.Data)).Length == 2)
            {
                var restartApplication = ((object[])(args.Data))[0] as System.Action;
                var closeMessageBox = ((object[])(args.Data))[1] as System.Action;
                if (restartApplication != null && closeMessageBox != null)
                {
                    // The restart runs only if ExitApplication returns true. Otherwise the message
                    // box is closed and the application keeps running.
                    if (ExitApplication())
                    {
                        restartApplication();
                    }
                    else
                    {
                        closeMessageBox();
                    }
                }
            }
        }

        /// <summary>
        /// Logout proceeds only when no project is loaded or when CloseProject(true) reports
        /// success. If CloseProject fails, the user stays logged in and nothing below runs. The
        /// steps clear the user's sign-on data, reset the screen mode, product type, menus and
        /// notifications, and then refresh the bindings.
        /// </summary>
        private void OnLogOut(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            // This local is never changed from false, so logging out always revokes access to the
            // current product.
            var isValidUserAccountForCurrentProduct = false;
            // In MRD, if the user attempts to log out while there is no project loaded in memory, there should be 
            // no warning message. If there is a project loaded in memory, the user should be warned of potentially unsaved
            // changes before logging out. If the user chooses to discard changes and continue the log out process, the existing
            // project should be closed without saving and then the user should be logged out.
            if (ProjectModelView.IsProjectNull || CloseProject(true))
            {
                // DR209507 remove existing user's SSO information and SSO contents from local SSO file before setting the current user to empty
                // So that even if SSO file is used to authenticate the user during Application restart (happens when we click Cancel button from dialog in login view),
                // It will not authenticate the user in Logout case.
                if (myBelridorService.UserManager.Instance.GetCurrentUser().IsAuthenticated)
                {
                    myBelridorService.UserManager.Instance.SingleSignOut();
                    Log.LogInformation("SingleSignOut operation is completed");
                }
                // The PlaceFirst service is told about the logout only when args.Data is a boxed
                // true. Null, false or a non-bool payload skips it.
                if (args.Data is bool && (bool)args.Data)
                {
                    PlaceFirstMessageProcessingService.OnUserLogout();
                }
                // Resetting the welcome/product-selection mode before the user is cleared means
                // the notifications raised below recompute the screens for a logged-out state.
                ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.None;
                Log.LogInformation("Removing SSO information from local SSO file");
                myBelridorService.UserManager.Instance.RemoveUserDetail();
                // Once this runs, GetCurrentUser() returns the logged-out user, so later calls in
                // this method read that user's values.
                myBelridorService.UserManager.Instance.SetCurrentUser(null);
                Log.LogInformation("Removed SSO information from local SSO file");

                Singleton<ChannelManager>.Cleanup();
                IsUserAccessAllowedForCurrentProduct = isValidUserAccountForCurrentProduct;
                IsUserProfileOpen = false;
                OnPropertyChanged("ShowWelcomeScreen");
                OnPropertyChanged("ShowProductSelectionScreen");
                OnPropertyChanged("IsUsernameDisplayed");
                OnPropertyChanged("UserFullName");
                OnPropertyChanged("IsAsBuiltSupported");
                OnPropertyChanged("HeaderViewModelInstance");
                OnPropertyChanged("ShowPlaceFirstProjectScreen");
                OnPropertyChanged("ShowPlaceFirstWorkflowScreen");
                // DR209507 Set  empty string on the server when user is logged out.
                FeatureFlagServiceFactory.GetService().SetProperty(SystemPropertyType.UserId, myBelridorService.UserManager.Instance.GetCurrentUser().UserGuid);
                // This logs the name returned by GetCurrentUser() after the reset, which is the
                // logged-out user and not the one who just left.
                Log.LogInformation("GUID of User: {UserFullName} is reset on Feature flag server.", myBelridorService.UserManager.Instance.GetCurrentUser().FullName);

                RaiseCanExecuteEventForProjectCommands();

                ClearQuoteFieldsOnLogout();
                
                // The product type is reset before RefreshToShowHideMenuOptions so that the menus
                // are rebuilt for ProductType.Unknown.
                GulliverConfiguration.Instance.SetProductType(ProductType.Unknown);
                RefreshToShowHideMenuOptions();

                Notifications.NotificationManager.Instance.ApplicationLogout();
            }
        }

        /// <summary>
        /// Reacts only to changes of AvailableProductTypes and ignores every other property. The
        /// refresh is marshalled to the UI thread because bound properties and menus are updated
        /// there.
        /// </summary>
        private void ProductTypeController_PropertyChanged(UIFramework.WpfCore.PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "AvailableProductTypes")
            {
                RunOnUIThread(() =>
                {
                    RaisePropertyChangedEvent("ShowProductSelectionScreen");
                    RefreshToShowHideMenuOptions();
                });
            }
        }

        /// <summary>
        /// Forwards the event name and parameters unchanged to the app-monitoring utility.
        /// </summary>
        private void LogAnalyticEvent(string eventName, Dictionary<string, string> parameters)
        {
            DaldeVoUtilities.LogAppCenterEvent(eventName, parameters);
        }


        /// <summary>
        /// Closes the acknowledgment dialog first, then re-raises every screen flag that depends on
        /// acknowledgment, including OpenProjectCommand so its binding is re-read.
        /// </summary>
        private void OnUserAcknowlegmentsSaved(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            CloseDialog(QuantumResiConstants.UserAcknowlegmentView);
            OnPropertyChanged("DoesShowUserAcknowlegmentScreen");
            OnPropertyChanged("IsUserProfileEnabled");
            OnPropertyChanged("ShowAccountPrivacySettings");
            OnPropertyChanged("ShowWelcomeScreen");
            OnPropertyChanged("ShowProjectRecoveryScreen");
            OnPropertyChanged("ShowProductSelectionScreen");
            OnPropertyChanged("ShowPlaceFirstProjectScreen");
            OnPropertyChanged("ShowPlaceFirstWorkflowScreen");
            OnPropertyChanged("OpenProjectCommand");
        }

        public ICommand MigrateBetweenOnPremAndBelridorConnectCommand { get; private set; }
        public ICommand NewProjectCommand { get; private set; }
        /// <summary>
        /// Only tears down the UI, and only when CheckIfNeedToSaveBeforeProceeding returns true.
        /// Any exception, including one from the save check, goes to the fatal exception handler.
        /// </summary>
        private void NewProject(object commandArgs)
        {
            try
            {
                if (CheckIfNeedToSaveBeforeProceeding())
                {
                    //TF 226235: APC - View not getting updated during navigaton in freestand lighting application
                    //When showing the loading circle, we need to update all those fileds to null
                    TearDownUI(false);
                }
            }
            catch (Exception ex)
            {
                FatalExceptionManager.HandleFatalException(ex);
            }
        }

        public ICommand OpenAthenaMigrationWizardCommand { get; private set; }

        /// <summary>
        /// If CanCloseProject reports nothing to close, the wizard opens at once. Otherwise the
        /// project is closed silently and the wizard opens only if that close succeeds.
        /// </summary>
        private void InitializeAndShowAthenaMigrationWizard(object obj)
        {
            if (!CanCloseProject(null) || CloseProject(checkIfNeedToSave: false))
            {
                OpenAthenaMigrationWizard(obj);
            }
        }

        /// <summary>
        /// Publishes the open event, prepares the dialog, and keeps ShowAthenaMigrationWizard true
        /// while the modal dialog is displayed. The finally block resets the flag even if showing
        /// the dialog throws.
        /// </summary>
        private void OpenAthenaMigrationWizard(object obj)
        {
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.OpenAthenaMigrationWizard));
            var dialogHandle = PrepareDialog(nameof(AthenaMigrationWizardView));
            ShowAthenaMigrationWizard = true;
            try
            {
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.I18NStringsPropForAthenaMigration));
            }
            finally
            {
                ShowAthenaMigrationWizard = false;
            }
        }

        /// <summary>
        /// Disabled while a file operation is running, so migration cannot start during project
        /// creation.
        /// </summary>
        private bool CanOpenAthenaMigrationWizard(object arg) => IsAthenaMigrationSupported && !FileOperationInProgress;
        public bool IsAthenaMigrationSupported => GulliverConfiguration.Instance.ProductType.SupportsAthenaMigration();


        private void OnOpenProjectDatabaseRequestFromDialog(UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            // Convert.ToString is applied before the type check, but only a non-empty string
            // payload is acted on. Any other payload is ignored.
            var projectPath = Convert.ToString(args.Data);
            if (args.Data is string && !string.IsNullOrEmpty(projectPath))
            {
                // The file name is passed separately from the full path. For example,
                // "C:\Jobs\House.db" becomes "House.db" while FilePath keeps the full path.
                OpenProject(Path.GetFileName(projectPath), new OpenProjectEventArgs() { FilePath = projectPath });
            }
        }

        public ICommand NewAsBuiltProjectCommand { get; private set; }

        private void NewAsBuiltProject(object obj)
        {
            // Uses the same close-then-proceed rule as the migration wizard: the as-built wizard
            // opens only if there was nothing to close or the silent close succeeded.
            if (!CanCloseProject(null) || CloseProject(checkIfNeedToSave: false))
            {
                ShowAsBuiltWizard();
            }
        }

        private bool CanCreateNewAsBuiltProject(object arg) => IsAsBuiltSupported && !FileOperationInProgress;
        public bool IsAsBuiltSupported
        {
            // Requires both conditions: the product type must support as-built projects and the
            // current user must have MyRoom or Quantum channel access. After logout the user has
            // neither, so this becomes false.
            get => GulliverConfiguration.Instance.ProductType.SupportAsBuiltProject() && myBelridorService.UserManager.Instance.GetCurrentUser().ChannelTypes.HasMyRoomOrQuantumChannelAccess();
        }

        public ICommand CreateNewProjectCommand { get; private set; }

        /// <summary>
        /// This command Resets the project state to a default new project.
        /// </summary>
        /// <param name="commandArgs"></param>
        public void CreateNewProject(object commandArgs)
        {
            // Uses the same path as the myProjects import, but with the flag false so that
            // ReloadUI treats it as an ordinary new project.
            CreateNewProjectAndDisableAutoSave(isCreatedFromMyProjects: false);
        }

        /// <summary>
        /// This method is used to create a new project and disable autosave.
        /// This operation is done as a background job to not to block the UI thread.
        /// If isCreatedFromMyProjects is true then it is triggered from Export To And Import From myProjects.
        /// </summary>
        /// <param name="isCreatedFromMyProjects">Flag indicates whether this operation is trigged from Export or Import.</param>
        private void CreateNewProjectAndDisableAutoSave(bool isCreatedFromMyProjects)
        {
            try
            {
                // Nothing happens unless the save check allows continuing. Autosave is disabled
                // before the background work starts so it cannot run against the project being
                // replaced.
                if (CheckIfNeedToSaveBeforeProceeding())
                {
                    AutoSaveManager.Instance.Disable();
                    UtilityFunctions.RunOnBackgroundThread(() =>
                    {
                        // Locking on this means overlapping new-project requests run their
                        // creation one after another.
                        lock (this)
                        {
                            CreateNewProject(isCreatedFromMyProjects);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                FatalExceptionManager.HandleFatalException(ex);
            }
        }

        /// <summary>
        /// This method is used to create a new project.
        /// If isCreatedFromMyProjects is true then it is triggered from Export To And Import From myProjects.
        /// </summary>
        /// <param name="isCreatedFromMyProjects">Flag indicates whether this operation is trigged from Export or Import.</param>
        private void CreateNewProject(bool isCreatedFromMyProjects)
        {
            // Declared outside the try so the finally block can dispose it. It is assigned inside
            // the UI-thread lambda.
            Belridor.Gulliver.QuantumResi.Common.ProgressBar newProjectProgressBar = null;

            ShowDesignOnlyWarningMessage();
            try
            {
                // The user profile is disabled for the whole operation and re-enabled in finally,
                // whether creation succeeds or fails.
                IsUserProfileEnabled = false;
                RunOnUIThread(() =>
                {
                    // FileOperationInProgress set here blocks the commands that check it, such as
                    // floor-plan import and the wizards, until finally clears it.
                    FileOperationInProgress = true;
                    TearDownUI(false);
                    newProjectProgressBar = new ProjectFileOperationsProgressBar();
                    ShowProgressBar(newProjectProgressBar, creatingProjectMessage);
                });

                // The database is created on the calling background thread. Only when this returns
                // true does the UI-thread rebuild below run.
                if (Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO.ProjectFileManager.CreateNewProject())
                {
                    // Records the database product type right after creation, before the UI-thread
                    // rebuild runs. It is assigned again after ReloadUI.
                    ProjectModelView.OpenedProjectDBType = Project.GetCurrentDBproductType();

                    RunOnUIThread(() =>
                    {
                        ProjectModelView.CreateProject(GulliverConfiguration.Instance.ProductType.GetProjectMessage());

                        ReloadUI(true, isCreatedFromMyProjects);
                        // DR301231 - Initialize NLO after new project creation.
                        ProjectOpenedHandler.HandleNLO();
                        ProjectOpenedHandler.HandleNLOShow();

                        // A new project starts with shade validation disabled and its events
                        // unhooked. Fabric models may still be loaded just below.
                        ShadeValidationServiceManager.Instance.Status = ServiceStatus.Disabled;
                        HandleShadeValidationEvents(false);

                        // Empty save paths mark the project as never saved.
                        SetProjectSavePath(string.Empty, string.Empty);

                        ProjectModelView.OpenedProjectDBType = Project.GetCurrentDBproductType();
                        //Load Shade models if Shade products exist and task is not running
                        if (ProductInfoHelper.AreShadeModelsAvailable() && !UtilityFunctions.IsInTestMode)
                        {
                            ShadeValidationServiceManager.Instance.LoadFabricModelNumbers();
                        }

                        // Clear DXF cache since we are creating a new file
                        DxfDrawFactory.ClearInstance();

                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            // Setting default view as Panel View.
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PID_APPVIEW, PreferenceTypes.User, PreferenceEnumerations.ApplicationView.ListView);
                        }
                    });
                }

                // DR191057 insert initial version into meta file
                ConversionManager.WriteInitialVersionToProjectDatabase();
            }
            catch (UnauthorizedAccessException ex)
            {
                // An unauthorized-access failure is logged as a warning and reported to the user.
                // Creation does not proceed.
                Log.LogWarning("ShellViewModel | CreateNewProject | User is unauthorized to access {ExceptionMessage}", ex.Message);
                ShowErrorToUser(languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.UnauthorizedAccessWarningMessage_NoEditsAndSavesAllowed));
            }
            catch (BelridorException ex)
            {
                // A BelridorException is always recorded as a warning. Only FatalError severity is
                // shown to the user; any other severity is rethrown after the finally block runs.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Warning);
                if (ex.Severity.Equals(ExceptionSeverity.FatalError))
                {
                    ShowErrorToUser(ex.Message);
                }
                else
                {
                    throw;
                }
            }
            catch (IOException ex)
            {
                // IO failures are recorded and their message is shown. Other exception types are
                // not caught here and propagate.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Warning);
                ShowErrorToUser(ex.Message);
            }
            finally
            {
                // The flags are reset off the UI thread, and the progress bar is disposed
                // asynchronously on the UI thread so this thread does not wait for it.
                IsUserProfileEnabled = true;
                FileOperationInProgress = false;
                RunOnUIThreadAsync(() => { DisposeProgressBar(newProjectProgressBar); });
                //disable ShadeValidation PropertyChange event is to release a system resource 
                HookShadeValidationPropertyChange(false);
            }
        }

        /// <summary>
        /// This method shows the MessageDialog with given message on UI thread.
        /// This method is used to block running UI, keep foreground UI thread
        /// and to show final result to user.
        /// </summary>
        /// <param name="message">Message to be shown in MessageDialog.</param>
        private void ShowErrorToUser(string message)
        {
            // Marshals the error dialog to the UI thread, so background workers such as
            // CreateNewProject can call it.
            RunOnUIThread(() =>
            {
                MessageDialogService.ShowError(message);
            });
        }

        /// <summary>
        /// Returns true only when the product type is in the available list and the instance check
        /// passes. An unsupported type produces an information message, and a supported type
        /// blocked in a secondary instance produces an error and false. On success it also switches
        /// the controller to that product type.
        /// </summary>
        internal bool CanOpenDB(ProductType productType)
        {
            var isProductTypeSupported = ProductTypeController.Instance.AvailableProductTypes.Contains(productType);

            // The localized product name is inserted into whichever message is shown below.
            var productTypeName = productType.GetValueString(typeof(I18NInformationAttribute), null);

            if (!isProductTypeSupported)
            {
                // Unsupported types that are valid for the TakeOff workflow get the device-list
                // message. All other unsupported types get the generic unsupported-database
                // message.
                var valuesToReturn = WorkFlowType.TakeOff.GetAttribute<ValidProductTypesAttribute>().ProductTypes.Contains(productType);

                if (valuesToReturn)
                {
                    // At this poiint DXF only file open is verified and so far not validated File.
                    // Base on the file information showing the message is enough.
                    MessageDialogService.ShowInformation(languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.UnSupportedDatabaseForDeviceList, productTypeName));
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.UnSupportedDatabase, productTypeName));
                }
            }
            else
            {
                // DR 182553 : OE-34922 ReDesign QR UI based on the same panel view
                if (!CommunicationUtilities.IsFirstInstanceOfApplication && !productType.SupportsMutipleInstance())
                {
                    MessageDialogService.ShowError(languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DbOpenInNoninitialInstance, productTypeName));
                    return false;
                }
                else
                {
                    //only set product type of gulliver Configuration if set to none;
                    ProductTypeController.Instance.SetProductType(productType);
                }
            }

            return isProductTypeSupported;
        }

        public ICommand MergeDatabaseCommand { get; private set; }

        /// <summary>
        /// Only prepares the merge view and publishes the open event. Unlike sync, no modal dialog
        /// is shown here.
        /// </summary>
        public void MergeDatabase(object commandArgs)
        {
            PrepareDialog(QuantumResiConstants.DatabaseMergeView);
            var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.OpenDatabaseMergeView);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Merging is allowed only with no project open and when the screen mode is not the
        /// PlaceFirst project-opened mode.
        /// </summary>
        private bool CanMergeDatabase(object parameter)
        {
            return !ProjectExists && !ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode.IsProjectOpenedFromPlaceFirstMode();
        }

        public ICommand SyncWithMyProjectsCommand { get; private set; }

        /// <summary>
        /// Entry point for the sync command. It does nothing unless a saved myProject exists, and
        /// the private overload then applies the full availability check.
        /// </summary>
        public void SyncWithMyProjects(object commandArgs)
        {
            if (MyProjectModelView.HasSavedMyProject())
            {
                SyncWithMyProjects(MyProjectsOperationType.Sync);
            }
        }

        /// <summary>
        /// The order matters: prepare the dialog, publish the loading event carrying the operation
        /// type, show it modally, then publish the loaded event and log analytics once
        /// ShowViewAsModalDialog returns.
        /// </summary>
        private void SyncWithMyProjects(Belridor.Gulliver.DomainObjects.MyProjectsOperationType myProjectOperationType)
        {
            if (CanSyncWithMyProjects(null))
            {
                var dialogHandle = PrepareDialog(QuantumResiConstants.MyProjectsImportSummaryView);
                var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.MyProjectsImporySummaryDialogLoading, myProjectOperationType);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18NStringsPropForMyProjects));
                var args1 = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.MyProjectsImportSummaryDialogLoaded);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args1);
                DaldeVoUtilities.LogAppCenterEvent("Sync with myProjects");
            }
        }

        private bool CanSyncWithMyProjects(object parameter)
        {
            // This availability check also updates IsAnyProcessorActivated as a side effect each
            // time it is queried.
            IsAnyProcessorActivated = ProjectExists && ProjectModelView.GetInstance.IsAnyProcessorActivated;

            // All five conditions must hold. For example, an open project that is online,
            // connected and has a saved myProject still returns false if any processor is
            // activated.
            return (ProjectExists && this.IsCommunicationModeOnline && RemoteServiceUtilities.IsconnectedToInternet && MyProjectModelView.HasSavedMyProject() && !IsAnyProcessorActivated);
        }

        /// <summary>
        /// Export needs only an open project. It does not check online mode, connectivity or
        /// processor activation.
        /// </summary>
        private bool CanExportToMyProjects(object parameter)
        {
            return ProjectExists;
        }

        public ICommand ExportToMyProjectCommand { get; private set; }

        public void ExportToMyProject(object commandArgs)
        {
            PrepareDialog(QuantumResiConstants.ExportToMyProjectView);
            var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.OpenExportToMyProjectView);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        public ICommand CreateNewProjectFromMyProjectsCommand { get; private set; }

        /// <summary>
        /// Logs the import event, then creates a new project with the myProjects flag set. The flag
        /// is passed through to ReloadUI.
        /// </summary>
        public void CreateNewProjectFromMyProjects(object commandArgs)
        {
            Belridor.Gulliver.DomainObjects.DaldeVoUtilities.LogAppCenterEvent("Import From myProjects");
            CreateNewProjectAndDisableAutoSave(isCreatedFromMyProjects: true);
        }

        public ICommand ImportFloorPlanCommand { get; private set; }

        private void ImportFloorPlan(object commandArgs)
        {
            PrepareDialog(QuantumResiConstants.FloorCanvasSelectionView);
            // The event carries the current UIContext and no data. The floor-canvas selection view
            // prepared just above handles it.
            var args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ImportFloorPlan, null);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        private bool CanImportFloorPlan(object commandArgs)
        {
            // The && chain is evaluated before the conditional, which only converts it to bool.
            // For example, canvas view with a project open but a file operation running gives
            // false.
            return !FileOperationInProgress && ProjectExists && ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.GraphicalView ? true : false;
        }

        public ICommand SwitchProjectModeCommand { get; private set; }

        private void SwitchProjectMode(object commandArgs)
        {
            // Setting the flag first and raising CanExecuteChanged disables the switch command so
            // repeated clicks cannot start a second transition.
            viewTransitionInProgress = true;
            // Disable command to prevent button clicks.
            RaiseCanExecuteChanged(SwitchProjectModeCommand);

            if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.ListView)
            {
                // Going to canvas view can be refused. In that case the flag is cleared here,
                // because no transition-complete event will arrive to clear it.
                if (CanSwitchToCanvasView())
                {
                    ApplicationViewModel.Instance.CurrentApplicationView = PreferenceEnumerations.ApplicationView.GraphicalView;
                    DaldeVoUtilities.LogAppCenterEvent("Canvas view opened");
                }
                else
                {
                    // When the screen has some dialogs opened or project is unsaved state and wants to navigate to canvas view
                    viewTransitionInProgress = false;
                    // Reset command to be available as we are not navigating to canvas view.
                    RaiseCanExecuteChanged(SwitchProjectModeCommand);
                }
            }
            else
            {
                // Going back to panel view has no precondition. The flag stays set until
                // OnViewTransitionComplete clears it.
                ApplicationViewModel.Instance.CurrentApplicationView = PreferenceEnumerations.ApplicationView.ListView;
            }
            // Runs on every path, including a refused switch. ImportFloorPlanCommand is re-queried
            // because its availability depends on the current view.
            NameSuggestionProvider.Instance.Reset();
            RaiseCanExecuteChanged(ImportFloorPlanCommand);
        }

        public ICommand CommunicationModeCommand { get; private set; }

        /// <summary>
        /// Handles online-offline mode changes through user-triggered commands in the ShellView
        /// </summary>
        /// <param name="commandArg">mode being triggered</param>
        private void OnCommunicationModeChange(object commandArg)
        {
            // Going back online is not done here: while offline, an Online request keeps the
            // online flag false and only shows the connection-lost message.
            if (IsCommunicationModeOffline && (TransferMode)commandArg == TransferMode.Online)
            {
                IsCommunicationModeOnline = false;
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ConnectionIsLostMessageDialogText), caption: null);
                return;
            }

            // Going offline updates the stored configuration and both flags before publishing the
            // mode-changed event, so listeners read the new state.
            if (IsCommunicationModeOnline && (TransferMode)commandArg == TransferMode.Offline)
            {
                GulliverConfiguration.Instance.CommunicationMode = TransferMode.Offline.ToString();
                IsCommunicationModeOnline = false;
                IsCommunicationModeOffline = true;
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }
    }
}
