/*
 * Closes and loads projects for the main shell: it decides whether a close may go ahead, tears the
 * interface down and releases per-project state, and rebuilds the interface when a project loads.
 * CheckIfNeedToSaveBeforeProceeding publishes a close event that listeners can veto, then prompts
 * and saves. TearDownUI and OnProjectClosed undo what ReloadUI and OnProjectLoaded set up:
 * listeners, event handlers, caches, the floor plan image cache and the project database. Handlers
 * are removed with -= before += on load, so repeated loads keep a single subscription. Changes to
 * ProjectStatusFlags pass through the dispatcher to OnProjectStatusChanged, which raises the
 * property notifications and command CanExecute events that depend on project state.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Import;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Microsoft.Extensions.Logging;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using MessageBoxImage = System.Windows.MessageBoxImage;
using StandardCursors = System.Windows.Input.Cursors;

namespace Belridor.Gulliver.QuantumResi.Main
{
   public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
   {
      /// <summary>
      /// Checks if the project has modifications and needs saving before proceeding otherwise just proceed
      /// </summary>
      private bool CheckIfNeedToSaveBeforeProceeding()
      {
         // Starts true, so any path that never changes it, such as nothing to save, lets the close
         // go ahead.
         var doClose = true;
         // Subscribers can set Cancel or SaveRequired on this shared args object; both are read
         // only after PublishEvent returns, so flags set later are not seen.
         CloseProjectEventArgs eventArgs = new CloseProjectEventArgs(UIContext.Application, null);
         EventMessenger.PublishEvent<CloseProjectEvent, CloseProjectEventArgs>(eventArgs);
         // A cancel from any subscriber skips every prompt and save, and the method returns false.
         if (!eventArgs.Cancel)
         {
            // The user is prompted only when the project has unsaved changes and subscribers still
            // require a save.
            if (ProjectNeedsSave && eventArgs.SaveRequired)
            {
               CustomDialogResults answer;
               // When database saving is not allowed, only OK or Cancel is offered; OK goes
               // through the same switch case as No, which closes without saving.
               if (!IsDatabaseSaveAllowed)
               {
                  answer = MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.CloseProjectRejectedMessage),
                                                               CustomDialogIcons.Warning,
                                                               null);
                  if (answer == CustomDialogResults.OK)
                  {
                     Log.LogInformation("Corruption logging: User CLOSED out of Q-Design during a transfer. No action required.");
                  }
                  else
                  {
                     Log.LogInformation(
                        "Corruption logging: User attempted to CLOSE out of Q-Design during a transfer but Canceled and returned to transfer. No action required.");
                  }
               }
               else if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
               {
                  // The prompt is given the name of the first Timeclock entry in the live-edit
                  // template instance data.
                  string tempName = Singleton<TemplatedProjectLiveEditData>.Instance.ProjectTemplateInstanceData[ObjectType.TimeClock][0].Name;
                  answer = MessageDialogService.ShowYesNoCancel(languageManager.GetString(I18NStringKey.CloseTemplatedProjectSavePrompt, tempName),
                                                               CustomDialogIcons.Warning);
               }
               else
               {
                  answer = MessageDialogService.ShowYesNoCancel(languageManager.GetString(I18NStringKey.CloseProjectSavePrompt),
                                                               CustomDialogIcons.Warning);
               }

               // Cancel keeps the project open, OK and No discard the changes, and Yes saves
               // before closing.
               switch (answer)
               {
                  case CustomDialogResults.Cancel:
                     doClose = false;
                     break;
                  case CustomDialogResults.OK:
                  case CustomDialogResults.No:
                     // An open RFIView is asked to close first; if it is still open afterwards,
                     // the close is aborted and nothing is discarded.
                     if (IsDialogOpen("RFIView"))
                     {
                        ClosePopupView("RFIView");
                        if (IsDialogOpen("RFIView"))
                        {
                           doClose = false;
                           break;
                        }
                     }

                     doClose = true;
                     Log.LogInformation("Writing Recovery from GUI ");
                     // The recovery flag is cleared because the user chose to drop the unsaved
                     // state.
                     ProjectStatusFlags.GetInstance.SetRecoveryNotNeeded();
                     break;
                  case CustomDialogResults.Yes:
                     // If any RFI has an empty description, RFIView is sent a
                     // ClosingModelessDialog message, and the cancelClosingMainWindow field is
                     // checked right after that publish to decide whether to abort.
                     IList<RFI> rfiList = Project.Fetch().ObservableRFIs.Where(rfi => rfi.HasEmptyDescriptions).ToList();
                     if (rfiList.Any())
                     {
                        var messageChannel = new UICommunicationEventArgs(UICommunicationType.ClosingModelessDialog, "RFIView");
                        EventMessenger.PublishUICommunicationEvent(messageChannel);

                        if (cancelClosingMainWindow)
                        {
                           doClose = false;
                           break;
                        }
                     }
                     // Obsolete devices are removed before saving, and a false return from
                     // SaveProject keeps the project open.
                     RemoveObsoleteDevices();
                     doClose = SaveProject(false);
                     break;
               }
            }
            else if (!ProjectNeedsSave && eventArgs.SaveRequired)
            {
               // Nothing was marked unsaved, but subscribers require a save; removing obsolete
               // devices can itself mark the project as needing a save, which is why
               // ProjectNeedsSave is checked again before saving without a prompt.
               RemoveObsoleteDevices();
               if (ProjectNeedsSave)
               {
                  doClose = SaveProject(false);
               }
            }
            // Logged on every path that was not cancelled, including paths where nothing was
            // saved.
            Log.LogInformation("Finishing Recovery from GUI ");
         }
         else
         {
            doClose = false;
         }

         return doClose;
      }

      private void SetupOpenFileDialog(IList<ProductType> filteredProductTypes)
      {
         // filteredProductTypes must not be null, since Any() is called on it. An empty list falls
         // back to all available product types. On a second running instance, that list keeps only
         // the types that support multiple instances.
         if (!filteredProductTypes.Any())
         {
            filteredProductTypes =
               Singleton<ProductTypeController>.Instance.AvailableProductTypes.Where(
                  pt => CommunicationUtilities.IsFirstInstanceOfApplication || pt.SupportsMutipleInstance()).ToList();
         }

         // The filter's label text comes from belridorProjectsMessage cast to an I18NStringKey.
         OpenFileService.Filter = ProjectDatabaseFileExtension.GetFilterForOpenDialog(languageManager.GetString((I18NStringKey)belridorProjectsMessage),
                                                                                       filteredProductTypes);
      }

      private static string GetDefaultExtension()
      {
         return GulliverConfiguration.Instance.SaveFileExtension;
      }

      private static bool IsValidExtensionForCurrentStorageType(string fileName)
      {
         // Path.GetExtension keeps the leading dot, so configured extensions are compared dot
         // included, using current-culture equality that ignores case.
         string sourceFileExtension = Path.GetExtension(fileName);
         return GulliverConfiguration.Instance.OpenFileExtensions
                                     .Any(validFileExtension =>
                                             string.Equals(sourceFileExtension, validFileExtension, StringComparison.CurrentCultureIgnoreCase));
      }

      private void TearDownUI(bool exitingApplication)
      {
         var oldProjectNeedsSave = true;
         // Application data is cleared even when no project is open.
         ApplicationDataModelView.ClearApplicationData();
         if (ProjectExists)
         {
            CloseQSGUpgradeTool();

            SpellChecker.Dispose();

            SavePreferencesAndClearPasteOptions();

            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Cleanup();

            // These six flags are set true on teardown and false in ReloadUI; CanExecute is raised
            // afterwards so commands that depend on them are evaluated again.
            IsReportCenterLoaded = true;
            IsPowerBoostPercentageLoaded = true;
            IsTerminalWindowLoaded = true;
            IsFirmwareUpdatePopupLoaded = true;
            IsUpdateProcessorFirmwareLoaded = true;
            IsLinkAndDeviceTypeSelectionViewLoaded = true;
            RaiseCanExecuteEventForProjectCommands();

            oldProjectNeedsSave = false;

            // Runs before OnProjectClosed clears the project, while ProjectSavePath still holds
            // the path being closed.
            UpdateMRUListBeforeProjectClosed();

            // When the application is exiting, the CloseProject message, the per-project cleanup
            // in OnProjectClosed and the window reset are all skipped.
            if (!exitingApplication)
            {
               var tearDownMessage = new UICommunicationEventArgs(UICommunicationType.CloseProject);
               EventMessenger.PublishUICommunicationEvent(tearDownMessage);

               OnProjectClosed();

               //Clear out and reset the data in the window status bar
               ProductName = languageManager.GetString(I18NStringKey.ProductTypeText_Unspecified);
               SetWindowTitle(string.Empty, false);
               OnPropertyChanged(nameof(HeaderViewModelInstance));
               OnPropertyChanged(nameof(ShowHeaderBanner));
               OnPropertyChanged(nameof(IsOnPremProject));
               ThemeManager.SetUserSelectedTheme();
            }
         }

         // The terminal window is closed whether or not a project was open.
         CloseDialog("TerminalWindowMainViewKey");

         if (!exitingApplication)
         {
            OnProjectStatusChanged(oldProjectNeedsSave);
         }
      }

      private void ReloadUI(bool isNewProject)
      {
         // Same as the two-argument overload with isCreatedFromMyProjects set to false.
         ReloadUI(isNewProject, false);
      }

      /// <summary>
      /// Reloads the UI upon new project creation or new project load from existing database
      /// </summary>
      /// <param name="isNewProject">Specifies if the load is for New Project or for an existing project</param>
      /// <param name="isCreatedFromMyProjects">Is project was created from My Project folder</param>
      /// <remarks>The wizard is loaded only when creating a new project</remarks>
      private void ReloadUI(bool isNewProject, bool isCreatedFromMyProjects)
      {
         // Resets the six flags that TearDownUI set true, then asks commands to evaluate
         // CanExecute again.
         IsReportCenterLoaded = false;
         IsPowerBoostPercentageLoaded = false;
         IsTerminalWindowLoaded = false;
         IsFirmwareUpdatePopupLoaded = false;
         IsUpdateProcessorFirmwareLoaded = false;
         IsLinkAndDeviceTypeSelectionViewLoaded = false;
         RaiseCanExecuteEventForProjectCommands();

         // For an existing project, faceplate group colors and the model info filter are refreshed
         // before the ProjectLoaded message goes out.
         if (!isNewProject)
         {
            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
            ProjectModelView.GetInstance.FilterModelInfosWithLocationRFFrequencyAndVoltage();
         }

         ModelViewCache.ClearPreferenceData();

         // Receivers learn whether the project is new, whether it came from My Projects, and
         // whether it is local along with its local path.
         var messageChannel =
            new UICommunicationEventArgs(UIContext, UICommunicationType.ProjectLoaded,
                                         isNewProject, isCreatedFromMyProjects, ApplicationViewModel.Instance.IsLocalProject, ApplicationViewModel.Instance.LocalFilePath);
         EventMessenger.PublishUICommunicationEvent(messageChannel);

         if (isNewProject)
         {
            // The wizard is queued through RunOnUIThreadAsync. Inside the queued work,
            // ProjectWizardOpenedForNewDB is published before the modal dialog is shown.
            RunOnUIThreadAsync(() =>
                         {
                            DialogHandle dialogHandle = PrepareDialog("ProjectWizard");
                            var messageChannel =
                               new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ProjectWizardOpenedForNewDB);
                            EventMessenger.PublishUICommunicationEvent(messageChannel);
                            ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.NewProjectWizardTitle), false,
                                                  ThemeManager.GetStyleForWizard("ProjectWizard"));
                         });
         }

         // OnProjectClosed removes this listener again, so status flag changes reach this view
         // model only while a project is loaded.
         AddPropertyChangeListener(ProjectStatusFlags.GetInstance, ProjectStatusFlags_PropertyChanged);

         OnProjectLoaded(isNewProject);
      }

      private void ShowProgressBar(ProgressBar progressBar, string message)
      {
         // Callers pair this with DisposeProgressBar: this sets the wait cursor and that restores
         // the default one. Both raise I18NLinkVisible so its binding reads the value again.
         ApplicationViewModel.Instance.InitializeProgressBar(progressBar);
         progressBar.Initialize(message);
         RaisePropertyChangedEvent("I18NLinkVisible");
         UtilityFunctions.SetWaitCursor();
      }

      private void DisposeProgressBar(ProgressBar progressBar)
      {
         ApplicationViewModel.Instance.DisposeProgressBar(progressBar);
         RaisePropertyChangedEvent("I18NLinkVisible");
         UtilityFunctions.SetDefaultCursor();
      }

      private void UpdateProgressBar(ProgressBar progressbar, string message, double statusPercent)
      {
         progressbar.Update(message, statusPercent);
      }

      private void OnProjectLoaded(bool isNewProject)
      {
         // The null-conditional call skips cleanup when no engraving data provider is registered.
         EngravingServicesContainer.GetEngravingDataProvider()?.CleanUp();

         // Reports are marked for update on every load, and passing true raises CanExecute for
         // project commands.
         ProjectStatusFlags.GetInstance.IsReportUpdateRequired = true;
         OnProjectStatusChanged(true);
         // Autosave and the RootAreaModelView listener are set up only for existing projects;
         // WorldClass never gets the listener.
         if (!isNewProject)
         {
            AutoSaveManager.Instance.Enable();
            if (GulliverConfiguration.Instance.ProductType != ProductType.WorldClass)
            {
               AddPropertyChangeListener(RootAreaModelView, RootAreaModelView_PropertyChanged);
            }
         }

         IsVisible = true;
         IsContentNotLoaded = false;
         IsReportsMenuEnabled = true;
         OnPropertyChanged(nameof(IsSavedColorsAvailable));
         OnPropertyChanged(nameof(ShowHeaderBanner));
         RefreshMenuItemCommandParameters();
         OnPropertyChanged(nameof(IsOnPremProject));

         CheckAndDisplaySampleProjectInfo();

         // The cache is initialized before it is installed as the renderer's caching strategy;
         // OnProjectClosed disposes it.
         FloorPlanInMemoryImageCache.Instance.Initialize();
         FloorPlanRendererBase.SetCachingStrategy(FloorPlanInMemoryImageCache.Instance);
         ClearTransformedImagesDirectory();

         if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
         {
            // Removing the handler before adding it means a repeated load without a close leaves
            // exactly one subscription; removing a handler that is not attached does nothing.
            ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection.CollectionChanged -=
               ProcessorSystemModelViewCollection_CollectionChanged;
            ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection.CollectionChanged +=
               ProcessorSystemModelViewCollection_CollectionChanged;
         }

         // Same remove-then-add pattern, so LogAnalyticEvent is attached once; OnProjectClosed
         // removes it.
         TCPClientManager.Instance.LogAnalyticEvent -= LogAnalyticEvent;
         TCPClientManager.Instance.LogAnalyticEvent += LogAnalyticEvent;
         AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);

         if (GulliverConfiguration.Instance.ProductType == ProductType.WorldClass)
         {
            // For WorldClass, credentials are not generated automatically when a link is created.
            PegasusLinkNetworkCredentialGenerator.GenerateCredentialOnLinkCreation = false;
         }

         // OnPremUtility.Cleanup in OnProjectClosed is the counterpart of this load.
         OnPremUtility.LoadRoomAreaDtoAsync(System.Threading.CancellationToken.None);
      }

      private void ProcessorSystemModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Any add, remove or reset of processor systems makes SyncHomeownersEditCommand evaluate
         // whether it can run.
         RaiseCanExecuteChanged(SyncHomeownersEditCommand);
      }

      /// <summary>
      /// Raise property change event for ESN and 0-10V device type in link property grid.
      /// </summary>
      private void UpdateESNDALIStatusForLink()
      {
         // With no selected root area parent, nothing is refreshed; otherwise only links whose
         // LinkType passes IsHWQSQSLink are refreshed, iterating over a ToList snapshot.
         if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView != null)
         {
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection
                                .Where(p => p.LinkType.IsHWQSQSLink())
                                .ToList()
                                .ForEach(link =>
                                         {
                                            link.RefreshESNDALIDeviceState();
                                         });
         }
      }

      private void OnProjectClosed()
      {
         // A pending file open is cancelled first, before the state it may be filling is reset.
         openFileCancellationToken?.Cancel();
         BallastAddressingCommunicationsManager.Instance.ClearCommunicators();
         ApplicationViewModel.Instance.IsLocalProject = false;
         ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit = false;
         isFileOpenedLocally = false;
         ApplicationViewModel.Instance.LocalFilePath = null;
         ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces = false;
         BelridorConnectSaveUIService.ShouldShowSaveLocallyPopup = true;
         ApplicationViewModel.Instance.IsHydraMigrationRequired = false;
         PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
         TemplatedProjectServicesContainer.Cleanup();

         // Handlers are detached before the project model is cleared, so clearing it does not call
         // back into this view model.
         if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
         {
            ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection.CollectionChanged -=
               ProcessorSystemModelViewCollection_CollectionChanged;
         }
         TCPClientManager.Instance.LogAnalyticEvent -= LogAnalyticEvent;

         RemovePropertyChangeListener(Singleton<ProjectStatusFlags>.Instance, ProjectStatusFlags_PropertyChanged);
         FloorPlanInMemoryImageCache.Instance.Dispose();
         Singleton<PoEReportCommonData>.Cleanup();
         Singleton<PoEPageConnectionManager>.Cleanup();
         PlaceIntegrationSyncHelper.Reset();

         TCPClientManager.Cleanup();
         // The in-memory project is cleared before its database is dropped.
         ProjectModelView.GetInstance.ClearProject();
         Log.LogInformation("ShellViewModel: Delete the Project Database");
         // The database name comes from the common connection string, and the database is dropped
         // on every close; any save has already happened in CheckIfNeedToSaveBeforeProceeding.
         ProjectFileManager.DropProjectDatabase(Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.GetDatabaseFromConnectionString(GulliverConfiguration.Instance.CommonProjectConnectionString));
         Project.ClearModelInfoCachedData();
         Singleton<LayerInfoManager>.Cleanup();
         Singleton<ReportItemCache>.Cleanup();
         Singleton<BOMReportDataSyncManager>.Cleanup();
         Singleton<SpecSheetReportDataSyncManager>.Cleanup();
         ReportUtility.ResetVersionText();
         Singleton<SnappingUtility>.Cleanup();
         ShadeValidationServiceManager.CleanUp();
         Singleton<ServiceCacheManager>.Instance.Dispose();
         Singleton<RoomTypeProvider>.Cleanup();
         Singleton<NaturalLightOptimizerSettingManager>.Cleanup();
         Singleton<NaturalLightOptimizerManager>.Cleanup();
         Singleton<ControlIntentDxfConfigurationProvider>.Cleanup();
         DropManager.Instance.Clear();
         DragManager.Instance.Clear();
         Singleton<QSPanelSolutionCalculator>.Cleanup();
         // After the singletons and caches are released, a collection and a wait for finalizers
         // run here so their finalizers complete before the next project loads.
         GC.Collect();
         GC.WaitForPendingFinalizers();
         IsContentNotLoaded = true;
         IsReportsMenuEnabled = false;
         EngravingServicesContainer.TearDown();
         Singleton<LeapDeviceUpdateManager>.Cleanup();
         LegacyPanelInterfaceProvider.ResetStrategy();
         Singleton<SchemaVersionProvider>.Cleanup();
         FloorPlanManager.Instance.Reset();
         // The CCX channel provider is reset to a fresh least-used provider for the next project.
         CcxDefaultChannelProvider.SetProvider(new CcxLeastUsedChannelProvider());
         PlaceApiHelper.Cleanup();
         OnPremUtility.Cleanup();
      }

      private void UpdateMRUListBeforeProjectClosed()
      {
         // Any failure is logged and swallowed, so updating the list cannot stop TearDownUI.
         try
         {
            // Add this project to the MRU List if this project is not saved yet
            List<string> mruList = MRUManager.GetMRUList();
            // The path is added only when the list exists, the project has a save path, and the
            // path is not already listed; a duplicate is never added.
            if (mruList != null && !string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath) &&
                !mruList.Contains(ProjectModelView.GetInstance.ProjectSavePath))
            {
               UpdateMRUList(ProjectModelView.GetInstance.ProjectSavePath);
            }
         }
         catch (Exception exception)
         {
            Log.LogError(exception, "An error occurred while updated Recent projects list on project closing.");
         }
      }

      private void ProjectStatusFlags_PropertyChanged(PropertyChangeEventArgs eventArgs)
      {
         // Only NeedsDBUpdate and NeedsSave changes are forwarded. BeginInvoke queues the update
         // on this view model's Dispatcher and returns without waiting, so the notifications are
         // raised on the dispatcher thread.
         if (eventArgs.Value.PropertyName == "NeedsDBUpdate" ||
             eventArgs.Value.PropertyName == "NeedsSave")
         {
            Dispatcher.BeginInvoke(new Action(() => OnProjectStatusChanged(true)));
         }
      }

      /// <summary>
      /// Used to fire notifications for properties that depend on the project status.
      /// </summary>
      /// <param name="isRaiseCanExecuteEventForProjectCommands">Has a value of true if you want to invoke CanExecuteChanged event else set to false. </param>
      private void OnProjectStatusChanged(bool isRaiseCanExecuteEventForProjectCommands)
      {
         // IsInPlaceFirstMode is raised on ApplicationViewModel, while the rest are raised on this
         // view model by name.
         ApplicationViewModel.Instance.OnPropertyChanged(nameof(ApplicationViewModel.Instance.IsInPlaceFirstMode));
         RaisePropertyChangedEvent("ProjectExists");
         RaisePropertyChangedEvent("ShowWelcomeScreen");
         RaisePropertyChangedEvent("ShowProductSelectionScreen");
         RaisePropertyChangedEvent("WindowTitle");
         RaisePropertyChangedEvent("IsProjectCloudSyncEnabled");
         RaisePropertyChangedEvent("IsGenerateQuoteSupported");
         RaisePropertyChangedEvent("ShowPlaceFirstProjectScreen");
         RaisePropertyChangedEvent("ShowPlaceFirstWorkflowScreen");
         if (isRaiseCanExecuteEventForProjectCommands)
         {
            RaiseCanExecuteEventForProjectCommands();
         }
         // Title menu availability is refreshed on every call, whatever the flag says.
         RefreshTitleMenuAvailability();
      }

      public bool IsVisible
      {
         get { return isVisible; }
         // The setter raises IsVisible every time, even when the value has not changed.
         set
         {
            isVisible = value;
            OnPropertyChanged(nameof(IsVisible));
         }
      }
   }
}
