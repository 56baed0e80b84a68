/*
 * Backs the main window: a view model whose bindable properties decide which top-level screen is
 * shown (account privacy, project recovery, product selection, welcome) from user access, product
 * type, workflow stage and project state. Its setters forward change notifications to the
 * properties and commands that depend on them. Event handlers receive UI communication events
 * whose data travels in the arguments. A product type change rebuilds the welcome options,
 * recent-files list and menus. Other handlers save the project as a new design option, back up the
 * database after a crash, apply the show-all-devices choice and publish internet status changes on
 * the UI thread. Most values are recomputed on each read from global configuration, preference and
 * user singletons, while the sample-project help data is read once and cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.Infrastructure.GuiFramework;

using Belridor.Gulliver.CoreInfrastructure;

using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

using Belridor.Gulliver.UIFramework.WpfCore.Services;

using Belridor.Gulliver.CoreInfrastructure.Configuration;

using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;

using Belridor.Gulliver.DomainObjects.Preferences;

using Belridor.Gulliver.Infrastructure.myBelridorService;

using Belridor.Gulliver.FeatureFlagServiceProvider;

using Belridor.Gulliver.Infrastructure.ConnectSyncService;
using Belridor.Gulliver.ModelViews;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	/// This class defines the main application shell of the project view. This also holds the View Model for the main application window and the sideBarMenuItems which are required to populate the side bar menu.
	/// </summary>
	public partial class ShellViewModel : ViewModelBase,ISupportFileConsumer
	{
        #region Public Properties

		public string ProductName { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether [Cloud Status is refreshing].
		/// </summary>
		public bool IsCloudStatusRefreshing
		{
			get
			{
				return isCloudStatusRefreshing;
			}
			set
			{
                if (isCloudStatusRefreshing != value)
				{
					isCloudStatusRefreshing = value;					
					RaisePropertyChangedEvent(nameof(IsCloudStatusRefreshing));
				}
				
			}
		}

		/// <summary>
		/// Read from global configuration on every get and has no backing field, so bindings only
		/// see a new value when RefreshWelcomeScreenOptions raises this property's change after the
		/// product type changes.
		/// </summary>
		public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;
		public string WindowTitle {
			// The save marker is appended on read and is never stored, e.g. windowTitle "Office"
			// with ProjectNeedsSave true reads as "Office*" and as "Office" once saved.
			get => windowTitle + (this.ProjectNeedsSave ? "*" : string.Empty);
			private set {
				// The comparison ignores case, so assigning "office" over a stored "Office" keeps
				// the old text and raises no change.
				if (string.Compare(windowTitle, value, true) != 0)
				{
					windowTitle = value;
					RaisePropertyChangedEvent("WindowTitle");
				}
			}
		}

		public bool ShowYellowGUIForSupportFile
		{
			get { return showYellowGUIForSupportFile; }
			private set
			{
				if (showYellowGUIForSupportFile != value)
				{
					showYellowGUIForSupportFile = value;
					// The change is raised under ShowHeaderBanner, whose getter returns this same
					// flag, rather than under this property's own name.
					RaisePropertyChangedEvent(nameof(this.ShowHeaderBanner));
				}
			}
		}

		public bool ShowHeaderBanner => this.ShowYellowGUIForSupportFile;

		public CollectionView SourceCollection
		{
			get
			{
				// Builds the default view over the recent-file menu items and sets the
				// storage-type filter again on every read, so each get returns a view filtered by
				// FilterMRUListBasedOnCurrentStorageType.
				CollectionView scv = (CollectionView)CollectionViewSource.GetDefaultView(MRUManager.GetMRUMenuItems());
				scv.Filter = FilterMRUListBasedOnCurrentStorageType;
				return scv;
			}
		}


		#region Private Properties

		public bool IsFilePublishing
		{
			get => this.isFilePublishing;
			set
			{
				if (this.isFilePublishing != value)
				{
					this.isFilePublishing = value;
					// The save commands' CanExecute state is refreshed before the property change
					// is raised, so their enabled state follows the publishing flag.
					RaiseCanExecuteEventForProjectSaveCommands();
					RaisePropertyChangedEvent(nameof(this.IsFilePublishing));
				}
			}
		}

		public bool IsMenuEnabled
		{
			get => this.isMenuEnabled;
			private set
			{
				if (this.isMenuEnabled != value)
				{
					this.isMenuEnabled = value;
					RaisePropertyChangedEvent(nameof(this.IsMenuEnabled));
					// IsUserProfileEnabled is also announced because its getter ANDs in this same
					// field.
					RaisePropertyChangedEvent(nameof(this.IsUserProfileEnabled));
				}
			}
		}

		public bool IsUserProfileEnabled
		{
			// The effective value needs all three conditions, e.g. a stored isUserProfileEnabled
			// of true still reads false while menus are disabled or the privacy settings screen is
			// pending.
			get { return this.isMenuEnabled && this.isUserProfileEnabled && !this.ShowAccountPrivacySettings; }
			set
			{
				if (this.isUserProfileEnabled != value)
				{
					this.isUserProfileEnabled = value;
					RaisePropertyChangedEvent(nameof(this.IsUserProfileEnabled));
				}
			}
		}
		public bool IsReportsMenuEnabled
		{
			get { return this.isReportsMenuEnabled; }
			private set
			{
				if (this.isReportsMenuEnabled != value)
				{
					this.isReportsMenuEnabled = value;
					// The change is raised asynchronously at Render priority instead of
					// synchronously like the other properties.
					RaisePropertyChangedEventAsync(nameof(IsReportsMenuEnabled), DispatcherPriority.Render);
				}
			}
		}

		public bool IsDatabaseSaveAllowed
		{
			get { return this.isDatabaseSaveAllowed; }
			private set
			{
				if (this.isDatabaseSaveAllowed != value)
				{
					this.isDatabaseSaveAllowed = value;
				}
			}
		}
		public bool IsRemoteLimitOrIHASettingEnabled
		{
			get { return this.isRemoteLimitOrIHASettingEnabled; }
			private set
			{
				if (this.isRemoteLimitOrIHASettingEnabled != value)
				{
					this.isRemoteLimitOrIHASettingEnabled = value;
					// No property change is raised here; the only effect of a new value is
					// re-evaluating the shade operations through CheckIfShadeOperationsEnabled.
					CheckIfShadeOperationsEnabled();
				}
			}
		}



        public bool IsUserAccessAllowedForCurrentProduct
		{
			get { return this.isUserAccessAllowedForCurrentProduct; }
			set
			{
				if (this.isUserAccessAllowedForCurrentProduct != value)
				{
					this.isUserAccessAllowedForCurrentProduct = value;
					// Each listed property reads this flag in its getter, so all of them are
					// announced together with it.
					RaisePropertyChangedEvent(nameof(this.IsUserAccessAllowedForCurrentProduct));
					RaisePropertyChangedEvent(nameof(this.IsUsernameDisplayed));
					RaisePropertyChangedEvent(nameof(this.ShowAccountPrivacySettings));
					this.OnPropertyChanged(nameof(this.DoesShowUserAcknowlegmentScreen));
                }
			}
		}

		public bool IsEasterEggImageVisible
		{
			get { return this.isEasterEggImageVisible; }
			set
			{
				// Unlike the other setters there is no equality check, so a change notification is
				// raised on every assignment.
				this.isEasterEggImageVisible = value;
				RaisePropertyChangedEvent(nameof(this.IsEasterEggImageVisible));
			}
		}

		/// <summary>
		/// Hidden for Quantum, standalone and MyRoom products and shown for every other product
		/// type.
		/// </summary>
		public bool IsReportProjectFileMenuOptionVisible => !GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();

		private QuantumResi.Common.ProgressBar SupportFileProgressBar { get; set; }
		private ProjectFileOperationsProgressBar ConversionProgressBar { get; set; }

		public ObservableCollection<CreateProjectOption> CreateProjectOptions
		{
			get
			{
				// Built lazily from the current product type and rebuilt whenever the collection
				// is null or empty; RefreshWelcomeScreenOptions clears it to force a rebuild on
				// the next read.
				if (this.createProjectOptionsCollection == null || !this.createProjectOptionsCollection.Any())
				{
					this.UpdateCreateProjectOptions(GulliverConfiguration.Instance.ProductType);
				}
				return this.createProjectOptionsCollection;
			}
		}

		public bool ProjectExists => !ProjectModelView.IsProjectNull;

		private bool IsCloudConnectedProject()
		{
			bool createNewUtilityOptions;
			// True only in PlaceFirst mode when the user preference holds a boolean true; a
			// missing or non-boolean preference value gives false.
			if ((ApplicationViewModel.Instance.IsInPlaceFirstMode) && (CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.CloudConnectProject, PreferenceTypes.User) is bool cloudConnectProject))
			{
				createNewUtilityOptions = cloudConnectProject;
			}
			else
			{
				createNewUtilityOptions = false;
			}
			return createNewUtilityOptions;
		}

		public bool ShowProductSelectionScreen
		{
			get
			{
				IList<ProductType> availableProductTypes = Singleton<ProductTypeController>.Instance.AvailableProductTypes;
				// All conditions must hold, e.g. with two available product types, ProductType
				// still Unknown, access allowed and no privacy or recovery screen pending, the
				// screen is a candidate; with a single available product it is never shown.
				bool showProductScreen = this.IsUserAccessAllowedForCurrentProduct && !this.ShowAccountPrivacySettings && !this.ShowProjectRecoveryScreen &&
					availableProductTypes.Count() > 1 && GulliverConfiguration.Instance.ProductType == ProductType.Unknown;

				if (showProductScreen)
				{
					// In PlaceFirst mode the candidate is confirmed only by the project-creation
					// flag; otherwise the workflow controller must currently be at the project
					// options stage, where a take-off user with several products picks one first.
					if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
					{
                        showProductScreen = this.showProjectCreationOptionInPlaceFirst;
                    }
					else
                    {
						showProductScreen = (Singleton<ProductTypeController>.Instance.WorkFlowController.GetWorkFlowStage() == WorkFlowStageType.ProjectOptions);
					}					
				}
				return showProductScreen;
			}
		}

		public bool ShowWelcomeScreen
        {
			get
			{
				// The welcome screen appears only when no other top-level screen or project is
				// showing, no file operation is running and the session is not an offline server
				// mode session.
				bool showWelcomeScreen = this.IsUserAccessAllowedForCurrentProduct && !this.ShowAccountPrivacySettings && !this.ShowProductSelectionScreen &&
					!this.ProjectExists && !this.fileOperationInProgress && !this.ShowProjectRecoveryScreen && !this.IsOfflineServerModeSession;

				if (showWelcomeScreen && ApplicationViewModel.Instance.IsInPlaceFirstMode)
                {
                    // In PlaceFirst mode it is narrowed further to when project creation options
                    // are requested or the workflow is at the project options stage.
                    showWelcomeScreen =this.showProjectCreationOptionInPlaceFirst || (Singleton<ProductTypeController>.Instance.WorkFlowController.GetWorkFlowStage() == WorkFlowStageType.ProjectOptions);
                }
                return showWelcomeScreen;
			}
        }
		/// <summary>
		/// Pending only while the user has access and no privacy settings data is stored yet for
		/// the current user; once that data exists this is false.
		/// </summary>
		public bool ShowAccountPrivacySettings =>
			this.IsUserAccessAllowedForCurrentProduct && UserManager.Instance.ShowAccountPrivacySettings() && !UserPrivacySettingsProvider.Instance.UserPrivacySettingsDataExistsForCurrentUser();

		/// <summary>
		/// Evaluated only for a packaged Windows install with a non-offline-server user who exists
		/// and has access; the acknowledgment data service makes the final decision.
		/// </summary>
		public bool DoesShowUserAcknowlegmentScreen => CoreInfrastructureUtilities.IsRunningAsWindowsPackage &&
        !UserManager.Instance.IsOfflineServerModeUser&&
		UserManager.Instance.GetActualCurrentUser() != null && IsUserAccessAllowedForCurrentProduct && InstanceContainer.Get<IUserAcknowledgmentDataService>().IsCurrentUserAcknowlegmentRequired();

		/// <summary>
		/// Is project recovery screen to be shown.
		/// </summary>
		public bool ShowProjectRecoveryScreen
		{
			get
			{
				// Access denial and pending privacy settings take precedence over the stored flag,
				// so this reads false while either holds.
				if (!IsUserAccessAllowedForCurrentProduct || ShowAccountPrivacySettings)
					return false;
				return showProjectRecoveryScreen;
			}
			set
			{
				if (showProjectRecoveryScreen != value)
				{
					showProjectRecoveryScreen = value;
					// Menus stay disabled while the recovery screen is up, and the other screen
					// properties are announced because their getters read this value.
					IsMenuEnabled = !showProjectRecoveryScreen;//When this screen is showing do not allow anything.
					OnPropertyChanged(nameof(this.ShowProjectRecoveryScreen));
					OnPropertyChanged(nameof(this.ShowWelcomeScreen));
					OnPropertyChanged(nameof(this.ShowProductSelectionScreen));
					OnPropertyChanged(nameof(this.ShowPlaceFirstProjectScreen));
					OnPropertyChanged(nameof(this.ShowPlaceFirstWorkflowScreen));					
				}
			}
		}

		public bool IsContentNotLoaded
		{
			get { return this.isContentNotLoaded; }
			set
			{
				if(this.isContentNotLoaded != value)
				{
					this.isContentNotLoaded = value;
					OnPropertyChanged(nameof(this.IsContentNotLoaded));
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether IsBACnetReportVisible (to use this property, the BACnet Report option should be available at its current phase and in the current Telemetry channel (ie: development/testing/qa)
		/// </summary>
		public bool IsBACnetReportVisible => ReportType.BACnet.IsAvailableForUserChannelAndProject() && ProjectModelView.IsBACnetVisible;

		/// <summary>
		/// Gets a value indicating whether IsBelridorConnectHeaderVisible
		/// </summary>
		public bool IsBelridorConnectHeaderVisible
		{
			get
			{
				bool isVisible = false;
				// False when no Tools menu exists; otherwise true when any Tools child in the
				// cloud connectivity group is available.
				BelridorMenuItem toolsMenu = MenuItems.FirstOrDefault((BelridorMenuItem menu) => menu.MenuItemType == MenuItemTypes.Tools);
				if (toolsMenu != null)
				{
					isVisible = toolsMenu.ChildMenuItems.Any(item => item.GroupMenuTag == MenuItemTypes.BelridorCloudConnectivity.ToString() && item.IsAvailable);
				}

				return isVisible;
			}
		}

		/// <summary>
		/// Gets a value indicating whether IsConfigureBACnetIntegrationVisible
		/// </summary>
		public bool IsConfigureBACnetIntegrationVisible => ProjectModelView.IsBACnetVisible;

		/// <summary>
		/// Gets the dictionary with keys and values for the sample projects
		/// </summary>
		/// <returns>Dictionary of keys and values</returns>
		public Dictionary<string, string> GetSampleProjectsHelpFileKeyValueDictionary
		{
			get
			{
				// Filled once on first read and cached afterwards, so later changes to the help
				// file are not seen until the view model is recreated.
				if (helpFileKeyValue == null) //Populate the helpFileKeyValue if its empty
				{
					helpFileKeyValue = new Dictionary<string, string>();
					// Only the first file in the sample projects directory that matches
					// xmlExtension is read; with none, the dictionary stays empty.
					string helpFile = Directory.GetFiles(GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory, xmlExtension).FirstOrDefault();
					if (helpFile != null)
					using (var reader = new XmlTextReader(helpFile))
					{
						// With no resolver set, external resources referenced by the XML are not
						// resolved.
						reader.XmlResolver = null;
						while (reader.Read()) //read the help file
						{
							if (reader.Name.Equals(SampleProjectKey, StringComparison.OrdinalIgnoreCase)) //check if the element name is "SampleProject"
							{
								// Dictionary.Add throws ArgumentException when two matching
								// elements carry the same key attribute value.
								helpFileKeyValue.Add(reader.GetAttribute(KeyAttribute), reader.GetAttribute(ValueAttribute));//Add the file name and the file path to the dictionary
							}
						}
					}
				}
				return helpFileKeyValue;
			}
		}

		/// <summary>
		/// Gets the Sample and Tutorial files
		/// </summary>
		public List<ISampleTutorialItem> SampleTutorialItems => Singleton<SampleTutorialsHelper>.Instance.SampleTutorialItems;

		/// <summary>
		/// Gets the root area model view associated with the selected window item parent
		/// </summary>
		public AreaModelView RootAreaModelView => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

		/// <summary>
		/// Gets a value indicating whether IsFirmwareUpgradeMenu
		/// </summary>
		public bool ShowFirmwareUpgradeToolsMenu => GulliverConfiguration.Instance.ShowFirmwareUpdateInDiagnostics;

		public bool IsStandaloneProject => ProductType.StandaloneQS == GulliverConfiguration.Instance.ProductType;


		public bool IsUsernameDisplayed => IsUserAccessAllowedForCurrentProduct && !IsOfflineServerModeSession;
		public bool ShowSampleProjects => GulliverConfiguration.Instance.ProductType.IsStandAloneProduct();

		/// <summary>
		/// The ProjectExists check short-circuits, so Project.Instance is only consulted when a
		/// project is loaded.
		/// </summary>
		public bool IsOnPremProject => ProjectExists && Project.Instance.IsOnPremProject;

		/// <summary>
		/// Gets sample projects
		/// </summary>
		public List<string> SampleProjects
		{
			get
			{
				string sampleProjectsDir = GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory;
				// Returns an empty list when the directory is unset or missing; otherwise every
				// file ending in the default project extension, re-scanned on each read.
				if (!string.IsNullOrEmpty(sampleProjectsDir) && Directory.Exists(sampleProjectsDir))
				{
					return Directory.GetFiles(GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory, "*" + GetDefaultExtension()).ToList<string>();
				}
				else
				    return new List<string>();
			}
		}

		/// <summary>
		/// Gets a value indicating whether releasenotes
		/// </summary>
		public bool hasReleaseNotes
		{
			get
			{
				string strFilePath = GulliverCoreConfiguration.Instance.ReleaseNotesFile;
				// True only when a path is configured and the file exists on disk; hasFaqFile and
				// hasTutorials apply the same rule to their own paths.
				if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath))
				{
					return true;
				}
				return false;
			}
		}

		public bool hasFaqFile
		{
			get
			{
				string strFilePath = GulliverCoreConfiguration.Instance.FAQFile;
				if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath))
				{
					return true;
				}
				return false;
			}
		}
		public bool IsConnectedToInternet
		{
			get { return isConnectedToInternet; }
			set
			{
				if(isConnectedToInternet != value)
				{

					isConnectedToInternet = value;
					OnPropertyChanged(nameof(this.IsConnectedToInternet));

					// The move-system-cluster command depends on connectivity, so its CanExecute
					// state is refreshed on each change.
					RaiseCanExecuteChanged(this.ShowMoveSystemClusterCommand);
				}
			}
		}

		public bool hasTutorials
		{
			get
			{
				var strFilePath = GulliverCoreConfiguration.Instance.TutorialsFileDirectory;
				if (!string.IsNullOrEmpty(strFilePath) && Directory.Exists(strFilePath))
				{
					return true;
				}
				return false;
			}
		}

		public ILoginController LoginController { get; set; }
		public string UserFullName => UserManager.Instance.GetCurrentUser().FullName;

		public bool IsProjectLoading
        {
			get
			{
				return this.isProjectLoading;
			}
			set
			{
				if (this.isProjectLoading != value)
				{
					this.isProjectLoading = value;
					// The report center command's CanExecute depends on loading state and is
					// refreshed after the property change.
					OnPropertyChanged(nameof(this.IsProjectLoading));
					((DelegateCommand<object>)this.ShowReportCenterCommand).RaiseCanExecuteChanged();
				}
			}
        }

        /// <summary>
        /// Requires a loaded project whose location is not international.
        /// </summary>
        public bool IsSavedColorsAvailable => ProjectExists && !ProjectModelView.GetInstance.IsInternationalLocation;
		#endregion

	#endregion

		private void OnEnableAllDevices(UICommunicationEventArgs e)
		{
			// Nothing changes unless the user confirms with the OK button of the dual-state
			// dialog.
			if(MessageDialogService.ShowNeedsConfirmationDualStateMessageBox(
					languageManager.GetString(I18NStringKey.ShowingAllDevicesExampleApps),
						languageManager.GetString(I18NStringKey.QuDevicePicker),
						languageManager.GetString(I18NStringKey.OfflineServerModeSupportedDevicesMessage),
						languageManager.GetString(I18NStringKey.OK),
						CustomDialogIcons.Question, languageManager.GetString(I18NStringKey.TC_314)) == DualStateDialogResult.Button1 )
            {
				// The device picker is closed before the preference is written and the project is
				// saved and closed.
				UICommunicationEventArgs closeDevicePickerEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CloseDevicePicker);
				EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(closeDevicePickerEventArgs);

				// Stored as a user-level preference, not in the project.
				PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.ShowAllDeviceSettings, PreferenceTypes.User, true);
				// Send telemetry when the user enables the 'Show All Devices'
				DaldeVoUtilities.LogAppCenterEvent("Show All Devices Enabled", new Dictionary<string, string>()
				{
					{ "Country Code", ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName }
				});
				
				// The save request is published before the close request, so the project is saved
				// before it closes.
				UICommunicationEventArgs saveEventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
				EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(saveEventArgs);

				UICommunicationEventArgs closeProjectEventArgs = new UICommunicationEventArgs(UICommunicationType.CloseProjectRequested);
				EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(closeProjectEventArgs);
			}
		}

		private void LaunchConnectSyncService()
        {
            // In test mode the service is never launched and no error is shown.
            if (!UtilityFunctions.IsInTestMode)
            {
                if (!ConnectSyncServiceManager.LaunchConnectSyncService())
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ConnectSyncServiceNotRunnging), false);
                }
            }
        }
        private void UpdateCreateProjectOptions(ProductType productType)
        {
            // The create-project option is always first, e.g. Quantum gives create plus My
            // Projects, ProjectTransfer gives create plus Import Designer, and any other product
            // gives only create.
            createProjectOptionsCollection = new ObservableCollection<CreateProjectOption>();
			createProjectOptionsCollection.Add(new CreateProjectOption(this.createProjectOptionName, "CreateProjectButtonID"));
            switch (productType)
            {
                case ProductType.ByronResi:
                case ProductType.Quantum:
                    createProjectOptionsCollection.Add(new CreateProjectOption(ShellViewModel.MyProjectsOptionName, "MyProjectButtonId"));
                    break;
                case ProductType.ProjectTransfer:
                    createProjectOptionsCollection.Add(new CreateProjectOption(ShellViewModel.ImportDesignerFileOptionName, "ImportDesignerButtonId"));
                    break;
            }
        }

		private void OnProjectModeSwitched(UICommunicationEventArgs args)
		{	
			// Only the header of the switch-to-view menu item is refreshed on a mode switch.
			UpdateSwitchToViewMenuItemHeader();
		}

		private void OnSaveAsNewDesignOption(UICommunicationEventArgs args)
        {
            try
            {
				// A missing or wrong-typed argument leaves this null, and the resulting exception
				// ends in the catch below.
				SaveAsNewDesignOptionParams saveAsNewDesignOptionParams = args.Data as SaveAsNewDesignOptionParams;
                // The opportunity id is read before saving and written back after the reset, so
                // the new design option keeps the same opportunity id.
                string opportunityId = ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId;
                IProjectSaveService saveProjectService = ProjectSaveServiceStrategy.GetProjectFileSaveService(new SaveProjectParameter { FilePath = saveAsNewDesignOptionParams.NewDesignOptionLocation, AfterSaveProject = SetProjectSavePathAfterSave });
                if (saveProjectService.SaveExistingProject())
                {
                    // Local and cloud data are reset only after a successful save; on failure the
                    // project is left unchanged and only an information entry is logged.
                    ProjectModelView.ResetLocalAndCloudData(false);
                    ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId = opportunityId;
                }
                else
                {
                    Log.LogInformation("Could not create new design option.");
                }
            }
            catch (Exception ex)
            {
                // Any exception shows the save-as failure message and is logged.
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SaveAsProjectFailed), false);
                Log.LogError(ex);
			}

		}

        private void UpdateSwitchToViewMenuItemHeader()
        {
            // Looks up the View menu and its switch-to-view child; nothing happens when no View
            // menu exists.
            BelridorMenuItem composeMenuItems = MenuItems.FirstOrDefault((BelridorMenuItem menu) => menu.MenuItemType == MenuItemTypes.View);

            if (composeMenuItems != null)
            {
                BelridorMenuItem switchModeMenuItem = composeMenuItems.ChildMenuItems.FirstOrDefault((BelridorMenuItem menuItem) => menuItem.MenuItemType == MenuItemTypes.SwitchToView);
                switchModeMenuItem.Header = this.GetSwitchToViewMenuItemHeader();
            }
        }

        private void OpenProjectFile(UICommunicationEventArgs args)
        {
            this.OpenProject(args.Data);
        }

        private void SaveProjectToTempLocation(UICommunicationEventArgs args)
        {
            try
            {
                if (Project.Fetch() != null)
                {
                    string tempLocation = args.Data as string;
                    // Example: project "Lobby" with temp location "C:\Temp" is backed up to
                    // C:\Temp\Lobby_AfterCrash followed by the default extension.
                    string projectName = Project.Fetch().Name + "_AfterCrash" + GetDefaultExtension();
                    string filepath = System.IO.Path.Combine(tempLocation, projectName);
                    ProjectFileManagerDAO.ProjectFileManager.CreateBackupOfProjectDatabase(filepath);
                }
            }
            catch (Exception ex)
            {
                // Backup failures are only logged, never shown to the user.
                Log.LogError(ex);
            }
        }

        private void InternetStatusChanged(object sender, bool isInternetAvailable)
        {
            // The property is set on the calling thread, while the place-screen refresh event is
            // marshalled to the UI thread.
            IsConnectedToInternet = isInternetAvailable;	
            try
            {
                RunOnUIThread(() =>
                {
                    UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
                });
            }
            catch(Exception ex)
			{
                // A failed refresh is logged with its message and does not stop the status update
                // above.
                ShellViewModel.Log.LogError(ex, "Unable to refresh places first UI after InternetStatusChanged due to exception: {ExceptionMessage}", ex.Message);
            }
		}

		private void OnFloorPlanImageChanged(UICommunicationEventArgs obj)
		{			
			ClearTransformedImagesDirectory();
		}

		private void ClearTransformedImagesDirectory()
		{
			// Only files directly inside AppData's TransformedImages folder are removed;
			// subfolders and the folder itself stay.
			string strPath = System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "TransformedImages");
			if (Directory.Exists(strPath))
			{
				var directory = new DirectoryInfo(strPath);
				foreach (FileInfo file in directory.GetFiles())
				{
					// Each file is deleted through TryDelete, so the loop goes on to the remaining
					// files.
					FileManager.TryDelete(file.FullName);
				}
			}
		}

		private void OnProductTypeSet(UICommunicationEventArgs eventArgs)
		{


			// Event data carries the product type from before the change, which is compared with
			// the value now in configuration.
			ProductType previousType = (ProductType)eventArgs.Data;
			if (previousType != GulliverConfiguration.Instance.ProductType)
			{
				string productName = NameOnFeatureFlagServerAttribute.GetName(GulliverConfiguration.Instance.ProductType);
				// The feature flag service receives the new product's name as its product type
				// property.
				FeatureFlagServiceFactory.GetService().SetProperty(SystemPropertyType.ProductType, productName);
				ShellViewModel.Log.LogInformation("FeatureFlag property update- Product: {ProductName}", productName);
				RefreshWelcomeScreenOptions();
				RaisePropertyChangedEvent(nameof(this.ShowSampleProjects));
				RaisePropertyChangedEvent(nameof(this.SampleProjects));
				RaisePropertyChangedEvent(nameof(this.ShowPlaceFirstProjectScreen));
				// The handler is detached while the recent files are cleaned up and rebuilt, and
				// reattached afterwards, so RecentFilesCollection_CollectionChanged does not run
				// during the rebuild.
				MRUManager.RecentFilesCollection.CollectionChanged -= RecentFilesCollection_CollectionChanged;
				MRUManager.Cleanup();
				SetRecentProjectMenuItems();
				MRUManager.RecentFilesCollection.CollectionChanged += RecentFilesCollection_CollectionChanged;
				RefreshToShowHideMenuOptions();
				SetProductName();
			}

			// Runs even when the product type is unchanged: the selection dialog closes, screen
			// state is re-announced and project initialization starts.
			CloseDialog("ProductSelectionView");
			RaisePropertyChangedEvent(nameof(this.ShowProductSelectionScreen));
			StartProjectInitialization();
            OnPropertyChanged(nameof(this.HeaderViewModelInstance));
        }
        private void RefreshWelcomeScreenOptions()
        {
            // Clearing the collection makes the CreateProjectOptions getter rebuild it for the new
            // product type on its next read.
            createProjectOptionsCollection = null;
			RaisePropertyChangedEvent(nameof(this.CreateProjectOptions));
			RaisePropertyChangedEvent(nameof(this.CurrentProductType));
		}

		/// <summary>
		/// OnProductTypeSet raises this property's change after initialization starts.
		/// </summary>
		public HeaderViewModel HeaderViewModelInstance => headerViewModel;
	}
}
