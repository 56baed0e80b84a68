/*
 * Drives the main window's project lifecycle. Opening converts the file through the conversion
 * manager, then either runs a fixed chain of post-open handlers, a UI reload and shade and
 * firmware updates, or closes the project when a step fails or the cancellation token fires.
 * Saving goes through a chain of SaveProject overloads: they choose a live-edit upload or a plain
 * save, resolve one file path and hand a parameter object to a save service picked for that path.
 * Migration between cloud-synced and server-hosted modes, place-first preference checks and
 * shade-validation event wiring all share the ApplicationViewModel, PreferenceManager and Project
 * singletons. Dialogs are sent to the UI thread through Dispatcher.Invoke wherever the caller may
 * be a worker thread.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.PlaceFirst;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        //Code will not save the preference value if it already has a valid value
        private void SetUsageTrackingToFalseIfNull()
        {
            // The pattern match fails both when nothing is stored and when the stored value is not
            // a bool, so a stored non-bool value is also overwritten with false.
            if (!(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OptInUsageAnalytics, PreferenceTypes.User) is bool optInUsageAnalyticsPreference))
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.OptInUsageAnalytics, PreferenceTypes.User, false);
            }
        }

        /// <summary>
        /// Decides whether an open may go ahead under place-first rules. Skeleton template
        /// databases and support projects always pass. Otherwise a prompt is shown only to a user
        /// in place-first mode whose preference is an explicit false; a missing or non-bool
        /// preference lets the open proceed. The method returns false only when that prompt is
        /// cancelled.
        /// </summary>
        private bool EnablePlaceFirstIfRequire()
        {
            if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsSkeletonTemplateDB)
            {
                return true;
            }

            if (IsSupportProject())
            {
                return true;
            }

            bool result = true;
            if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                // A stored true, or no stored bool at all, skips the prompt and keeps the result
                // true.
                if (Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsPlaceFirstEnabled, PreferenceTypes.User) is bool isEnabled && !isEnabled)
                {
                    result = AskUserToEnableCloudSyncOrOpenInFileBased();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the user preference holds a bool true; a missing, non-bool or
        /// false value gives false.
        /// </summary>
        private bool IsSupportProject()
        {
            if (Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsSupportProject, PreferenceTypes.User) is bool isBelridorSupportProject && isBelridorSupportProject)
            {
                return isBelridorSupportProject;
            }
            return false;
        }

        /// <summary>
        /// The Template type is chosen only for the MyROOMConnect product with a project-template
        /// or templated-system database loaded. Every other product or database falls through to
        /// Preset. Example: MyROOMConnect with a plain project database gives Preset.
        /// </summary>
        private void SetTemplateProduct(ProductType productType)
        {
            if (productType == ProductType.MyROOMConnect)
            {
                if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB ||
                    TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB)
                {
                    ApplicationViewModel.Instance.MyRoomXCTemplateType = MyRoomXCProductTemplateType.MyRoomXCTemplate;
                    return;
                }
            }
            ApplicationViewModel.Instance.MyRoomXCTemplateType = MyRoomXCProductTemplateType.MyRoomXCPreset;
        }

        /// <summary>
        /// Maps the three-way prompt. Yes keeps file-based opening and changes nothing. No turns
        /// place-first on in the user preferences. Cancel aborts the open. Only Cancel returns
        /// false; any other dialog result returns true without changing anything.
        /// </summary>
        private bool AskUserToEnableCloudSyncOrOpenInFileBased()
        {
            bool result = true;

            var dualStateResult = MessageDialogService.ShowAlternateDualStateMessageBox(
                VisualIdManager.GetManager().GetString(I18NStringKey.CloudApiServices_RemoteServicesPrompt_Title),
                VisualIdManager.GetManager().GetString(I18NStringKey.DatabaseMigration_ConfirmBoxMessageTitle),
                VisualIdManager.GetManager().GetString(I18NStringKey.CloudApiServices_RemoteServicesFileBasedButton),
                VisualIdManager.GetManager().GetString(I18NStringKey.CloudApiServices_RemoteServicesCloudButton),
                false,
                400);

            if (dualStateResult == DualStateDialogResult.Button1)
            {
                Log.LogInformation("Place-first | Remote cloud services disabled. User selected to open file in File-Based view");
            }
            else if (dualStateResult == DualStateDialogResult.Button2)
            {
                Log.LogInformation("Place-first | Remote cloud services disabled. User selected to turn on the cloud service");
                // Update the app preference and the state in view model
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsPlaceFirstEnabled, PreferenceTypes.User, true);
                // Raised by hand after the preference write so that bindings on IsInPlaceFirstMode
                // read the new value.
                ApplicationViewModel.Instance.OnPropertyChanged(nameof(ApplicationViewModel.IsInPlaceFirstMode));
            }
            else if (dualStateResult == DualStateDialogResult.Close)
            {
                Log.LogInformation("Place-first | Remote cloud services disabled. User cancel to open the projects");
                result = false;
            }

            return result;
        }

        //QS-3613 <START>
        private bool ShowDialogueBox(string message)
        {
            // The yes/no warning runs on the dispatcher thread, so this method can serve as the
            // conversion confirmation callback from a worker thread; only an explicit Yes returns
            // true.
            return (Dispatcher.Invoke(() =>
                {
                    return MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning);
                }) == CustomDialogResults.Yes);
        }
        //QS-3613 <END>

        private bool ShowBelridorConnectMigrationConfirmationView(string databaseVersion = null, string softwareVersion = null, DatabaseVersion currentDatabaseVersion = null)
        {
            // Reset before the dialog so that closing it without the view setting the field gives
            // false. The field is read after the synchronous Invoke returns, which happens only
            // once the modal dialog has closed.
            canMigrateToBelridorConnect = false;
            Dispatcher.Invoke(() =>
            {
                DialogHandle dialogHandle = PrepareDialog(nameof(ProjectMigrationInformationView));
                // The tuple reaches the migration view through the UI-communication event, so the
                // view is refreshed with these values before it is shown modally.
                var args = (databaseVersion, softwareVersion, currentDatabaseVersion, ValidationOnProjectOpen.IsOnPremProject());
                var uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, UICommunicationType.RefreshProjectMigrationInformationView, args);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.ProjectMigration_InformationWindowTitle));

            });
            return canMigrateToBelridorConnect;
        }

        /// <summary>
        /// Re-hooks the rules-changed handler. Then, only when the shade validation service is
        /// reachable, it revalidates each shade's fabric model number on the calling thread,
        /// followed by a revalidation of all shades on the UI thread. Shades without fabric info
        /// are skipped.
        /// </summary>
        private void UpdateShadesViaService()
        {
            // False removes the handler and adds it again, so it stays subscribed once however
            // often this runs.
            HandleShadeValidationEvents(false);

            if (ShadeValidationServiceManager.Instance.IsServiceAvailable())
            {
                Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>().ForEach(shadeFixture =>
                {
                    if (shadeFixture.FabricInfo != null)
                    {
                        shadeFixture.FabricInfo.ValidateAndSetFabricModelNumber();
                    }
                });

                RunOnUIThread(() =>
                {
                    Project.Fetch().ReValidateAllShades();
                });
            }
        }

        /// <summary>
        /// Toggles the mode. A server-hosted project is migrated back to regular mode; any other
        /// project is migrated to server mode.
        /// </summary>
        private void HandleMigrateBetweenOnPremAndBelridorConnectCommand(object parameter)
        {
            if (IsOnPremProject)
            {
                ExecuteMigrationFromOnPremToRegular();
                return;
            }
            HandleMigrationToServerMode();

        }

        private void HandleMigrationToServerMode()
        {
            try
            {
                // Any answer but an explicit Yes, including Cancel, returns at once and leaves the
                // project and file untouched.
                if (MessageDialogService.ShowDualStateMessageBox(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ServerModeMigrationInProgressMessage),
                    languageManager.GetString(I18NStringKey.ServerModeMigrationYesMessage),
                    languageManager.GetString(I18NStringKey.ServerModeMigrationCancelMessage),
                    languageManager.GetString(I18NStringKey.AlternateMessageBoxCancel),
                    CustomDialogIcons.Warning) != DualStateDialogResult.Button1)
                {
                    return;
                }
                // The version-history record and the save metadata are written before the save, so
                // the saved file includes both.
                VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.MigrateToServerMode);
                SetSaveMetaDataForPlaceFirst(VersionOperationTypes.MigrateToServerMode);

                // A synchronous save, so the pre-migration state is on disk before the server-mode
                // flag and the GUID change below.
                SaveProject(isAsync: false);

                Project.Instance.IsOnPremProject = true; // explicitly set it to true so that above command dont get processing (Refer QS-18312)
                if (GulliverConfiguration.Instance.ProductType !=  ProductType.MyROOMConnect) // In case of template, we should have same GUID and cloud info for both place-first and on-prem. Refer QS-18312 
                {
                    Project.Fetch().ResetGUIDAndCloudDataForNonTemplatedProject();
                }

                // Clears the save path so the migrated project is no longer tied to its previous
                // file. The two notifications refresh the bindings on the cloud-sync and
                // server-mode flags.
                SetProjectSavePath(string.Empty, string.Empty);
                OnPropertyChanged(nameof(IsProjectCloudSyncEnabled));
                OnPropertyChanged(nameof(IsOnPremProject));

                DaldeVoUtilities.LogAppCenterEvent("Server Mode | Migrated To Server Mode");
                Log.LogInformation("Successfully completed migration to On-Prem mode");
            }
            catch (Exception ex)
            {
                // A failure at any step is logged and reported to the user, and control still
                // reaches the save below.
                Log.LogError(ex, "Error occurred during migration to On-Prem server mode");
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ServerModeMigrationErrorOccuredMessage));
            }

            // Runs after both success and failure, so the project is saved again with whatever
            // state the migration reached.
            SaveProject(isAsync: false);
        }

        private void ShadeServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Status to Up triggers work: shades whose validation state is
            // unknown are revalidated on the UI thread. Other property changes are ignored.
            if ((e.PropertyName == "Status") && ((sender as IShadeValidationServiceManager).Status == ServiceStatus.Up))
            {
                RunOnUIThread(() =>
                {
                    Project.Fetch().ValidateShadesWithUnknownState();
                });
            }
        }

        /// <summary>
        /// Always unsubscribes first. With false it subscribes again, which keeps one subscription
        /// on the static event across repeated calls; with true it leaves the handler removed.
        /// </summary>
        private void HandleShadeValidationEvents(bool IsOnlyUnhookEventHandler)
        {
            ShadeSwitchLeg.ValidationRulesChangeEventHandler -= ShowShadeValidationRulesChangedMessage;

            if (!IsOnlyUnhookEventHandler)
            {
                ShadeSwitchLeg.ValidationRulesChangeEventHandler += ShowShadeValidationRulesChangedMessage;
            }
        }

        /// <summary>
        /// Same remove-then-add pattern on the service singleton's PropertyChanged, so repeated
        /// calls never stack handlers.
        /// </summary>
        private void HookShadeValidationPropertyChange(bool IsOnlyUnhookEventHandler)
        {
            ((INotifyPropertyChanged)ShadeValidationServiceManager.Instance).PropertyChanged -= ShadeServiceManager_PropertyChanged;

            if (!IsOnlyUnhookEventHandler)
            {
                ((INotifyPropertyChanged)ShadeValidationServiceManager.Instance).PropertyChanged += ShadeServiceManager_PropertyChanged;
            }
        }

        private void ShowShadeValidationRulesChangedMessage(object sender, EventArgs e)
        {
            // Unhooks itself before the message, so the notice appears once until
            // HandleShadeValidationEvents(false) hooks it again.
            HandleShadeValidationEvents(true);

            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ShadeValidationRulesChanged));
        }

        /// <summary>
        /// Method that actually execute the open methodology
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private ProjectConversionResult ProceedWithOpen(string filePath, string fileName, bool openAsNew, CancellationToken openToken)
        {
            // Checks the floor plan, then converts the file, then applies guards that close the
            // project and return Failed: a database product the user may not open, server
            // mode with its feature turned off, a project moved to server mode, or a country and
            // voltage mismatch. Last come the post-open handlers and the UI reload. The token is
            // checked between stages; a cancel closes the project but leaves the status the
            // conversion returned.
            var extensionName = Path.GetExtension(filePath);
            var projectDatabasePath = GulliverCoreConfiguration.Instance.GetDatabaseFilePathWRTAppData(ProjectDatabase);
            ValidateFloorplanJsonFiles(extensionName, FpbFileExtension);

            Func<string, bool> confirmConversion;
            // Cloud-connected projects convert without asking; all others get a yes/no warning on
            // the UI thread.
            if (IsCloudConnectedProject())
            {
                confirmConversion = message => true;
            }
            else
            {
                confirmConversion = ShowDialogueBox; //QS-3613
            }

            //try to convert 1.x or 2.x project file to current version
            ProjectConversionResult result = ProjectTypeConversionManager.ProceedWithOpen(
                                                                   filePath,
                                                                   confirmConversion,
                                                                   StartConversionProgressbar,
                                                                   AfterConversionComplete,
                                                                   UpdateProjectSettingsAndSaveProject,
                                                                   openToken, ShowBelridorConnectMigrationConfirmationView);

            // The product type is checked only when the original path is kept, the open did not
            // fail and a database of a known product is open (the first commit compared the product type
            // with a database kind, Official, that no enum holds). A product the user may not open turns the
            // result into Failed instead of throwing.
            if (!result.useUpdatedFilePath &&
                !result.status.IsProjectOpenFailed() &&
                ProjectModelView.OpenedProjectDBType != ProductType.Unknown &&
                !CanOpenDB(Project.GetCurrentDBproductType()))
            {
                result.status = ProjectConversionStatus.Failed;
            }

            bool isOpenSuccessful = true;

            if (result.status.IsProjectOpenNotSucceed())
            {
                // When a failed conversion raised the product's exception type, that exception is
                // reported as a warning and the partly converted working database is deleted.
                // Other failures only close the project.
                if (result.exception is BelridorException belridorException)
                {
                    // QS-4642, some x.x project file can't covert to current version due to any reasons, proccess it and delete converted project  
                    ExceptionProcessor.ProcessException(belridorException, ExceptionSeverity.Warning);

                    // Retry budget for deletion; DeleteProject rethrows if the file still exists
                    // after the retries.
                    var trialIndex = numberOfTrialsForProjectDelete;
                    if (File.Exists(projectDatabasePath))
                    {
                        DeleteProject(projectDatabasePath, trialIndex);
                    }
                }

                isOpenSuccessful = false;
            }

            // From here on, every failure or cancel ends in CloseProject(checkIfNeedToSave: false) and the
            // method returns the result as it stands.
            if (!isOpenSuccessful || openToken.IsCancellationRequested)
            {
                CloseProject(checkIfNeedToSave: false);
            }
            else
            {
                // cancel and new is allowed.
                ModelViewCache.IsReady = true;

                // There is an issue in the previous code, the file path isn't updated when open other projects which possibly have a different file name
                if (!result.useUpdatedFilePath && !openAsNew)
                {
                    SetProjectSavePath(filePath, fileName);
                }

                // load floor image
                if (string.Compare(extensionName, FpbFileExtension, ignoreCase: true) == 0)
                {
                    try
                    {
                        JSONGraphicaItemComposer.Instance.PopulateGraphicalFloorPlan(GulliverConfiguration.Instance.ImageDirectory);//as data will be inmemory so this method need not be called multiple times throughout the class
                        UpdateMRUList(filePath);
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowInformation(ex.Message);
                        isOpenSuccessful = false;
                    }
                }

                if (!isOpenSuccessful || openToken.IsCancellationRequested)
                {
                    CloseProject(checkIfNeedToSave: false);
                }
                else
                {
                    // When the original path is kept and the project is not opened as new, the
                    // save path goes into the MRU list. When it is opened as new, the path is
                    // cleared and the current project name is kept as the initial name.
                    if (!result.useUpdatedFilePath && !openAsNew)
                    {
                        //QS-3308: Need to update MRU.
                        UpdateMRUList(ProjectModelView.GetInstance.ProjectSavePath);
                    }
                    else if (openAsNew)
                    {
                        var initialName = ProjectModelView.GetInstance.Name;
                        SetProjectSavePath(string.Empty, initialName, openToken);
                    }

                    if (openToken.IsCancellationRequested)
                    {
                        CloseProject(checkIfNeedToSave: false);

                    }
                    else
                    {
                        // Server-mode projects need the feature flag. In an offline
                        // unauthenticated session the check is skipped.
                        var isOfflinePlaceFirstProject = IsOfflineUnauthenticatedSession();
                        var isFeatureEnabled = IsOnPremProject && !isOfflinePlaceFirstProject;
                        if (isFeatureEnabled && !FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.Is_Server_Mode_Enabled))
                        {
                            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ServerModeFeatureErrorMessage));
                            CloseProject(checkIfNeedToSave: false);
                            result.status = ProjectConversionStatus.Failed;
                            return result;
                        }

                        // For a project that has moved to server mode, the warning's first button
                        // means cancel and the second opens the cloud version. Only the second
                        // button, which returns No, lets the open continue; any other answer
                        // closes the project.
                        if (ShouldCloseProjectIfMigratedToServer() &&
                            MessageDialogService.ShowDualStateMessageBox(
                                languageManager.GetString(I18NStringKey.ServerMode_MigratedToServerMode_Warning),
                                languageManager.GetString(I18NStringKey.WindowTitle_Warning),
                                languageManager.GetString(I18NStringKey.AlternateMessageBoxCancel),
                                languageManager.GetString(I18NStringKey.ServerMode_OpenCloudVersionButton),
                                CustomDialogIcons.Alert) != DualStateDialogResult.Button2)
                        {
                            CloseProject(checkIfNeedToSave: false);
                            result.status = ProjectConversionStatus.Failed;
                            return result;
                        }

                        // Post-open fix-ups run in this fixed order on the loaded project, and
                        // before the UI reload, so the reloaded views see their results.
                        ProjectOpenedHandler.Handle();
                        ProjectOpenedHandler.HandleNLO();
                        ProjectOpenedHandler.HandleNLOShow();
                        ProjectOpenedHandler.HandleRentableSpace();
                        ProjectOpenedHandler.HandlePDGroupPDIndicatorAssociation();
                        ProjectOpenedHandler.HandlePowerAssignmentReCalculation();
                        if (ProjectModelView.IsMultiSystemSupported)
                        {
                            ProjectOpenedHandler.HandleProcessorSystemAssignment();
                        }

                        // A non-empty result is an error text for the user. The project is then
                        // closed and the open returned as cancelled.
                        string countryCompatibilityResult = ProjectOpenedHandler.HandleProjectCountryCompatibilityWithVoltage();
                        if (!string.IsNullOrEmpty(countryCompatibilityResult))
                        {
                            MessageDialogService.ShowError(countryCompatibilityResult);
                            CloseProject(checkIfNeedToSave: false);
                            result.status = ProjectConversionStatus.Failed;

                            return result;
                        }

                        if (openToken.IsCancellationRequested)
                        {
                            CloseProject(checkIfNeedToSave: false);
                        }
                        else
                        {
                            // CQ-5455 move Reload UI after project open complete, after 2.x and 3.x project convert done.
                            // then any data operation has been done in 2.x/3.x project migration process.
                            Log.LogInformation("Start Reloading UI");
                            // Reloaded only after conversion and every post-open handler have
                            // finished, so the UI shows the migrated data.
                            ReloadUI(isNewProject: false);
                            Log.LogInformation("End Reloading UI");

                            //QS-15419
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                            {
                                UpdateESNDALIStatusForLink();
                            }

                            // Fabric model numbers load only when shade models are available in
                            // the product information.
                            if (ProductInfoHelper.AreShadeModelsAvailable())
                            {
                                ShadeValidationServiceManager.Instance.LoadFabricModelNumbers();
                            }

                            // Schedule Object update safeguard for transferred project.
                            UpdateDeviceFirmwareUpgradeScheduleObject();

                            //QS-20903
                            DxfDrawFactory.ClearInstance();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs only for files whose extension matches FpbFileExtension. A missing image folder
        /// gives a warning, and a missing JSON file gives an information message; any other status
        /// shows nothing. Neither case stops the open, and both dialogs run on the dispatcher
        /// thread.
        /// </summary>
        private void ValidateFloorplanJsonFiles(string fileExtension, string FpbFileExtension)
        {
            if (string.Compare(fileExtension, FpbFileExtension, true) == 0)
            {
                var validateStatus = JSONGraphicaItemComposer.Instance.ValidateFloorPlan(GulliverConfiguration.Instance.ImageDirectory);
                if (validateStatus == FloorPlanJsoanValidationStatus.ImageFolderDoesntExist)
                {
                    Dispatcher.Invoke(() =>
                    {
                        var message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Error_LoadFileLocationJsonFPB);
                        this.MessageDialogService.ShowWarning(message);
                    });
                }
                else if (validateStatus == FloorPlanJsoanValidationStatus.JsonFileDoesntExist)
                {
                    Dispatcher.Invoke(() =>
                    {
                        var message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Error_OpenFileFpbwithatleast1jsonMessage);
                        this.MessageDialogService.ShowInformation(message);
                    });
                }
            }
        }


        /// <summary>
        /// Tries to delete the file. On failure it yields the thread and calls itself again with a
        /// lower count, stopping once the file is gone. If the file still exists after the retries,
        /// the first error is logged and rethrown to the caller.
        /// </summary>
        private static void DeleteProject(string projectPath, int trialIndex)
        {
            try
            {
                // delete project before cancel
                File.Delete(projectPath);
            }
            catch (Exception ex)
            {
                while (trialIndex > 0)
                {
                    Thread.Sleep(0);
                    trialIndex--;
                    DeleteProject(projectPath, trialIndex);
                    if (!File.Exists(projectPath))
                    {
                        break;
                    }
                }

                if (File.Exists(projectPath))
                {
                    Log.LogError(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Bound Save command; the private setter means only this class assigns it.
        /// </summary>
        public ICommand SaveProjectCommand
        {
            get;
            private set;
        }
        public ICommand SaveWithNotesCommand
        {
            get;
            private set;
        }

        public ICommand ShowEasterEggCommand
        {
            get;
            private set;
        }
        public ICommand HideEasterEggCommand
        {
            get;
            private set;
        }
        /// <summary>
        ///save project ...
        /// </summary>
        /// <param name="commandargs"></param>
        private void SaveProject(object commandargs)
        {
            // Handles the Save command. It saves only when ProjectNeedsSave is true and writes
            // place-first save metadata first. Any exception goes to the fatal exception manager
            // and is not rethrown.
            try
            {
                Log.LogInformation("Saving project initiated.");
                if (ProjectNeedsSave)
                {
                    //to user Place First option while saving the project 
                    SetSaveMetaDataForPlaceFirst(VersionOperationTypes.Save);
                    // True picks the asynchronous save through the live-edit or plain routing
                    // overload.
                    SaveProject(true);
                }

            }
            catch (Exception e)
            {
                FatalExceptionManager.HandleFatalException(e);
            }

        }

        private void ShowSaveWithNotesDialog(object commandargs)
        {
            // Opens the save-with-notes dialog modally with a localized title; this method saves
            // nothing itself.
            var dialogHandle = PrepareDialog("SaveWithNotesDialog");
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.SaveWithNotesTitle));
        }

        internal bool CanSaveCore(bool isBaseSaveOperation = false)
        {
            // Common save gate: never while loading and never without access to the current
            // product. A plain Save also needs unsaved changes. Save As needs an open project and
            // no running file operation. Example: a loaded project, access allowed, no changes and
            // no file operation gives Save disabled and Save As enabled.
            return (!IsProjectLoading) && IsUserAccessAllowedForCurrentProduct && (isBaseSaveOperation ? ProjectNeedsSave : (ProjectExists && (!FileOperationInProgress)));
        }

        /// <summary>
        /// Adds blocks for file publishing and activation or deactivation mode on top of
        /// CanSaveCore.
        /// </summary>
        internal bool CanSaveGeneric(bool isBaseSaveOperation = false) => CanSaveCore(isBaseSaveOperation) && !IsFilePublishing && !isInActivationDeactivationMode;

        /// <summary>
        /// determines if the Save command can be executed
        /// </summary>
        /// <param name="commandargs"></param>
        /// <returns></returns>
        private bool CanSaveProject(object commandargs)
        {
            return CanSaveGeneric(isBaseSaveOperation: true);
        }

        /// <summary>
        /// determines if the save as can be executed
        /// </summary>
        /// <param name="commandargs"></param>
        /// <returns></returns>
        private bool CanSaveAsProject(object commandargs)
        {
            return CanSaveGeneric(isBaseSaveOperation: false);
        }

        /// <summary>
        /// is save with notes menu option enabled
        /// </summary>
        private bool CanSaveWithNotes(object commandargs)
        {
            // Follows the Save As gate and is also limited to place-first mode.
            return CanSaveGeneric(isBaseSaveOperation: false) && ApplicationViewModel.Instance.IsInPlaceFirstMode;
        }

        private bool SaveProject(bool isAsync)
        {
            // Templated systems in live edit save with the upload-to-template flag. Every other
            // save passes false for support-file creation.
            if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
            {
                return SaveProjectAfterLiveEdit(isAsync);
            }
            else
            {
                return SaveProject(isAsync, false);
            }
        }

        private bool SaveProjectAfterLiveEdit(bool isAsync)
        {
            return SaveProject(isAsync, false, true);
        }

        private bool SaveProject(bool isAsync, bool saveFromSupportFileCreation, bool uploadToTemplateAfterLiveEdit = false)
        {
            bool result;
            // The path is resolved once and used both to choose between a new and an existing save
            // and as the save target.
            var projectFilePath = GetSaveFilePath();

            var parameters = new SaveProjectParameter
            {
                IsAsync = isAsync,
                AfterSaveProject = !File.Exists(projectFilePath) ? SetProjectSavePathAfterSave : null,
                SaveFromSupportFileCreation = saveFromSupportFileCreation,
                FilePath = projectFilePath,
                UploadLiveEditChangesToTemplate = uploadToTemplateAfterLiveEdit
            };

            // The same existence test picks SaveNewProject or SaveExistingProject on the service
            // chosen for these parameters.
            if (!File.Exists(projectFilePath))
            {
                result = ProjectSaveServiceStrategy.GetProjectFileSaveService(parameters).SaveNewProject();
            }
            else
            {
                result = ProjectSaveServiceStrategy.GetProjectFileSaveService(parameters).SaveExistingProject();
            }

            return result;
        }

        private string GetSaveFilePath()
        {
            // Fallback chain: the place-first path for the project's GUID, then the save path,
            // then the current file name, then the project name; the first non-empty value wins.
            // Example: empty place-first and save paths with a set file name return the file name.
            string filePath = PlaceFirstUtilities.GetPlaceFirstFileSavePath(ApplicationViewModel.Instance.IsInPlaceFirstMode, Project.Fetch().Guid);
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = ProjectModelView.GetInstance.ProjectSavePath;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = ProjectModelView.GetInstance.CurrentFileName;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = ProjectModelView.GetInstance.Name;
            }

            return filePath;
        }
        public ICommand ExportToFileCommand
        {
            get;
            private set;
        }
    }
}
