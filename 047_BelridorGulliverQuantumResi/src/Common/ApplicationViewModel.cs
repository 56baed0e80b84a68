/*
 * Acts as the single application-wide view model. A lazily created instance exposes project-level
 * state to the views, wires commands to feature toggles and document launchers, and turns
 * messenger events into property-change notifications. Loading a project attaches listeners to the
 * project model view and the IPL compatibility validator. Closing it detaches them, disposes
 * progress bars and drops the cached channel views so the next project rebuilds them. Static
 * helpers add or remove device toolbox buckets according to project preferences, and undo the
 * assignments of zones, switch legs, sensors and devices, clearing the clipboard when it holds a
 * removed object. Emergency-mode rule failures go through shared helpers that widen the device
 * set, ask the user when needed, and then apply the change or report it.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Collections.ObjectModel;
	using System.Timers;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Threading;
	using global::Belridor.Gulliver.CoreInfrastructure;
	using global::Belridor.Gulliver.CoreInfrastructure.Configuration;
	using global::Belridor.Gulliver.CoreInfrastructure.Logging;
	using global::Belridor.Gulliver.DomainObjects;
	using global::Belridor.Gulliver.DomainObjects.ELCD;
	using global::Belridor.Gulliver.DomainObjects.Preferences;
	using global::Belridor.Gulliver.FeatureFlagServiceProvider;
	using global::Belridor.Gulliver.FloorPlan;
	using global::Belridor.Gulliver.FloorPlan.Palette;
	using global::Belridor.Gulliver.Infrastructure;
	using global::Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using global::Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using global::Belridor.Gulliver.Infrastructure.I18N;
	using global::Belridor.Gulliver.Infrastructure.myBelridorService;
	using global::Belridor.Gulliver.Infrastructure.Utilities;
	using global::Belridor.Gulliver.InfoObjects.ModelInfo;
	using global::Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using global::Belridor.Gulliver.ModelViews;
	using global::Belridor.Gulliver.ModelViews.Collections;
	using global::Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;
	using global::Belridor.Gulliver.QuantumResi.Main;
	using global::Belridor.Gulliver.QuantumResi.Programming;
	using global::Belridor.Gulliver.QuantumResi.Reports;
	using global::Belridor.Gulliver.QuantumResi.FloorPlan;
	using global::Belridor.Gulliver.UIFramework;
	using global::Belridor.Gulliver.UIFramework.WpfCore;
	using global::Belridor.Gulliver.UIFramework.WpfCore.Events;
	using global::Belridor.Gulliver.UIFramework.WpfCore.Services;
	using static global::Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
	using CollectionChangeEventArgs = global::Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
	using User = global::Belridor.Gulliver.Infrastructure.myBelridorService.User;
	using global::Belridor.Gulliver.UIFramework.WpfCore.Utils;
	using global::Belridor.Gulliver.CommonWpfControls;
	using Microsoft.Extensions.Logging;
	using Belridor.Gulliver.TemplateProjectFramework;
	using global::Belridor.Gulliver.Infrastructure.Configuration;
	using Clipboard = global::Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

	/// <summary>
	/// This class serves as ViewModel for <see cref="ApplicationView"/> and manages communication
	/// with all the controls and top level model view instances relevant to application level.
	/// </summary>
	[BelridorLogging]
	public class ApplicationViewModel : ViewModelBase
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }
		#region Constants
		/// <summary>
		/// Model info ids used in the fixed device sets below. AddDevicesToDeviceBucket resolves
		/// each id through ModelInfoController and adds only the models that the project's model
		/// filter accepts.
		/// </summary>
		private const int Q96IntegratorModelInfo = 3192;
		private const int XpPanelModelInfo = 3034;
		private const int LpPanelModelInfo = 2868;
		private const int HospitalitySwitchingModelInfo = 3866;
		private const int HospitalityAdaptiveModelInfo = 3863;
		private const int MyRoomDPM4 = 3937;
		private const int MyRoomDPM4CE = 3938;
		private const int MyRoomLV16 = 3942;
		private const int MyRoomLV16CE = 3943;
		//URL to select the products
		public const string ProductSelectionToolURL = "www.vendor.example/ledtool";

		public const LoadType DefaultLegacyKNETLoadType = LoadType.CanopyFan16KNET;

		#endregion

		#region Private Fields

		/// <summary>
		/// Backing store for SelectedRootAreaParentModelView. It is read or written only when the
		/// configured product type passes IsQuantumResiOrRadioRa3; for every other product type the
		/// project's domain model view is used instead and this field is ignored.
		/// </summary>
		private ProcessorSystemModelView selectedProcessorSystem;

		// Track the progress bar
		private ProgressBar progressBar;

		/// <summary>
		/// Holds every progress bar registered through InitializeProgressBar, in registration
		/// order. When the current bar is disposed, the most recently registered remaining one
		/// becomes current again. ClearAllProgressBars empties the list on project close and on
		/// dispose.
		/// </summary>
		private IList<ProgressBar> progressBarCollection;

		/// <summary>
		/// Caching load types with display string so that enum is not worked upon every time
		/// </summary>
		private IList<KeyValuePair<string, LoadType>> loadTypesWithDisplayString;

		/// <summary>
		/// Caching intensity based load types with display string so that enum is not worked upon every time
		/// </summary>
		private IList<KeyValuePair<string, LoadType>> intensityLoadTypesWithDisplayString;

		private bool enableApplyBackboxToAllSeeTouches;

		/// <summary>
		/// Backing field for UseCurrentAreaSharedScenes. GetCurrentSharedSceneParent reads the
		/// field directly rather than the property.
		/// </summary>
		private bool useCurrentAreaSharedScenes;

		/// <summary>
		/// Built on first read by ClearConnectTypeXChannels and set back to null on project close.
		/// The next read then rebuilds the list with the new project's preferred-channel labels and
		/// its channel 15 setting.
		/// </summary>
		private ListCollectionView clearConnectTypeXChannels;

		/// <summary>
		/// Built on first read by DefaultRFChannels from the project's default channels and dropped
		/// on project close together with the ClearConnect list.
		/// </summary>
		private ListCollectionView defaultRFChannels;

		/// <summary>
		/// Fallback timer that is started when an IPL compatibility message is queued. If the
		/// idle-priority callback has not run within the interval, the timer re-enables the message
		/// dialog service. The field is null whenever no message is pending.
		/// </summary>
		private Timer messageDialogUtilityDisablilityTimer;

		#endregion

		#region con stant

		//URL of the default home page
		private const string defaultBelridorURL = "https://www.vendor.example/";

		#endregion

		#region Public Commands

		public ICommand ProductSelectionToolCommand { get; private set; }

		public ICommand TogglePalladiumThermostatCommand { get; private set; }

		public ICommand ToggleQSGEcoDaliFeatureCommand { get; private set; }

		public ICommand Toggle512LoadsOnDMXFeatureCommand { get; private set; }

		public ICommand CreateAssociationWithHvacZoneCommand { get; private set; }

		public ICommand EnableI18NTestCommand { get; private set; }

		public ICommand ShowHideI18NLinkCommand { get; private set; }

		/// <summary>
		/// Flips the I18N test flag in core configuration and then publishes
		/// RestartApplicationRequested, so every toggle is followed by a restart request. The flag
		/// is never changed without that event being raised.
		/// </summary>
		private void EnableI18NTesting(object parameter)
		{
			GulliverCoreConfiguration.Instance.IsI18NFeatureBeingTested = !GulliverCoreConfiguration.Instance.IsI18NFeatureBeingTested;

			var commandArgs = new UICommunicationEventArgs(UICommunicationType.RestartApplicationRequested);
			EventMessenger.PublishUICommunicationEvent(commandArgs);
		}

		private void ShowHideI18NLink(object parameter)
		{
			I18NLinkVisible = !I18NLinkVisible;
		}

		public ICommand ShowSupportCommunityLinkCommand { get; private set; }

		public ICommand ToggleBACnetReportCommand { get; private set; }

		public ICommand ToggleCircuitSelectorVisibilityCommand { get; private set; }

		public ICommand ToggleDPMDaliFeatureCommand { get; private set; }

		public ICommand MDUProcessorVisibilityCommand { get; private set; }

		public ICommand ToggleDRPPanelAndModuleFeatureCommand { get; private set; }

		public ICommand OpenClearConnectTypeXCoexistenceGuidelinesCommand { get; private set; }

		public ICommand OpenClearConnectTypeACoexistenceGuidelinesCommand { get; private set; }

		public ICommand OpenReleaseNotesCommand { get; private set; }

		public ICommand EnableCCXChannel15Command { get; private set; } 

		#endregion

		#region Constructor

		/// <summary>
		/// Private, so the only instance comes from the Lazy holder below. The progress bar list is
		/// created before Initialize runs.
		/// </summary>
		private ApplicationViewModel() : base()
		{
			progressBarCollection = new List<ProgressBar>();
			this.Initialize();
		}

		#endregion

		#region Overriders

		/// <summary>
		/// Creates every command. A command built with a second delegate reports CanExecute through
		/// that predicate. For most feature toggles the predicate is false when no project is open
		/// or when the product type lacks the feature.
		/// </summary>
		protected override void ConfigureCommands()
		{
			ProductSelectionToolCommand = new DelegateCommand<object>(this.ProductSelection);
			TogglePalladiumThermostatCommand = new DelegateCommand<object>(this.TogglePalladiumThermostatFeature, CanTogglePalladiumThermostatFeature);
			ToggleQSGEcoDaliFeatureCommand = new DelegateCommand<object>(this.ToggleQSGEcoDaliFeature, CanToggleQSGEcoDaliFeature);
			Toggle512LoadsOnDMXFeatureCommand = new DelegateCommand<object>(this.Toggle512LoadsOnDMXFeature, CanToggle512LoadsOnDMXFeature);
			CreateAssociationWithHvacZoneCommand = new DelegateCommand<object>(this.CreateAssociationWithHvacZone);
			EnableI18NTestCommand = new DelegateCommand<object>(this.EnableI18NTesting);
			ShowHideI18NLinkCommand = new DelegateCommand<object>(this.ShowHideI18NLink);
			ShowSupportCommunityLinkCommand = new DelegateCommand<object>(ShowShowSupportCommunityLinkCommand);
			ToggleBACnetReportCommand = new DelegateCommand<object>(this.ToggleBACnetReportFeature, CanToggleBACnetReport);
			ToggleCircuitSelectorVisibilityCommand = new DelegateCommand<object>(this.ToggleCircuitSelectorPanelVisibilty, CanToggleCircuitSelectorVisibility);
			MDUProcessorVisibilityCommand = new DelegateCommand<object>(this.ShowMDUProcessor, CanExecuteShowMDUProcessorCommand);
			ToggleDRPPanelAndModuleFeatureCommand = new DelegateCommand<object>(this.ToggleDRPPanelAndModuleFeature, CanExecuteDRPPanelAndModuleCommand);
			OpenClearConnectTypeXCoexistenceGuidelinesCommand = new DelegateCommand<object>(this.OpenClearConnectTypeXCoexistenceGuidelines);
			OpenClearConnectTypeACoexistenceGuidelinesCommand = new DelegateCommand<object>(this.OpenClearConnectTypeACoexistenceGuidelines);
			OpenReleaseNotesCommand = new DelegateCommand<object>(this.OpenReleaseNotes);
			EnableCCXChannel15Command = new DelegateCommand<object>(this.EnableCCXChannel15, CanEnableCCXChannel15);
		}

		/// <summary>
		/// Subscribes to project load and close, to CSD model info changes and to product type
		/// changes. The close handler is filtered to the Application UI context, so close events
		/// raised for other contexts leave this state alone.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			SubscribeToUICommunicationEvent(OnProjectLoaded, UICommunicationType.ProjectLoaded);
			SubscribeToUICommunicationEvent(OnProjectClosed, UICommunicationType.CloseProject, args => args.UIContext == UIContext.Application);
			MyProjectsControlStationDeviceImport.RaiseCSDModelInfoChangedEvent += this.OnCSDModelChangeCompleted;

			GulliverConfiguration.Instance.ProductTypeChanged += GulliverConfiguration_ProductTypeChanged;
		}

		#endregion

		/// <summary>
		/// When the product type switches away from ProductType.MyRoom, the stored XC template type
		/// is reset to Connected. Switching back to MyRoom therefore starts from Connected, not
		/// from an earlier choice.
		/// </summary>
		private void GulliverConfiguration_ProductTypeChanged()
		{
			if (GulliverConfiguration.Instance.ProductType != ProductType.MyRoom)
			{
				MyRoomXCTemplateType = MyRoomXCProductTemplateType.Connected;
			}
		}

		/// <summary>
		/// Passes a completed CSD model info change to the device's cached model view, together
		/// with the old opening type and the old family group type, so the view can compare the old
		/// and new values.
		/// </summary>
		private void OnCSDModelChangeCompleted(CSDModelInfoCompletedEventArgs args)
		{
			ControlStationDevice csd = args.Device;
			ModelViewCache.GetModelView<ControlStationDeviceModelView>(csd).UpdateCSDAfterModelInfoChange(csd.ModelInfo, args.OldOpeningType, args.OldFamilyGroupType, null);
		}

		/// <summary>
		/// Attaches the fixture collection listener and the project property listener, and
		/// refreshes both mode properties for the newly loaded project. The validator handler is
		/// removed before Clean and added again after it, so repeated project loads never leave it
		/// subscribed twice.
		/// </summary>
		private void OnProjectLoaded(UIEventArgs eventArgs)
		{
			this.AddCollectionChangeListener(ProjectModelView.GetInstance.FixtureModelViewCollection, this.FixtureModelViewCollection_CollectionChanged);
			this.AddPropertyChangeListener(ProjectModelView.GetInstance, this.ProjectModelView_PropertyChanged);
			RaisePropertyChangedEvent("IsInPlaceFirstMode");
			RaisePropertyChangedEvent("IsTemplatedProject");
			ProcIPLConnectionValidator.Instance.IPLCompatibilityChanged -= this.IPLCompatibility_Changed;
			ProcIPLConnectionValidator.Instance.Clean();
			ProcIPLConnectionValidator.Instance.IPLCompatibilityChanged += this.IPLCompatibility_Changed;
		}

		/// <summary>
		/// Maps project property names to this view model's notifications: a change to
		/// EnableCloudSync refreshes IsInPlaceFirstMode, and CanSyncWithCloud is passed on under
		/// the same name. Other project properties are ignored here.
		/// </summary>
		private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs e)
		{
			if (e.Value.PropertyName.Equals("EnableCloudSync"))
			{
				RaisePropertyChangedEvent("IsInPlaceFirstMode");
			}
			else if (e.Value.PropertyName.Equals("CanSyncWithCloud"))
			{
				RaisePropertyChangedEvent("CanSyncWithCloud");
			}
		}

		/// <summary>
		/// Shows at most one IPL compatibility message per burst of events. The first event with a
		/// mapped result disables the message dialog service, and later events fail the IsEnabled
		/// check and are dropped. The message is shown at ApplicationIdle priority, after pending
		/// dispatcher work. That callback re-enables the service and stops the fallback timer. A
		/// result without a case leaves the message empty, and nothing is shown.
		/// </summary>
		private void IPLCompatibility_Changed(object sender, IPLCompatibilityUpdateEventArgs e)
		{
			if (MessageDialogService.IsEnabled)
			{
				string message = string.Empty;
				switch (e.IPLCompatibilityTestResult)
				{
					case IPLCompatibilityTestResult.ProcessorConnectedToFinalIPLExceeded:
						message = languageManager.GetString(I18NStringKey.ProcessorConnectedToFinalIPLExceededSupport, I18NManager.CurrentUICulture);
						break;
					case IPLCompatibilityTestResult.ProcessorConnectedToMultipleIPLTypes:
						message = languageManager.GetString(I18NStringKey.ProcessorConnectedToAnIPL, I18NManager.CurrentUICulture);
						break;
					case IPLCompatibilityTestResult.RadioDeviceConnectedToNonRF:
					// Both radio-device results share one message.
					case IPLCompatibilityTestResult.RFIntensityDimmerConnectedToNonRF:
						message = languageManager.GetString(I18NStringKey.NonRFForRfProcessorNotSupported, I18NManager.CurrentUICulture);
						break;
				}
				if (!string.IsNullOrWhiteSpace(message))
				{
					// The service is disabled before the callback is queued, so events that arrive
					// while the callback waits are dropped by the IsEnabled check above.
					MessageDialogService.Enable(false);
					InitializeAndStartTimer();
					Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
					{
						MessageDialogService.Enable(true);
						MessageDialogService.ShowInformation(message);
						DisposeTimer();
					}));
				}
			}
		}

		/// <summary>
		/// Undoes OnProjectLoaded and resets per-project state. Progress bars are disposed, the
		/// listeners and the validator handler are detached, the selected root parent is cleared,
		/// both channel caches are dropped, and the two internal flags are reset to false.
		/// </summary>
		private void OnProjectClosed(UICommunicationEventArgs args)
		{
			ClearAllProgressBars();
			RaisePropertyChangedEvent("IsInPlaceFirstMode");
			RaisePropertyChangedEvent("IsTemplatedProject");
			this.RemoveCollectionChangeListener(ProjectModelView.GetInstance.FixtureModelViewCollection, this.FixtureModelViewCollection_CollectionChanged);
			this.RemovePropertyChangeListener(ProjectModelView.GetInstance, this.ProjectModelView_PropertyChanged);
			this.SelectedRootAreaParentModelView = null;
			clearConnectTypeXChannels = null;
			defaultRFChannels = null;
			IsCreeLoadSupported = false;
			IsMultiSystemPlace = false;
			ProcIPLConnectionValidator.Instance.IPLCompatibilityChanged -= this.IPLCompatibility_Changed;
		}

		/// <summary>
		/// Walks backwards because DisposeProgressBar removes each entry from the same list that is
		/// being iterated.
		/// </summary>
		private void ClearAllProgressBars()
		{
			for (int indx = progressBarCollection.Count - 1; indx >= 0; indx--)
			{
				DisposeProgressBar(progressBarCollection[indx]);
			}
		}

		private bool isMultiSystemPlace;
		public bool IsMultiSystemPlace
		{
			get
			{
				return isMultiSystemPlace;
			}

			set
			{
				if (isMultiSystemPlace != value)
				{
					isMultiSystemPlace = value;
					RaisePropertyChangedEvent("IsMultiSystemPlace");
				}
			}
		}

		public bool CanSyncWithCloud
		{
			get
			{
				return ProjectModelView.GetInstance.CanSyncWithCloud;
			}
		}

		/// <summary>
		/// The stored value is returned only for ProductType.MyRoom; every other product type reads
		/// Connected. The setter stores any value and raises no property change, so bindings do not
		/// see the update.
		/// </summary>
		private MyRoomXCProductTemplateType myRoomXCTemplateType;
		public MyRoomXCProductTemplateType MyRoomXCTemplateType
		{
			get
			{
				if (GulliverConfiguration.Instance.ProductType != ProductType.MyRoom)
				{
					return MyRoomXCProductTemplateType.Connected;
				}
				return myRoomXCTemplateType;
			}
			set
			{
				if (myRoomXCTemplateType != value)
				{
					myRoomXCTemplateType = value;
				}
			}
		}

		private bool isTemplatedSystemInLiveEdit;

		/// <summary>
		/// True when either the project template database service or the templated system database
		/// service reports a template database. Both services are asked on every read.
		/// </summary>
		public bool IsTemplatedProject
		{
			get
			{
				return TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB || TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB;
			}
		}

		/// <summary>
		/// Collects the leaf areas of the selected root plus the leaf children of its non-leaf
		/// areas. Union drops any area reached both ways. The sensors of those areas are kept only
		/// when they are programmable for sensor mode. SelectedRootAreaParentModelView must be set
		/// before this property is read.
		/// </summary>
		public IEnumerable<DomainObjectModelViewBase> DevicesProgrammableForSensorMode
		{
			get
			{
				return SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf).ToList()
					.Union(
						Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)
					)
					.SelectMany(p => p.ControlStationSensorModelViewCollection)
					.Where(domain => domain.IsProgrammableForSensorMode);
			}
		}

		/// <summary>
		/// Under the product types accepted by IsQuantumResiOrRadioRa3, the selection is the stored
		/// processor system. For every other product type the getter returns the project's domain
		/// model view and the setter does nothing.
		/// </summary>
		public IRootAreaParentModelView SelectedRootAreaParentModelView
		{
			get
			{
				return ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType)
					? selectedProcessorSystem : ProjectModelView.GetInstance.DomainModelView;

			}

			set
			{
				if (ProductTypeExtensionMethods.IsQuantumResiOrRadioRa3(GulliverConfiguration.Instance.ProductType))
				{
					if (selectedProcessorSystem != value)
					{
						// The cast turns any value that is not a ProcessorSystemModelView into
						// null.
						selectedProcessorSystem = value as ProcessorSystemModelView;
					}

					// ObjectSelectedEvent is published on every assignment that leaves a system
					// selected, including one that repeats the current value.
					if (selectedProcessorSystem != null)
					{
						UIEventArgs args = new UIEventArgs(UIContext.Application, value);
						EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
					}
				}
			}
		}

		/// <summary>
		/// Besides the property change, a UseCurrentAreaSharedScreenChanged event carrying the new
		/// value is published. Both happen only when the value actually changes.
		/// </summary>
		public bool UseCurrentAreaSharedScenes
		{
			get
			{
				return useCurrentAreaSharedScenes;
			}
			set
			{
				if (useCurrentAreaSharedScenes != value)
				{
					useCurrentAreaSharedScenes = value;
					RaisePropertyChangedEvent("UseCurrentAreaSharedScenes");
					UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.UseCurrentAreaSharedScreenChanged, data: useCurrentAreaSharedScenes);
					EventMessenger.PublishUICommunicationEvent(args);
				}
			}
		}

		/// <summary>
		/// Picks the owner of the shared scenes for an area. The selected root parent wins when the
		/// product type passes IsQuantumResiOrRadioRa3, when current-area shared scenes are off, or
		/// when showGlobalScene is set. Otherwise an area that is a child of a multi-connected area
		/// uses its parent, and any other area owns its scenes itself. Example: another product
		/// type, with the option on and a plain area, returns that area.
		/// </summary>
		public ISharedSceneParentModelView GetCurrentSharedSceneParent(AreaModelView areaModelview, bool showGlobalScene = false)
		{
			ISharedSceneParentModelView currentShareSceneParentModelView = areaModelview;
			if ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || !useCurrentAreaSharedScenes) || showGlobalScene)
			{
				currentShareSceneParentModelView = this.SelectedRootAreaParentModelView as ISharedSceneParentModelView;
			}
			else if (areaModelview.IsAreaIsChildOfMultiConnectedArea)
			{
				currentShareSceneParentModelView = areaModelview.ParentAreaModelView;
			}
			return currentShareSceneParentModelView;
		}

		/// <summary>
		/// Builds the list from the enum in declaration order, keeping only Closed and Open. A new
		/// array is created on every read.
		/// </summary>
		public Array ContactClosureNormalStateTypeList
		{
			get
			{
				List<ContactNormalState> availableStatesForClosure = new List<ContactNormalState>();

				foreach (ContactNormalState state in Enum.GetValues(typeof(ContactNormalState)))
				{
					if (state.Equals(ContactNormalState.NormallyClosed) || state.Equals(ContactNormalState.NormallyOpen))
					{
						availableStatesForClosure.Add(state);
					}
				}

				return availableStatesForClosure.ToArray();
			}
		}

		public AreaModelViewCollection AllRegions
		{
			get { return ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.AreaModelViewCollection; }
		}

		/// <summary>
		/// Created on first access to Instance. CleanUp destroys the current object and swaps in a
		/// new Lazy, so Instance then returns a freshly built view model.
		/// </summary>
		private static Lazy<ApplicationViewModel> instance = new Lazy<ApplicationViewModel>(() => new ApplicationViewModel());

		public static ApplicationViewModel Instance
		{
			get { return instance.Value; }
		}

		/// <summary>
		/// Built once per project. Each channel from the RF provider is wrapped with a Preferred or
		/// Other label and grouped by that label. The filter shows channel 15 only while
		/// IsCCXCh15Enabled is true, and it reads the preference each time the view refreshes,
		/// which is why the channel 15 setter calls Refresh.
		/// </summary>
		public ListCollectionView ClearConnectTypeXChannels
		{
			get
			{
				if (clearConnectTypeXChannels == null)
				{
					clearConnectTypeXChannels = new ObservableListCollectionView((IList)RFChannelInfoDataProvider.GetProvider().GetClearConnectTypeXChannels().Select(channel => new CcxChannelItem { ChannelInfo = channel, Preference = RFChannelInfoDataProvider.GetProvider().IsPreferredClearConnectTypeXChannel(channel.Channel) ? languageManager.GetString(I18NStringKey.Preferred) : languageManager.GetString(I18NStringKey.Other) }).ToList(), "ApplicationView") { Filter = item => ((CcxChannelItem)item).ChannelInfo.Channel != 15 || IsCCXCh15Enabled };
					clearConnectTypeXChannels.GroupDescriptions.Add(new PropertyGroupDescription("Preference"));
				}
				return clearConnectTypeXChannels;
			}
		}

		/// <summary>
		/// Every default RF channel of the project is labelled Preferred. Unlike
		/// ClearConnectTypeXChannels, this view has no grouping and no filter.
		/// </summary>
		public ListCollectionView DefaultRFChannels
		{
			get
			{
				if (defaultRFChannels == null)
				{
					defaultRFChannels = new ObservableListCollectionView((IList)Project.Instance.DefaultRFChannels.Select(channel => new CcxChannelItem { ChannelInfo = channel, Preference = languageManager.GetString(I18NStringKey.Preferred) }).ToList());
				}
				return defaultRFChannels;
			}
		}

		/// <summary>
		/// A report type with no entry in the dictionary counts as not refreshing.
		/// </summary>
		public bool IsRefreshInProgressForReport(ReportType reportType)
		{
			return reportRefressInProgress.ContainsKey(reportType) && reportRefressInProgress[reportType];
		}

		public bool IsAnyReportRefreshInProgress
		{
			get
			{
				// True as soon as any report's entry holds true.
				return reportRefressInProgress.Any(refreshStatus => refreshStatus.Value);
			}
		}

		/// <summary>
		/// Scans the link nodes returned by GetLinkNodeModelViewsInProject. Any node whose link
		/// type passes IsPegasus makes this true; IsCcaLinkInProject below does the same with
		/// IsCcaLinkConnection.
		/// </summary>
		public bool IsPegasusLinkInProject
		{
			get
			{
				return GetLinkNodeModelViewsInProject().Count(p => p.LinkType.IsPegasus()) > 0;
			}
		}

		public bool IsCcaLinkInProject
		{
			get
			{
				return GetLinkNodeModelViewsInProject().Count(p => p.LinkType.IsCcaLinkConnection()) > 0;
			}
		}

		/// <summary>
		/// Takes the leaf areas plus the non-template leaf children of non-leaf areas,
		/// de-duplicated by Union, and flattens them through enclosures and processors to their
		/// link nodes. Everything after Union is deferred, so each enumeration walks the tree
		/// again.
		/// </summary>
		private IEnumerable<LinkNodeModelView> GetLinkNodeModelViewsInProject()
		{
			return SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => p.IsLeaf)
				.ToList()
				.Union(
					SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList.Where(areaModelview => !areaModelview.IsTemplateArea))
				)
				.SelectMany(p => p.EnclosureModelViewCollection)
				.SelectMany(p => p.ProcessorModelViewCollection)
				.SelectMany(p => p.LinkNodeModelViewCollection);
		}

		/// <summary>
		/// Maps each report type to whether a refresh is running. Entries are set to false when a
		/// refresh completes and are never removed in this class, so lookups must test the value
		/// and not only the key.
		/// </summary>
		private Dictionary<ReportType, bool> reportRefressInProgress = new Dictionary<ReportType, bool>();
		public IEnumerable<ReportType> ReportsRefreshInProgress
		{
			get
			{
				// Lists the report types whose entry is currently true. The result is evaluated
				// lazily on each enumeration.
				return reportRefressInProgress.Where(report => report.Value).Select(report => report.Key);
			}
		}

		public bool IsMultiSystemFeatureEnabled
		{
			get { return Project.IsMultiSystemFeatureEnabled; }
		}

		public SortedList<string, PhaseControl> PhaseControlsWithDisplayString
		{
			get { return PhaseControlHelper.GetPhaseControlsWithDisplayString(); }
		}

		/// <summary>
		/// Records the status, notifies the project model view under the report's name, and
		/// notifies this view model's two aggregate properties. The first running refresh disables
		/// the report center controls, and the last one to finish re-enables them; a tooltip update
		/// is published on every call. Example: A starts (1 running, disable), B starts (2, no
		/// event), A ends (1, no event), B ends (0, clear).
		/// </summary>
		public void SetReportRefreshProgressStatus(ReportType reportType, bool isInProgress)
		{
			reportRefressInProgress[reportType] = isInProgress;
			ProjectModelView.GetInstance.OnPropertyChanged(reportType.Name);
			this.OnPropertyChanged("ReportsRefreshInProgress");
			this.OnPropertyChanged("IsAnyReportRefreshInProgress");

			UICommunicationEventArgs args = null;
			if (ReportsRefreshInProgress.Count() == 1 & isInProgress == true)
			{
				//First Report Refresh. Disable Control in Report Center
				args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, UICommunicationType.ShowingModalDialog);
				EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
			}
			else if (ReportsRefreshInProgress.Count() == 0)
			{
				//Last Report Refresh Completed. Clear Disable Control in Report Center
				args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, UICommunicationType.ClearModalDialog);
				EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
			}

			//Set ToolTip of Progress Light based on current Selected Report
			args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, UICommunicationType.UpdateReportRefreshStatus);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		/// <summary>
		/// Defaults to Legacy. The stored project preference is used only when the configuration
		/// supports floor plans, a project is open, the preference exists and the global database
		/// is available.
		/// </summary>
		public ApplicationView CurrentApplicationView
		{
			get
			{
				ApplicationView currentApplicationView = ApplicationView.ListView;

				if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan && !ProjectModelView.IsProjectNull && Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.ApplicationView) && PreferenceManagerModelView.GetInstance.IsGlobalDatabaseAvailable)
				{
					currentApplicationView = (ApplicationView)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ApplicationView, PreferenceTypes.Project);
				}
				return currentApplicationView;
			}

			set
			{
				// Order matters. The preference is written first so that SetDialogBoxStyle, which
				// reads this getter, picks up the new view before the switch event goes out.
				if (CurrentApplicationView != value)
				{
					Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ApplicationView, PreferenceTypes.Project, value);
					SetDialogBoxStyle();
					// The palette position is reset only when entering the floor plan view while
					// the view state asks for a reset, and never in test mode.
					if (value == ApplicationView.GraphicalView && ViewStateManager.Instance.IsPaletteResetRequired && !UtilityFunctions.IsInTestMode)
					{
						PaletteManager.Instance.ResetPalettePosition();
					}

					RaisePropertyChangedEvent("CurrentApplicationView");

					// In test mode the switch is published directly. Otherwise it is published
					// inside the busy indicator, which is disposed when the using block ends,
					// after PublishUICommunicationEvent returns.
					if (UtilityFunctions.IsInTestMode)
					{
						EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.SwitchApplicationView));
					}
					else
					{
						using (BusyAnimationIndicator.Instance)
						{
							EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.SwitchApplicationView));
						}
					}
				}
			}
		}

		/// <summary>
		/// Current progress bar for binding. The internal setter is driven by InitializeProgressBar
		/// and DisposeProgressBar and raises a change only when the bar differs.
		/// </summary>
		public ProgressBar ProgressBar
		{
			get
			{
				return progressBar;
			}
			internal set
			{
				if (progressBar != value)
				{
					progressBar = value;
					this.OnPropertyChanged("ProgressBar");
				}
			}
		}

		/// <summary>
		/// Starts the timer
		/// </summary>
		private void InitializeAndStartTimer()
		{
			// Any earlier timer is disposed first, so at most one fallback timer exists at a time.
			// The interval is 120000 ms, two minutes.
			DisposeTimer();
			messageDialogUtilityDisablilityTimer = new Timer();
			messageDialogUtilityDisablilityTimer.Interval = 120000;
			messageDialogUtilityDisablilityTimer.Elapsed += MessageDialogUtilityDisablilityTimerElapsed;
			messageDialogUtilityDisablilityTimer.Start();
		}

		/// <summary>
		/// Handles the elapsed event and Enables the messagedialog utility 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MessageDialogUtilityDisablilityTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Runs on a thread-pool thread, not on the dispatcher. It only re-enables the service
			// and drops the timer, so dialogs do not stay off when the idle callback never runs.
			MessageDialogService.Enable(true);
			DisposeTimer();
		}

		/// <summary>
		/// This method disposes the timer if it is not null
		/// </summary>
		private void DisposeTimer()
		{
			// Detaches the handler, stops and disposes the timer, and clears the field. It does
			// nothing when no timer exists. Both the idle callback and the elapsed handler call
			// it, and whichever runs second finds the field already null.
			if (messageDialogUtilityDisablilityTimer != null)
			{
				messageDialogUtilityDisablilityTimer.Elapsed -= MessageDialogUtilityDisablilityTimerElapsed;
				messageDialogUtilityDisablilityTimer.Stop();
				messageDialogUtilityDisablilityTimer.Dispose();
				messageDialogUtilityDisablilityTimer = null;
			}

		}

		/// <summary>
		/// Re-raises any fixture collection change as a change of the FixtureModelViewCollection
		/// property, so bindings read the project's collection again.
		/// </summary>
		private void FixtureModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
		{
			this.OnPropertyChanged("FixtureModelViewCollection");
		}

		public FixtureModelViewCollection FixtureModelViewCollection
		{
			get { return ProjectModelView.GetInstance.FixtureModelViewCollection; }
		}

		public bool EnableApplyBackboxToAllSeeTouches
		{
			get
			{
				return enableApplyBackboxToAllSeeTouches;
			}
			set
			{
				if (enableApplyBackboxToAllSeeTouches != value)
				{
					enableApplyBackboxToAllSeeTouches = value;
					RaisePropertyChangedEvent("EnableApplyBackboxToAllSeeTouches");
				}
			}
		}
		private ActivityTaskStatus uploadToMyProjectOperationStatus;
		public ActivityTaskStatus UploadToMyProjectOperationStatus
		{
			get
			{
				return this.uploadToMyProjectOperationStatus;
			}
			set
			{
				if (this.uploadToMyProjectOperationStatus != value)
				{
					this.uploadToMyProjectOperationStatus = value;
					this.RaisePropertyChangedEvent("UploadToMyProjectOperationStatus");
				}
			}
		}

		/// <summary>
		/// Read from UserManager again on every access; nothing is cached here.
		/// </summary>
		public User CurrentUser => UserManager.Instance.GetCurrentUser();

		private bool i18NLinkVisible;
		public bool I18NLinkVisible
		{
			get
			{
				return i18NLinkVisible;
			}
			set
			{
				if (value != i18NLinkVisible)
				{
					i18NLinkVisible = value;
					RaisePropertyChangedEvent(nameof(I18NLinkVisible));
				}
			}
		}

		/// <summary>
		/// The setter stores the value without raising a property change.
		/// </summary>
		private ApplicationMainTab selectedTab = ApplicationMainTab.Design;
		public ApplicationMainTab SelectedTab
		{
			get
			{
				return selectedTab;
			}
			set
			{
				selectedTab = value;
			}
		}

		public ProgramAction SelectedProgramAction { get; set; }

		/// <summary>
		/// Stored as a project preference. The getter unboxes it to bool, so the preference must
		/// exist and hold a bool.
		/// </summary>
		internal bool HasUserAgreedToEmergencyPowPakAgreement
		{
			get
			{
				return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.EmergencyPowPakAgreement, PreferenceTypes.Project);
			}

			set
			{
				Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.EmergencyPowPakAgreement, PreferenceTypes.Project, value);
			}
		}

		/// <summary>
		/// Gates the LoadType.Cree entry in the load type lists returned below. Reset to false on
		/// project close.
		/// </summary>
		internal bool IsCreeLoadSupported { get; set; }

		public bool IsEditLiveSupported
		{
			get
			{
				return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.TemplatedProjectEditLive);
			}
		}

		/// <summary>
		/// True only for ProductType.QuantumResi, with the unified templated-project flag on and a
		/// current user in the Development or Owner channel. Channels are matched against the
		/// Display attribute name of each enum value. A missing user or a null channel list yields
		/// false.
		/// </summary>
		public bool IsDesignOnlyBuild
		{
			get
			{
				return
				GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.TemplatedProjectUnifiedFlow) &&
				CurrentUser?.Channels != null && CurrentUser.Channels.Any(channel => channel == ChannelTypes.Development.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name || channel == ChannelTypes.Owner.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name);
			}
		}

		/// <summary>
		/// The checks run in order. The takeoff workflow always yields false, even with no project
		/// open. With no project open the mode counts as on. Otherwise the project's
		/// EnableCloudSync value decides, and an unset value counts as off.
		/// </summary>
		public bool IsInPlaceFirstMode
		{
			get
			{
				if (Singleton<ProductTypeController>.Instance.WorkFlowController.SelectedWorkFlowType == WorkFlowType.TakeOff)
				{
					return false;
				}
				else if (ProjectModelView.IsProjectNull)
				{
					return true;
				}
				else if (ProjectModelView.GetInstance.EnableCloudSync.HasValue)
				{
					return ProjectModelView.GetInstance.EnableCloudSync.Value;
				}
				return false;
			}
		}

		private WelcomeAndProductSelectionScreenMode welcomeAndProductSelectionScreenMode;
		public WelcomeAndProductSelectionScreenMode WelcomeAndProductSelectionScreenMode
		{
			get
			{
				return welcomeAndProductSelectionScreenMode;
			}
			set
			{
				if (welcomeAndProductSelectionScreenMode != value)
				{
					welcomeAndProductSelectionScreenMode = value;
					this.OnPropertyChanged("WelcomeAndProductSelectionScreenMode");
				}
			}
		}

		public bool IsOlderOrLocalProject
		{
			get
			{
				return IsOlderVersionProjectInPlaces || IsLocalProject;
			}
		}

		/// <summary>
		/// Can hold true only while IsInPlaceFirstMode is on. Assigning outside that mode forces
		/// the field to false, and the getter also masks the field with the mode. IsLocalProject
		/// below follows the same rule.
		/// </summary>
		private bool isOlderVersionProjectInPlaces;
		public bool IsOlderVersionProjectInPlaces
		{
			get
			{
				return IsInPlaceFirstMode && isOlderVersionProjectInPlaces;
			}
			set
			{
				if (IsInPlaceFirstMode)
				{
					if (isOlderVersionProjectInPlaces != value)
					{
						isOlderVersionProjectInPlaces = value;
						this.OnPropertyChanged("IsOlderVersionProjectInPlaces");
					}
				}
				else
				{
					if (isOlderVersionProjectInPlaces)
					{
						isOlderVersionProjectInPlaces = false;
						this.OnPropertyChanged("IsOlderVersionProjectInPlaces");
					}
				}
			}
		}

		private bool isLocalProject;
		public bool IsLocalProject
		{
			get
			{
				return IsInPlaceFirstMode && isLocalProject;
			}
			set
			{
				if (IsInPlaceFirstMode)
				{
					if (isLocalProject != value)
					{
						isLocalProject = value;
						this.OnPropertyChanged("IsLocalProject");
					}
				}
				else
				{
					if (isLocalProject)
					{
						isLocalProject = false;
						this.OnPropertyChanged("IsLocalProject");
					}
				}
			}
		}

		public string LocalFilePath { get; set; }

		public bool IsHydraMigrationRequired { get; set; }

		/// <summary>
		/// Read from the project preference on every access; a missing preference reads as false.
		/// </summary>
		public bool IsCCXCh15Enabled
		{
			get
			{
				bool isCCXCh15Enabled = false;
				PreferenceDomainObjectBase preferenceObject = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.IsCCXCh15Enabled);
				if (preferenceObject != null)
				{
					isCCXCh15Enabled = (bool)preferenceObject.PreferenceValue;
				}
				return isCCXCh15Enabled;
			}
			// One-way switch. Once the preference is true, every assignment is ignored, and a
			// missing preference also ignores it. After a write the channel view is refreshed, so
			// its filter shows channel 15 from then on.
			set
			{
				if (!IsCCXCh15Enabled)
				{
					if (IsCCXCh15Enabled != value)
					{
						if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.IsCCXCh15Enabled))
						{
							PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.IsCCXCh15Enabled, PreferenceTypes.Project, value);
							ClearConnectTypeXChannels.Refresh();
						}
					}
				}
			}
		}

		public DeviceBucketModelView SelectedDeviceBucket { get; set; }

		/// <summary>
		/// Clearing the flag also cleans up the live-edit data singleton. Setting it to true does
		/// not create that data.
		/// </summary>
		public bool IsTemplatedSystemInLiveEdit
		{
			get
			{
				return this.isTemplatedSystemInLiveEdit;
			}
			internal set
			{
				if (!value)
				{
					Singleton<TemplatedProjectLiveEditData>.Cleanup();
				}
				isTemplatedSystemInLiveEdit = value;
			}
		}

		/// <summary>
		/// Creates the legacy device buckets in project if 'DoNotDisplayLegacyDevicesPreference' is true else removes it.
		/// This method is called on the basis of current selected design taskpane.
		/// </summary>
		/// <param name="addQ96Integrator">add only Q96 integrator if it is true else add all devices which can be added in legacy device bucket</param>
		/// <param name="uiContext">UI Context</param>
		public static void AddLegacyDeviceBucket(bool addQ96Integrator, UIContext uiContext)
		{
			// Works only on the DefineEquipment toolbox. When the preference is on, a missing
			// legacy bucket is created and given the Q96 integrator; an existing bucket gets it
			// only when addQ96Integrator is set and no Q96 entry is present. When the preference
			// is off, the bucket is deleted only if it is not the toolbox's only bucket and every
			// entry in it is removable.
			bool doNotDisplayLegacyDevices = false;
			//Get preference from the project.
			PreferenceDomainObjectBase preferenceObject = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.DoNotDisplayLegacyDevicesPreference);
			if (preferenceObject != null)
			{
				doNotDisplayLegacyDevices = (bool)preferenceObject.PreferenceValue;
			}

			//Get the device toolbox model view
			DeviceToolboxModelView deviceToolboxModelView = ProjectModelView.GetInstance.GetDeviceToolboxModelView(DesignAction.DefineEquipment);

			DeviceBucketModelView legacyDeviceBucket = deviceToolboxModelView.DeviceBucketModelViewCollection.FirstOrDefault(deviceBucket => deviceBucket.BucketType == DeviceBucketType.Legacy);

			//If 'DoNotDisplayLegacyDevicesPreference' is true, which means we need to display legacy devices 
			if (doNotDisplayLegacyDevices)
			{
				if (legacyDeviceBucket == null)
				{
					AddQ96DeviceInLegacyDeviceBucket(deviceToolboxModelView.AddNewDeviceBucketModelView(DeviceBucketType.Legacy), uiContext);
				}
				else if (legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.FirstOrDefault(fcph => IsQ96IntegratorFamily(fcph)) == null && addQ96Integrator)
				{
					AddQ96DeviceInLegacyDeviceBucket(legacyDeviceBucket, uiContext);
				}
			}
			//If 'DoNotDisplayLegacyDevicesPreference' is false, means we need to delete the legacy device bucket
			else if (deviceToolboxModelView.DeviceBucketModelViewCollection.Count > 1 && legacyDeviceBucket != null)
			{
				// Counts the removable entries: Q96 integrators, plus HWI keypads and
				// FamilyType.AthenaPanel panels while the HWI keypads feature is off. Example: one
				// Q96 and two HWI keypads with the feature off count 3 of 3, so the bucket is
				// deleted. With the feature on they count 1 of 3, and the bucket stays.
				int numberOfLegacyDevices = legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count(fcph => IsQ96IntegratorFamily(fcph));
				if (!ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled)
				{
					numberOfLegacyDevices += legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count(fcph => fcph.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsHWIKeypad()
																									|| fcph.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.AthenaPanel);
				}
				if (numberOfLegacyDevices == legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count)
				{
					legacyDeviceBucket.Delete();
				}
			}
		}

		/// <summary>
		/// Adds/removes the circuit selector panel tab in the device bucket
		/// </summary>
		/// <param name="addCircuitSelectorPanel">Should the circuit selector panel tab be added?</param>
		/// <param name="uiContext">UI context</param>
		public static void AddCircuitSelectorPanelBucket(bool addCircuitSelectorPanel, UIContext uiContext)
		{
			// Same shape as AddLegacyDeviceBucket, applied to the circuit selector bucket and
			// filled with the XP and LP panel models. A missing preference counts as false.
			bool doNotDisplayCircuitSelectorPanel = false;
			//Get preference from the project.
			PreferenceDomainObjectBase preferenceObject = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.DoNotDisplayCircuitSelectorDevicesPreference);
			if (preferenceObject != null)
			{
				doNotDisplayCircuitSelectorPanel = (bool)preferenceObject.PreferenceValue;
			}

			//Get the device toolbox model view
			DeviceToolboxModelView deviceToolboxModelView = ProjectModelView.GetInstance.GetDeviceToolboxModelView(DesignAction.DefineEquipment);
			DeviceBucketModelView circuitSelectorPanelBucket = deviceToolboxModelView.DeviceBucketModelViewCollection.FirstOrDefault(deviceBucket => deviceBucket.BucketType == DeviceBucketType.CircuitSelector);

			if (doNotDisplayCircuitSelectorPanel)
			{
				if (circuitSelectorPanelBucket == null)
				{
					AddCircuitSelectorPanelsInDeviceBucket(deviceToolboxModelView.AddNewDeviceBucketModelView(DeviceBucketType.CircuitSelector), uiContext);
				}
				else if (circuitSelectorPanelBucket.FamilyCategoryPlaceholderModelViewCollection.FirstOrDefault(fcph => IsCircuitSelectorPanelFamily(fcph)) == null && addCircuitSelectorPanel)
				{
					AddCircuitSelectorPanelsInDeviceBucket(circuitSelectorPanelBucket, uiContext);
				}
			}
			else if (deviceToolboxModelView.DeviceBucketModelViewCollection.Count > 1 && circuitSelectorPanelBucket != null)
			{
				// Deleted only when no entry is anything other than a circuit selector panel. An
				// empty bucket also passes this test.
				if (circuitSelectorPanelBucket.FamilyCategoryPlaceholderModelViewCollection.Count(fcph => !IsCircuitSelectorPanelFamily(fcph)) == 0)
				{
					circuitSelectorPanelBucket.Delete();
				}
			}
		}

		public static void AddHospitalityDeviceBucket(bool addHospitalityDevice, UIContext uiContext)
		{
			// Same shape again for the hospitality bucket. An existing bucket is refilled only
			// when it holds no MyRoom device and addHospitalityDevice is set. The bucket is
			// deleted only when it is not the only bucket and every entry is a MyRoom device.
			bool doNotDisplayHospitalityDevices = false;
			//Get preference from the project.
			PreferenceDomainObjectBase preferenceObject = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.HospitalityDevicesFeature);
			if (preferenceObject != null)
			{
				doNotDisplayHospitalityDevices = (bool)preferenceObject.PreferenceValue;
			}

			//Get the device toolbox model view
			DeviceToolboxModelView deviceToolboxModelView = ProjectModelView.GetInstance.GetDeviceToolboxModelView(DesignAction.DefineEquipment);

			DeviceBucketModelView hospitalityDeviceBucket = deviceToolboxModelView.DeviceBucketModelViewCollection.FirstOrDefault(deviceBucket => deviceBucket.BucketType == DeviceBucketType.HospitalityDevices);

			//If 'HospitalityDevicesFeature' is true, which means we need to display Hospitality devices 
			if (doNotDisplayHospitalityDevices)
			{
				if (hospitalityDeviceBucket == null)
				{
					hospitalityDeviceBucket = deviceToolboxModelView.AddNewDeviceBucketModelView(DeviceBucketType.HospitalityDevices);
					AddHospitalityDevicesInDeviceBucket(hospitalityDeviceBucket, uiContext);
				}
				else if (hospitalityDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.FirstOrDefault(fcph => IsMyRoomDevice(fcph.ModelInfo)) == null && addHospitalityDevice)
				{
					AddHospitalityDevicesInDeviceBucket(hospitalityDeviceBucket, uiContext);
				}
			}
			//If 'HospitalityDevicesFeature' is false, means we need to delete the Hospitality device bucket
			else if (deviceToolboxModelView.DeviceBucketModelViewCollection.Count > 1 && hospitalityDeviceBucket != null)
			{
				int hospitalityDevices = hospitalityDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count(fcph => !IsMyRoomDevice(fcph.ModelInfo));
				if (hospitalityDevices == 0)
				{
					hospitalityDeviceBucket.Delete();
				}
			}
		}

		/// <summary>
		/// All three family checks read only the first FamilyCategoryInfo of the model, so that
		/// list must not be empty.
		/// </summary>
		private static bool IsQ96IntegratorFamily(FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView)
		{
			return familyCategoryPlaceholderModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Q96Integrator;
		}

		private static bool IsCircuitSelectorPanelFamily(FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView)
		{
			return familyCategoryPlaceholderModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.CircuitSelectorPanel;
		}

		public static bool IsMyRoomDevice(ModelInfo modelInfo)
		{
			return modelInfo.FamilyCategoryInfoList[0].IsMyRoomDevice();
		}
		/// <summary>
		/// Adds the Q96 integrator devices in legacy TP
		/// </summary>
		/// <param name="legacyDeviceBucket"></param>
		private static void AddQ96DeviceInLegacyDeviceBucket(DeviceBucketModelView legacyDeviceBucket, UIContext uiContext)
		{
			// A single-entry list. AddDevicesToDeviceBucket still skips the model when the project
			// filter rejects it or when the bucket already has it.
			List<uint> modelList = new List<uint>
														{
															Q96IntegratorModelInfo,
														};
			AddDevicesToDeviceBucket(legacyDeviceBucket, uiContext, modelList);
		}

		/// <summary>
		/// Adds XP and LP panels in circuit selector bucket
		/// </summary>
		/// <param name="circuitSelectorPanelDeviceBucket">Circuit selector bucket</param>
		/// <param name="uiContext">UI context</param>
		private static void AddCircuitSelectorPanelsInDeviceBucket(DeviceBucketModelView circuitSelectorPanelDeviceBucket, UIContext uiContext)
		{
			List<uint> modelList = new List<uint>
			{
				XpPanelModelInfo, LpPanelModelInfo
			};
			AddDevicesToDeviceBucket(circuitSelectorPanelDeviceBucket, uiContext, modelList);
		}

		private static void AddHospitalityDevicesInDeviceBucket(DeviceBucketModelView hospitalityDeviceBucket, UIContext uiContext)
		{
			List<uint> modelList = new List<uint>
			{
				HospitalityAdaptiveModelInfo,
				HospitalitySwitchingModelInfo,
				MyRoomDPM4,
				MyRoomDPM4CE,
				MyRoomLV16,
				MyRoomLV16CE
			};
			AddDevicesToDeviceBucket(hospitalityDeviceBucket, uiContext, modelList);
		}

		/// <summary>
		/// Adds devices in device bucket 
		/// </summary>
		/// <param name="deviceBucket">Device Bucket</param>
		/// <param name="uiContext">UI context</param> 
		/// <param name="modelList">modelist</param> 
		private static void AddDevicesToDeviceBucket(DeviceBucketModelView deviceBucket, UIContext uiContext, List<uint> modelList)
		{
			// Resolves the ids to ModelInfo objects, then drops every model the project's filter
			// does not accept.
			ProjectModelView projectMV = ProjectModelView.GetInstance;
			List<ModelInfo> filteredModelInfoCollection = modelList.Select(modelinfoId => ModelInfoController.GetController().GetModelInfo(modelinfoId))
																	.ToList();

			filteredModelInfoCollection.RemoveAll(modelInfo => !projectMV.IsModelFiltered(modelInfo));

			// A model is added only when the family cache has a device model for its first family
			// category and no entry in the bucket has the same ModelInfo Id, so repeated calls
			// never duplicate entries.
			foreach (ModelInfo modelInfo in filteredModelInfoCollection)
			{
				FamilyCategoryInfo fcInfo = modelInfo.FamilyCategoryInfoList[0];

				var deviceModel = Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.GetDeviceModel(fcInfo);
				if (deviceModel != null)
				{
					FamilyCategoryInfoModelView deviceInfo = (FamilyCategoryInfoModelView)deviceModel;
					//Check is added fcph should not exist in collection.
					if (deviceBucket.FamilyCategoryPlaceholderModelViewCollection.FirstOrDefault(fcph => fcph.ModelInfo.Id == modelInfo.Id) == null)
					{
						deviceBucket.AddFamilyCategoryPlaceholderModelView(deviceModel, modelInfo, deviceInfo.IsAuto);
					}
				}
			}

			// The first entry is selected for the given UI context whether or not anything was
			// added; an empty bucket leaves nothing selected.
			if (deviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count > 0)
			{
				deviceBucket.FamilyCategoryPlaceholderModelViewCollection[0].IsSelected[uiContext] = true;
			}
		}

		/// <summary>
		/// Reads the given project preference, where a missing preference counts as false. The
		/// DefineEquipment context uses that toolbox, and every other context uses the
		/// DefineControls one. When the preference is on, its models are added; when off, its
		/// models are removed from an existing legacy bucket.
		/// </summary>
		public static void AddRemoveDevicesAndLegacyTabFromDeviceLocation(bool addDevices, UIContext uiContext, PreferenceInfoType preferenceInfoType)
		{
			bool isPreferenceEnabled = false;
			PreferenceDomainObjectBase preferenceObject = PreferenceManagerModelView.GetInstance.GetProjectPreference(preferenceInfoType);
			if (preferenceObject != null)
			{
				isPreferenceEnabled = (bool)preferenceObject.PreferenceValue;
			}

			DesignAction currentDesignAction = DesignAction.DefineControls;
			if (uiContext == QuantumResiUIContext.DefineEquipment)
			{
				currentDesignAction = DesignAction.DefineEquipment;
			}

			// Get the device tool box model view
			DeviceToolboxModelView deviceToolboxModelView = ProjectModelView.GetInstance.GetDeviceToolboxModelView(currentDesignAction);

			DeviceBucketModelView legacyDeviceBucket = deviceToolboxModelView.DeviceBucketModelViewCollection.FirstOrDefault(deviceBucket => deviceBucket.BucketType == DeviceBucketType.Legacy);
			if (isPreferenceEnabled)
			{
				AddDevicesToLeagacyTabOnBasisOfPreferenceType(deviceToolboxModelView, uiContext, preferenceInfoType, addDevices);
			}
			else if (legacyDeviceBucket != null)
			{
				RemoveDevicesOrLegacyTabFromDeviceLocation(deviceToolboxModelView, legacyDeviceBucket, preferenceInfoType);
			}
		}

		private static void AddDevicesToLeagacyTabOnBasisOfPreferenceType(DeviceToolboxModelView deviceToolboxModelView, UIContext uiContext, PreferenceInfoType prefernceinfoType, bool addDevices)
		{
			// Only two preference types have model lists, and each list depends on the UI context.
			// Any other combination leaves the list empty, so no bucket is created or changed.
			List<uint> modelList = new List<uint>();
			if (prefernceinfoType == PreferenceInfoType.GRXAndGXIFeatureEnabled)
			{
				if (uiContext == QuantumResiUIContext.DefineControls)
				{
					modelList = new List<uint>()
					{               
						4756,
						4753,
						4749,
						4755,
						4754
					};
				}
			}
			else if (prefernceinfoType == PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled)
			{
				if (uiContext == QuantumResiUIContext.DefineControls)
				{
					modelList = new List<uint>()
					{
						3207,
						3188,
						3165,
						3221,
						3229,
						3245,
						3247,
						3309,
						3251
					};
				}
				else if (uiContext == QuantumResiUIContext.DefineEquipment)
				{
					modelList = new List<uint>()
					{
						3731,
						3732
					};
				}
			}
			
			if (modelList.Any())
			{
				DeviceBucketModelView legacyDeviceBucket = deviceToolboxModelView.DeviceBucketModelViewCollection.FirstOrDefault(deviceBucket => deviceBucket.BucketType == DeviceBucketType.Legacy);
				// A bucket created here is always filled, even when the caller passed addDevices
				// as false.
				if (legacyDeviceBucket == null)
				{
					legacyDeviceBucket = deviceToolboxModelView.AddNewDeviceBucketModelView(DeviceBucketType.Legacy);
					addDevices = true;
				}
				if (addDevices && legacyDeviceBucket != null)
				{
					AddDevicesToDeviceBucket(legacyDeviceBucket, uiContext, modelList);
				}
			}
		}

		private static void RemoveDevicesOrLegacyTabFromDeviceLocation(DeviceToolboxModelView deviceToolboxModelView, DeviceBucketModelView legacyDeviceBucket, PreferenceInfoType preferenceInfoType)
		{
			// Nothing is removed while the legacy bucket is the toolbox's only bucket. The
			// preference decides which entries go: legacy DALI group models for the GRX and GXI
			// preference; for KNET, HWI keypads and FamilyType.AthenaPanel panels, plus Q96
			// integrators when the Qed Q96 feature is off.
			if (deviceToolboxModelView.DeviceBucketModelViewCollection.Count > 1)
			{
				var devicestoremove = new List<FamilyCategoryPlaceholderModelView>();
				if (preferenceInfoType == PreferenceInfoType.GRXAndGXIFeatureEnabled)
				{
					devicestoremove = legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Where(fcph => fcph.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.LegacyDaliDevices).ToList();
				}
				else if (preferenceInfoType == PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled)
				{
					devicestoremove = legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Where(fcph =>fcph.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsHWIKeypad()|| fcph.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.AthenaPanel).ToList();
					if (!ProjectModelView.GetInstance.IsQedQ96FeatureEnabled)
					{
						devicestoremove.AddRange(legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Where(fcph => IsQ96IntegratorFamily(fcph)).ToList());
					}
				}
				// Each entry is taken out of the collection before it is deleted, and the bucket
				// itself is deleted once it is empty.
				foreach (FamilyCategoryPlaceholderModelView fcph in devicestoremove)
				{
					legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Remove(fcph);
					fcph.Delete();
				}
				if (legacyDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count == 0)
				{
					legacyDeviceBucket.Delete();
				}
			}
		}
		/// <summary>
		/// Combines the MyRoom prime transfer preference and the hospitality device preference at
		/// global scope and, when a project is open, at project scope. Returns true if any of them
		/// is true.
		/// </summary>
		public static bool IsAnyMyRoomPreferencesEnabled()
		{
			bool doNotDisplayMyRoomDevices = GetMyRoomPrimeTransferPreferenceValue(PreferenceTypes.Global) || GetMyRoomDevicePreferenceValue(PreferenceTypes.Global);

			if (!ProjectModelView.IsProjectNull)
			{
				doNotDisplayMyRoomDevices = doNotDisplayMyRoomDevices || GetMyRoomPrimeTransferPreferenceValue(PreferenceTypes.Project) || GetMyRoomDevicePreferenceValue(PreferenceTypes.Project);
			}
			return doNotDisplayMyRoomDevices;
		}

		/// <summary>
		/// PreferenceTypes.Global returns false without reading anything. Other scopes read the
		/// preference, and a null value reads as false. GetMyRoomDevicePreferenceValue below
		/// follows the same rule for the hospitality preference.
		/// </summary>
		public static bool GetMyRoomPrimeTransferPreferenceValue(PreferenceTypes preferenceType)
		{
			bool primeTransferPreferenceValue = false;

			if (preferenceType != PreferenceTypes.Global)
			{
				object value = PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.MyRoomPrimeTransfer, preferenceType);
				if (value != null)
				{
					primeTransferPreferenceValue = (bool)value;
				}
			}

			return primeTransferPreferenceValue;
		}

		public static bool GetMyRoomDevicePreferenceValue(PreferenceTypes preferenceType)
		{
			bool hospitalityDevicesPreferenceValue = false;

			if (preferenceType != PreferenceTypes.Global)
			{
				object value = PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.HospitalityDevicesFeature, preferenceType);
				if (value != null)
				{
					hospitalityDevicesPreferenceValue = (bool)value;
				}
			}

			return hospitalityDevicesPreferenceValue;
		}

		/// <summary>
		/// Null bars and bars already registered are ignored. A new bar is appended and becomes the
		/// current ProgressBar.
		/// </summary>
		public void InitializeProgressBar(ProgressBar progressBar)
		{
			if (progressBar == null)
				return;

			if (!progressBarCollection.Contains(progressBar))
			{
				progressBarCollection.Add(progressBar);
				ProgressBar = progressBar;
			}
		}

		/// <summary>
		/// Null and unknown bars are ignored. Removing the current bar makes the most recently
		/// registered remaining bar current, or null when none is left. Example: with A, B and C
		/// registered and C current, disposing C makes B current, while disposing A leaves C
		/// current. The bar is disposed only after it has stopped being current.
		/// </summary>
		public void DisposeProgressBar(ProgressBar progressBar)
		{
			if (progressBar == null)
				return;

			if (progressBarCollection.Contains(progressBar))
			{
				progressBarCollection.Remove(progressBar);
				if (ProgressBar == progressBar)
				{
					if (progressBarCollection.Count > 0)
					{
						ProgressBar = progressBarCollection[progressBarCollection.Count - 1];
					}
					else
					{
						ProgressBar = null;
					}
				}
				progressBar.Dispose();
			}
		}

		/// <summary>
		/// Fetches a fresh filtered list on each call, removes the LoadType.Cree entry unless
		/// IsCreeLoadSupported is set, then keeps the result in the field and returns it. The
		/// intensity variant below does the same.
		/// </summary>
		public IList<KeyValuePair<string, LoadType>> GetLoadTypesWithDisplayString()
		{
			loadTypesWithDisplayString = ProductInfoHelper.GetFilteredLoadTypesWithDisplayString();
			FilterCreeLoads(loadTypesWithDisplayString);
			return loadTypesWithDisplayString;
		}

		public IList<KeyValuePair<string, LoadType>> GetIntensityLoadTypesWithDisplayString()
		{
			intensityLoadTypesWithDisplayString = ProductInfoHelper.GetFilteredIntensityLoadTypesWithDisplayString();
			FilterCreeLoads(intensityLoadTypesWithDisplayString);
			return intensityLoadTypesWithDisplayString;
		}

		public static void UnAssignObject(DomainObjectModelViewBase modelView)
		{
			// Undoes the assignment of one model view, dispatching on ObjectType; types without a
			// case are left untouched. Several branches call this method again for dependent
			// switch legs or emitters, and most of them clear the clipboard when it holds the
			// removed object.
			switch (modelView.ObjectType)
			{
				// InteractiveZoneModelView
				case ObjectType.Zone:
				case ObjectType.InteractiveKeypadZone:
					ZoneModelView zoneModelView = modelView as ZoneModelView;
					// Shade zones skip all of this. For other zones, the zone is taken off its
					// link, its local zone controls are unassigned, assigned switch legs that have
					// a controller are unassigned in turn, and the zone leaves the clipboard.
					if (!zoneModelView.LoadType.IsShadeLoadType())
					{
						Instance.UnassignZoneFromLinkForLightingAndQedShade(zoneModelView);
						if (zoneModelView.AssociatedZoneControlUIModelViewCollection != null)
						{
							// The non-remote controls are copied into a new list before the loop,
							// so the live collection is not enumerated while controls are being
							// unassigned.
							foreach (ZoneControlUIModelView zoneControl in new List<ZoneControlUIModelView>(zoneModelView.AssociatedZoneControlUIModelViewCollection.Where(zoneControl => !zoneControl.IsRemoteZone)))
							{
								zoneControl.UnassignZone();
							}
						}
						foreach (SwitchLegModelView switchLegModelView in zoneModelView.GetAssignedSwitchLegModelViews())
						{
							if (switchLegModelView.SwitchLegControllerAssignedTo != null)
							{
								UnAssignObject(switchLegModelView);
							}
						}
						ClearClipboardForObject(zoneModelView);
					}
					break;
				case ObjectType.ThirdPartyZone:
					UnassignThirdPartyZone(modelView);
					break;
				// EmitterModelViews
				case ObjectType.Emitter:
					UnassignEmitterFromLink(modelView as EmitterModelView);
					break;
				// Each emitter of the chroma zone goes through the Emitter case, which unassigns
				// it only when it has a controller.
				case ObjectType.ChromaZone:
					(modelView as ChromaZoneModelView).GetAssignedEmitterModelViews().ForEach(emitter => UnAssignObject(emitter));
					break;
				//ShadeZone
				case ObjectType.ShadeZone:
				case ObjectType.EcoShadeZone:
				case ObjectType.ArtShadeZone:
					ShadeZoneModelView shadeZoneModelView = modelView as ShadeZoneModelView;
					// A QedWired shade takes its whole enclosure off the link and then renumbers
					// the later nodes. Other shades release the first power-drawn device of their
					// power supply output, if there is one. Both paths need at least one assigned
					// switch leg with a controller.
					if ((shadeZoneModelView.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.QedWired)
					{
						EnclosureDeviceModelView shadeEnclosure = shadeZoneModelView.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;
						LinkNodeModelView linknodeModelView = shadeEnclosure.LinkNodeModelViewCollection[0];
						LinkModelView previousAssignedLinkModelView = linknodeModelView.LinkAssignedTo;
						// The link and the address are captured before unassigning, because they
						// are needed afterwards to close the gap the enclosure leaves.
						uint? previousAddressOnLink = linknodeModelView.AddressOnLink;
						UnassignQedShade(shadeEnclosure);
						UpdateAddressOnLinkForUnassignedDevices(previousAssignedLinkModelView, previousAddressOnLink);
					}
					else
					{
						PowerSupplyOutputModelView powerSupplyOutputModelView = shadeZoneModelView.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo;
						if (powerSupplyOutputModelView != null)
						{
							powerSupplyOutputModelView.UnassignPowerDrawnDevice(powerSupplyOutputModelView.AssignedPowerDrawnDevices[0]);
						}
					}
					break;
				
                // SwitchLegModelViews
				case ObjectType.SwitchLeg:
				case ObjectType.LightingSwitchLeg:
					SwitchLegModelView switchLegView = modelView as SwitchLegModelView;
					// A switch leg with no controller skips straight to the zone clean-up below.
					if (switchLegView.SwitchLegControllerAssignedTo != null)
					{
						EnclosureAssignment enclosureAssignment = null;
						EnclosureDeviceModelView enclosureDeviceModelView = switchLegView.SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;
						if (enclosureDeviceModelView != null)
						{
							// Searches the parent enclosure's assignments for the one that holds
							// this switch leg's controller; when a match is found, the loop stops
							// with enclosureAssignment on it.
							foreach (EnclosureAssignment item in ((EnclosureModelView)((DomainObjectModelViewBase)enclosureDeviceModelView).ParentModelView).EnclosureAssignmentCollection)
							{
								if (switchLegView.SwitchLegControllerAssignedTo.Equals(item.Assignment))
								{
									enclosureAssignment = item;
									break;
								}
							}
						}
						if (enclosureAssignment != null)
						{
							// A plain switch leg assignment is released from its controller,
							// deleting the load when the product type asks for that. Link-node
							// style groups are instead unassigned from the link. In both cases the
							// assignment then leaves the clipboard.
							if (enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.SwitchLeg)
							{
								if (ProductTypeExtensionMethods.IsDeleteLoadOnUnassign(GulliverConfiguration.Instance.ProductType))
								{
									switchLegView.SwitchLegControllerAssignedTo.UnassignSwitchLeg(true);
								}
								else
								{
									switchLegView.SwitchLegControllerAssignedTo.UnassignSwitchLeg(false);
								}
							}
							else if (enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.KeypadLinkNode ||
							enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.EmitterLinkNode ||
							enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.DigitalLoadSubGroup ||
							enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.X5XXLinkNode ||
							enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.VingCardLinkNode ||
							enclosureAssignment.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.WiredDimmerLinkNode)
							{
								switchLegView.UnassignFromLink();
							}

							if (enclosureAssignment.Equals(Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureAssignment))
							{
								Singleton<Clipboard>.Instance.ClearClipboard();
							}
						}
						else
						{
							// No enclosure assignment was found. Gateway-type enclosures get
							// special handling before the switch leg is released from its
							// controller.
							if (enclosureDeviceModelView != null)
							{
								if (enclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.EthernetGateway || enclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSNWK)
								{
									// For ProductType.MyRoom, a zone shared by several zonables
									// that has local controls or a link address needs
									// confirmation. Choosing Cancel returns from UnAssignObject
									// with nothing changed.
									if (GulliverConfiguration.Instance.ProductType == ProductType.MyRoom && switchLegView.AssociatedZone != null && switchLegView.AssociatedZone.AssociatedZonableModelViewCollection.Count > 1)
									{
										if (switchLegView.AssociatedZone.LocalZoneControlUIs.Count > 0 || switchLegView.AssociatedZone.AddressOnLink != null)
										{
											var confirmationResult = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(languageManager.GetString(I18NStringKey.AreYouSureYouWantToUnassignZoneToLink), CustomDialogIcons.Question);
											if (confirmationResult == CustomDialogResults.OK)
											{
												switchLegView.AssociatedZone.UnassignZoneToLink();
											}
											else
											{
												return;
											}
										}
									}
									EnclosureDeviceModelView csdBehindNWK = enclosureDeviceModelView.CommunicationMasterDevice as EnclosureDeviceModelView;
									// Behind a visor or pathway gateway, the whole switch leg
									// group, or the lone switch leg, is unassigned from the link.
									// The break then leaves the switch case, so the controller
									// release and the zone clean-up below do not run.
									if ((csdBehindNWK != null) && (csdBehindNWK.EnclosureDeviceType == EnclosureDeviceType.VisorGateway || csdBehindNWK.EnclosureDeviceType == EnclosureDeviceType.PathwayGateway))
									{
										SwitchLegGroupModelView switchLegGroupModelView = switchLegView.AssociatedSwitchLegGroupModelViews.FirstOrDefault();
										if (switchLegGroupModelView != null)
										{
											foreach (SwitchLegModelView switchLegModelView in switchLegGroupModelView.AssociatedSwitchLegModelViews)
											{
												switchLegModelView.UnassignFromLink();
											}
											break;
										}
										else
										{
											switchLegView.UnassignFromLink();
											break;
										}
									}
								}
							}

							// In every other case the controller lets go of the switch leg without
							// deleting the load, and the switch leg leaves the clipboard.
							switchLegView.SwitchLegControllerAssignedTo.UnassignSwitchLeg(false);
							SwitchLegModelView clipBoardSwitchLegModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as SwitchLegModelView;
							if (clipBoardSwitchLegModelView != null && switchLegView.Equals(clipBoardSwitchLegModelView))
							{
								Singleton<Clipboard>.Instance.ClearClipboard();
							}
						}
					}
					// When this switch leg was the zone's only zonable, the zone itself is taken
					// off its link and its local zone controls are unassigned. Remote zone
					// controls are kept.
					if (switchLegView.AssociatedZone != null && switchLegView.AssociatedZone.AssociatedZonableModelViewCollection.Count == 1)
					{
						Instance.UnassignZoneFromLinkForLightingAndQedShade(switchLegView.AssociatedZone);
						if (switchLegView.AssociatedZone.AssociatedZoneControlUIModelViewCollection != null)
						{
							foreach (ZoneControlUIModelView zoneControl in new List<ZoneControlUIModelView>(switchLegView.AssociatedZone.AssociatedZoneControlUIModelViewCollection))
							{
								if (!zoneControl.IsRemoteZone)
								{
									zoneControl.UnassignZone();
								}
							}
						}
					}
					break;

                // SensorBaseModelView and SensorModelView
				case ObjectType.Sensor:
				case ObjectType.SensorGroup:
				case ObjectType.LightingSensorGroup:
					// Works out the sensor group, either the object itself or the parent of a
					// single sensor.
					SensorBaseModelView sensorModelView = modelView as SensorBaseModelView;
					SensorGroupModelView sensorGroupModelView = sensorModelView as SensorGroupModelView;
					if (sensorGroupModelView == null)
					{
						sensorGroupModelView = sensorModelView.ParentModelView as SensorGroupModelView;
					}
					// A group with a secondary sensor unassigns every connected child from its
					// connection. Otherwise a sensor with device associations goes through
					// UnassignSensorBase, and a sensor that is only connected is released from its
					// connection directly.
					if (sensorGroupModelView != null && sensorGroupModelView.HasSecondarySensor)
					{
						foreach (SensorModelView secondarySensorModLelView in sensorGroupModelView.ChildSensors)
						{
							if (secondarySensorModLelView.SensorConnectionAssignedTo != null)
							{
								secondarySensorModLelView.SensorConnectionAssignedTo.UnassignSensor(secondarySensorModLelView);
								ClearClipboardForObject(secondarySensorModLelView);
							}
						}
					}
					else if (sensorModelView.DeviceSensorAssociationModelView.Count() > 0)
					{
						UnassignSensorBase(sensorModelView);
					}
					else if (sensorModelView.IsSensorConnectionAssigned)
					{
						SensorModelView sensorOrpirsensor = sensorModelView as SensorModelView;
						if (sensorOrpirsensor != null)
						{
							sensorOrpirsensor.SensorConnectionAssignedTo.UnassignSensor(sensorOrpirsensor);
							ClearClipboardForObject(sensorModelView);
						}
						else if (sensorModelView is SensorGroupModelView)
						{
							UnassignSensorBase(sensorModelView);
							ClearClipboardForObject(sensorModelView);
						}
					}
					break;

				//DeviceSensorAssociation Model Views
				case ObjectType.DeviceSensorAssociation:
					DeviceSensorAssociationModelView sensorAndDevicePair = modelView as DeviceSensorAssociationModelView;
					// Only associations owned by an enclosure device and linked to a sensor are
					// removed.
					if (sensorAndDevicePair.ParentModelView is EnclosureDeviceModelView && sensorAndDevicePair.AssociatedSensor != null)
					{
						sensorAndDevicePair.AssociatedSensor.UnassignDeviceSensorAssociation(sensorAndDevicePair);
						ClearClipboardForObject(sensorAndDevicePair);
					}
					break;
				//Wired dimmer

				case ObjectType.ControlStationDevice:
					ControlStationDeviceModelView csdModelView = modelView as ControlStationDeviceModelView;
					// A wired dimmer is taken off its link, and the later nodes are renumbered
					// using the link and address recorded beforehand.
					if (csdModelView.ControlStationDeviceInfo != null && csdModelView.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmer)
					{
						LinkModelView previousAssignedLinkModelView = csdModelView.LinkNodeModelViewCollection[0].LinkAssignedTo;
						uint? previousAddressOnLink = csdModelView.LinkNodeModelViewCollection[0].AddressOnLink;
						UnassignWiredDimmer(csdModelView);
						UpdateAddressOnLinkForUnassignedDevices(previousAssignedLinkModelView, previousAddressOnLink);
					}

					// Remote device classes then drop their first zone control, or the first
					// device association of their sensor; that first item must exist. The
					// remaining listed classes need nothing more.
					switch (csdModelView.DeviceClassType)
					{
						case DeviceClass.RemoteZoneButton:
						case DeviceClass.RemoteZoneDimmer:
						case DeviceClass.RemoteZoneCircadianKeypad:
						case DeviceClass.RemoteZoneRelay:
							csdModelView.ZoneControlUIModelViewCollection[0].UnassignZone();
							break;
						case DeviceClass.RemoteSensor:
							SensorModelView remoteSensor = csdModelView.SensorModelView as SensorModelView;
							remoteSensor.UnassignDeviceSensorAssociation(remoteSensor.DeviceSensorAssociationModelViewCollection[0]);
							ClearClipboardForObject(remoteSensor);
							break;
						case DeviceClass.Haptiq:
						case DeviceClass.RemoteZoneAssignedBallast:
						case DeviceClass.RemoteZoneFadeDimmer:
						case DeviceClass.RemoteZoneAssignedBallastWithEnergySavings:
							break;
					}
					break;

				// ZoneControlUIModelView
				case ObjectType.ZoneControlUI:
					ZoneControlUIModelView zoneControlUIModelView = modelView as ZoneControlUIModelView;
					if (zoneControlUIModelView != null)
					{
						zoneControlUIModelView.UnassignZone();
					}
					break;

				case ObjectType.ShadeGroup:
					ShadeGroupModelView shadeGroupModelView = modelView as ShadeGroupModelView;
					// Loops until the collection is empty, taking the first association each time,
					// so UnassignShadeGroupSensorAssociation must remove it from the collection.
					while (shadeGroupModelView.ShadeGroupSensorAssociationModelViewCollection.Count > 0)
					{
						ShadeGroupSensorAssociationModelView shadeGroupSensorAssociation = shadeGroupModelView.ShadeGroupSensorAssociationModelViewCollection.First();
						shadeGroupModelView.UnassignShadeGroupSensorAssociation(shadeGroupSensorAssociation.SensorAssignedTo);
					}
					break;

				case ObjectType.SwitchbackControl:
				case ObjectType.Ballast:
					DeviceModelViewBase controlStationSwitchBackOrBallast = modelView as DeviceModelViewBase;
					EnclosureDeviceInfo deviceInfo = controlStationSwitchBackOrBallast.EnclosureDeviceInfo;
					// Only eco panel switches and fake BACnet HVAC controllers are handled: their
					// link node is taken off its link and leaves the clipboard. The && terms bind
					// before ||, so each side carries its own null check.
					if (deviceInfo != null && deviceInfo.IsEcoPanelSwitch() ||
						controlStationSwitchBackOrBallast.EnclosureDeviceInfo != null && controlStationSwitchBackOrBallast.EnclosureDeviceInfo.EnclosureDeviceType.IsFakeBacnetHvacController())
					{
						controlStationSwitchBackOrBallast.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.UnassignLinkNode(controlStationSwitchBackOrBallast.LinkNodeResponsibleForLinkAssignment);
						ClearClipboardForObject(controlStationSwitchBackOrBallast.LinkNodeResponsibleForLinkAssignment);
					}
					break;
				default:
					break;
			}
		}

		private static void UnassignEmitterFromLink(EmitterModelView emitterModelView)
		{
			// Emitters without a controller are left as they are.
			if (emitterModelView.EmitterControllerModelView != null)
			{
				emitterModelView.UnassignFromLink();
			}
		}

		/// <summary>
		/// This method takes a SensorModelView as input. It checks if the Sensor is not in ControlGroup else it removes all the Pairs ie., the devices are assigned to it.
		/// </summary>
		/// <param name="sensorModelView"></param>
		private static void UnassignSensorBase(SensorBaseModelView sensorModelView)
		{
			// A single sensor loses its first device association and then its connection, if it
			// has one; it must have at least one association. A group is unassigned through its
			// first child's connection when that child is connected, and then each child drops its
			// first association, if any. The clipboard is cleared for the removed objects.
			SensorModelView originalSensor = sensorModelView as SensorModelView;
			if (originalSensor != null)
			{
				DeviceSensorAssociationModelView deviceSensorAssociation = originalSensor.DeviceSensorAssociationModelViewCollection[0];
				originalSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
				ClearClipboardForObject(deviceSensorAssociation);
				if (originalSensor.SensorConnectionAssignedTo != null)
				{
					originalSensor.SensorConnectionAssignedTo.UnassignSensor(sensorModelView);
					ClearClipboardForObject(sensorModelView);
				}

			}
			else
			{
				SensorGroupModelView sensorGroupModelView = sensorModelView as SensorGroupModelView;
				if (sensorGroupModelView != null)
				{
					SensorModelView primarySensor = sensorGroupModelView.ChildSensors.FirstOrDefault();
					if (primarySensor.IsSensorConnectionAssigned)
					{
						primarySensor.SensorConnectionAssignedTo.UnassignSensor(sensorGroupModelView);
					}
					foreach (SensorModelView sensorModel in sensorGroupModelView.ChildSensors)
					{
						if (sensorModel.DeviceSensorAssociationModelViewCollection.Count > 0)
						{
							sensorModel.UnassignDeviceSensorAssociation(sensorModel.DeviceSensorAssociationModelViewCollection[0]);
						}
					}
					ClearClipboardForObject(sensorModelView);
				}
			}
		}

		/// <summary>
		/// Closes the address gap left on a link by an unassigned node. The non-owner nodes above
		/// the freed address are sorted and renumbered upward from that address. Example: freeing 3
		/// with nodes at 4, 5 and 7 gives 3, 4 and 5. A null link does nothing, and a null address
		/// matches no node, because the lifted comparison is false.
		/// </summary>
		public static void UpdateAddressOnLinkForUnassignedDevices(LinkModelView linkModelView, uint? addressOnLink)
		{
			if (linkModelView != null)
			{
				var neighbors = linkModelView.LinkNodeModelViewCollection
								.Where(p => !p.IsLinkOwner && p.AddressOnLink > addressOnLink)
								.OrderBy(p => p.AddressOnLink)
								.ToList();
				uint i = 0;
				foreach (var linkNodeModelView in neighbors)
				{
					linkNodeModelView.AddressOnLink = addressOnLink + i;
					++i;
				}
			}
		}
		/// <summary>
		/// Unassigns the wired dimmer
		/// </summary>
		public static void UnassignWiredDimmer(DeviceModelViewBase controlStationDevice)
		{
			// Only the first link node is considered. If it is on a link, it is unassigned and the
			// device leaves the clipboard; a node with no link changes nothing. UnassignQedShade
			// below follows the same steps, checking the clipboard for an enclosure device
			// instead.
			LinkNodeModelView linkNodeViewResponsibleForLinkAssignment = controlStationDevice.LinkNodeModelViewCollection[0];
			if (linkNodeViewResponsibleForLinkAssignment.LinkAssignedTo != null)
			{
				linkNodeViewResponsibleForLinkAssignment.LinkAssignedTo.UnassignLinkNode(linkNodeViewResponsibleForLinkAssignment);
				ControlStationDeviceModelView clipboardDevice = Singleton<Clipboard>.Instance.CurrentClipboardObject as ControlStationDeviceModelView;
				if (clipboardDevice != null && controlStationDevice.Equals(clipboardDevice))
				{
					Singleton<Clipboard>.Instance.ClearClipboard();
				}
			}
		}

		public static void UnassignQedShade(DeviceModelViewBase shadeEnclosureToBeAssigned)
		{
			LinkNodeModelView linkNodeViewResponsibleForLinkAssignment = shadeEnclosureToBeAssigned.LinkNodeModelViewCollection[0];
			if (linkNodeViewResponsibleForLinkAssignment.LinkAssignedTo != null)
			{
				linkNodeViewResponsibleForLinkAssignment.LinkAssignedTo.UnassignLinkNode(linkNodeViewResponsibleForLinkAssignment);
				EnclosureDeviceModelView clipboardDevice = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
				if (clipboardDevice != null && shadeEnclosureToBeAssigned.Equals(clipboardDevice))
				{
					Singleton<Clipboard>.Instance.ClearClipboard();
				}
			}
		}

		/// <summary>
		/// Admin Client CL4 : This method is to unassign the 3rd party zone 
		/// </summary>
		private static void UnassignThirdPartyZone(DomainObjectModelViewBase modelView)
		{
			try
			{
				// The cast requires a ZoneModelView. A zone without switch legs is left untouched.
				// With a controller on the first switch leg, the leg is unassigned and the
				// controller deleted; otherwise the zone's controls are unassigned from a copied
				// list. A PreValidationException from any step is shown in an error dialog.
				ZoneModelView zoneModelView = (ZoneModelView)modelView;
				if (zoneModelView.GetAssignedSwitchLegModelViews().Any())
				{
					SwitchLegControllerModelView switchLegControllerModelView = zoneModelView.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo;
					if (switchLegControllerModelView != null)
					{
						switchLegControllerModelView.UnassignSwitchLeg();
						switchLegControllerModelView.Delete();
					}
					else if (zoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
					{
						zoneModelView.AssociatedZoneControlUIModelViewCollection.ToList().ForEach(zoneControlUI => zoneControlUI.UnassignZone());
					}
				}
			}
			catch (PreValidationException preValidationException)
			{
				Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
			}
		}

		private void UnassignZoneFromLinkForLightingAndQedShade(ZoneModelView zone)
		{
			// With a fixture, the zone leaves its link only for lighting or QedShade load types.
			// Without a fixture, the first fixture of every assigned switch leg must be lighting
			// or QedShade; the first one that is not returns at once and skips the clipboard step.
			// The clipboard is cleared whenever it holds any ZoneAssignment, not only one for this
			// zone.
			if (zone.AssignedFixtureModelView != null)
			{
				if (zone.AssignedFixtureModelView.CurrentLoadTypePropertiesType.IsLighting() || zone.AssignedFixtureModelView.CurrentLoadTypePropertiesType == LoadTypePropertiesType.QedShade)
				{
					zone.UnassignZoneToLink();
				}
			}
			else
			{
				foreach (SwitchLegModelView switchLeg in zone.GetAssignedSwitchLegModelViews())
				{
					if (!switchLeg.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.CurrentLoadTypePropertiesType.IsLighting()
						&& switchLeg.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.CurrentLoadTypePropertiesType != LoadTypePropertiesType.QedShade)
						return;
				}
				zone.UnassignZoneToLink();
			}
			if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ZoneAssignment)
			{
				Singleton<Clipboard>.Instance.ClearClipboard();
			}
		}

		public bool ValidateCanExecutePasteOperation(I18NStringKey messageStringKey)
		{
			// Paste is refused while any report refresh is running; the error text comes from the
			// given key.
			if (reportRefressInProgress.Any(refreshStatus => refreshStatus.Value))
			{
				MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(messageStringKey));
				return false;
			}
			return true;
		}

		public void OpenDefineVariableView()
		{
			// Releases any mouse capture before switching the programming action to
			// DefineVariable.
			Mouse.Capture(null);
			UIEventArgs<ProgramAction> args = new UIEventArgs<ProgramAction>(UIContext.Programming, ProgramAction.DefineVariable);
			EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(args);
		}

		public static void ClearClipboardForObject(object objectToClear)
		{
			// objectToClear must not be null, because Equals is called on it.
			if (objectToClear.Equals(Singleton<Clipboard>.Instance.CurrentClipboardObject))
			{
				Singleton<Clipboard>.Instance.ClearClipboard();
			}
		}

		// Checks any Vingcard type of link is present in the project
		public bool IsVingCardLinkTypePresent
		{
			get
			{
				// Looks at the PhantomPPD links of the selected root parent. Returns true at the
				// first link node whose owning device is an enclosure device outside the MyRoom
				// family category.
				List<LinkModelView> linkList = SelectedRootAreaParentModelView.LinkModelViewCollection
														.Where
														(
														p => p.LinkType == LinkType.PhantomPPD
														).ToList();

				if (linkList.Count > 0)
				{
					EnclosureDeviceModelView csd;
					foreach (LinkModelView link in linkList)
					{
						foreach (LinkNodeModelView linkNodeModelView in link.LinkNodeModelViewCollection)
						{
							csd = linkNodeModelView.GetAncestorObject(ObjectType.Device) as EnclosureDeviceModelView;
							if (csd != null && csd.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType != FamilyCategoryType.MyRoomDevice)
							{
								return true;
							}
						}
					}
				}
				return false;

			}
		}

		public bool IsLinkTypePresent(LinkType linkTypeToCheck)
		{
			// True when a link of the given type has at least one node with an owning device;
			// links without such nodes do not count.
			return SelectedRootAreaParentModelView.LinkModelViewCollection.Any(link => link.LinkType == linkTypeToCheck && link.LinkNodeModelViewCollection.Any(linkNode => linkNode.GetAncestorObject(ObjectType.Device) != null));
		}

		public void RefreshSelectedProjectMode()
		{
			// Re-raises CurrentApplicationView and applies the matching dialog style again.
			RaisePropertyChangedEvent("CurrentApplicationView");
			SetDialogBoxStyle();
		}

		private void SetDialogBoxStyle()
		{
			DialogBoxStyle dialogBoxStyle;
			try
			{
				dialogBoxStyle = (CurrentApplicationView == ApplicationView.GraphicalView) ? DialogBoxStyle.Floorplan : DialogBoxStyle.Legacy;
			}
			catch (Exception)
			{
				//CurrentApplicationView throws exception when database is having old schema. (Floorplan preference value not present)
				dialogBoxStyle = DialogBoxStyle.Legacy;
			}
			((IDialogBoxStylable)MessageDialogService).DialogBoxStyle = dialogBoxStyle;
			((IDialogBoxStylable)DialogService).DialogBoxStyle = dialogBoxStyle;
		}

		/// <summary>
		/// Removes repeated ModelInfo entries from the ballast list and keeps the sorted order. An
		/// empty collection is returned when FillBallastCombo returns null.
		/// </summary>
		public static ReadOnlyCollection<ModelInfo> GetDistictBallast(FixtureModelView assignedFixtureModelView)
		{
			List<ModelInfo> distinctBallastModelInfoList = new List<ModelInfo>();
			ModelInterfaceInfoPair[] ballastModelInterfacePairs = FillBallastCombo(assignedFixtureModelView) as ModelInterfaceInfoPair[];
			if (ballastModelInterfacePairs != null)
			{
				foreach (ModelInterfaceInfoPair ballastModelInterfaceInfoPair in ballastModelInterfacePairs)
				{
					if (!distinctBallastModelInfoList.Contains(ballastModelInterfaceInfoPair.ModelInfo))
					{
						distinctBallastModelInfoList.Add(ballastModelInterfaceInfoPair.ModelInfo);
					}
				}
			}
			return distinctBallastModelInfoList.AsReadOnly();
		}

		public static Array FillBallastCombo(FixtureModelView assignedFixtureModelView)
		{
			// Returns null when there is no fixture, when the load type is not lighting, or when
			// the calculator finds nothing; otherwise it returns a sorted copy of the calculator's
			// list. The lookup uses the fixture's lamp, voltage and dimming data, with wattage and
			// quantity cast to int, together with the project's location certificates, country and
			// two obsolete-ballast settings.
			ModelInterfaceInfoPair[] ballList = null;
			if (assignedFixtureModelView != null)
			{
				ProjectModelView projectMV = ProjectModelView.GetInstance;
				bool bShowObsoleteBallast = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShowObsoleteBallastFlag, PreferenceTypes.Project));
				ReadOnlyCollection<ModelInterfaceInfoPair> filteredModelInterfacePairCollection = null;
				if (assignedFixtureModelView.CurrentLoadTypePropertiesType.IsLighting())
				{
					filteredModelInterfacePairCollection = BallastCalculator.GetFilteredBallastList(assignedFixtureModelView.LoadType,
						(int)assignedFixtureModelView.LampWattage,
						(int)assignedFixtureModelView.LampQuantity,
						assignedFixtureModelView.DimmingRange,
						assignedFixtureModelView.FixtureLampType,
						assignedFixtureModelView.Voltage,
						projectMV.ShowObsoleteBallast,
						projectMV.LocationCityInfo.LocationStateInfo.LocationCountryInfo.RequiredCertificateInfos,
						projectMV.IsDemoProject,
						projectMV.LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id,
						bShowObsoleteBallast);
				}

				if (filteredModelInterfacePairCollection != null && filteredModelInterfacePairCollection.Count > 0)
				{
					ballList = new ModelInterfaceInfoPair[filteredModelInterfacePairCollection.Count];
					filteredModelInterfacePairCollection.CopyTo(ballList, 0);
					Array.Sort(ballList, new ModelInterfaceInfoPairComparer());
				}
			}
			return ballList;
		}

		public void HandleEmergencyModeTypeAssignmentFailure(DomainDeviceBase device, BusinessRulesErrorCodeEnum errorCode, string errorMessage, bool setAsEmergency)
		{
			// The sensor fix is tried only for FIsControllerAsignmentToEmergencyLoad on an
			// emergency controller that is not being set as emergency, and only while the project
			// has no fire alarm preference yet. In every other case, or when the fix does not
			// apply, the error text is shown near the mouse.
			bool? isHandled = false;
			if (errorCode == BusinessRulesErrorCodeEnum.FIsControllerAsignmentToEmergencyLoad)
			{
				if (!Project.Fetch().IsFireAlarmInterfacePreferenceValue.HasValue && device.IsEmergencyController && !setAsEmergency)
				{
					isHandled = HandleTelneriaELICompatibleBusinessRuleFailure(device);
				}
			}

			if ((isHandled.HasValue && isHandled.Value == false) || isHandled.HasValue == false)
			{
				ShowMessageOnCanvasForShape(errorMessage);
			}
		}

		public void HandleEmergencyModeTypeFailureForEnclosure(Enclosure enclosure, BusinessRulesErrorCodeEnum errorCode, string errorMessage, bool setAsEmergency)
		{
			bool? isHandled = null;
			// Runs for each enclosure device that can be set as emergency. The
			// FIsControllerAsignmentToEmergencyLoad case tries the sensor fix, and other cases
			// show the error text, so the same message can appear once per device.
			foreach (EnclosureDevice enclosureDevice in enclosure.ObservableEnclosureDevices.Where(ed => ed.CanSetAsEmergency()))
			{
				if (errorCode == BusinessRulesErrorCodeEnum.FIsControllerAsignmentToEmergencyLoad && enclosureDevice.IsEmergencyController && !setAsEmergency)
				{
					isHandled = HandleTelneriaELICompatibleBusinessRuleFailure(enclosureDevice);
					if (!isHandled.HasValue)
					{
						enclosureDevice.IsEmergencyController = false;
					}
					else if (isHandled == false)
					{
						ShowMessageOnCanvasForShape(errorMessage);
					}
				}
				else
				{
					ShowMessageOnCanvasForShape(errorMessage);
				}
			}
		}

		/// <summary>
		/// Finds the device's first association with a switched sensor. If that sensor already has
		/// a fire alarm value, true or false, nothing changes and false is returned. Otherwise the
		/// sensor becomes the fire alarm interface, the project preference is set, the device stops
		/// being an emergency controller, and a note is shown. A PreValidationException resets both
		/// values to null and returns false. No switched sensor also returns false.
		/// </summary>
		private bool? HandleTelneriaELICompatibleBusinessRuleFailure(DomainDeviceBase device)
		{
			bool? isHandled = null;
			DeviceSensorAssociation switchedEmergencySensorAssociation = device.GetDeviceSensorAssociations().FirstOrDefault(p => p.AssociatedSensor != null &&
			p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.Switched);
			if (switchedEmergencySensorAssociation != null)
			{
				var isFireAlarmBuilding = switchedEmergencySensorAssociation.AssociatedSensor.IsFireAlarmInterface;
				if (isFireAlarmBuilding != null)
				{
					isHandled = false;
					switchedEmergencySensorAssociation = null;
				}
			}

			if (switchedEmergencySensorAssociation != null)
			{
				try
				{
					switchedEmergencySensorAssociation.AssociatedSensor.IsFireAlarmInterface = true;
					Project.Fetch().IsFireAlarmInterfacePreferenceValue = true;
					device.IsEmergencyController = false;
					ShowMessageOnCanvasForShape(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AssociatedSensorSetAsFireAlarmInterfaceAndIsEmergencyControllerPropertyOfDeviceReset));
					isHandled = true;
				}
				catch (PreValidationException)
				{
					switchedEmergencySensorAssociation.AssociatedSensor.IsFireAlarmInterface = null;
					Project.Fetch().IsFireAlarmInterfacePreferenceValue = null;
					isHandled = false;
				}
			}
			else
			{
				isHandled = false;
			}

			return isHandled;
		}

		public void HandleEmergencyModeTypeAssignmentFailure(ZoneModelView zoneModelView, BusinessRulesErrorCodeEnum errorCode, string errorMessage, bool newStatus, int newLevel)
		{
			// The internal handler takes the two interactive-zone codes first. For
			// DeviceAssignedToNonEcoZoneWithoutEmergency, the zone's devices, widened by enclosure
			// rules, are changed through their model views once CanChangeEmergencyLevel agrees.
			// Any other code is shown in an information dialog.
			if (!HandleEmergencyModeTypeErrorCodeInternal(errorCode, errorMessage))
			{
				if (errorCode.Equals(BusinessRulesErrorCodeEnum.DeviceAssignedToNonEcoZoneWithoutEmergency))
				{
					IList<DomainDeviceBase> devicesZoneAssignedTo = GetAllDevicesForEmergencyModeCompatibility(zoneModelView.DevicesAssignedTo);
					if (CanChangeEmergencyLevel(devicesZoneAssignedTo, newStatus))
					{
						foreach (DomainDeviceBase device in devicesZoneAssignedTo)
						{
							GetDeviceModelView(device).ChangeEmergencyForAssignedNonEcoZonesCommand(newStatus, newLevel);
						}
					}
				}
				else
				{
					MessageDialogService.ShowInformation(errorMessage);
				}
			}
		}

		public bool HandleEmergencyModeTypeAssignmentFailure(SwitchLegModelView switchLegModelView, BusinessRulesErrorCodeEnum errorCode, string errorMessage, bool newStatus, int newLevel)
		{
			bool isHandled = false;
			// Same flow as the zone overload, narrowed to one parent.
			if (!HandleEmergencyModeTypeErrorCodeInternal(errorCode, errorMessage))
			{
				if (errorCode.Equals(BusinessRulesErrorCodeEnum.DeviceAssignedToNonEcoZoneWithoutEmergency))
				{
					// Keeps only devices whose parent Id matches the model view two levels above
					// the switch leg's controller, which limits the change to that parent.
					IList<DomainDeviceBase> devicesZoneAssignedTo = GetAllDevicesForEmergencyModeCompatibility(switchLegModelView.AssociatedZone.DevicesAssignedTo).Where(device => device.BelridorParent.Id == switchLegModelView.SwitchLegControllerAssignedTo.ParentModelView.ParentModelView.Id).ToList();
					if (CanChangeEmergencyLevel(devicesZoneAssignedTo, newStatus))
					{
						foreach (DomainDeviceBase device in devicesZoneAssignedTo)
						{
							GetDeviceModelView(device).ChangeEmergencyForAssignedNonEcoZonesCommand(newStatus, newLevel);
						}
					}
				}
				else
				{
					MessageDialogService.ShowInformation(errorMessage);
				}
			}

			return isHandled;
		}

		public bool HandleEmergencyModeTypeAssignmentFailure(SwitchLeg switchLeg, BusinessRulesErrorCodeEnum errorCode, string errorMessage,
			bool newStatus)
		{
			bool isHandled = false;
			if (!HandleEmergencyModeTypeErrorCodeInternal(errorCode, errorMessage))
			{
				if (errorCode.Equals(BusinessRulesErrorCodeEnum.DeviceAssignedToNonEcoZoneWithoutEmergency))
				{
					// Starts from the single device that owns the switch leg's controller and
					// widens it by enclosure rules. The selected IPL and link shapes on the floor
					// plan canvas are passed to each device's change. Other error codes go through
					// ShowWarningMessage, which picks the canvas or a dialog by the current view.
					List<DomainDeviceBase> assignedDevices = new List<DomainDeviceBase>
					{
						switchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase
					};
					IList<DomainDeviceBase> allCompatibleDevices = GetAllDevicesForEmergencyModeCompatibility(assignedDevices.AsReadOnly());
					// Get same enclosure devices if switchLeg assigned to an IPL
					List<GraphicalObjectBase> listOfSelectedGraphicalItemBase = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas).Where(gdo => gdo.GraphicalItemType == GraphicalItemType.IPLBase || gdo.GraphicalItemType == GraphicalItemType.LinkBase).ToList();
					if (CanChangeEmergencyLevel(allCompatibleDevices, newStatus))
					{
						foreach (DomainDeviceBase device in allCompatibleDevices)
						{
							device.ChangeEmergencyForAssignedNonEcoZones(newStatus ? EmergencyModeType.Emergency : EmergencyModeType.Normal, listOfSelectedGraphicalItemBase);
						}
					}
				}
				else
				{
					ShowWarningMessage(errorMessage);
				}
			}

			return isHandled;
		}

		private static IList<DomainDeviceBase> GetAllDevicesForEmergencyModeCompatibility(ReadOnlyCollection<DomainDeviceBase> devices)
		{
			List<DomainDeviceBase> allDevicesForEmergencyModeCompatibility = new List<DomainDeviceBase>();
			// Groups the devices by parent and keeps each group. When the parent is an enclosure
			// that requires one emergency status for all loads, every device of that enclosure
			// except circuit selectors is added as well. Distinct then removes devices added
			// twice. Example: A and B in such an enclosure, with C as a third member, give A, B,
			// A, B, C before Distinct and A, B, C after.
			foreach (var devicesGroup in devices.GroupBy(d => d.BelridorParent))
			{
				allDevicesForEmergencyModeCompatibility.AddRange(devicesGroup);
				Enclosure enclosureObj = devicesGroup.Key as Enclosure;
				if (enclosureObj != null && enclosureObj.ShouldAllLoadsHaveSameEmergencyStatus())
				{
					allDevicesForEmergencyModeCompatibility.AddRange(enclosureObj.GetEnclosureDevices().Where(enclosureDevice => !enclosureDevice.IsCircuitSelector).OfType<DomainDeviceBase>().ToList());
				}
			}
			return allDevicesForEmergencyModeCompatibility.Distinct().ToList();
		}

		private static bool CheckIsOnlyZoneAssignedOnDevice(IList<DomainDeviceBase> devicesZoneAssignedTo)
		{
			// True only when no device has more than one zone and no device has a non-eco switch
			// leg without a zone. In addition, each enclosure that requires one emergency status
			// must have at most one distinct zone and no zone-less switch leg among its devices
			// other than LED drivers. CanChangeEmergencyLevel skips its confirmation when this
			// holds.
			bool isOnlyZoneAssignedOnAllDevices = !devicesZoneAssignedTo.Any(device => device.GetAssignedZones().Count > 1) && !devicesZoneAssignedTo.Any(device => device.ObservableSwitchLegControllers.Any(switchLegController => switchLegController.AssignedSwitchLeg != null && switchLegController.AssignedSwitchLeg.AssociatedZone == null && !switchLegController.AssignedSwitchLeg.LoadType.IsEcoSystem()));

			if (isOnlyZoneAssignedOnAllDevices)
			{
				var modelViewParentGroup = devicesZoneAssignedTo.GroupBy(device => device.BelridorParent);
				foreach (var devicesGroup in modelViewParentGroup)
				{
					Enclosure enclosureObj = devicesGroup.Key as Enclosure;
					if (enclosureObj != null && enclosureObj.ShouldAllLoadsHaveSameEmergencyStatus())
					{
						IEnumerable<Zone> zones = enclosureObj.GetEnclosureDevices().Where(enclosureDevice => !(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LEDDriver)).SelectMany(enclosureDevice => enclosureDevice.GetAssignedZones()).Distinct();
						bool switchLegNotAssociatedToZone = enclosureObj.GetEnclosureDevices().Where(enclosureDevice => !(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LEDDriver)).SelectMany(device => device.GetAssignedSwitchLegs()).Any(swl => swl.AssociatedZone == null);
						if (zones.Count() > 1 || switchLegNotAssociatedToZone)
						{
							isOnlyZoneAssignedOnAllDevices = false;
							break;
						}
					}
				}
			}
			return isOnlyZoneAssignedOnAllDevices;
		}

		private bool HandleEmergencyModeTypeErrorCodeInternal(BusinessRulesErrorCodeEnum errorCode, string errorMessage)
		{
			bool isHandled = false;
			// Handles the two InteractiveZoneCannotBeSetToEmergency codes by showing a warning and
			// returning true; the first code swaps in a localized message. Other codes return
			// false and show nothing.
			if (errorCode.Equals(BusinessRulesErrorCodeEnum.InteractiveZoneCannotBeSetToEmergencyBecauseSwitchLegOfEnclosureIsNotAssignedToInteractiveZone) || errorCode.Equals(BusinessRulesErrorCodeEnum.InteractiveZoneCannotBeSetToEmergencyBecauseSwitchLegHasNoAssociatedZone))
			{
				if (errorCode == BusinessRulesErrorCodeEnum.InteractiveZoneCannotBeSetToEmergencyBecauseSwitchLegOfEnclosureIsNotAssignedToInteractiveZone)
				{
					errorMessage = languageManager.GetString(I18NStringKey.InteractiveZoneCanSetToEmergencyBecauseSwitchLegOfEnclosureIsNotAssignedToZone, I18NManager.CurrentCulture);
				}
				ShowWarningMessage(errorMessage);
				isHandled = true;
			}

			return isHandled;
		}

		private bool CanChangeEmergencyLevel(IList<DomainDeviceBase> devicesZoneAssignedTo, bool newStatus)
		{
			// Validation applies only when turning emergency on, and a failed validation shows a
			// notice and returns false. Otherwise the change goes ahead without asking when
			// CheckIsOnlyZoneAssignedOnDevice holds, and needs OK on a warning dialog when it does
			// not. The dialog text depends on newStatus.
			bool withEmergency = false;
			bool emergencyValidation = ValidateAllAssignedNonEcoZonesEmergencyMode(devicesZoneAssignedTo, newStatus);
			if (!emergencyValidation)
			{
				MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.CannotSetInteractiveZoneWithEmergency, I18NManager.CurrentUICulture));
			}
			if (emergencyValidation)
			{
				string confirmMessageText = newStatus ? languageManager.GetString(I18NStringKey.SettingEcoZoneWithEmergency, I18NManager.CurrentUICulture) : languageManager.GetString(I18NStringKey.SettingInteractiveZoneWithoutEmergency, I18NManager.CurrentUICulture);
				withEmergency = CheckIsOnlyZoneAssignedOnDevice(devicesZoneAssignedTo) || MessageDialogService.ShowOkCancel(confirmMessageText, CustomDialogIcons.Warning).Equals(CustomDialogResults.OK);
			}
			return withEmergency;
		}
		/// <summary>
		/// When newStatus is true, every switch leg on every device must support emergency mode.
		/// Turning emergency off always validates.
		/// </summary>
		private static bool ValidateAllAssignedNonEcoZonesEmergencyMode(IList<DomainDeviceBase> devicesZoneAssignedTo, bool newStatus)
		{
			bool emergencyValidation = true;
			if (newStatus)
			{
				foreach (DomainDeviceBase device in devicesZoneAssignedTo)
				{
					if (!device.GetAssignedSwitchLegs().All(switchLeg => switchLeg.LoadType.SupportsEmergencyMode()))
					{
						emergencyValidation = false;
						break;
					}
				}
			}
			return emergencyValidation;
		}

		public static DeviceModelViewBase GetDeviceModelView(DomainDeviceBase device)
		{
			// Only control station, enclosure and slider control station devices are mapped; any
			// other object type throws NotImplementedException. The model view comes from
			// ModelViewCache. The overload below applies the same mapping to a project domain
			// object.
			Type modelViewType = null;
			if (device.ObjectType == ObjectType.ControlStationDevice)
			{
				modelViewType = typeof(ControlStationDeviceModelView);
			}
			else if (device.ObjectType == ObjectType.EnclosureDevice)
			{
				modelViewType = typeof(EnclosureDeviceModelView);
			}
			else if (device.ObjectType == ObjectType.SliderControlStationDevice)
			{
				modelViewType = typeof(SliderControlStationDeviceModelView);
			}
			else
			{
				throw new NotImplementedException("Please add case for the new device type.");
			}

			return (DeviceModelViewBase)ModelViewCache.GetModelView(device, modelViewType);
		}

		public static DomainObjectModelViewBase GetDeviceModelView(ProjectDomainObjectBase domainObjectBase)
		{
			Type modelViewType = null;
			if (domainObjectBase.ObjectType == ObjectType.ControlStationDevice)
			{
				modelViewType = typeof(ControlStationDeviceModelView);
			}
			else if (domainObjectBase.ObjectType == ObjectType.EnclosureDevice)
			{
				modelViewType = typeof(EnclosureDeviceModelView);
			}
			else if (domainObjectBase.ObjectType == ObjectType.SliderControlStationDevice)
			{
				modelViewType = typeof(SliderControlStationDeviceModelView);
			}
			else
			{
				throw new NotImplementedException("Please add case for the new device type.");
			}

			return ModelViewCache.GetModelView(domainObjectBase, modelViewType);
		}

		public void AutoAssignDevicesOnStandaloneQSLink()
		{
			// Runs only for ProductType.QuantumResi: adds a standalone link to the root area
			// parent, assigns devices to it, and announces the result.
			try
			{
				if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi)
				{
					Project.Fetch().GetRootAreaParent().AddNewStandaloneLinkAndAssignDevices();
					var args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.DevicesAutoAssignedOnStandaloneQSLink);
					EventMessenger.PublishUICommunicationEvent(args);
				}
			}
			catch (PreValidationException)
			{
				// Only because HVACZone does not have any constraints to be Third Party zone on a QS-Standalone Link.
			}
		}

		protected override void OnDispose()
		{
			// Progress bars are disposed before the base dispose runs.
			ClearAllProgressBars();
			base.OnDispose();
		}

		private void ProductSelection(object parameter)
		{
			QuantumResiUtilities.StartProcessWithURL(ProductSelectionToolURL);
		}

		private void TogglePalladiumThermostatFeature(object parameter)
		{
			// Flips the project's thermostat feature flag and publishes
			// TogglePalladiumThermostatSupport with this view model's UI context.
			ProjectModelView.GetInstance.IsPalladiumThermostatEnabled = !ProjectModelView.GetInstance.IsPalladiumThermostatEnabled;
			UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.TogglePalladiumThermostatSupport);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		private void ToggleQSGEcoDaliFeature(object parameter)
		{
			ProjectModelView.GetInstance.IsQSGEcoDaliFeatureEnabled = !ProjectModelView.GetInstance.IsQSGEcoDaliFeatureEnabled;
			UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.ToggleGrafikEyeSupport, ProjectModelView.GetInstance.IsQSGEcoDaliFeatureEnabled);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		private void Toggle512LoadsOnDMXFeature(object parameter)
		{
			// Flips the flag without publishing any event.
			ProjectModelView.GetInstance.Is512LoadsOnDMXFeatureEnabled = !ProjectModelView.GetInstance.Is512LoadsOnDMXFeatureEnabled;
		}

		private bool CanTogglePalladiumThermostatFeature(object parameter)
		{
			// Each Can predicate here requires an open project plus a capability check on the
			// product type.
			return GulliverConfiguration.Instance.ProductType.IsPalladiumThermostatFeatureSupported() && !ProjectModelView.IsProjectNull;
		}

		private bool CanToggleQSGEcoDaliFeature(object parameter)
		{
			return GulliverConfiguration.Instance.ProductType.IsQSGEcoDaliFeatureSupported() && !ProjectModelView.IsProjectNull;
		}

		private bool CanToggle512LoadsOnDMXFeature(object parameter)
		{
			// Also unavailable while the project reports a DMX link with more than 32 loads.
			return GulliverConfiguration.Instance.ProductType.Is512LoadsOnDMXFeatureSupported() && !ProjectModelView.IsProjectNull && !ProjectModelView.GetInstance.IsDMXWithMoreThan32LoadsAdded;
		}

		private bool CanToggleBACnetReport(object parameter)
		{
			return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !ProjectModelView.IsProjectNull;
		}

		private void ToggleBACnetReportFeature(object parameter)
		{
			ProjectModelView.GetInstance.IsBACnetReportFeatureEnabled = !ProjectModelView.GetInstance.IsBACnetReportFeatureEnabled;
			UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.BACnetReportEnabled);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		private bool CanEnableCCXChannel15(object parameter)
		{
			// Unavailable once channel 15 is on, matching the one-way setter.
			return !IsCCXCh15Enabled;
		}

		private void EnableCCXChannel15(object parameter)
		{
			// Turns the channel 15 preference on and logs an analytics event. No command here
			// turns it off again.
			IsCCXCh15Enabled = true;
			AddCCXChannel15Analytics();
		}

		private void AddCCXChannel15Analytics()
		{
			DaldeVoUtilities.LogAppCenterEvent("CCX Channel 15 Enabled");
		}

		private void CreateAssociationWithHvacZone(object parameters)
		{
			// Expects a List<object> of three items: the source at index 0, an AreaModelView at
			// index 1 and a bool check state at index 2. The zone is read from an enclosure
			// assignment's controller, a switch leg controller or an HVAC zone control. With no
			// zone or no area nothing happens; checked creates the zone-area association and
			// unchecked deletes it.
			List<object> parameterList = (List<object>)parameters;
			ZoneModelView zone = null;
			if (parameterList[0] is EnclosureAssignment)
			{
				SwitchLegControllerModelView switchLegControllerModelView = (parameterList[0] as EnclosureAssignment).Assignment;
				if (switchLegControllerModelView != null)
				{
					zone = switchLegControllerModelView.AssociatedZone;
				}
			}
			else if (parameterList[0] is SwitchLegControllerModelView)
			{
				zone = (parameterList[0] as SwitchLegControllerModelView).AssociatedZone;
			}
			else if (parameterList[0] is HVACZoneControlUIModelView)
			{
				zone = (parameterList[0] as HVACZoneControlUIModelView).AssignedZone;
			}
			AreaModelView area = parameterList[1] as AreaModelView;
			if (zone != null && area != null)
			{
				bool isChecked = (bool)parameterList[2];
				if (isChecked)
				{
					zone.CreateAssociationWithArea(area);
				}
				else
				{
					zone.DeleteAssociationWithArea(area);
				}
			}
		}

		private bool CanToggleCircuitSelectorVisibility(object parameter)
		{
			return GulliverConfiguration.Instance.ProductType.IsCircuitSelectorSupported() && !ProjectModelView.IsProjectNull;
		}

		private void ToggleCircuitSelectorPanelVisibilty(object parameter)
		{
			// Hiding the panel also disables it and turns the display preference off at both
			// project and global scope before publishing the CircuitSelectorPanel message. Showing
			// it only publishes the visibility event.
			ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible = !ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible;
			UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.CircuitSelectorPanelVisible, ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible);
			EventMessenger.PublishUICommunicationEvent(args);
			if (!ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible)
			{
				ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled = ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible;
				//Required when TP is open
				PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DoNotDisplayCircuitSelectorDevicesPreference, PreferenceTypes.Project, false);
				//Required when TP is not open
				PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.DoNotDisplayCircuitSelectorDevicesPreference, PreferenceTypes.Global, false);
				UICommunicationEventArgs message = new UICommunicationEventArgs(QuantumResiUIContext.ProjectProperties, QuantumResiUICommunicationType.CircuitSelectorPanel, ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled);
				EventMessenger.PublishUICommunicationEvent(message);
			}
		}

		private bool CanExecuteShowMDUProcessorCommand(object parameter)
		{
			return GulliverConfiguration.Instance.ProductType.IsMDUProcessorSupported() && !ProjectModelView.IsProjectNull;
		}

		private void ShowMDUProcessor(object parameter)
		{
			// One-way: the MDU processor is made visible and never hidden here.
			ProjectModelView.GetInstance.IsMDUProcessorVisible = true;
		}

		private bool CanExecuteDRPPanelAndModuleCommand(object parameter)
		{
			return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !ProjectModelView.IsProjectNull;
		}

		private void ToggleDRPPanelAndModuleFeature(object parameter)
		{
			// Also one-way: the DRP feature flag is only ever set to true.
			ProjectModelView.GetInstance.IsDRPPanelAndModuleFeatureEnabled = true;
		}

		private void FilterCreeLoads(IList<KeyValuePair<string, LoadType>> list)
		{
			if (!IsCreeLoadSupported)
			{
				var creeLoad = list.FirstOrDefault(item => item.Value == LoadType.Cree);
				list.Remove(creeLoad);
			}
		}

		private void OpenClearConnectTypeXCoexistenceGuidelines(object obj)
		{
			OpenClearConnectCoexistenceGuidelines("ClearConnectTypeXCoexistenceGuidelines.pdf");
		}

		private void OpenClearConnectTypeACoexistenceGuidelines(object obj)
		{
			OpenClearConnectCoexistenceGuidelines("ClearConnectTypeACoexistenceGuidelines.pdf");
		}

		private void OpenClearConnectCoexistenceGuidelines(string fileName)
		{
			try
			{
				// Looks for the PDF in the application data folder. When it is missing, the file
				// is written there from the embedded resource, named by the fixed prefix plus
				// fileName, one byte at a time. The file is then opened with the shell's default
				// handler. Any failure while extracting or opening is shown in an error dialog and
				// logged.
				FileInfo pdfFile = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData, fileName));
				if (!pdfFile.Exists)
				{
					Assembly asm = Assembly.GetExecutingAssembly();
					using (Stream resource = asm.GetManifestResourceStream("Belridor.Gulliver.QuantumResi.ClearConnectChannelCoexistenceGuidelines." + fileName))
					{
						using (FileStream sr = new FileStream(pdfFile.FullName, FileMode.Create))
						{
							for (int i = 0; i < resource.Length; i++)
							{
								sr.WriteByte((byte)resource.ReadByte());
							}
						}
					}
				}
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = pdfFile.FullName, UseShellExecute = true });
			}
			catch (Exception ex)
			{
				MessageDialogService.ShowError(ex.Message);
				Log.LogError(ex);
			}
		}

		internal static void CleanUp()
		{
			// Does nothing when the instance was never created.
			if (instance.IsValueCreated)
			{
				instance.Value.Destroy();

				// Need to reset the instance .. so that new instance can be created after closing project
				instance = new Lazy<ApplicationViewModel>(() => new ApplicationViewModel());
			}
		}

		private void ShowShowSupportCommunityLinkCommand(object commandArgs)
		{
			// Opens the support community address read from the localized string table.
			QuantumResiUtilities.StartProcessWithURL(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShowSupportCommunityLinkCommandUri));
		}

		private void ShowWarningMessage(string errorMessage)
		{
			// The floor plan view gets a popup near the mouse; the legacy view gets a modal
			// information dialog.
			if (this.CurrentApplicationView == ApplicationView.GraphicalView)
			{
				this.ShowMessageOnCanvasForShape(errorMessage);
			}
			else
			{
				this.MessageDialogService.ShowInformation(errorMessage);
			}
		}

		private void ShowMessageOnCanvasForShape(string errorMessage)
		{
			// A null or empty text shows nothing. The popup is placed at the mouse position
			// relative to the main window. When there is no application or main window, or the
			// position is exactly (0,0), nothing is shown.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				Point position = new Point();
				if (Application.Current != null && Application.Current.MainWindow != null)
				{
					position = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
				}
				if (position != new Point())
				{
					Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, position);
				}
			}
		}

		internal static void ShowALCRsMessage(bool showMessageAfterProjectConversion = false)
		{
			// After project conversion the user is always asked, and the answer is stored as a
			// project preference. Otherwise the question is asked only when the project has no
			// answer yet and ELCDCalculator reports ELCDs available, and the answer is stored on
			// the project object.
			if (showMessageAfterProjectConversion)
			{
				bool isAlcrsMessageConfirmed = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(
					languageManager.GetString(I18NStringKey.AreELCDsAllowedInProjectMessage), CustomDialogIcons.Warning)
					== CustomDialogResults.Yes;
				Singleton<PreferenceManager>.Instance.SetPreferenceValue(
					PreferenceInfoType.ProjectELCDPreferenceAnswerToBelridorMessage,
					PreferenceTypes.Project,
					isAlcrsMessageConfirmed);
			}
			else
			{
				Project project = Project.Fetch();
				if (project.AreELCDsAllowedInProjectPreference == null && ELCDCalculator.AreELCDsAvailable())
				{
					bool isAlcrsMessageConfirmed = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(
						languageManager.GetString(I18NStringKey.AreELCDsAllowedInProjectMessage), CustomDialogIcons.Warning)
						== CustomDialogResults.Yes;
					project.AreELCDsAllowedInProjectPreference = isAlcrsMessageConfirmed;
				}
			}
		}

		internal bool ShowEmergencyPowPakAgreement(string modelNumber)
		{
			// Prepares the disclaimer view, sends it the model number and shows it as a modal
			// dialog. The agreement preference is read after the dialog closes.
			DialogHandle dialogHandle = PrepareDialog("EmergencyPowPakDisclaimerView");
			UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.InitializeEmergencyPowPakDisclaimer, modelNumber);
			EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
			ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EmergencyPowPakDisclaimerDialogHeaderText));
			return HasUserAgreedToEmergencyPowPakAgreement;
		}

		internal string GetMultipleInstanceMessage()
		{
			// Joins the names of available product types that do not support multiple instances
			// with slashes, so two such types A and B give A/B, and inserts that text into the
			// localized message.
			string visors = string.Join("/", Singleton<ProductTypeController>.Instance.AvailableProductTypes.Where(pT => !pT.SupportsMutipleInstance()).Select(pT => pT.GetValueString()));
			return languageManager.GetString(I18NStringKey.MultipleInstanceNotSupportedMessage, visors);
		}

		private void OpenReleaseNotes(object args)
		{
			// Does nothing in test mode; otherwise the address is opened with the shell.
			if (!UtilityFunctions.IsInTestMode)
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = ReleaseNotesURL, UseShellExecute = true });
			}
		}

		private string ReleaseNotesURL
		{
			get
			{
				// With the NewReleaseNotesUrl flag on, the address is the configured base,
				// followed by a major.minor folder from the entry assembly and a PDF name carrying
				// major.minor.build. A failed lookup is logged and, like a disabled flag, falls
				// back to the default home page constant.
				if (FeatureFlagType.NewReleaseNotesUrl.IsFeatureFlagEnabled())
				{
					try
					{
						string releaseNotesUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(releaseNotesUrlKey);
						Version version = GulliverCoreConfiguration.Instance.GetEntryAssembly().GetName().Version;
						return $"{releaseNotesUrl}{version.Major}.{version.Minor}/Belridor+Designer+{version.Major}.{version.Minor}.{version.Build}+Release+Notes.pdf";
					}
					catch (Exception ex)
					{
						Log.LogError(ex, "ApplicationViewModel.ReleaseNotesURL: Error while generating release notes url");
					}
				}
				return defaultBelridorURL;
			}
		}

		/// <summary>
		/// Key used to look up the release notes base address in the service connection URL
		/// provider.
		/// </summary>
		private readonly string releaseNotesUrlKey = "ReleaseNotesURL";
	}
}
