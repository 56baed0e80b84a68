/*
 * Turns shell menu commands into modal dialogs, published UI events, product-type and screen-mode
 * changes, and browser launches. Most commands follow one pattern: the handler prepares a named
 * dialog with PrepareDialog, may publish an event for that dialog, and then shows it modally with
 * a localized title. A matching Can method gates the command on FileOperationInProgress,
 * ProjectExists and user access. Switching between place-first and file-based views changes the
 * ApplicationViewModel.Instance screen mode, which is shared across the application, then
 * relaunches sync and re-evaluates the project commands. Project repair captures the product type,
 * templated system and save path, closes and restores the project, migrates and saves it, and
 * always closes the project at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main.Training;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// View Model for the Shell View
    /// </summary>
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        /// <summary>
        /// Shows the paste special popup.
        /// </summary>
        /// <param name="parameter">Modelview parameter.</param>
        private void ShowPasteSpecialPopup(object parameter)
        {
            // The popup is requested through the event messenger rather than shown here. The event
            // is tagged with currentlySelectedUIContext and carries the parameter unchanged as its
            // data.
            UICommunicationEventArgs cargs = new UICommunicationEventArgs(currentlySelectedUIContext, (UICommunicationType)QuantumResiUICommunicationType.ShowPasteSpecialPopup, parameter);
            EventMessenger.PublishUICommunicationEvent(cargs);
        }

        #region Commands

        #region ShowEditIntegrationCommandSetsCommand Command
        /// <summary>
        /// Gets the show Edit Integration CommandSets command.
        /// </summary>
        public ICommand ShowEditIntegrationCommandSetsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Executed on invoking a ShowEditIntegrationCommandSetsCommand.
        /// </summary>
        /// <param name="commandArgs">command arguments.</param>
        private void ShowEditIntegrationCommandSets(Object commandArgs)
        {

            // Order matters here: the dialog is prepared first, the tab choice is published next,
            // and the modal is shown last, so the tab selection is sent while the dialog exists
            // but before it is displayed.
            DialogHandle dialogHandle = PrepareDialog("ConfigureIntegrationMainView");


            UIEventArgs uiEventArgs = null;

            // IsQuantumResiOrRadioRa3 picks the starting tab. For the product types it matches,
            // the dialog opens on TelnetLogins. Every other product type, including None, opens on
            // Integration.
            if(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                uiEventArgs = new UIEventArgs(UIContext, ConfigureIntegrationTab.TelnetLogins);
            }
            else
            {
                uiEventArgs = new UIEventArgs(UIContext, ConfigureIntegrationTab.Integration);
            }
                
            // The tab choice travels as an ObjectSelectedEvent that carries this view model's
            // UIContext, not the currently selected context used by the paste popup.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

            // Passing false is the same choice made for the BACnet, user preference and project
            // information dialogs.
            this.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.IntegrationProperties), false);
        }
        #endregion ShowEditIntegrationCommandSetsCommand Command

        #region ShowEditBACnetIntegrationCommandSetsCommand Command
        /// <summary>
        /// Gets the show Edit BACnet Integration CommandSets command.
        /// </summary>
        public ICommand ShowEditBACnetIntegrationCommandSetsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Executed on invoking a ShowEditBACnetIntegrationCommandSetsCommand.
        /// </summary>
        /// <param name="commandArgs">command arguments.</param>
        private void ShowEditBACnetIntegrationCommandSets(Object commandArgs)
        {

            // Unlike the plain integration command, the BACnet dialog is shown straight after
            // preparation, with no tab-selection event.
            DialogHandle dialogHandle = PrepareDialog("ConfigureBACnetIntegrationMainView");
            this.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.BACnetIntegrationHeader), false);
        }
        #endregion ShowEditBACnetIntegrationCommandSetsCommand Command

        /// <summary>
        /// Check if the integration command sets can be edited. Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandargs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanShowEditIntegrationCommandSets(Object commandargs)
        {
            // This dialog is disabled while any file operation runs or when no project is open.
            // FileOperationInProgress is set during repair, so the dialog cannot open mid-repair.
            return !FileOperationInProgress && ProjectExists;
        }

        /// <summary>
        /// Check if the BACnet integration command sets can be edited. Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandargs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanShowEditBACnetIntegrationCommandSets(Object commandargs)
        {
            // This uses the same gate as CanShowEditIntegrationCommandSets. Keeping the two
            // identical keeps both integration menu items enabled and disabled together.
            return !FileOperationInProgress && ProjectExists;
        }

        /// <summary>
        /// Check if project extraction is to be allowed Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandargs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanExtractDatabase(Object commandargs)
        {
            // Can extract database only if we can also save database.
            return !FileOperationInProgress && IsDatabaseSaveAllowed && IsUserAccessAllowedForCurrentProduct;
        }

        /// <summary>
        /// Check if DALI Parameter values extraction is allowed Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandargs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanExtractDALIParameterValues(Object commandargs)
        {
            // DALI extraction needs only an open project and no running file operation. Unlike
            // database extraction, it ignores IsDatabaseSaveAllowed and user access.
            return (ProjectExists && !FileOperationInProgress);
        }

        #region ShowUserPreferenceCommand Command
        /// <summary>
        /// Gets the show UserPreference command.
        /// </summary>
        public ICommand ShowUserPreferenceCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Executed on invoking a ShowUserPreferenceCommand.
        /// </summary>
        /// <param name="commandArgs">command arguments.</param>
        private void ShowUserPreference(Object commandArgs)
        {
            // Two events bracket PrepareDialog. PrepareProjectPropertiesWizard is published before
            // the dialog is prepared, and ProjectPropertiesOpened after preparation but before the
            // modal is shown. Neither event carries a UI context.
            UICommunicationEventArgs cargs = new UICommunicationEventArgs(QuantumResiUICommunicationType.PrepareProjectPropertiesWizard);
            EventMessenger.PublishUICommunicationEvent(cargs);

            DialogHandle dialogHandle = PrepareDialog("ProjectProperties");
            cargs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ProjectPropertiesOpened);
            EventMessenger.PublishUICommunicationEvent(cargs);

            // The window title comes from the SystemSettings string key, not a key named after
            // user preferences.
            this.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.SystemSettings), false);
        }

        /// <summary>
        /// Check if project information window is to be allowed Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandArgs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanShowUserPreference(Object commandArgs)
        {
            // Unlike most gates here, this one does not need an open project. It needs only a
            // product type other than Unknown and user access for that product, so it can be enabled
            // before any project is loaded.
            return (GulliverConfiguration.Instance.ProductType != ProductType.Unknown && IsUserAccessAllowedForCurrentProduct);
        }
        #endregion ShowUserPreferenceCommand Command

        #region SwitchBetweenPlaceFirstAndLegacyViewCommand Commands
        /// <summary>
        /// Gets the SwitchBetweenPlaceFirstAndLegacyViewCommand Command
        /// </summary>
        public ICommand SwitchBetweenPlaceFirstAndLegacyViewCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Switch between place-first and legacy modes
        /// </summary>
        /// <param name="commandArgs">Not used.</param>
        private void SwitchBetweenLegacyAndPlaceFirstMode(object commandArgs)
        {
            // The current screen mode decides the direction. CreateNewProjectFromFileBased means
            // the file-based view is active, so the command goes to place-first; any other mode
            // goes to file-based. For example, from mode None, SwitchToFileBasedView sets
            // CreateNewProjectFromFileBased, so the next invocation switches back.
            if (ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode == WelcomeAndProductSelectionScreenMode.CreateNewProjectFromFileBased)
            {
                // If switching to place-first view, remove all project data except the file name.
                SwitchToPlaceFirstView(true);
            }
            else
            {
                // Delete all project data and file name.
                SwitchToFileBasedView();

                // Remove the product type when coming to the welcome page after the view switch from Place-First to file-based view.
                if (ShowWelcomeScreen)
                {
                    // ShowWelcomeScreen is read only after SwitchToFileBasedView has changed the
                    // screen mode. The product type is reset for single-product access only when
                    // the welcome screen is the one to be shown.
                    Singleton<ProductTypeController>.Instance.SetProductTypeForSingleProductAccess();
                }
            }
            // Both directions end by relaunching the sync service and raising CanExecute for the
            // project commands, because the new mode changes which gates, such as
            // CanSwitchProjectMode, pass.
            LaunchConnectSyncService();
            RaiseCanExecuteEventForProjectCommands();
        }

        /// <summary>
        /// logAppCenterEvent is true from the switch command and false from ShowPlaces, so only the
        /// explicit view switch records a monitoring event.
        /// </summary>
        private void SwitchToPlaceFirstView(bool logAppCenterEvent)
        {
            Log.LogInformation("Place-first | Switching to Belridor Connect view.");
            // If switching to place-first view, remove all project data except the file name.
            ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.None;
            // SetShowProjectCreationOption(false) mirrors the true call in SwitchToFileBasedView.
            // Each mode value must stay paired with its creation-option setting.
            SetShowProjectCreationOption(false);

            if (logAppCenterEvent)
            {
                DaldeVoUtilities.LogAppCenterEvent("Switch From Legacy View To Place First");
            }
        }

        /// <summary>
        /// Unlike the place-first switch, this path always records the monitoring event; it has no
        /// flag to suppress it.
        /// </summary>
        private void SwitchToFileBasedView()
        {
            Log.LogInformation("Place-First | Switching to File based view.");
            // Delete all project data and file name.
            ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.CreateNewProjectFromFileBased;
            SetShowProjectCreationOption(true);
            DaldeVoUtilities.LogAppCenterEvent("Switch From Place First To Legacy View");
        }

        /// <summary>
        /// Check if switching is allowed.
        /// </summary>
        /// <param name="commandArgs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanSwitchProjectMode(Object commandArgs)
        {
            // Switching needs the project-information gate (an open project and no file operation)
            // and no view transition in progress. If either fails, the result is false without
            // looking at processors.
            if (CanShowProjectInformation(commandArgs) && !viewTransitionInProgress)
            {
                // Check if any processor is in a mid-update. In such a case, switching should not be allowed.
                if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.FileBased)
                {
                    // In the file-based view, the switch is blocked if any processor in any
                    // processor system reports CanUpdateBeCancelled as false. For example, with
                    // two systems and five processors, one processor that cannot cancel its update
                    // disables the command. Other views skip this scan and allow the switch.
                    return !ProjectModelView.GetInstance.ProcessorSystemsCollection.Any(
                        processorSystem => processorSystem.ProcessorModelViewCollection.Any(
                            processor => !processor.CanUpdateBeCancelled));
                }
                return true;
            }

            return false;
        }
        #endregion SwitchBetweenPlaceFirstAndLegacyViewCommand Commands

        #region ShowPlaceCommand Commands
        /// <summary>
        /// Gets the ShowPlaceCommand Command
        /// </summary>
        public ICommand ShowPlacesCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// switches to welcome screen of place-First 
        /// </summary>
        /// <param name="commandArgs">The command arguments.</param>
        private void ShowPlaces(Object commandArgs)
        {
            // Passing false changes the screen mode and creation option without recording the
            // monitoring event.
            SwitchToPlaceFirstView(false);
        }
        #endregion ShowPlaceCommand Commands

        /// <summary>
        /// On workflow type updates
        /// </summary>
        /// <param name="args">workflow UI comm events</param>
        private void OnWorkflowTypeSelected(UICommunicationEventArgs args)
        {
            // Screens and menus refresh on every workflow selection, even in test mode. Only the
            // sync launch is skipped when UtilityFunctions.IsInTestMode is true.
            this.RefreshScreensAndMenus();

            if (!UtilityFunctions.IsInTestMode)
            {
                WorkFlowType wftype;
                var temp = args.Data;
                // The data is type-checked before unboxing, so an event with null or other data is
                // ignored without an exception. Only WorkFlowType.System launches the sync
                // service.
                if (temp is WorkFlowType)
                {
                    wftype = (WorkFlowType)temp;
                    if (wftype == WorkFlowType.System)
                    {
                        LaunchConnectSyncService();
                    }
                }
            }
        }

        /// <summary>
        /// Switch to select product screen when the project mode is real time and connected is lost with the processor.
        /// </summary>
        /// <param name="args">Event arguments containing the event data.</param>
        private void OnExitingRealTimeMode(UICommunicationEventArgs args)
        {
            // Nothing happens unless a templated system is in live edit; otherwise the event
            // passes through untouched.
            if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
            {
                // Convert.ToBoolean turns null data into false. Missing data therefore means no
                // error is raised, and CloseProject receives true.
                bool shouldRaiseError = Convert.ToBoolean(args.Data);

                // When closing succeeds, the place screen is refreshed with PlaceFirstScreen as
                // its data, and OnProjectOpening then clears IsProjectLoading. When closing fails,
                // setting args.Cancel signals the publisher to stop its switch.
                if (CloseProject(!shouldRaiseError))
                {
                    // Switch to New Project wizard.
                    var newEventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen,
                        data: PlaceFirstUtilities.PlaceFirstScreen);
                    EventMessenger.PublishUICommunicationEvent(newEventArgs);
                }
                else
                {
                    // We should not proceed further as the project switch is cancelled by the user on save prompt.
                    args.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Refresh the Screens and Process Menu based on selections.
        /// </summary>
        private void RefreshScreensAndMenus()
        {
            // Change notifications are raised for the four screen-visibility properties so
            // bindings read them again. None of their values are set here.
            OnPropertyChanged(nameof(ShowPlaceFirstProjectScreen));
            OnPropertyChanged(nameof(ShowPlaceFirstWorkflowScreen));
            OnPropertyChanged(nameof(ShowWelcomeScreen));
            OnPropertyChanged(nameof(ShowProductSelectionScreen));
        }


        /// <summary>
        /// create and close project on ProjectOpening UI Communication event
        /// </summary>
        /// <param name="args">Event arguments containing the event data.</param>
        private void OnProjectOpening(UICommunicationEventArgs args)
        {
            // A RefreshPlaceScreen event always clears the loading flag, including the one
            // published by OnExitingRealTimeMode after a successful close.
            if (args.UICommunicationType == UICommunicationType.RefreshPlaceScreen)
            {
                IsProjectLoading = false;
            }

            if (args.UICommunicationType == UICommunicationType.ProjectOpening)
            {
                // Data must be a (bool, ProductType) tuple; any other shape leaves
                // IsProjectLoading unchanged. The product type is applied only when loading
                // starts. For example, (true, P) sets the loading flag and product type P, while
                // (false, P) only clears the flag.
                if (args.Data is (bool isProjectLoading, ProductType productType))
                {
                    IsProjectLoading = isProjectLoading;
                    if (isProjectLoading)
                    {
                        Singleton<ProductTypeController>.Instance.SetProductType(productType);
                    }
                }
            }
        }

        #region SwitchWorkFlowCommand Command

        /// <summary>
        /// Gets the SwitchWorkFlowCommand
        /// </summary>
        public ICommand SwitchWorkFlowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// On Switching Workflow
        /// switching the work flow will bring back to the get start screen.
        /// </summary>
        /// <param name="commandArgs">command arguments</param>
        private void OnSwitchWorkFlow(Object commandArgs)
        {
            //Reset the workflow and product type
            Singleton<ProductTypeController>.Instance.WorkFlowController.SelectedWorkFlowType = WorkFlowType.None;
            // Workflow type and screen mode are reset to None and the product type to Unknown here. The
            // creation-option field is written directly instead of through
            // SetShowProjectCreationOption.
            ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.None;
            GulliverConfiguration.Instance.SetProductType(ProductType.Unknown);
            showProjectCreationOptionInPlaceFirst = false;
            // RefreshPlaceFirstMode runs last so that it sees all four resets.
            RefreshPlaceFirstMode();
        }
        #endregion

        #region ShowProjectInformationCommand Command

        /// <summary>
        /// Gets the ShowProjectInformationCommand
        /// </summary>
        public ICommand ShowProjectInformationCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// On invoking show project information command
        /// </summary>
        /// <param name="commandArgs">command arguments</param>
        private void ShowProjectInformation(Object commandArgs)
        {
            DialogHandle dialogHandle = PrepareDialog("ProjectInformationMainView");

            // EnableNewProjectSettings is published with true in this view model's UI context,
            // between preparing and showing the dialog.
            UICommunicationEventArgs cargs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.EnableNewProjectSettings, true);
            EventMessenger.PublishUICommunicationEvent(cargs);
            this.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.ProjectInformation), false);

            
        }

        /// <summary>
        /// Check if project information window is to be allowed Can help enable/disable/hide menu item
        /// Initialized up-front to allow invocation from Library of Services
        /// </summary>
        /// <param name="commandArgs">The command arguments.</param>
        /// <returns>True if Command can be executed, else False</returns>
        private bool CanShowProjectInformation(Object commandArgs)
        {
            // Only show project information if a project exists and no file operation is in progress.
            return (!FileOperationInProgress && ProjectExists);
        }
        #endregion ShowProjectInformationCommand Command

        #region ConfigureOnPremCommand
        public ICommand ConfigureOnPremCommand { get; private set; }
        /// <summary>
        /// The parameter is not used; the handler prepares the on-premises server view and shows it
        /// modally.
        /// </summary>
        private void ShowConfigureOnPremDialog(object parameter)
        {
            DialogHandle dialogHandle = PrepareDialog("ConfigureOnPremServerView");

            // Unlike the other dialogs here, this one calls the base ShowViewAsModalDialog with
            // only the handle and the localized title.
            base.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.ConfigureOnPremServerInMainView));
        }
        #endregion

        #region ShowFeatureFlagOverridesCommand Command

        /// <summary>
        /// Gets the feature flag overrides command
        /// </summary>
        public ICommand ShowFeatureFlagOverridesCommand { get; private set; }

        /// <summary>
        /// Handler method for ShowFeatureFlagOverridesCommand command
        /// </summary>
        /// <param name="commandArgs">command arguments</param>
        private void ShowFeatureFlagOverrides(object commandArgs)
        {
            // The flag is checked at execution time. When EarlyAccessFeature is off, invoking the
            // command does nothing instead of showing the dialog.
            if (FeatureFlagType.EarlyAccessFeature.IsFeatureFlagEnabled())
            {
                DialogHandle dialogHandle = PrepareDialog("FeatureFlagOverrideView");
                // The title is a literal string rather than a localized key.
                base.ShowViewAsModalDialog(dialogHandle, "Feature Flag Overrides");
            }
        }

        #endregion ShowFeatureFlagOverridesCommand Command

        #region SaveTrainingFileCommand

        public ICommand SaveTrainingFileCommand { get; private set; }

        private void SaveTrainingFile(object commandArgs)
        {
            // All the work is delegated to SqliteSaveHandler.SaveTrainingFile. No path or project
            // data from this view model is passed.
            SqliteSaveHandler.SaveTrainingFile();
        }

        private bool CanSaveTrainingFile(object commandArgs)
        {
            // Availability follows the shared save gate CanSaveGeneric, called with false.
            return CanSaveGeneric(false);
        }

        #endregion

        #region RepairProjectFileCommand

        /// <summary>
        /// Gets the repair project file command as ICommand Type
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2 })]
        public ICommand RepairProjectFileCommand { get; private set; }

        /// <summary>
        /// Invoked When the button in UI is clicked
        /// </summary>
        /// <param name="commandArgs"> An instance of the class representing the parameters passed</param>
        private void RepairProjectFile(Object commandArgs)
        {
            // The repair proceeds only when CheckIfNeedToSaveBeforeProceeding returns true;
            // otherwise no state changes.
            if (CheckIfNeedToSaveBeforeProceeding())
            {
                // Product type, templated system and save path are captured before CloseProject
                // and re-applied through SetRetainedProjectInformation after it. This lets the
                // migration and the save work on the same project and path.
                ProductType productType = GulliverConfiguration.Instance.ProductType;
                Belridor.Gulliver.TemplateProjectFramework.TemplatedSystem templatedSystem = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem;
                string filePath = GetSaveFilePath();

                CloseProject(false);

                // FileOperationInProgress is set here and cleared in finally. Every gate that
                // tests it disables its command during the repair, and
                // OnProjectStatusChanged(true) reports the project as present.
                FileOperationInProgress = true;
                OnProjectStatusChanged(true);

                SetRetainedProjectInformation(productType, templatedSystem);

                try
                {
                    var version = Assembly.GetExecutingAssembly().GetName().Version;
                    Log.LogInformation("Repairing project file.");

                    // Update project file to make sqlite migration.
                    ProjectDatabaseUpdateManager.UpdateProjectDatabase();

                    // The success message appears after migration but before the save. A failed
                    // save therefore produces a second, separate error message.
                    MessageDialogService.ShowInformation(
                        BelridorI18NReader.GetReader().GetInstance()
                        .GetString(I18NStringKey.ProjectFileRepaired));


                    // The inner try separates save failures from repair failures. A
                    // BelridorException while saving logs and shows the save-after-repair error and
                    // is not rethrown, so the repair-failed message is never shown for a save
                    // problem.
                    try
                    {
                        Log.LogInformation("Saving project after repairing project file.");

                        // The version history record and the place-first save metadata are written
                        // with the same operation type before the file is saved.
                        VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.Repair);
                        SetSaveMetaDataForPlaceFirst(VersionOperationTypes.Repair);

                        // The save targets filePath, which was captured before the project was
                        // closed, so the repaired data overwrites the file that was open.
                        ProjectSaveServiceStrategy.GetProjectFileSaveService(new SaveProjectParameter { FilePath = filePath }).SaveExistingProject();
                    }
                    catch (BelridorException ex)
                    {
                        Log.LogError(ex, "Could not save the project after repair.");

                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.ProjectFileSaveAfterRepairFailed));
                    }
                }
                catch (BelridorException ex)
                {
                    // Only BelridorException is caught. Other exception types propagate after
                    // finally runs. The message joins the repair-failed text and a project-name
                    // status built from the Unnamed and Unknown strings with a newline.
                    Log.LogError(ex, "The file repair has failed. {ExceptionMessage}", ex.Message);
                    MessageDialogService.ShowError(
                        BelridorI18NReader.GetReader().GetInstance()
                        .GetString(I18NStringKey.ProjectFileFailedToRepair)
                        + System.Environment.NewLine
                        + BelridorI18NReader.GetReader().GetInstance()
                        .GetString(I18NStringKey.ProjectNameStatus,
                    languageManager.GetString(I18NStringKey.Unnamed),
                    languageManager.GetString(I18NStringKey.Unknown)));
                }
                finally
                {
                    // Whatever the outcome, the flag is cleared and the project is closed again,
                    // so the repair ends with no project open.
                    FileOperationInProgress = false;
                    CloseProject(false);

                    Log.LogInformation("Closed project after repair.");
                }
            }
        }

        /// <summary>
        /// Set product type and templated system for retaining the project information.
        /// </summary>
        /// <param name="productType">Product Type</param>
        /// <param name="templatedSystem">Content of templated system</param>
        private void SetRetainedProjectInformation(ProductType productType, Gulliver.TemplateProjectFramework.TemplatedSystem templatedSystem)
        {
            // The product type is restored first. The templated system is set only when one was
            // captured, so a null leaves the service's current value in place. SetTemplateProduct
            // then runs for the same product type.
            GulliverConfiguration.Instance.SetProductType(productType);

            if (!(templatedSystem is null))
            {
                TemplatedProjectServicesContainer.GetTemplatedSystemDBService().SetTemplatedSystem(templatedSystem);
            }

            SetTemplateProduct(productType);
        }

        private void ConvertDatabaseToHydra(object userInput)
        {
            // The as-casts turn a missing or wrong-typed argument into null, which skips the
            // update and leaves canMigrateToBelridorConnect unchanged. The migration dialog closes
            // either way.
            var convertDbToHydraArgs = (userInput as UICommunicationEventArgs)?.Data as ConvertDatabaseToHydraEventArgs;

            if (null != convertDbToHydraArgs)
            {
                // The flag is the inverse of ConversionCancelledByUser: cancelling sets it to
                // false, and finishing sets it to true.
                canMigrateToBelridorConnect = !convertDbToHydraArgs.ConversionCancelledByUser;
            }

            CloseDialog("ProjectMigrationInformationView");
        }

        private void SetDeviceAutoFirmwareUpgradeSchedule(object userInput)
        {
            // Data is read as an object array with the enabled flag at index 0 and the time offset
            // in an int at index 1. The values are stored in fields and applied later by
            // UpdateDeviceFirmwareUpgradeScheduleObject.
            var returnParamters = (userInput as UICommunicationEventArgs)?.Data as object[];
            isCCXDeviceAutoFirmwareUpgradeEnabled = (bool)returnParamters[0];
            ccxDeviceAutoFirmwareUpgradeTimeOffset = (int)returnParamters[1];
        }

        /// <summary>
        /// Update the Project Configuration with the Device Firmware Upgrade Schedule in Project Information
        /// </summary>
        private void UpdateDeviceFirmwareUpgradeScheduleObject()
        {
            // Values are written only when a project exists, its first domain has a schedule, and
            // an offset has been stored. Until SetDeviceAutoFirmwareUpgradeSchedule runs, the
            // offset has no value and nothing is written.
            if (ProjectModelView.Project != null &&
                ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule != null &&
                ccxDeviceAutoFirmwareUpgradeTimeOffset.HasValue)
            {
                ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.IsCCXDeviceAutoFirmwareUpgradeEnabled = isCCXDeviceAutoFirmwareUpgradeEnabled;
                ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.CCXDeviceAutoFirmwareUpgradeTimeOffset = ccxDeviceAutoFirmwareUpgradeTimeOffset.Value;
            }
        }

        private string GetFileName(string fileNameSuffix)
        {
            // With CurrentFileName "House.db" and suffix "log", the result is "House_log". When
            // CurrentFileName is null or empty, the project Name is used instead, so a project
            // named "Home" gives "Home_log".
            return string.IsNullOrEmpty(ProjectModelView.GetInstance.CurrentFileName)? $"{ProjectModelView.GetInstance.Name}_{fileNameSuffix}" : $"{Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName)}_{fileNameSuffix}";
        }

        /// <summary>
        /// Handle to check if the menu item should be enabled/disabled
        /// </summary>
        /// <param name="commandArgs">Command Arguments</param>
        /// <returns>Returns whether command can be invoked or not</returns>
        private bool CanRepairProjectFile(Object commandArgs)
        {
            // Repair uses the same gate as the integration dialogs: no file operation running and
            // a project open.
            return !FileOperationInProgress && ProjectExists;
        }
        #endregion RepairProjectFileCommand

        #region HelpContentCommands

        /// <summary>
        ///  Gets or sets the HelpManual Command
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2 })]
        public ICommand HelpManualCommand { get; private set; }

        /// <summary>
        /// Gets the product selection menu command
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2 })]
        public ICommand ProductSelectionMenuCommand { get; private set; }

        /// <summary>
        /// Invoked when the HelpManualcommand is clicked
        /// </summary>
        /// <param name="commandArgs"></param>
        private void OpenHelpManual(Object commandArgs)
        {
            // The address is looked up under the key OnlineTrainingURL from the service connection
            // URL provider, rather than being written into this method.
            string targetUrl = BelridorServiceConnectionUrlProvider.GetConnectionString("OnlineTrainingURL");
            QuantumResiUtilities.StartProcessWithURL(targetUrl);
        }

        private void OpenProductSelection(Object commandArgs)
        {
            // Unlike the help manual command, this opens a fixed address written in the code.
            QuantumResiUtilities.StartProcessWithURL("www.lighting-vendor.example/ledtool");
        }

        /// <summary>
        /// Checks whether online training option should be enabled or not
        /// </summary>
        /// <param name="commandArgs">command parameters</param>
        /// <returns>Returns true if the Help manual option is allowed, else returns false</returns>
        private bool CanOpenHelpManual(Object commandArgs)
        {
            // Only user access for the current product is checked; the help manual does not need
            // an open project.
            return IsUserAccessAllowedForCurrentProduct;
        }

        #endregion

        #region DownloadLatestDesignerCommand

        public ICommand DownloadLatestDesignerCommand { get; private set; }

        /// <summary>
        /// Open a new browser window to the Designer Updates URL
        /// </summary>
        /// <param name="commandArgs">Not used</param>
        private void DownloadLatestDesigner(Object commandArgs)
        {
            // DownloadLatestDesignerUrl is opened through UtilityFunctions, whereas the help
            // commands use QuantumResiUtilities.
            UtilityFunctions.StartProcessWithURL(DownloadLatestDesignerUrl);
        }

        #endregion

        #region ShellViewLoaded command

        /// <summary>
        /// Gets the ShellViewLoaded command.
        /// </summary>
        public ICommand ShellViewLoadedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Invoked while the shell view is getting loaded.
        /// </summary>
        /// <param name="parameter">The argument associated with Framework handler.</param>
        private void ShellViewLoaded(Object parameter)
        {
            
            // When the shell view loads, the only work done is checking service availability.
            CheckServicesAvailability();
            
           
        }

        #endregion ShellViewLoaded command

        #region LedControlCenterCommand Command

        /// <summary>
        /// Gets or sets the LedControlCenterCommand
        /// </summary>
        public ICommand LedControlCenterCommand { get; set; }

        /// <summary>
        /// On Invoking LedControlCenter
        /// </summary>
        /// <param name="args">command arguments.</param>
        private void LedControlCenter(object args)
        {
                // The LED control center address is read from the I18N string table under
                // LedControlCenterURL, not from the service URL provider.
                QuantumResiUtilities.StartProcessWithURL(
                Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LedControlCenterURL));
        }

        /// <summary>
        /// The setter raises a change notification on every assignment, even if the value is
        /// unchanged. CanDisplayQSUpgradeTool reads this property.
        /// </summary>
        public bool IsLinkAndDeviceTypeSelectionViewLoaded
        {
            get
            {
                return isLinkAndDeviceTypeSelectionViewLoaded;
            }
            set
            {
                isLinkAndDeviceTypeSelectionViewLoaded = value;
                OnPropertyChanged(nameof(IsLinkAndDeviceTypeSelectionViewLoaded));
            }
        }
        #endregion LedControlCenterCommand Command

        #region QSUpgradeCommand
        public ICommand QSUpgradeCommand { get; private set; }

        private bool CanDisplayQSUpgradeTool(object commandargs)
        {
            // The QS upgrade tool needs all four conditions: no file operation, an open project,
            // IsMenuEnabled, and the link and device type selection view loaded.
            return !FileOperationInProgress && ProjectExists && IsMenuEnabled && IsLinkAndDeviceTypeSelectionViewLoaded;
        }
        #endregion
        #endregion Commands
    }
}
