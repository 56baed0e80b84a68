/*
 * Drives the shell's project lifecycle around load and save. During a load, an area-initialized
 * event handler counts distinct areas into a progress bar. SetProjectSavePath then fixes the file
 * name, sets the window title, publishes the path to the project model view and takes that handler
 * down again. At startup, leftover project databases are sorted into recoverable entries or
 * discarded, and the user's product access is checked, which may end in a logout. Startup also
 * checks the local databases and may download firmware. Support-file callbacks marshal their
 * progress and results to the UI thread, and the main menu tree is built from the shell's
 * commands.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main.Menu;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Threading;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using ProductType = Belridor.Gulliver.Infrastructure.Configuration.ProductType;
using Autofac.Core.Registration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CommonServices;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Methods

        #region Project Load

        /// <summary>
        /// Final step of opening or saving a project. It normalizes the name, reserves a free file
        /// name, and sets the title and shared project path. A cancelled token skips the title and
        /// model updates, so a cancelled load leaves the shell's project state untouched.
        /// </summary>
        private void SetProjectSavePath(string filePath, string fileName, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Cloud-connected projects keep the path and name they were given. Only local files
            // are forced to the default project database extension.
            bool isCloudProject = IsCloudConnectedProject();
            if (!isCloudProject)
            {
                filePath = this.SetValidFileExtension(filePath);
                fileName = this.SetValidFileExtension(fileName);
            }

            // Product name change is difficult due to multi-product and multi application code path. 
            //So always setting this value whenever project is open or saved.
            SetProductName();

            // GetAvailableFilePath returns filename that ends with ".belridor", 
            // so don't need to add ".belridor" to filename either.
            if (!string.IsNullOrEmpty(filePath))
            {
                // The reserved name comes back through the ref parameter, so fileName and filePath
                // stay in step. If the path is rejected, the result is empty, and the untitled
                // title below is used.
                filePath = GetAvailableFilePath(filePath, ref fileName);
            }
            if (filePath == string.Empty)
            {
                // An empty path means the project has no file yet. The title becomes the localized
                // untitled name plus its extension, and it never gets the support-file border.
                this.SetWindowTitle(ViewModelBase.languageManager.GetString(I18NStringKey.Gulliver_Untitled) + ViewModelBase.languageManager.GetString(I18NStringKey.Gulliver_UntitledFileExtension), false);
            }
            else
            {
                if (!UtilityFunctions.IsInTestMode)
                {
                    // Skipped in test mode. Otherwise the file access provider is told which file
                    // the project now lives in.
                    Singleton<ProjectFileAccessProvider>.Instance.OnProjectConverted(filePath);
                }

                string windowTitle = PlaceFirstUtilities.GetWindowsTitle(filePath, isCloudProject);

                if (!cancellationToken.IsCancellationRequested)
                {
                    // The second argument turns on the yellow support-project border when the
                    // opened project is a support project.
                    this.SetWindowTitle(windowTitle, this.IsSupportProject());
                }
            }
            if (!cancellationToken.IsCancellationRequested)
            {
                // Marks the model-view cache ready before the path and file name are published, so
                // readers of the project model view see a complete state.
                ModelViewCache.IsReady = true;
                ProjectModelView.GetInstance.ProjectSavePath = filePath;
                ProjectModelView.GetInstance.CurrentFileName = fileName;
                // Menu visibility depends on the just-published path and file name, so it is
                // refreshed only after they are set.
                RefreshToShowHideMenuOptions();


                // remove the listener from model-view constructor.
                if (projectLoadingProgressBar != null)
                {
                    // Forces the bar to 100 percent. The per-area percentages are rounded and may
                    // not have reached it exactly.
                    projectLoadingProgressBar.Update(languageManager.GetString(I18NStringKey.ProjectHasBeenLoaded), 100);
                    // Unsubscribes the load-progress handler, so later model-view initializations,
                    // such as areas added while editing, no longer drive the bar. This and the
                    // loading flag reset only happen when a progress bar was created during the
                    // load.
                    DomainObjectModelViewBase.OnModelViewInitialized -= DomainObjectModelViewBase_OnModelViewInitialized;

                    this.IsProjectLoading = false;
                }
            }
        }

        /// <summary>
        /// Builds a free path in the same directory by asking the utility for the next available
        /// name, with CanAccessFile as its test. Invalid or too-long paths are logged and yield an
        /// empty string, which the caller treats as an untitled project.
        /// </summary>
        private string GetAvailableFilePath(string filePath, ref string fileName)
        {
            string retVal = string.Empty;
            try
            {
                string directoryName = System.IO.Path.GetDirectoryName(filePath);
                // The ref fileName is overwritten here. Even when the path later fails, the caller
                // may already hold the adjusted name.
                fileName = UtilityFunctions.GetNextAvailableFileName(fileName, directoryName, CanAccessFile);
                retVal = System.IO.Path.Combine(directoryName, fileName);
            }
            catch (ArgumentException exception)
            {
                Log.LogError(exception, "File Path : {FilePath}", filePath);
            }
            catch (PathTooLongException pathTooLongException)
            {
                Log.LogError(pathTooLongException, "File Path : {FilePath}", filePath);
            }

            return retVal;
        }

        /// <summary>
        /// Progress handler for project loading, subscribed while a project loads. Only area model
        /// views count toward progress. Each distinct area full path adds one to loadedAreas, and
        /// the percentage is loadedAreas over the total area count. For example, 3 of 12 areas
        /// gives 25, and 5 of 12 gives 41.67, which is rounded up to 42.
        /// </summary>
        private void DomainObjectModelViewBase_OnModelViewInitialized(DomainObjectModelViewBase modelView, double percent)
        {
            if (!(modelView is AreaModelView))
            {
                return;
            }

            // The total area count is read once per load, on the first area event. Zero is the
            // "not yet counted" marker, so the count is fetched again if it really was zero.
            if (maxAreas == default(double))
            {
                maxAreas = ObjectTypeExtension.GetObjectCount(ObjectType.AreaObject);
            }

            string message = ViewModelBase.languageManager.GetString(I18NStringKey.DomainObjectModelView_OnModelViewInitialized_ProjectLoadMessage, modelView.GetFullPath());

            // Once the abort token is cancelled, or when no load is running, events are ignored,
            // so a cancelled load stops updating the bar.
            if (abortLoadTokenSource is not null && !abortLoadTokenSource.IsCancellationRequested)
            {
                if (projectLoadingProgressBar is null)
                {
                    // UI Element must be created by UI Thread.
                    RunOnUIThread(() =>
                    {
                        // The bar is created lazily on the first counted area. It is created
                        // synchronously on the UI thread, so it exists before the update call
                        // below uses it.
                        projectLoadingProgressBar = new ProjectFileOperationsProgressBar();
                        projectLoadingProgressBar.ShowValueInStatusText = true;
                    });

                    // CoreProgressBar's ShowProgressBar must be called by UI Thread.
                    UtilityFunctions.RunOnUIThreadAsync(Dispatcher, new Action(() =>
                    {
                        ShowProgressBar(projectLoadingProgressBar, message);
                    }), DispatcherPriority.Normal);
                }
                // Guards against one area reporting initialization more than once. Without it the
                // count could exceed the total and the bar would jump ahead.
                if (!loadedAreaNames.Contains(modelView.FullPath))
                {
                    loadedAreas++;
                    loadedAreaNames.Add(modelView.FullPath);
                }
                double calculatedPercentValue = ((loadedAreas / maxAreas) * 100);
                // The incoming percent argument is ignored and replaced. Math.Min caps the value
                // at 100 in case more areas are counted than the initial total.
                percent = Math.Min(Math.Ceiling(calculatedPercentValue), 100);

                // Why Dispatcher.Invoke? When projectLoadingProgressBar.Update is called too many times back to back, it generates UI level tasks too fast and the UI hangs until the tasks complete.

                Dispatcher.Invoke(DispatcherPriority.Background, new SendOrPostCallback(delegate
                {
                    // Dispatcher.Invoke is synchronous, so the loading thread waits for each
                    // update. That throttles the flood of updates the existing note describes.
                    projectLoadingProgressBar.Update(message, percent);
                }), null);
            }
        }

        private string SetValidFileExtension(string fileNameWithExtension)
        {
            // Path.ChangeExtension replaces any existing extension, or appends one when there is
            // none. For example, "Home.bak" and "Home" both end up as "Home" plus the default
            // project extension.
            return System.IO.Path.ChangeExtension(fileNameWithExtension, ProjectDatabaseFileExtension.GetDefaultExtension());
        }

        #endregion

        private void ClearClipboard()
        {
            // Clears the application-wide clipboard singleton, not just data held by this view
            // model.
            Singleton<Belridor.Gulliver.UIFramework.WpfCore.Clipboard>.Instance.ClearClipboard();
        }

        /// <summary>
        /// Builds the title as app name, optional channel name, version, then postTitle appended
        /// with no separator. For example, app "App", channel "Beta" and version "2.1" with
        /// postTitle " - House" give "App Beta 2.1 - House". For support files, the localized
        /// border marker is prepended.
        /// </summary>
        private void SetWindowTitle(string postTitle, bool isSupportFile = false)
        {
            // Setting up title of the window
            string appTitle = QuantumResiUtilities.GetAppDisplayName();
            // Only packaged installs report a channel name. A blank result leaves the channel out
            // and avoids a double space.
            string channelTitle = QuantumResiUtilities.GetChannelNameForMSIXPackages();
            if (!string.IsNullOrWhiteSpace(channelTitle))
            {
                appTitle += " " + channelTitle;
            }
            appTitle += " " + QuantumResiUtilities.GetAppDisplayVersion();

            // Stored before the title is built, so the yellow border state and the title prefix
            // always agree.
            ShowYellowGUIForSupportFile = isSupportFile;

            // Show  a yellow border around the ShellView to notify the user that the project they opened is Support project.
            if (ShowYellowGUIForSupportFile)
            {
                appTitle = languageManager.GetString(I18NStringKey.ShellView_SupportFileWindowBorder) + appTitle;
            }

            // this below line will notify the prop change
            WindowTitle = appTitle + postTitle;
        }

        private void SetProductName()
        {
            // ProductName mirrors the configured product type's string value. It is refreshed on
            // every open and save, as the caller's comment explains.
            ProductName = BelridorEnum.GetValueString(GulliverConfiguration.Instance.ProductType);
        }

        /// <summary>
        /// Builds the activity report path in the configured report directory. The name is a
        /// product-family prefix, a localized label, the project name, a space, and the product's
        /// customer log extension name, in that order.
        /// </summary>
        private string GetActivityReportFileFullName()
        {

            StringBuilder retVal = new StringBuilder();

            // Set the Prefix
            bool isQSProductType = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();
            // QuantumResi and RadioRa3 projects get one prefix and every other product gets the
            // other.
            retVal.Append(isQSProductType ? customerSupportFilePrefixHWQS : customerSupportFilePrefixQuantum);

            // Set the project name
            string projectName = ApplicationViewModel.Instance.IsInPlaceFirstMode ? ProjectModelView.GetInstance.Name + GulliverConfiguration.Instance.SaveFileExtension : ProjectModelView.GetInstance.CurrentFileName;
            retVal.Append(VisualIdManager.GetManager().GetString(I18NStringKey.ShellViewModel_ActivityReportFileName)).Append(projectName);

            // Set the file type extension
            retVal.Append(" ").Append(GulliverConfiguration.Instance.ProductType.GetCustomerLogFileExtensionName());

            return Path.Combine(GulliverCoreConfiguration.Instance.ActivityReportFileDirectory, retVal.ToString());
        }
        #endregion
        private void ClearRecents()
        {
            // Empties the shared recent-files list. The File menu's recent projects entry follows
            // it through its CollectionChanged subscription.
            MRUManager.RecentFilesCollection.Clear();
        }
        #region Handling of Recover screen visibility

        /// <summary>
        /// Recoverable projects, keyed by the project name read from the recovery database, with
        /// the leftover file as the value. It is filled by SetProjectRecoveryScreenVisibility.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, FileInfo>> FilesToRecover
        {
            get
            {
                return filesToRecover;
            }
        }
        /// <summary>
        /// Change notification is raised only when the value actually changes.
        /// </summary>
        public bool ShowListOfRecoveryFiles
        {
            get
            {
                return showListOfRecoveryFiles;
            }

            set
            {
                if (showListOfRecoveryFiles != value)
                {
                    showListOfRecoveryFiles = value;
                    OnPropertyChanged(nameof(ShowListOfRecoveryFiles));
                }
            }
        }

        /// <summary>
        /// Scans every leftover project file at startup, queues the recoverable ones, and discards
        /// the ones that cannot be recovered. The recovery screen is shown only if at least one
        /// project was queued.
        /// </summary>
        private void SetProjectRecoveryScreenVisibility()
        {
            // If this instance is not the first instance then return. Though the method is called only for first instance
            // There can be an impact if double call is made due to instance detection break.
            if (!CommunicationUtilities.IsFirstInstanceOfApplication)
            {
                return;
            }

            bool needsRecover = false;
            // Cleared first so a repeated call does not list the same project twice.
            FilesToRecover.Clear();
            foreach (string filePath in ProjectFileManager.GetProjectFiles())
            {
                // Every file is visited even after one is found, because the call also discards
                // unrecoverable projects as a side effect.
                if (QueueForRecoveryOrDiscard(filePath))
                {
                    needsRecover = true;
                }
            }

            // If more than one project needs recovery, then show the list of project recovery screen to get the user's input on which project to recover.
            if (FilesToRecover.Count > 1)
            {
                // Assigned to the backing field, so no change notification is raised here. With
                // exactly one queued project the flag stays as it was and the single-project
                // recovery screen applies.
                showListOfRecoveryFiles = true;
            }

            if (needsRecover)
            {
                // The screen flag is bound to the view, so it is set on the UI thread.
                RunOnUIThread(() => ShowProjectRecoveryScreen = true);
            }
        }

        /// <summary>
        /// Queues up the project to be recovered or automatically discards it if it can't be recovered.
        /// </summary>
        /// <param name="fileName">File name of the project to be recovered or discard.</param>
        /// <returns>True if it can be shown to user to ask to recover, otherwise false.</returns>
        private bool QueueForRecoveryOrDiscard(string fileName)
        {
            // Three outcomes. An unknown state leaves the files for the next launch. An available
            // state is queued only if project info can be read. Any other state drops the database
            // and deletes its directory.
            bool availableForRecovery = false;

            FileInfo fileInfo = new FileInfo(fileName);
            // The database name is derived from the file name alone, without the directory.
            string databaseName = GetDatabaseName(fileInfo.Name);

            var recoveryState = GetRecoveryState(fileName);

            if (recoveryState == null)
            {
                // Validation failed. The project is neither queued nor deleted, so it is checked
                // again on the next launch.
                return false;
            }
            else if (recoveryState == ProjectRecoveryState.RecoveryNeeded)
            {
                var projectInfo = ProjectStatusFlags.GetProjectInfoForRecoveryDatabase(fileName);

                // If we can't get project info from the recovery database, then even though project requires recover, we can't recover it. So, no need to queue or discard it.
                if(projectInfo.ProductType != ProductType.Unknown)
                {
                    // Keyed by the stored project name rather than the file name, so the recovery
                    // list shows readable names.
                    FilesToRecover.Add(new KeyValuePair<string, FileInfo>(projectInfo.ProjectName, fileInfo));
                    availableForRecovery = true;
                }
            }
            else
            {
                // Unrecoverable projects are removed in two steps: the project database is
                // dropped, then the folder holding the file is deleted.
                ProjectFileManager.DropProjectDatabase(databaseName);
                deleteDirectory(fileInfo.DirectoryName);
            }
            return availableForRecovery;
        }

        /// <summary>
        /// Gets the recovery state of the project.
        /// </summary>
        /// <param name="filePath">Full path to project file.</param>
        /// <returns>A project's recovery state.</returns>
        private static ProjectRecoveryState? GetRecoveryState(string filePath)
        {
            // Checks run in order. Validation failure returns null, and a version mismatch returns
            // NotRecoverable. Only a project that passes both is asked for its stored recovery
            // flags.
            if (!ProjectFileManager.CanRecoverProject(filePath))
            {
                Log.LogWarning("Project recovery | Could not validate leftover project database {FilePath}; leaving it for the next launch.", filePath);
                return null;
            }

            // Any result other than GUIVersionSame makes the project unrecoverable, whether the database is
            // older or newer than the software. The out values are used only in the log message.
            if (ConversionManager.IsProjectConversionNecessary(out string databaseVersion, out string softwareVersion, out bool isForwardMigration, filePath) != DatabaseVersionManager.VersionComparisonResult.GUIVersionSame)
            {
                Log.LogWarning("Project recovery | Leftover project database {FilePath} has version {DatabaseVersion} but software version is {SoftwareVersion}; it cannot be recovered and will be discarded.", filePath, databaseVersion, softwareVersion);
                return ProjectRecoveryState.NotRecoverable;
            }

            return ProjectStatusFlags.NeedsRecovery(filePath);
        }

        #endregion

        #region System Diagnostics
        private bool FilterMRUListBasedOnCurrentStorageType(object value)
        {
            // Filter predicate for the recent-files view. Each entry's string form is treated as a
            // path and kept only if its extension fits the current storage type.
            return IsValidExtensionForCurrentStorageType(value.ToString());
        }
        /// <summary>
        /// Asks the shade limit and speed alignment commands to re-evaluate CanExecute, so their
        /// menu and button states follow current conditions.
        /// </summary>
        private void CheckIfShadeOperationsEnabled()
        {
            RaiseCanExecuteChanged(SetShadeLimitsCommand);
            RaiseCanExecuteChanged(SetShadeSpeedAlignmentCommand);
        }
        #endregion

        #region Login sequence

        private void SetLoginScreenVisibility()
        {
            // Access is false when there is no login controller. The property is set before the
            // test-mode return, so tests still see the access result.
            this.IsUserAccessAllowedForCurrentProduct = LoginController != null && LoginController.IsUserAllowedToAccessCurrentProduct();

            // Showing error during login operation will result in unit test hang during login due to missing mocks.
            // It should always return true during tests hence no point in writing a mock to bypass the login control to show the feature.
            // Hence disabling license control during tests.
            if (UtilityFunctions.IsInTestMode) return;

            bool shouldLogOutUser = false;
            // Three denial cases. A dummy user just sees the login prompt. An unauthenticated user
            // is warned to log in again. An authenticated user with no entitled products is warned
            // and then logged out.
            if (!IsUserAccessAllowedForCurrentProduct)
            {
                // Check if user needs re-login. else ask the user to contact the Belridor account manager.
                if (UserManager.Instance.IsCurrentUserADummyUser())
                {
                    // Not required to log out this user as they were never logged in. UI should be showing login with message for them to login again.
                }
                else if (!LoginController.IsUserAuthenticated())
                {
                    Log.LogInformation(" User is not authenticated");
                    MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.QualentLogInAgain_Message));
                    // Not required to log out this user as this user is already logged out
                }
                else
                {
                    Log.LogInformation(" User is not authorized.");
                    MessageDialogService.ShowWarning(ViewModelBase.languageManager.GetString(I18NStringKey.NoProductsAssigned_Message));
                    shouldLogOutUser = true;
                }
            }
            else
            {
                Log.LogInformation(" User is authenticated and authorized as well.");
                // Even an authorized user is logged out when FIPS mode is on and usage tracking is
                // not blocked for them. In that state the user sees the FIPS usage-tracking error
                // instead.
                if (MachineData.IsFIPSEnabled() && !UserManager.Instance.GetCurrentUser().IsUsageTrackingBlockedForUser)
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.FIPSModeEnabledForUsageTracking_Message));
                    shouldLogOutUser = true;
                }
            }

            // If user not authenticated or not entitled then log the user out.
            if (shouldLogOutUser)
            {
                // Logout is requested by publishing a UI communication event rather than by
                // calling the login controller directly.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.UIContext, UICommunicationType.Logout, false));
            }
        }
        #endregion
        #region Initialization stuff

        /// <summary>
        /// Checks the three local databases at the same time. Parallel.Invoke waits for all three
        /// and collects every failure into one AggregateException, so one failing database does not
        /// hide another.
        /// </summary>
        private void CheckConnectionToDatabases()
        {
            try
            {
                Parallel.Invoke(
                    () => { DatabaseChecker.CheckDatabase(DatabaseType.CurrentUserSettings); },
                    () => { DatabaseChecker.CheckDatabase(DatabaseType.NotificationCenter); },
                    () => { DatabaseChecker.CheckDatabase(DatabaseType.AppMonitoring); }
                );
            }
            catch (AggregateException aggregateException)
            {
                Log.LogError(aggregateException);

                aggregateException.Flatten();
                string errorMessage = string.Empty;

                // Each inner failure message goes on its own line, and the text starts with a
                // newline. For example, two failures give "\nA\nB".
                aggregateException.InnerExceptions.ToList().ForEach(e => errorMessage += Environment.NewLine + e.Message);
                this.MessageDialogService.ShowError(errorMessage);
            }
        }

        void CloseCallOutPopups()
        {
            // Publishes a request for any open callout popups to close, so this view model needs
            // no reference to them.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.CloseCallOutPopups);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Starts the firmware download only outside test mode, only when the configuration allows
        /// it, and only if at least one available product belongs to the listed families.
        /// </summary>
        void DownloadFirmwareFile()
        {
            IList<ProductType> availableProducts = Singleton<ProductTypeController>.Instance.AvailableProductTypes;

            // Logic for download of file location for new firmware for each new upgrade and enable tool in Qua... World
            if (!UtilityFunctions.IsInTestMode && GulliverConfiguration.Instance.IsFirmwareFileDownloadAllowed)
            {
                bool license = availableProducts.Any(productType => productType.IsQuantumOrMyRoomOrHWQSOrRadioRa3());

                if (license)
                {
                    try
                    {
                        FirmwareFileProvider.Instance.DownloadFirmwareFile();
                    }
                    catch (Exception exception)
                    {
                        // Download failures are logged and swallowed, so a firmware problem never
                        // stops the shell from starting.
                        Log.LogError(exception);
                    }
                }
            }
        }

        void InitializeProjectFileAccessProvider()
        {
            // Hands the provider this view model's UI-thread runner, so its later UI work, such as
            // handling project conversion, runs on the shell's dispatcher.
            Singleton<ProjectFileAccessProvider>.Instance.RunOnUIThread = this.RunOnUIThread;
        }

        #endregion

        #region ISupportFileConsumer members

        /// <summary>
        /// Support-file progress callback. It is posted asynchronously so the producer is not
        /// blocked while the bar redraws.
        /// </summary>
        public void UpdateProgress(int statusPercent, string statusText)
        {
            // Moved the actual call to a new method in order to facilitate unit testing.
            this.RunOnUIThreadAsync(() => UpdateProgressBar(SupportFileProgressBar, statusText, statusPercent));
        }

        /// <summary>
        /// Support-file failure callback, run synchronously on the UI thread. The message box is
        /// suppressed during a cloud push. The bar disposal, modal dialog clearing and
        /// FileOperationInProgress reset always happen, so the shell is never left in a busy state.
        /// </summary>
        public void OnError(Exception ex, SupportFileError supportFileError, SupportFileCreationResult supportFileCreationResult)
        {
            RunOnUIThread(() =>
            {
                if (!IsPushProjectOnCloudOperationInProcess)
                {
                    string errorMessage = ex.Message;
                    // For aggregate failures, the inner exception's message is preferred and a
                    // localized hint to try opening the project is appended. A newline is inserted
                    // only when the message does not already end with one.
                    if (ex is AggregateException aggregateException) // when the input db is pending migration, etc
                    {
                        if (aggregateException.InnerException != null) { errorMessage = aggregateException.InnerException.Message + (aggregateException.InnerException.Message.EndsWith(Environment.NewLine) ? string.Empty : Environment.NewLine) + languageManager.GetString(I18NStringKey.CreateTempProjFileErrorTryOpeningProject); }
                        else { errorMessage = aggregateException.Message + (aggregateException.Message.EndsWith(Environment.NewLine) ? string.Empty : Environment.NewLine) + languageManager.GetString(I18NStringKey.CreateTempProjFileErrorTryOpeningProject); }

                        Log.LogError(ex);
                    }
                    MessageDialogService.ShowError(errorMessage);
                }

                DisposeProgressBar(SupportFileProgressBar);

                // Close the dialog like when we archived successfully.
                UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
                FileOperationInProgress = false;
            });
        }


        public void OnUploadStarted()
        {

        }

        /// <summary>
        /// Success callback. It mirrors OnError's cleanup and shows the saved file path and support
        /// email address, unless a cloud push is running.
        /// </summary>
        public void OnComplete(string filePath, SupportFileCreationResult supportFileCreationResult, SupportFileUploadResult supportFileUploadResult)
        {
            RunOnUIThread(() =>
            {
                DisposeProgressBar(SupportFileProgressBar);
                if (!IsPushProjectOnCloudOperationInProcess)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ShellViewModel_PackagingToSendProject_SucecssMessage, filePath, QuantumResiUtilities.GetSupportEmailAddress()));
                }

                UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
                FileOperationInProgress = false;
            });
        }

        /// <summary>
        /// Occurs when the Customer file generation finished and the file is ready to be sent to the customer.
        /// </summary>
        /// <param name="filePath"></param>
        public void OnCustomerFileGenerationComplete(string filePath)
        {
            RunOnUIThread(() =>
            {
                // Customer report generation also uses the diagnostic animation indicator. It is
                // disposed and nulled, so a later run starts with a fresh one.
                DisposeProgressBar(SupportFileProgressBar);
                systemDiagnosticAnimationIndicator?.Dispose();
                systemDiagnosticAnimationIndicator = null;

                if (!IsPushProjectOnCloudOperationInProcess)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.CustomerReport_CustomerFile_Prep_Finished));
                }
                FileOperationInProgress = false;
            });
        }

        #endregion

        /// <summary>
        /// The collection order is the order of the top-level menus in the menu bar. The whole
        /// collection is replaced rather than edited in place.
        /// </summary>
        private void InitializeMenuItems()
        {
            MenuItems = new ObservableCollection<BelridorMenuItem>
            {

                CreateFileMenu(),

                CreateEditMenu(),

                CreateViewMenu(),

                CreateQuoteMenu(),

                CreateReportsMenu(),

                CreateToolsMenu(),

                CreateHelpMenu()
            };

        }

        /// <summary>
        /// Items marked HiddenInOfflineServerMode are hidden in offline server mode. Recent
        /// projects are appended after the fixed items, between the recent-projects separator and
        /// the exit separator.
        /// </summary>
        private BelridorMenuItem CreateFileMenu()
        {

            var fileMenu = new BelridorMenuItem(MenuItemTypes.File)
            {
                ChildMenuItems =
                {
                    new BelridorMenuItem(MenuItemTypes.New, NewProjectCommand, this) {  HiddenInOfflineServerMode = true},
                    new BelridorMenuItem(MenuItemTypes.Open, OpenProjectCommand, this){  HiddenInOfflineServerMode = true},
                    new BelridorMenuItem(MenuItemTypes.ImportFloorPlans, ImportFloorPlanCommand, this),
                    new BelridorMenuItem(MenuItemTypes.Save, SaveProjectCommand),
                    new BelridorConnectFileMenuItem(MenuItemTypes.SaveWithNotes, SaveWithNotesCommand, this),
                    new BelridorConnectFileMenuItem(MenuItemTypes.ExportToFile, ExportToFileCommand, this),
                    new BelridorMenuItem(MenuItemTypes.SaveAs, SaveAsProjectCommand),
                    new BelridorMenuItem(MenuItemTypes.Close, CloseProjectCommand),
                    new BelridorMenuItem(MenuItemTypes.RecentProjectsSeparator, this) { HiddenInOfflineServerMode = true } //Recent Project Separator
                }
            };

            var recentPlacesItem = new BelridorMenuItem(MenuItemTypes.RecentProjects, this) { HiddenInOfflineServerMode = true };
            fileMenu.ChildMenuItems.Add(recentPlacesItem);
            // Fills the recent projects entry now. The CollectionChanged subscription below keeps
            // it in step with later changes to the recent-files list.
            SetRecentProjectMenuItems(recentPlacesItem);
            MRUManager.RecentFilesCollection.CollectionChanged += RecentFilesCollection_CollectionChanged;
            fileMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ExitSeparator)); //Exit Separator
            fileMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Exit, ExitApplicationCommand));

            return fileMenu;
        }

        private BelridorMenuItem CreateEditMenu()
        {
            var editMenu = new BelridorMenuItem(MenuItemTypes.Edit)
            {
                ChildMenuItems =
                {
                    new BelridorMenuItem(MenuItemTypes.Cut, CutCommand),
                    new BelridorMenuItem(MenuItemTypes.Copy, CopyCommand),
                    new BelridorMenuItem(MenuItemTypes.Paste, PasteCommand),
                    new BelridorMenuItem(MenuItemTypes.PasteSpecial, ShowPasteSpecialPopupCommand)
                }
            };

            return editMenu;
        }


        private BelridorMenuItem CreateViewMenu()
        {

            // The switch-view header is computed once here. Later changes to the application view
            // must update the header separately, for example through
            // GetSwitchToViewMenuItemHeader.
            var viewMenu = new ViewMenuItem()
            {
                ChildMenuItems =
                {
                    new SwitchToViewMenuItem(GetSwitchToViewMenuItemHeader(),this) { Command = SwitchProjectModeCommand},
                    new SwitchToFileBasedViewMenuItem(SwitchBetweenPlaceFirstAndLegacyViewCommand,this),
                    new SwitchWorkFlowMenuItem(SwitchWorkFlowCommand,this)
                }
            };

            return viewMenu;
        }

        internal string GetSwitchToViewMenuItemHeader()
        {
          // Outside the project tree view the header offers ShellView_SwitchToLegacy. In the
          // project tree view it offers ShellView_SwitchToPlacefirst.
          return ApplicationViewModel.Instance.CurrentApplicationView != Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ApplicationView.ProjectTreeView ? 
                Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.ShellView_SwitchToLegacy, null) : Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.ShellView_SwitchToPlacefirst, null);
        }

        private BelridorMenuItem CreateQuoteMenu()
        {
            // The first four items share one command. The QuoteOrDiffModeType parameter selects
            // which quote view it opens: existing revision, change order, update, or diff.
            var quoteMenu = new BelridorMenuItem(MenuItemTypes.Quote)
            {
                ChildMenuItems =
                {
                    new BelridorMenuItem(MenuItemTypes.GenerateQuote, ShowGenerateQuoteAndChangeOrderCommand, QuoteOrDiffModeType.ExistingQuoteRevisionView),
                    new BelridorMenuItem(MenuItemTypes.GenerateChangeOrder, ShowGenerateQuoteAndChangeOrderCommand, QuoteOrDiffModeType.GenerateChangeOrderView),
                    new BelridorMenuItem(MenuItemTypes.UpdateQuotes, ShowGenerateQuoteAndChangeOrderCommand, QuoteOrDiffModeType.UpdateQuoteView),
                    new BelridorMenuItem(MenuItemTypes.SalesforceCreateQuote, ShowGenerateQuoteAndChangeOrderCommand,QuoteOrDiffModeType.DiffView),
                    new BelridorMenuItem(MenuItemTypes.SalesforceManageQuote, SalesforceManageQuoteCommand,true)

                }
            };

            return quoteMenu;
        }
    }
}
