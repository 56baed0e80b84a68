/*
 * Handles the shell's project-conversion and service tasks: moving a server-mode project to the
 * cloud, opening the upgrade, shortcut and firmware dialogs, fetching quote data, checking online
 * services, and finishing the work after an older project is converted. The migration path runs
 * ExecuteMigrationFromOnPremToRegular, then HandleMigrationFromOnPremToRegularProject for the
 * confirmation dialog and the flag change, then ClearPlaceXid. The conversion path wraps a
 * database conversion between StartConversionProgressbar and AfterConversionComplete.
 * UpdateProjectSettingsAndSaveProject then sets the save path, shows messages and picks a save
 * mode. The quote helpers share lazily filled cache fields, and ClearQuoteFieldsOnLogout resets
 * them.
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
    using Belridor.Gulliver.Infrastructure.Services;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.TelsaTra;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.PlaceFirst;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Quotes;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Microsoft.Extensions.Logging;
    using Unity;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Integration Code - Launch At Startup

        #region Migration To Belridor Connect

        /// <summary>
        /// Executes the migration from OnPrem to regular project.
        /// </summary>
        private void ExecuteMigrationFromOnPremToRegular()
        {
            try
            {
                Log.LogInformation("Migration from On-Prem to regular project command executed");
                // Falls back to an empty string when there is no project instance or no save path;
                // the migration handler uses the path only for logging.
                string filePath = ProjectModelView.GetInstance?.ProjectSavePath?? string.Empty;
                if (HandleMigrationFromOnPremToRegularProject(filePath))
                {
                    // The Place XID mapping is cleared only after a confirmed, successful
                    // migration, so a cancelled dialog leaves the server-mode mapping in place.
                    ClearPlaceXid();
                    DaldeVoUtilities.LogAppCenterEvent("Server Mode | Migrated Project To Belridor Cloud");
                    Log.LogInformation("Migration completed successfully");
                    // Raised again here because the handler's own notification happens before the
                    // mapping is cleared.
                    OnPropertyChanged(nameof(IsOnPremProject));
                }
                else
                {
                    Log.LogWarning("Migration was cancelled or failed");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Unexpected error occured while migrating project from Onprem to regular");
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.UPDATE_DEVICE_SETTING_DIALOG_MESSAGE_SAVE_FAILED_CANNOT_SAVE_CORRUPT_FILE), false);
            }

            // This runs after the try/catch whether the migration succeeded, was cancelled or
            // threw, so the title bar is always refreshed through the SaveProject event.
            RunOnUIThread(() =>
            {
                //After Save, we want always to get update the Titlebar to removing Asterix mark
                UICommunicationEventArgs uiCommunicationEventArg = new(UICommunicationType.SaveProject, VersionOperationTypes.MigrateToBelridorConnect);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArg);
            });
        }

        /// <summary>
        /// Clears the Place XID mapping details.
        /// </summary>
        private static void ClearPlaceXid()
        {
            // Deletes the stored details and then writes a fresh record whose PlaceXID is null, so
            // a record with no place mapping remains rather than no record at all.
            OnPremIntegrationDetails.Delete();
            new OnPremIntegrationDetails() { 
                PlaceXID = null
            }.Write();
        }

        /// <summary>
        /// Handles the migration from On-Prem to regular Belridor Connect
        /// </summary>
        /// <param name="filePath">The file path of the project to migrate</param>
        /// <returns>True if migration was successful, false otherwise</returns>
        private bool HandleMigrationFromOnPremToRegularProject(string filePath)
        {
            // Returns false on cancellation or on any exception; the caller treats both the same
            // way and only logs a warning.
            try
            {
                Log.LogInformation("Starting migration from On-Prem server mode to regular Belridor Connect project: {FilePath}", filePath);
                // Show confirmation dialog before proceeding
                Dispatcher.Invoke(() =>
                {
                    // Dispatcher.Invoke runs this block on the UI thread and waits for it to
                    // finish, so the flag check below happens only after the dialog code has
                    // returned.
                    DialogHandle viewHandle = PrepareDialog("ProjectMigrationInformationView");
                    // The refresh event carries no old or new version strings and no database
                    // version, only the trailing true value, which this dialog receives for the
                    // server-mode migration case.
                    var tuple = new ValueTuple<string, string, DatabaseVersion, bool>(null, null, null, true);
                    UICommunicationEventArgs ucea = new(UIContext, UICommunicationType.RefreshProjectMigrationInformationView, tuple);
                    EventMessenger.PublishUICommunicationEvent(ucea);
                    ShowViewAsModalDialog(viewHandle, languageManager.GetString(I18NStringKey.SUPPORT_OLDER_VERSION));
                });
                // The confirmation result is read from this field after the dialog closes; when it
                // is false nothing about the project has been changed yet.
                if (!canMigrateToBelridorConnect)
                {
                    return false;
                }

                // Convert the project to cloud-connected project
                Project.Instance.IsOnPremProject = false;

                // The version history record is written before the PlaceFirst save metadata, and
                // both are tagged with the same private-project migration operation.
                VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.MigrateToBelridorConnect);
                this.SetSaveMetaDataForPlaceFirst(data: VersionOperationTypes.MigrateToBelridorConnect);

                // Both properties depend on the on-premises flag that was just cleared, so
                // bindings must re-read them.
                OnPropertyChanged(nameof(IsProjectCloudSyncEnabled));
                OnPropertyChanged(nameof(IsOnPremProject));


                Log.LogInformation("Migration completed successfully. Changes will be saved with the project.");
                return true;
            }
            catch (Exception ex)
            {
                // Restores the server-mode flag only if it had already been cleared before the
                // failure, so the project is not left half-migrated.
                Log.LogError(ex, "Error occurred during migration from On-Prem to Belridor Connect");
                // Revert the change if it was made
                if (!IsOnPremProject)
                {
                    Project.Instance.IsOnPremProject = true;
                }
                return false;
            }
        }

        #endregion

        private void DisplayQSUpgradeTool(object param)
        {
            // The event is published after the dialog is prepared and before it is shown, so the
            // selection view can initialize its popup state before it appears.
            DialogHandle viewHandle = PrepareDialog("LinkAndDeviceTypeSelectionView");
            UICommunicationEventArgs ucea = new(QuantumResiUIContext.LinkAndDeviceTypeSelectionView, QuantumResiUICommunicationType.OpenLinkAndDeviceTypeSelectionPopup);
            EventMessenger.PublishUICommunicationEvent(ucea);
            ShowViewAsModalDialog(viewHandle, languageManager.GetString(I18NStringKey.LINK_05_MIGRATION_TOOL));
        }

        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.IWP_PREMIUM })]
        public ICommand ShowShortcutDialogCommand { get; private set; }

        /// <summary>
        /// Opened as a modeless dialog, so the shortcut list can stay open while the user keeps
        /// working in the main window.
        /// </summary>
        private void ShowShortcutDialog(object commandArgs)
        {
            DialogHandle handle = PrepareDialog("ShortcutDialog");
            ShowViewAsModelessDialog(handle, languageManager.GetString(I18NStringKey.SHORTCUTKEYS_CONFIGURATION));
        }

        /// <summary>
        /// Gets or sets the upgrade Oblania devices command.
        /// </summary>
        public ICommand UpgradeOblaniaDevicesCommand
        {
            get; private set;
        }

        /// <summary>
        /// Responds to the Upgrade Devices Command execution
        /// </summary>
        /// <param name="param">Optional parameter for the command</param>
        private void UpgradeOblaniaDevices(object param)
        {
            // Stays false if reading the package throws, which sends control to the error message
            // branch.
            bool packageFilePresent = false;
            try
            {
                // Resets the provider before it is read, so the presence check below reflects the
                // current package rather than values left over from an earlier run.
                FirmwareFileProvider.Instance.ResetProperties();
                // A package counts as present only when the package information, its device
                // section and a non-empty package version all exist.
                packageFilePresent = FirmwareFileProvider.Instance.FirmwarePackageInformation != null
                        && FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null
                        && !string.IsNullOrEmpty(FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion);
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
            }
            if (packageFilePresent)
            {
                DialogHandle viewHandle = PrepareDialog("PegasusFirmwareUpgradeWizardView");
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView));
                ShowViewAsModalDialog(viewHandle, languageManager.GetString(I18NStringKey.FIRMWARE_UPGRADE_WIZARD_TITLE));
            }
            else
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.PASSWORD_EXPIRED_DIALOG_MESSAGE), false);
            }
        }

        /// <summary>
        /// Determines whether the project can have Oblania device upgradation or not.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance can upgrade oblania devices; otherwise, <c>false</c>.
        /// </returns>
        private bool CanUpgradeOblaniaDevices(object parameter)
        {
            // Returns true as soon as any processor in any processor system passes
            // IsActivatedClearConnectProcessorWithActivatedDevices; with no open project the
            // command is always disabled.
            if (ProjectExists)
            {
                return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Any(procSystem =>
                {
                    return procSystem.ProcessorModelViewCollection.Any(proc => proc.IsActivatedClearConnectProcessorWithActivatedDevices());
                });
            }
            return false;
        }

        public ICommand SalesforceManageQuoteCommand { get; private set; }
        private void SalesforceManageQuote(object commandArgs)
        {
            // The event is logged before the connectivity check, so the menu selection is recorded
            // even when there is no internet connection.
            DaldeVoUtilities.LogAppCenterEvent("Quote Menu Item Selected", new Dictionary<string, string>{ { "Quote Menu Item", "Manage Quotes" } });
            if (!IsConnectedToInternet)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDialogBoxOnActiveWindow(VisualIdManager.GetManager().GetString(I18NStringKey.NO_INTERNET_CONNECTION_DIALOG_MESSAGE), VisualIdManager.GetManager().GetString(I18NStringKey.OK_BUTTON), CustomDialogButtons.OK, CustomDialogIcons.Warning);
            }
            else
            {
                // The URL comes from the cache when it has been fetched before; otherwise it is
                // fetched synchronously.
                var (manageQuotesUrl, manageQuoteErrorMsg) = GetManageQuotesUrl();
                if (!string.IsNullOrEmpty(manageQuotesUrl))
                {
                    QuantumResiUtilities.StartProcessWithURL(manageQuotesUrl);
                }
                else
                {
                    // A service error message is preferred; the generic manage-quote error is used
                    // only when the fetch returned no message, for example when a cached empty
                    // result is returned.
                    if (string.IsNullOrEmpty(manageQuoteErrorMsg))
                    {
                        manageQuoteErrorMsg = VisualIdManager.GetManager().GetString(I18NStringKey.MANAGE_QUOTE_ERROR_MSG);
                    }
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDialogBoxOnActiveWindow(manageQuoteErrorMsg, VisualIdManager.GetManager().GetString(I18NStringKey.OK_BUTTON), CustomDialogButtons.OK, CustomDialogIcons.Warning);
                }
            }
        }

        /// <summary>
        /// Only a true result is cached. A false or null result causes a new server query on every
        /// call, so a denied permission can later become allowed without logging out.
        /// </summary>
        private async Task<(bool?, string)> CanUserCreateQuote()
        {
            string errorMessage = string.Empty;
            // With a cached true value no call is made, and the error message returned stays
            // empty.
            if (canUserCreateQuote != true)
            {
                (bool isSuccess, string msg) tuple = await SendQuoteManager.GetCanUserCreateQuote();
                canUserCreateQuote = tuple.isSuccess;
                errorMessage = tuple.msg;
            }
            return (canUserCreateQuote, errorMessage);
        }

        /// <summary>
        /// Caches a non-empty URL for later calls; an error message is returned only on the call
        /// that actually queried the server.
        /// </summary>
        private (string url, string message) GetManageQuotesUrl()
        {
            var errorMessage = string.Empty;
            if (string.IsNullOrEmpty(manageQuotesUrl))
            {
                // The async fetch is started on the thread pool and the caller blocks on Result
                // until it completes, so its continuation does not need the thread that is
                // waiting.
                var tuple = Task.Run(async () => await SendQuoteManager.GetManageQuotesUrl(CancellationToken.None)).Result;
                manageQuotesUrl = tuple.Item1;
                errorMessage = tuple.Item2;
            }
            return (manageQuotesUrl, errorMessage);
        }

        /// <summary>
        /// Setting these to null makes the next quote access build a new SendQuoteManager and query
        /// permission and URL again for the next user.
        /// </summary>
        private void ClearQuoteFieldsOnLogout()
        {
            sendQuoteManager = null;
            canUserCreateQuote = null;
            manageQuotesUrl = null;
        }

        /// <summary>
        /// Created lazily on first use with the memory cache service, and created again after a
        /// logout has cleared the field.
        /// </summary>
        private SendQuoteManager SendQuoteManager => sendQuoteManager ??= new(TelsaTraContainer.GetMemoryCacheService());

        private void CheckServicesAvailability()
        {
            // Services are checked only for the Quantum Resi product and only when the internet is
            // reachable; in every other case the method does nothing.
            if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi && RemoteServiceUtilities.GetInternetStatus())
            {
                // The myBelridor check runs synchronously on the calling thread, so its status
                // message appears before the other checks start.
                BelridorServiceConnectionStatus myBelridorServicesConnectionStatus = myBelridorServiceManager.Instance.TroubleShootService();

                if (myBelridorServicesConnectionStatus != BelridorServiceConnectionStatus.CONNECTED)
                {
                    // The dialog text is the localized string attached to the status value through
                    // I18NInformationAttribute.
                    MessageDialogService.ShowInformation(BelridorEnum.GetValueString(myBelridorServicesConnectionStatus, typeof(I18NInformationAttribute)));
                }
                // The remaining services are checked in the background and their results are
                // ignored here; the myBelridor service is filtered out because it was already
                // checked above.
                Task.Factory.StartNew(() =>
                {
                    IEnumerable<IMonitorService> externalServices = ExternalServices.GetAllExternalServicesForCurrentProductType().Where(s => s is not ImyBelridorServiceManager);
                    foreach (IMonitorService service in externalServices)
                    {
                        service.TroubleShootService();
                    }
                });
            }
        }

        /// <summary>
        /// Keeps the text before the first dot, so "Home.v2.db" gives "Home"; a name with no dot
        /// makes IndexOf return -1, and Remove then throws.
        /// </summary>
        private static string GetDatabaseName(string fileName)
        {
            return fileName.Remove(fileName.IndexOf('.'));
        }

        /// <summary>
        /// Returns false when the project has no floor plan support; otherwise any subscriber to
        /// the request event can veto the switch by setting Cancel.
        /// </summary>
        private bool CanSwitchToCanvasView()
        {
            bool canSwitchToCanvasView = false;
            if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan)
            {
                var ucea = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.SwitchToCanvasViewRequested);
                EventMessenger.PublishUICommunicationEvent(ucea);
                // Subscribers handle the event synchronously during the publish call, so Cancel
                // already holds their answer when it is read here.
                canSwitchToCanvasView = !ucea.Cancel;
            }

            return canSwitchToCanvasView;
        }

        private void RemovePropertyChangeListeners()
        {
            if (ProjectExists)
            {
                // The root area listener is removed only for products other than Quantum Resi that
                // have a selected root area parent; the project listener is always removed when a
                // project exists.
                if (GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi && ApplicationViewModel.Instance.SelectedRootAreaParentModelView != null)
                {
                    RemovePropertyChangeListener(RootAreaModelView, RootAreaModelView_PropertyChanged);
                }

                RemovePropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
            }
        }
        #endregion Integration Code - Launch At Startup

        /// <summary>
        /// Shows the post-conversion warnings, points the project at its new save path, runs the
        /// setup dialogs, and finally saves in place, saves as a new file, or does not save.
        /// Cancellation is checked before the save path changes and again before the final dialog
        /// and save.
        /// </summary>
        private void UpdateProjectSettingsAndSaveProject(string filePath, bool shouldShowColorSelection, ProjectConversionResult projectConversionResult, CancellationToken cancellationToken = default)
        {           
            // In the conversion result, useUpdatedFilePath marks a project that was actually
            // converted; the converted-file naming and saving below depend on it.
            bool isConvertedProject = projectConversionResult.useUpdatedFilePath;
            bool isCloudConnectedProject = IsCloudConnectedProject();
            ShowCorruptedImageWarningIfAny();
            ShowPostConversionInformationMessageIfAny();
            var directoryName = Path.GetDirectoryName(filePath);
            // Only a converted project that is not cloud-connected gets a new default file name;
            // in every other case the original name is kept in the original directory.
            var fileName = GetFileName(filePath, isConvertedProject, isCloudConnectedProject);
            var newPath = Path.Combine(directoryName, fileName);
            Log.LogInformation("File path updated after conversion to \r\n{NewPath}", newPath);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // The save path is set before the save metadata and the later dialogs, since
            // SaveProjectPostConversion and the metadata use the current file name.
            SetProjectSavePath(newPath, fileName, cancellationToken);
            SetSaveMetaDataPostConversion(isConvertedProject);

            if (BacnetUtility.RequireFlexibleBacnetConversion() == true)
            {
                ShowFlexibleBacnetConversionMessage();
            }
            if (shouldShowColorSelection)
            {
                AllowUserToSelectColorAndOtherProperties();
            }
            ShowProjectSettingWizardForGulliverDB();
            ShowALCRMessage();

            string message = GetPostConversionMessage(projectConversionResult);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // This flag must be set before the dialog result and the save step below, because both
            // of them read IsHydraMigrationRequired.
            ApplicationViewModel.Instance.IsHydraMigrationRequired = HasMinimumDBVersionForProjectMigration(projectConversionResult.oldDBVersion);
            CustomDialogResults result = GetPostConversionMessageDialogResult(isCloudConnectedProject, message);
            // The recent-files list gets the path the user opened, not the renamed conversion
            // path.
            UpdateMRUList(filePath);
            // Only Yes selects the save-as branch; the No result given for templated
            // projects never does.
            SaveProjectPostConversion(isConvertedProject, result == CustomDialogResults.Yes);
        }

        private string GetFileName(string filePath, bool isConvertedProject, bool isCloudConnectedProject)
        {
            // Worked cases: not converted gives the original name; converted and cloud-connected
            // gives the original name; converted and not cloud-connected gives the default
            // converted name.
            return (!isConvertedProject || isCloudConnectedProject) ? Path.GetFileName(filePath) : GetDefaultFileNameForConvertedProject(Path.GetFileName(filePath));
        }

        /// <summary>
        /// The in-place save takes priority. Save-as is reached only when the in-place conditions
        /// fail and the dialog result asked for it; otherwise nothing is saved here.
        /// </summary>
        private void SaveProjectPostConversion(bool isConvertedProject, bool shouldSaveAsProject)
        {
            //Only for Older projects, if customer selects the save project button the project need to be get saved
            if (ApplicationViewModel.Instance.IsOlderOrLocalProject && isConvertedProject && !ApplicationViewModel.Instance.IsHydraMigrationRequired)
            {
                Project.SaveProject(true, true);
            }
            else if (shouldSaveAsProject)
            {
                // The target path depends on whether PlaceFirst mode is on and on the current file
                // name at the time of the call.
                string filePath = PlaceFirstUtilities.GetConversionFilePath(ApplicationViewModel.Instance.IsInPlaceFirstMode, ProjectModelView.GetInstance.CurrentFileName);
                // The save runs synchronously, and SetProjectSavePathAfterSave is handed over as
                // the after-save callback to record the new location.
                IProjectSaveService fileSaveService = ProjectSaveServiceStrategy.GetProjectFileSaveService(new SaveProjectParameter()
                {
                    FilePath = filePath,
                    IsAsync = false,
                    AfterSaveProject = SetProjectSavePathAfterSave
                });
                fileSaveService.SaveNewProject();
            }
        }

        private string GetPostConversionMessage(ProjectConversionResult projectConversionResult)
        {
            string message;

            //Show the message only when there was a conversion
            if (projectConversionResult.oldVersion != null && projectConversionResult.newVersion != null &&
                !(projectConversionResult.oldVersion as string).Equals(projectConversionResult.newVersion as string))
            {
                message = languageManager.GetString(I18NStringKey.PROJECT_CONVERTION_DONE_WITH_OLD_AND_NEW_VERSION_MESSAGE, projectConversionResult.oldVersion, projectConversionResult.newVersion);
            }
            else
            {
                message = languageManager.GetString(I18NStringKey.PROJECT_CONVERTION_DONE_MESSAGE);
            }

            return message;
        }

        private CustomDialogResults GetPostConversionMessageDialogResult(bool isCloudConnectedProject, string message)
        {
            CustomDialogResults result;
            //If Templated project, clicking yes would show the error
            if (ApplicationViewModel.Instance.IsTemplatedProject)
            {
                result = CustomDialogResults.No;
            }
            else if (isCloudConnectedProject && !ApplicationViewModel.Instance.IsHydraMigrationRequired)
            {
                result = CustomDialogResults.Yes;
            }
            else
            {
                result = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
            }

            return result;
        }

        private bool HasMinimumDBVersionForProjectMigration(string oldDBVersion)
        {
            bool hasMinimumDBVersionForProjectMigration = false;

            // An empty or null version means no migration is needed.
            if (!string.IsNullOrEmpty(oldDBVersion))
            {
                // Expects three dot-separated parts: "9.3.120" becomes DatabaseVersion(9, 3, 120).
                // Fewer parts, non-numeric parts, or values above the byte or ushort range make
                // parsing throw.
                string[] stringdbversion = oldDBVersion.Split('.');
                if (ProjectTypeConversionManager.HasMinimumDBVersionForProjectMigration(new DatabaseVersion(byte.Parse(stringdbversion[0]), byte.Parse(stringdbversion[1]), ushort.Parse(stringdbversion[2]))))
                {
                    hasMinimumDBVersionForProjectMigration = true;
                }
            }

            return hasMinimumDBVersionForProjectMigration;
        }

        /// <summary>
        /// For a local project that was also converted, both metadata calls run, with the cloud
        /// migration call first and the local import call second.
        /// </summary>
        private void SetSaveMetaDataPostConversion(bool isConvertedProject)
        {
            //set the save meta data post conversion opertation in UploadMetaDataPreparationService and PlaceProjectFlow,
            //Message Sending will be before the project SaveAs call, 
            //supposed to send the file name before conversion
            if (ApplicationViewModel.Instance.IsLocalProject)
            {
                // The file name is recorded before the later save-as, so the upload metadata
                // carries the name from before the conversion.
                UploadMetaDataPreparationService.FileName = ProjectModelView.GetInstance.CurrentFileName;

                SetSaveMetaDataForPlaceFirst(data: VersionOperationTypes.MigrateToBelridorConnect);
            }

            if (isConvertedProject)
            {
                SetSaveMetaDataForPlaceFirst(data: VersionOperationTypes.ImportLocalFile);
            }
        }

        private void ShowALCRMessage()
        {
            // Do not show the message for Automated test runs
            if (UtilityFunctions.IsInTestMode)
            {
                return;
            }
            bool showALCRMessage = false;
            // The stored query counts emergency switch legs that need an ALCR; any count above
            // zero shows the message, and the provider is disposed before the message appears.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EmergencySwitchLegsWhichNeedALCR"))
            {
                if (dbProvider.ExecuteInt32Scalar() > 0)
                {
                    showALCRMessage = true;
                }
            }
            if (showALCRMessage)
            {
                ApplicationViewModel.ShowALCRsMessage(true);
            }
        }

        private void AfterConversionComplete()
        {
            // The progress bar is closed and the step handler removed here; without this, each
            // conversion would add another subscription to the handler.
            DisposeProgressBar(ConversionProgressBar);
            DatabaseVersionManager.OnConversionStepCompleted -= DatabaseVersionManager_OnConversionStepCompleted;
            // Clears pooled connections once conversion is finished, so later opens start on fresh
            // connections to the converted file.
            ProjectFileManager.ClearConnectionPool();
        }

        private void StartConversionProgressbar(string oldVersion = null, string newVersion = null)
        {
            // The bar is created, its step handler subscribed and the bar shown on the UI thread;
            // AfterConversionComplete reverses these steps.
            RunOnUIThread(() =>
            {
                ConversionProgressBar = new ProjectFileOperationsProgressBar();
                // Closing the bar runs AbortProjectLoadCommand, so the user can stop loading the
                // project while conversion is still running.
                ConversionProgressBar.CloseProgressBarCommand = AbortProjectLoadCommand;
                string message;
                // The generic converting message is used unless both versions are known.
                if (oldVersion == null || newVersion == null)
                {
                    message = languageManager.GetString(I18NStringKey.CONVERTING_SOFTWARE_VERSION);
                }
                else
                {
                    message = languageManager.GetString(I18NStringKey.PROJECT_CONVERT_MESSAGE, oldVersion, newVersion);
                }
                ShowProgressBar(ConversionProgressBar, message + "  - ");
                DatabaseVersionManager.OnConversionStepCompleted += DatabaseVersionManager_OnConversionStepCompleted;
            });
        }
    }
}
