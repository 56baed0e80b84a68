/*
 * Sets up the main shell: it registers the application's popup dialogs and binds view composers to
 * named screen regions, then builds and tears down project-scoped views in response to UI
 * communication events. The constructor performs only registration, and
 * ConfigureEventSubscriptions wires each event type to a private handler. A new project first gets
 * the project wizard, and the design workspace in "BaseContentRegion" is loaded only when that
 * wizard finishes. An existing project gets the workspace straight away through OnProjectOpen.
 * UnloadContent reverses this on close, and the wizard and dialog handlers create or destroy
 * popups under fixed string keys that must match across handlers.
 */
using System;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.DALIParameterExtraction;
using Belridor.Gulliver.QuantumResi.DatabaseIntegrity;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.QuantumResi.DatabaseMerge;
using Belridor.Gulliver.QuantumResi.MoveSystemCluster;
using Belridor.Gulliver.QuantumResi.ProjectColorSelection;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.QuantumResi.SessionExceptionCache;
using Belridor.Gulliver.QuantumResi.TerminalWindow;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Unity;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride;
using Belridor.Gulliver.QuantumResi.Main.Login;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Composite composer for the IShell view, built on the shell view model; every popup and
    /// region key used here is a string shared with whatever raises the matching dialog or event.
    /// </summary>
    public class ShellViewComposer : CompositeViewComposer<IShell>
    {
        /// <summary>
        /// Composers that need a live instance are injected and attached to regions, while most
        /// dialogs are registered by type only, so their composers are built when a dialog is
        /// requested rather than here.
        /// </summary>
        public ShellViewComposer(ShellViewModel shellViewModel, HelpMeChoose helpMeChoose, ViewComposer<LoginViewModel, LoginView> loginViewComposer, ViewComposer<ProductSelectionViewModel, ProductSelectionView> productSelectionViewComposer, ViewComposer<WorkflowSelectionViewModel, WorkflowSelectionView> workflowSelectionViewComposer, ViewComposer<AccountPrivacySettingsViewModel, AccountPrivacySettingsView> accountPrivacySettingsViewComposer, UserProfileViewComposer userProfileViewComposer, ViewComposer<NotificationCenterViewModel, NotificationCenterView> notificationCenterViewComposer, ViewComposer<NotificationViewModel, NotificationView> notificationViewComposer, ViewComposer<UserAcknowlegmentViewModel, UserAcknowlegmentView> userAcknowlegmentViewComposer) : base(shellViewModel)
        {
            // Each key passed to RegisterViewAsPopUp is the name other code uses to open that
            // dialog, so renaming a key here breaks every caller that still uses the old name.
            RegisterViewAsPopUp<RequestAccessViewComposer>("RequestAccessDialogKey");
            RegisterViewAsPopUp<AboutViewComposer>("AboutDialog");
            RegisterViewAsPopUp<SaveWithNotesViewComposer>("SaveWithNotesDialog");
            RegisterViewAsPopUp<PrivacyNoticeViewComposer>("PrivacyNoticeDialog");
            RegisterViewAsPopUp<SupportViewComposer>("SupportDialog");
            RegisterViewAsPopUp<SupportFileViewComposer>("SupportFileDialog");
            RegisterViewAsPopUp<ViewComposer<OnPremPackageUploadViewModel, OnPremPackageUploadView>>("OnPremPackageDialog");
            RegisterViewAsPopUp<ViewComposer<XCBulkOperationViewModel, XCBulkOperationView>>("XCBulkOperationDialog");
            RegisterViewAsPopUp<FlexibleBacnetConversionViewModel, FlexibleBacnetConversionView>("FlexibleBacnetConversionView");
            RegisterViewAsPopUp<ShortcutViewModel, ShortcutView>("ShortcutDialog");
            // Region composers are attached once for the shell's lifetime; no handler in this
            // class destroys these regions.
            AddViewComposerToRegion("UserProfileRegion", userProfileViewComposer);
            AddViewComposerToRegion("NotificationBannerRegion", notificationViewComposer);
            // The factory returns the injected notificationViewComposer instead of building a new
            // one, so the popup and the "NotificationBannerRegion" share one composer instance.
            RegisterViewAsPopUp<ViewComposer<NotificationViewModel, NotificationView>>("NotificationView", null, (Func<ViewComposer<NotificationViewModel, NotificationView>>)(() => notificationViewComposer));
            AddViewComposerToRegion("NotificationCenterRegion", notificationCenterViewComposer);
            // HelpMeChoose is a plain user control rather than a composer, so it gets the shell
            // view model as its DataContext before being registered as a popup.
            helpMeChoose.DataContext = shellViewModel;
            RegisterUserControlAsPopUp("HelpMeChooseWindow", helpMeChoose);
            RegisterViewAsPopUp<DatabaseMergeViewModel, DatabaseMergeView>("DatabaseMergeView");
            RegisterViewAsPopUp<ConversionConflictMessageViewComposer>("ConversionConflictMessageDialogView");
            RegisterViewAsPopUp<ProjectMigrationInformationViewComposer>("ProjectMigrationInformationView");
            RegisterViewAsPopUp<DALIParameterExtractionViewComposer>("DALIParameterExtractionView");
            RegisterViewAsPopUp<TerminalWindowViewModel, TerminalWindowView>("TerminalWindowMainViewKey");
            RegisterViewAsPopUp<NetworkDiagnosticsViewComposer>("NetworkDiagnosticsView");
            RegisterViewAsPopUp<ChannelViewModel, ChannelView>("ChannelView");
            RegisterViewAsPopUp<MyProjectsImportSummaryViewComposer>("MyProjectsImportSummaryView");
            RegisterViewAsPopUp<DatabaseIntegrityDetailsViewModel, DatabaseIntegrityDetailsView>("DatabaseIntegrityDetailsView");
            RegisterViewAsPopUp<RestoreFromCloudViewModel, RestoreFromCloudView>("RestoreFromCloudView");
            RegisterViewAsPopUp<PlaceIntegrationSyncViewModel, PlaceIntegrationSyncView>("PlaceIntegrationSyncView");
            RegisterViewAsPopUp<ProjectNameConfirmationViewModel, ProjectNameConfirmationView>("ProjectNameConfirmationView");
            AddViewComposerToRegion("LoginRegion", loginViewComposer);
            AddViewComposerToRegion("ProductSelectionRegion", productSelectionViewComposer);
            AddViewComposerToRegion("WorkflowSelectionRegion", workflowSelectionViewComposer);
            AddViewComposerToRegion("AccountPrivacySettingsRegion", accountPrivacySettingsViewComposer);
            RegisterViewAsPopUp<PhaseControlHelperViewModel, PhaseControlHelperView>("PhaseControlHelperView");
            // Looks up the login view model under the "LoginViewModel" key and hands it to the
            // shell view model as its login controller.
            shellViewModel.LoginController = Singleton<ServiceLocator>.Instance.GetViewModel<LoginViewModel>();
            RegisterViewAsPopUp<ActionTriggerInfoViewModel, ActionTriggerInfoView>("ActionTriggerInfoView");
            RegisterViewAsPopUp<LastSessionExceptionCacheViewModel, LastSessionExceptionCacheView>("LastSessionExceptionCacheView");
            AddViewComposerToRegion("UserAcknowlegmentsRegion", userAcknowlegmentViewComposer);
            RegisterViewAsPopUp<ConfigureOnPremViewModel, ConfigureOnPremServerView>("ConfigureOnPremServerView");
            RegisterViewAsPopUp<DeletePlacesOnServerViewModel, DeletePlacesOnServerView>("DeletePlacesOnServerView");
            RegisterViewAsPopUp<FeatureFlagOverrideViewModel, FeatureFlagOverrideView>("FeatureFlagOverrideView");
            RegisterViewAsPopUp<OAuthLoginDialogViewModel, OAuthLoginDialogView>("OAuthLoginDialogView");
        }
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are kept; the subscriptions below only add the shell's
            // project and wizard handling.
            base.ConfigureEventSubscriptions();
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnProjectLoaded, UICommunicationType.ProjectLoaded, (args) => true);
            // The filter compares UIContext by reference, so a WizardFinished event from any
            // wizard other than the project wizard is ignored here.
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnFinishFromProjectWizard, (UICommunicationType)QuantumResiUICommunicationType.WizardFinished, (args) => (object)args.UIContext == (object)QuantumResiUIContext.ProjectWizard);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnOpenAsBuiltWizard, UICommunicationType.OpenAsBuiltWizard, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseAsBuiltWizard, UICommunicationType.CloseAsBuiltWizard, args => (object)args.UIContext == (object)QuantumResiUIContext.AsBuiltWizard);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnOpenAthenaMigrationWizard, UICommunicationType.OpenAthenaMigrationWizard, args => true);
            // Both CloseDialogAndOpenProjectDatabase and CloseAthenaMigrationWizardDialog destroy
            // the migration wizard popup through the same handler.
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseAthenaMigrationWizard, UICommunicationType.CloseDialogAndOpenProjectDatabase, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseAthenaMigrationWizard, UICommunicationType.CloseAthenaMigrationWizardDialog, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseProject, UICommunicationType.CloseProject, args => true);
            // As with WizardFinished, a wizard reset is handled only when its context is the
            // project wizard.
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCancelFromProjectWizard, UICommunicationType.ProjectWizardReset, (args) => (object)args.UIContext == (object)QuantumResiUIContext.ProjectWizard);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnProjectPropertiesOpened, (UICommunicationType)QuantumResiUICommunicationType.PrepareProjectPropertiesWizard, (args) => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, ManageProjectColorSelectionView, (UICommunicationType)QuantumResiUICommunicationType.ManageProjectColorSelectionView, (args) => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, BeforeProjectWizardOpenedForOldDB, UICommunicationType.BeforeProjectWizardOpenedForOldDB, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnOpenFlexibleBacnetViewPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenBacnetConversionPopup, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCloseFlexibleBacnetViewPopup, (UICommunicationType)QuantumResiUICommunicationType.CloseBacnetConversionPopup, args => true);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnProductTypeSet, (UICommunicationType)QuantumResiUICommunicationType.OnProductTypeSet, (args) => true);
        }

        /// <summary>
        /// Rebuilds the DALI parameter extraction popup after a product type change and drops the
        /// project properties popup, so OnProjectPropertiesOpened creates a new one if
        /// "ProjectProperties" is no longer registered the next time it is requested.
        /// </summary>
        private void OnProductTypeSet(UICommunicationEventArgs obj)
        {
            this.DestroyViewsInPopup("ProjectProperties");
            this.DestroyViewsInPopup("DALIParameterExtractionView");
            this.LoadPopupViewComposer<DALIParameterExtractionViewComposer>("DALIParameterExtractionView");
        }

        /// <summary>
        /// Creates the project wizard ahead of an old-database upgrade, but only when no
        /// "ProjectWizard" popup is already registered, so repeated events do not build a second
        /// wizard.
        /// </summary>
        private void BeforeProjectWizardOpenedForOldDB(UIEventArgs eventArgs)
        {
            if (!this.ServiceLocator.GetDialogService().IsViewRegistered("ProjectWizard"))
            {
                this.CreatePopupViewComposer<ProjectWizardViewComposer>("ProjectWizard");
            }
        }

        private void OnProjectLoaded(UICommunicationEventArgs args)
        {
            // Data is expected as an object array whose first entry says whether the project is
            // new and whose second says whether it is a "my project"; anything else makes the
            // handler do nothing.
            object[] source = args.Data as object[];

            if ((source == null) || (source.Length < 2))
            {
                return;
            }

            // Both entries are cast straight to bool; for example, Data = { true, false } opens
            // ProjectWizardViewComposer, while Data = { false, true } skips the wizards and goes
            // to OnProjectOpen.
            bool isProjectNew = (bool)source[0];
            bool isMyProject = (bool)source[1];

            // A new project gets the wizard but no workspace; the "BaseContentRegion" content is
            // created later in OnFinishFromProjectWizard.
            if (isProjectNew)
            {
                if (isMyProject)
                {
                    // Unlike BeforeProjectWizardOpenedForOldDB, this path creates the
                    // "ProjectWizard" popup without checking whether it is already registered.
                    this.CreatePopupViewComposer<MyProjectsProjectWizardViewComposer>("ProjectWizard");
                }
                else
                {
                    this.CreatePopupViewComposer<ProjectWizardViewComposer>("ProjectWizard");
                }

                // The engraving manager wizard is created on both the new-project and open-project
                // paths, and UnloadContent destroys it first when the project closes.
                CreatePopupViewComposer<EngravingManagerWizardViewComposer>("EngravingManagerWizard");

                // The existence checks keep a second load from creating duplicate
                // "MoveSystemClusterView" or "PlaceIntegrationSyncView" popups.
                if (!this.ServiceLocator.GetDialogService().IsViewRegistered("MoveSystemClusterView"))
                {
                    this.CreatePopupViewComposer<MoveSystemClusterViewModel, MoveSystemClusterView>("MoveSystemClusterView");
                }

                if (!this.ServiceLocator.GetDialogService().IsViewRegistered("PlaceIntegrationSyncView"))
                {
                    this.CreatePopupViewComposer<PlaceIntegrationSyncViewModel, PlaceIntegrationSyncView>("PlaceIntegrationSyncView");
                }
                
                
                // When floor plans are supported, palette and import state are reset so data from
                // a previously loaded project does not carry into this one.
                if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan)
                {
                    Belridor.Gulliver.FloorPlan.Palette.PaletteManager.Instance.ResetPaletteData();
                    Belridor.Gulliver.FloorPlan.Import.FloorPlanImportManager.Instance.Reset();
                }
            }
            else
            {
                OnProjectOpen();
            }
        }

        private void ManageProjectColorSelectionView(UICommunicationEventArgs args)
        {
            // Data is cast directly to bool: true creates the color selection popup, false
            // destroys it.
            if ((bool) args.Data)
            {
                this.CreatePopupViewComposer<ProjectColorSelectionViewComposer>("ProjectColorSelectionView");
            }
            else
            {
                this.DestroyViewsInPopup("ProjectColorSelectionView");
            }
            
        }
        
        /// <summary>
        /// Builds the workspace for an existing project; the content view composer is placed in
        /// "BaseContentRegion" under the "ContentView" name before the project popups are set up.
        /// </summary>
        private void OnProjectOpen()
        {
            ContentViewComposer contentViewComposer = this.CreateViewComposer<ContentViewComposer>("BaseContentRegion", "ContentView");
            CreatePopupViewComposer<EngravingManagerWizardViewComposer>("EngravingManagerWizard");
            
            // This is the same floor-plan reset as the new-project path, so both paths start with
            // empty palette and import state.
            if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan)
            {
                Belridor.Gulliver.FloorPlan.Palette.PaletteManager.Instance.ResetPaletteData();
                Belridor.Gulliver.FloorPlan.Import.FloorPlanImportManager.Instance.Reset();
            }
            
            if (!this.ServiceLocator.GetDialogService().IsViewRegistered("MoveSystemClusterView"))
            {
                this.CreatePopupViewComposer<MoveSystemClusterViewModel, MoveSystemClusterView>("MoveSystemClusterView");
            }
            
            if (!this.ServiceLocator.GetDialogService().IsViewRegistered("PlaceIntegrationSyncView"))
            {
                this.CreatePopupViewComposer<PlaceIntegrationSyncViewModel, PlaceIntegrationSyncView>("PlaceIntegrationSyncView");
            }
            
            // Content loading is the last step, which means the engraving, move-cluster and
            // place-sync popups already exist when the workspace loads.
            contentViewComposer.LoadContent();
        }

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Closing a project only unloads project-scoped views; the popups and regions
            // registered in the constructor stay in place.
            UnloadContent();
        }

        private void OnOpenAsBuiltWizard(UICommunicationEventArgs args)
        {
            // The as-built wizard is created only if its key is not registered yet, and
            // OnCloseAsBuiltWizard destroys it under the same key.
            if (!this.ServiceLocator.GetDialogService().IsViewRegistered("AsBuiltWizardView"))
            {
                this.CreatePopupViewComposer<AsBuiltWizardViewComposer>("AsBuiltWizardView");
            }
        }

        private void OnCloseAsBuiltWizard(UICommunicationEventArgs args)
        {
            this.DestroyViewsInPopup("AsBuiltWizardView");
        }

        private void OnOpenAthenaMigrationWizard(UICommunicationEventArgs args)
        {
            if (!this.ServiceLocator.GetDialogService().IsViewRegistered("AthenaMigrationWizardView"))
            {
                // Both migration wizard variants share the "AthenaMigrationWizardView" key. An
                // empty or null ProjectFilePath selects AthenaMigrationWizardViewComposer, and any
                // other path selects the place-first variant.
                if (string.IsNullOrEmpty(Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath))
                {
                    this.CreatePopupViewComposer<AthenaMigrationWizardViewComposer>("AthenaMigrationWizardView");
                }
                else
                {
                    this.CreatePopupViewComposer<AthenaMigrationPlaceFirstWizardViewComposer>("AthenaMigrationWizardView");
                }
            }
        }

        private void OnCloseAthenaMigrationWizard(UICommunicationEventArgs args)
        {
            // This handler is reached from both close event types subscribed in
            // ConfigureEventSubscriptions.
            this.DestroyViewsInPopup("AthenaMigrationWizardView");
        }

        private void OnOpenFlexibleBacnetViewPopup(object parameter)
        {
            // Loads the BACnet conversion popup under the same key that the constructor
            // registered, and the close handler below uses that key too.
            LoadPopupViewComposer <FlexibleBacnetConversionViewModel, FlexibleBacnetConversionView>("FlexibleBacnetConversionView");
        }

        private void OnCloseFlexibleBacnetViewPopup(object parameter)
        {
            // Closing uses DestroyPopupView, whereas the other close handlers in this class use
            // DestroyViewsInPopup.
            DestroyPopupView("FlexibleBacnetConversionView");
        }

        /// <summary>
        /// Ends the project wizard and decides whether the workspace should be loaded, which
        /// completes the new-project path started in OnProjectLoaded.
        /// </summary>
        private void OnFinishFromProjectWizard(UICommunicationEventArgs args)
        {
            // The wizard is closed before Data is inspected, so it is removed on every finish,
            // including the early return below.
            CloseProjectWizard();

            // Data is expected to hold at least two entries: index 0 marks a template and index 1
            // marks a "my project".
            var projectData = (object[])args.Data;
            bool isMyProject;
            // A non-bool entry counts as false instead of failing the cast; for example, Data = {
            // null, "x" } means not a "my project" and not a template.
            if (projectData[1] is bool)
            {
                isMyProject = (bool)projectData[1];
            }
            else
            {
                isMyProject = false;
            }

            // For a "my project" the handler stops after closing the wizard, and no content view
            // is created here.
            if (isMyProject)
            {
                return;
            }

            bool isProjectTemplate;
            if (projectData[0] is bool)
            {
                isProjectTemplate = (bool)projectData[0];
            }
            else
            {
                isProjectTemplate = false;
            }

            // Only a finished, non-template project loads the workspace; for example, Data = {
            // false, false } loads content, while Data = { true, false } does not.
            if (!isProjectTemplate)
            {
                ContentViewComposer contentViewComposer = this.CreateViewComposer<ContentViewComposer>("BaseContentRegion", "ContentView");
                contentViewComposer.LoadContent();
            }
        }

        /// <summary>
        /// A wizard reset is treated like a close, with no content loaded.
        /// </summary>
        private void OnCancelFromProjectWizard(UICommunicationEventArgs args)
        {
            CloseProjectWizard();
        }

        /// <summary>
        /// Shared by the finish and cancel handlers so both remove the wizard under the same
        /// "ProjectWizard" key.
        /// </summary>
        private void CloseProjectWizard()
        {
            this.DestroyViewsInPopup("ProjectWizard");
        }

        private void UnloadContent()
        {
            // The workspace region is cleared first, and then the shared view state is reset so
            // the next project opens without the previous layout.
            this.DestroyViewsInRegion("BaseContentRegion");
            ViewStateManager.Instance.ResetViewState();

            // The Viewcomposers should be destroyed in the order of shell closing.
            DestroyViewsInPopup("EngravingManagerWizard");
            // These are the project-scoped popups created by OnProjectOpen, OnProjectLoaded and
            // OnProjectPropertiesOpened, so each create path has a matching destroy on close.
            DestroyViewsInPopup("ProjectProperties");
            DestroyViewsInPopup("MoveSystemClusterView");
            DestroyViewsInPopup("PlaceIntegrationSyncView");
        }

        /// <summary>
        /// Creates the project properties popup on first request, or after OnProductTypeSet or
        /// UnloadContent has removed it, and reuses the existing one otherwise.
        /// </summary>
        private void OnProjectPropertiesOpened(UICommunicationEventArgs args)
        {
            IDialogService dialogService = this.ServiceLocator.GetDialogService();
            if (!dialogService.IsViewRegistered("ProjectProperties"))
            {
                this.CreatePopupViewComposer<ProjectPropertiesViewComposer>("ProjectProperties");
            }

            // PrepareDialog is called every time, whether the popup was just created or was
            // already registered.
            dialogService.PrepareDialog("ProjectProperties");
        }
    }
}
