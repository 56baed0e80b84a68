/*
 * Runs the firmware upgrade dialog. The user ticks device types per link type, and the selected
 * types are then upgraded one at a time, each on its own background thread. Updater events are
 * posted back to the dispatcher and turned into progress, remaining-time strings and activity log
 * entries. Selection lives in two places that must stay in step: IsReadyForFirmwareUpgrade on each
 * device type, and a tri-state flag per link type. A run starts in StartFirmwareUpgradeForDevices,
 * moves on through UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus and
 * UpgradeFirmwareForNextDeviceType, and ends in ResetDeviceOSFirmwareUpdateDisplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using ProcessorProtocolActions = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
	/// <summary>
	/// View model for upgrading the firmware of device types.
	/// </summary>
	[BelridorLogging]
	public class FirmwareUpgradeViewModel : TreeViewModel
	{
		#region Private Members

		#region Fields
		/// <summary>
		/// Firmware upgrade stages
		/// </summary>
		private FirmwareUpgradeStages currentFirmwareUpgradeStage;
		/// <summary>
		/// The device type whose firmware is being sent now. It is assigned only in
		/// UpgradeFirmwareForNextDeviceType and never set back to null here, so after a run it
		/// still names the last type processed. Description, the cancel timeout, progress and every
		/// event handler read it, and most of them assume it is set.
		/// </summary>
		private DeviceFirmwareUpdateTypeModelView CurrentDeviceFirmwareUpdateTypeModelView { get; set; }
		/// <summary>
		/// Link types ready for firmware upgrade
		/// </summary>
		private ObservableDictionary<LinkType, bool?> linkTypesReadyForFirmwareUpgrade;
		/// <summary>
		/// SelectedFirmwareUpgradeScreenMode
		/// </summary>
		private FirmwareUpgradeScreenMode selectedFirmwareUpgradeScreenMode;
		/// <summary>
		/// Progress Bar value
		/// </summary>
		private double progressBarValue = 0;
		/// <summary>
		/// Progress bar text
		/// </summary>
		private string progressBarText;
		/// <summary>
		/// Total approximate time for firmware upgrade
		/// </summary>
		private int totalApproximateTimeToUpgrade = 0;
		/// <summary>
		///  Total approximate remaining time to upgrade
		/// </summary>
		private int totalApproximateRemainingTimeToUpgrade = 0;
		/// <summary>
		/// IsRetrying
		/// </summary>
		private bool isRetrying = false;
		/// <summary>
		/// IsCancelled
		/// </summary>
		private bool isCancelled = false;
		/// <summary>
		/// ActivityMessageCollection
		/// </summary>
		private ObservableCollection<ActivityMessage> activityMessageCollection;
		/// <summary>
		/// Blank engraving ID
		/// </summary>
		private const int blankEngravingString = 14405;

		/// <summary>
		/// Ellipse string
		/// </summary>
		private const int ellipsisetringID = 7931;

		/// <summary>
		/// UTC time at which the current device type's upgrade thread was started.
		/// GetTimeoutForUpgradingFirmware subtracts it from now to estimate the minutes still to
		/// go.
		/// </summary>
		private DateTime startingTimeOfDeviceFirmwareUpgrade;
		/// <summary>
		/// Created anew by each confirmed cancel, with the remaining timeout as its interval. When
		/// it elapses it closes out the device type that was still running.
		/// </summary>
		private System.Timers.Timer remainingTimeTimer = null;
		/// <summary>
		/// IsTestCaseRunning
		/// </summary>
		private bool isTestCaseRunning = false;
		#endregion

		#endregion

		#region Public Properties

		/// <summary>
		/// Return the Domain
		/// </summary>
		public DomainModelView DomainModelView
		{
			get
			{
				// Read on every access, so it follows whichever domain is selected in the project
				// at that moment.
				return ProjectModelView.GetInstance.SelectedDomainModelView;
			}
		}

		/// <summary>
		/// SelectedFirmwareUpgradeScreenMode [FirmwareUpgrade, SwitchCommsMethod]
		/// </summary>
		public FirmwareUpgradeScreenMode SelectedFirmwareUpgradeScreenMode
		{
			get { return selectedFirmwareUpgradeScreenMode; }
			set
			{
				selectedFirmwareUpgradeScreenMode = value;
				this.RaisePropertyChangedEvent("SelectedFirmwareUpgradeScreenMode");
			}
		}
		#region DescriptionStringID

		private string Description
		{
			get
			{
				var i18nManager = BelridorI18NReader.GetReader().GetInstance();
				string description = i18nManager.GetString(I18NStringKey.DeviceTypesUpdateFirmware);
				var deviceClassType = CurrentDeviceFirmwareUpdateTypeModelView.DeviceClassType;
				// Every device class except MRF484 is named by its I18NInformation enum string;
				// MRF484 keeps the generic device types text. The result is placed inside activity
				// messages, so CurrentDeviceFirmwareUpdateTypeModelView must already be set.
				if (deviceClassType != DeviceClass.MRF484) description = BelridorEnum.GetValueString(deviceClassType, typeof(I18NInformationAttribute));
				return description;
			}
		}

		internal bool IsCancelled
		{
			get { return isCancelled; }
			set
			{
				// Only a real change raises CanExecuteChanged. This disables Cancel once a cancel
				// is confirmed and enables it again when StartFirmwareUpgradeForDevices clears the
				// flag.
				if (isCancelled != value)
				{
					isCancelled = value;
					((DelegateCommand<object>)CancelFirmwareUpgradeCommand).RaiseCanExecuteChanged();
				}
			}
		}

		#endregion
		/// <summary>
		/// Current root area.
		/// </summary>
		public AreaModelView RootAreaModelView
		{
			get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView; }
		}

		/// <summary>
		/// Source collection.
		/// </summary>
		public override System.Collections.ICollection SourceCollection
		{
			// The tree binds to the areas filtered on enclosures. ShowRFLink makes the root area
			// re-raise this collection so the tree re-reads it.
			get { return RootAreaModelView.AreaMVCollectionFilteredOnEnclosures; }
		}

		/// <summary>
		/// ActivityMessage Collection.
		/// </summary>
		public ObservableCollection<ActivityMessage> ActivityMessageCollection
		{
			get
			{
				if (this.activityMessageCollection == null)
				{
					activityMessageCollection = new ObservableCollection<ActivityMessage>();
				}
				return activityMessageCollection;
			}
		}

		/// <summary>
		/// Gets the device firmware upgrade types which are currently being Updated.
		/// </summary>
		public ObservableCollection<DeviceFirmwareUpdateTypeModelView> DeviceTypeForUpdationCollection { get; private set; }

		/// <summary>
		/// Gets the device firmware upgrade types.
		/// </summary>
		public ObservableDictionary<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> DeviceTypesCollection
		{
			// The domain's own dictionary of device types per link type. CloseWindow clears it,
			// and Initialize listens to its changes to keep LinkTypesReadyForFirmwareUpgrade in
			// step.
			get { return this.DomainModelView.LinkTypeToDeviceFirmwareUpdateTypeDictionary; }
		}

		/// <summary>
		/// Firmware upgrade stages
		/// </summary>
		public FirmwareUpgradeStages CurrentFirmwareUpgradeStage
		{
			get
			{
				return this.currentFirmwareUpgradeStage;
			}

			private set
			{
				// Setting the same stage again raises nothing. Retry's CanExecute is re-evaluated
				// only on reaching UpgradeFinished, so the Retry button reflects the Fail statuses
				// left by the run that just ended.
				if (value != this.currentFirmwareUpgradeStage)
				{
					this.currentFirmwareUpgradeStage = value;
					this.RaisePropertyChangedEvent("CurrentFirmwareUpgradeStage");

					if (this.currentFirmwareUpgradeStage == FirmwareUpgradeStages.UpgradeFinished)
					{
						((DelegateCommand<object>)this.RetryFailedDeviceTypesCommand).RaiseCanExecuteChanged();
					}
				}
			}
		}

		/// <summary>
		/// Gets the link types which are ready for firmware upgrade.
		/// </summary>
		public ObservableDictionary<LinkType, bool?> LinkTypesReadyForFirmwareUpgrade
		{
			get
			{
				// Per link type: true when all its device types are ticked, false when none are,
				// and null when only some are. UpdateDeviceTypeFirmwareUpgradeStatus keeps these
				// values in step with the device types' own flags.
				if (this.linkTypesReadyForFirmwareUpgrade == null)
				{
					this.linkTypesReadyForFirmwareUpgrade = new ObservableDictionary<LinkType, bool?>();
				}

				return this.linkTypesReadyForFirmwareUpgrade;
			}

			private set
			{
				if (value != this.linkTypesReadyForFirmwareUpgrade)
				{
					this.linkTypesReadyForFirmwareUpgrade = value;
					this.RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");
				}
			}
		}

		/// <summary>
		/// Gets or sets the value used by the progress bar.
		/// </summary>
		public double ProgressBarValue
		{
            get { return this.progressBarValue; }
            set
            {
                // ProgressBarInlineText is built from this value, so it is notified too; without
                // that second event the bound text would keep the old percentage.
                if (this.progressBarValue != value)
                {
                    this.progressBarValue = value;
                    this.RaisePropertyChangedEvent("ProgressBarValue");
                    this.RaisePropertyChangedEvent("ProgressBarInlineText");
                }
            }
        }

		/// <summary>
		/// Gets or sets progress bar text
		/// </summary>
		private string ProgressBarText
		{
			get
			{
				return this.progressBarText;
			}

			set
			{
				if (progressBarText != value)
				{
					progressBarText = value;
                    // Only the combined inline text is bound, so that is the event raised for a
                    // new step message.
                    this.RaisePropertyChangedEvent("ProgressBarInlineText");
				}
			}
		}

		/// <summary>
		/// Gets Progress Bar & Progress % text
		/// </summary>
		public string ProgressBarInlineText
		{
			get
			{
				// With the text "Updating" and a value of 40 this yields "Updating 40%". Before
				// any text has been set, the string starts with the separating space.
				return this.ProgressBarText + " " + this.progressBarValue + "%";
			}
		}

		/// <summary>
		/// Total approximate time for firmware upgrade
		/// </summary>
		private int TotalApproximateTimeToUpgrade
		{
			get
			{
				return this.totalApproximateTimeToUpgrade;
			}

			set
			{
				if (this.totalApproximateTimeToUpgrade != value)
				{
					this.totalApproximateTimeToUpgrade = value;
					// Only the formatted string is bound, so its change event is raised instead of
					// one for this property.
					this.RaisePropertyChangedEvent("ApproximateTimeToUpgradeString");
				}
			}
		}

		/// <summary>
		/// Gets Approximate Time To Upgrade String
		/// </summary>
		public string ApproximateTimeToUpgradeString
		{
			get
			{
				string remainingApproximateTime = string.Empty;
				
				// displaying time in minutes
					if (this.TotalApproximateTimeToUpgrade > 0)
					{
						// Nothing is shown while the total is zero, for example when no device
						// type is ticked. Otherwise the minute count is formatted into the
						// ApproximateUpgradeTime string.
						remainingApproximateTime = languageManager.GetString(I18NStringKey.ApproximateUpgradeTime, this.TotalApproximateTimeToUpgrade);
					}
				return remainingApproximateTime;
			}
		}

		/// <summary>
		/// return total approximate remaining time to upgrade device firmware
		/// </summary>
		private int TotalApproximateRemainingTimeToUpgrade
		{
			get
			{
				return this.totalApproximateRemainingTimeToUpgrade;
			}
			set
			{
				if (this.totalApproximateRemainingTimeToUpgrade != value)
				{
					this.totalApproximateRemainingTimeToUpgrade = value;
					// The bound remaining-time string is derived from this value, so its change
					// event is the one raised.
					this.RaisePropertyChangedEvent("ApproximateRemainingTimeToUpgradeString");
				}
			}
		}

		/// <summary>
		/// Gets remaining time to upgrade Devices
		/// </summary>
		public string ApproximateRemainingTimeToUpgradeString
		{
			get
			{
				string remainingApproximateTime = string.Empty;
				// displaying time in minutes
				if (this.totalApproximateRemainingTimeToUpgrade > 0)
				{
                    // Same rule as the total estimate: the string goes empty once the remaining
                    // minutes reach zero. UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus
                    // brings that about by subtracting each finished type's estimate.
                    remainingApproximateTime = languageManager.GetString(I18NStringKey.ApproximateUpgradeTime,  this.totalApproximateRemainingTimeToUpgrade);
				}
				return remainingApproximateTime;
			}
		}

		public bool IsTestCaseRunning
		{
			// When set, cancelling skips the activity message and the timer.
			// CanCancelFirmwareUpgrade then also allows a cancel with no current device type. No
			// change event is raised for this property.
			get { return this.isTestCaseRunning; }
			set
			{
				if (this.isTestCaseRunning != value)
				{
					this.isTestCaseRunning = value;
				}
			}
		}
		#endregion

		#region ICommands

		/// <summary>
		/// Gets the Close window command.
		/// </summary>
		public ICommand CloseWindowCommand { get; private set; }


		/// <summary>
		/// Gets the Show RF Links command.
		/// </summary>
		public ICommand ShowRFLinkCommand { get; private set; }

		/// <summary>
		/// Command to start the firmware upgaration for the specified device types.
		/// </summary>
		public ICommand StartFirmwareUpgradeCommand { get; private set; }

		/// <summary>
		/// Command to cancel the firmware upgaration for the specified device types.
		/// </summary>
		public ICommand CancelFirmwareUpgradeCommand { get; private set; }

		/// <summary>
		/// Command to update a checkbox happened in device types screen on UI
		/// </summary>
		public ICommand UpdateDeviceTypeFirmwareUpgradeStatusCommand { get; private set; }

		/// <summary>
		/// Command to Firmware upgrade other devices
		/// </summary>
		public ICommand FirmwareUpgradeOtherDevicesCommand { get; private set; }

		/// <summary>
		/// Command to retry the device types that failed upgrade
		/// </summary>
		public ICommand RetryFailedDeviceTypesCommand { get; private set; }

		#endregion

		#region Protected Functions

		/// <summary>
		/// Configures the commands.
		/// </summary>
		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			this.CloseWindowCommand = new DelegateCommand<object>(this.CloseWindow);
			// Start, Cancel and Retry carry CanExecute predicates that are refreshed explicitly.
			// Start is refreshed after selection or collection changes, Cancel from the
			// IsCancelled setter, and Retry when the stage becomes UpgradeFinished.
			this.StartFirmwareUpgradeCommand = new DelegateCommand<object>(this.StartFirmwareUpgrade, this.CanStartFirmwareUpgrade);
			this.CancelFirmwareUpgradeCommand = new DelegateCommand<object>(this.CancelFirmwareUpgrade,this.CanCancelFirmwareUpgrade);
			this.UpdateDeviceTypeFirmwareUpgradeStatusCommand = new DelegateCommand<object>(this.UpdateDeviceTypeFirmwareUpgradeStatus);
			this.FirmwareUpgradeOtherDevicesCommand = new DelegateCommand<object>(this.FirmwareUpgradeOtherDevices);
			this.RetryFailedDeviceTypesCommand = new DelegateCommand<object>(this.RetryFailedDeviceTypes, this.CanRetryFailedDevices);
			this.ShowRFLinkCommand = new DelegateCommand<object>(this.ShowRFLink);
		}

		/// <summary>
		/// Configures the event subscriptions.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// OnFirmwareUpgradation runs only for the opening-dialog message in the
			// FirmwareUpgrade context whose data is a FirmwareUpgradeScreenMode, so the cast on
			// that data in the handler always succeeds.
			this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnFirmwareUpgradation, (UICommunicationType)QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog, args => Equals(args.UIContext, QuantumResiUIContext.FirmwareUpgrade) && args.Data is FirmwareUpgradeScreenMode, true);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// Activated devices that still report revision 0 get an inferred revision first. The
			// collection listener is attached next, and the stage is set last so the dialog starts
			// in UpgradeNotStarted.
			SetHardwareRevisionForActivatedDevices();
			this.AddCollectionChangeListener(this.DeviceTypesCollection, this.DeviceTypesCollection_CollectionChanged);
			this.CurrentFirmwareUpgradeStage = FirmwareUpgradeStages.UpgradeNotStarted;
		}

		/// <summary>
		/// Handles the CollectionChanged event of the DeviceTypesCollection control.
		/// </summary>
		/// <param name="eventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs"/> instance containing the event data.</param>
		private void DeviceTypesCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
		{
			System.Collections.Specialized.NotifyCollectionChangedEventArgs collectionChangedEventArgs = eventArgs.Value;
            if (collectionChangedEventArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				foreach (var item in collectionChangedEventArgs.NewItems)
				{
					// Items are expected to be the dictionary's key/value pairs. The nullable cast
					// followed by .Value throws for any other item type.
					var deviceTypes = item as KeyValuePair<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>>?;
					// A link type that is already tracked keeps its tri-state value. A new one
					// starts ticked when the domain has DeviceTypesToBeUpgraded, the same
					// condition under which OnFirmwareUpgradation pre-ticks device types, and
					// unticked otherwise.
					if (this.LinkTypesReadyForFirmwareUpgrade.ContainsKey(deviceTypes.Value.Key) == false)
					{
						if (this.DomainModelView.DeviceTypesToBeUpgraded == null)
						{
							this.LinkTypesReadyForFirmwareUpgrade.Add(deviceTypes.Value.Key, false);
						}
						else
						{
							this.LinkTypesReadyForFirmwareUpgrade.Add(deviceTypes.Value.Key, true);
						}
					}
				}
			}
			else if (collectionChangedEventArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (var item in collectionChangedEventArgs.OldItems)
				{
					var deviceType = item as KeyValuePair<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>>?;
					// Removing a link type drops its flag, so CanStartFirmwareUpgrade no longer
					// counts it.
					if (this.LinkTypesReadyForFirmwareUpgrade.ContainsKey(deviceType.Value.Key))
					{
						this.LinkTypesReadyForFirmwareUpgrade.Remove(deviceType.Value.Key);
					}
				}
			}

			// The estimate is recomputed over all ticked device types on every change; ticked
			// types of 5 and 8 minutes give 13.
			this.TotalApproximateTimeToUpgrade = this.DeviceTypesCollection.SelectMany(p => p.Value).Where(p => p.IsReadyForFirmwareUpgrade).Sum(p => p.ApproximateTimeToUpdateDeviceType);

			//Raise events to refresh the UI
			((DelegateCommand<object>)this.StartFirmwareUpgradeCommand).RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Method to update close the window by clicking on Close button on UI
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void CloseWindow(object parameter)
		{
			// Closing resets the shared state: RF links are hidden again, the domain's device type
			// dictionary and the link flags are emptied, and the stage returns to
			// UpgradeNotStarted, so the next opening starts from scratch.
			this.ClosePopupView("FirmwareUpgradeMainViewKey");
			ProjectModelView.GetInstance.CanShowRFLinks = false;
			this.LinkTypesReadyForFirmwareUpgrade.Clear();
			this.DeviceTypesCollection.Clear();
			this.CurrentFirmwareUpgradeStage = FirmwareUpgradeStages.UpgradeNotStarted;

            if (RootAreaModelView != null)
            {
                // Walks every link node under the root area: leaf areas plus the child leaves of
                // non-leaf areas, then their enclosures and processors. Each node loses its
                // upgrade-requested flag and raises the change so the tree redraws it.
                foreach (var linkNodeModelView in RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf).Union(RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf == false).SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.ProcessorModelViewCollection).SelectMany(p => p.LinkNodeModelViewCollection).ToList())
                {
                    linkNodeModelView.IsFirmwareUpgradeRequested = false;
                    linkNodeModelView.RaiseLinkNodeChangeForDeviceFirmwareUpgrade();
                }
            }
        }

		/// <summary>
		/// Method to action to perform for Show RF Link button click
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void ShowRFLink(object parameter)
		{
			
			// Acts only while RF links are hidden. It clears any selection, turns RF links on,
			// re-flags the link nodes and makes the root area re-raise its filtered collection so
			// the tree rebuilds.
			if (ProjectModelView.GetInstance.CanShowRFLinks == false)
			{
				this.ClearDeviceTypeSelection();
				ProjectModelView.GetInstance.CanShowRFLinks = true;
				this.SetFirmwareUpgradeRequested();
				this.RootAreaModelView.OnPropertyChanged("AreaMVCollectionFilteredOnEnclosures");
			}
		}

		/// <summary>
		/// Clear device type selection if anything is being selected
		/// </summary>
		private void ClearDeviceTypeSelection()
		{
			// Unticks every tracked link type and all of its device types. Each tracked key must
			// also exist in DeviceTypesCollection, since that indexer is used without a check. One
			// change event is raised at the end rather than one per key.
			foreach (var linkType in LinkTypesReadyForFirmwareUpgrade.Keys)
            {
				//Set IsReadyForFirmwareUpgrade to false for device types
				LinkTypesReadyForFirmwareUpgrade[linkType] = false;
				foreach (var p in this.DeviceTypesCollection[linkType])
				{
					p.IsReadyForFirmwareUpgrade = false;
				}
			}
			this.RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");
		}

		/// <summary>
		/// Check whether Firwmare Upgrade can be started. Return true if atleast on of the link types can be upgraded
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		/// <returns>True if atleast one of the linktypes are selected</returns>
		private bool CanStartFirmwareUpgrade(object parameter)
		{
			bool isUpgradeStageValid = false;

			// A link type counts when it is present and its flag is true or null, so a partly
			// ticked link enables Start. Only the nine link types listed are checked; any other
			// link type never enables the command, even when ticked.
			if ((LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.MountingBridgeLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.MountingBridgeLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.QSPlusIPLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.QSPlusIPLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.QSLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.QSLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.QSPlusLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.QSPlusLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.QsWl) && LinkTypesReadyForFirmwareUpgrade[LinkType.QsWl] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.myRoomPlusQS) && LinkTypesReadyForFirmwareUpgrade[LinkType.myRoomPlusQS] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.QSIPLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.QSIPLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.MyRoomPlusQSIPLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.MyRoomPlusQSIPLink] != false) ||
				(LinkTypesReadyForFirmwareUpgrade.Keys.Contains(LinkType.GrafikEyeQSLink) && LinkTypesReadyForFirmwareUpgrade[LinkType.GrafikEyeQSLink] != false))
			{
				isUpgradeStageValid = true;
			}
			return isUpgradeStageValid;
		}

		/// <summary>
		/// Command executes to update the device images and start time calculations for device updation.
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void StartFirmwareUpgrade(object parameter)
		{
			// A fresh run: with isRetrying false, UpgradeFirmwareForNextDeviceType picks types in
			// NoUpdate. So every ticked type is reset to NoUpdate first, including types that
			// succeeded or failed in an earlier run.
			this.isRetrying = false;
			var deviceTypeCollections = this.DeviceTypesCollection.Values
				.SelectMany(p => p)
				.Where(p => p.IsReadyForFirmwareUpgrade)
				.ToList();

			foreach (DeviceFirmwareUpdateTypeModelView deviceTypeCollection in deviceTypeCollections)
			{
				deviceTypeCollection.FirmwareUpgradeStatus = FirmwareUpgradeStatus.NoUpdate;
			}

			// Both estimates start at the sum for the ticked types. The remaining one then drops
			// by each type's estimate as that type completes.
			this.TotalApproximateTimeToUpgrade = deviceTypeCollections.Sum(p =>p.ApproximateTimeToUpdateDeviceType);
			this.TotalApproximateRemainingTimeToUpgrade = TotalApproximateTimeToUpgrade;
			// A new collection holding the types chosen for this run; ticking or unticking later
			// does not change its membership.
			this.DeviceTypeForUpdationCollection = new ObservableCollection<DeviceFirmwareUpdateTypeModelView>(deviceTypeCollections);
			this.StartFirmwareUpgradeForDevices();
		}

		/// <summary>
		/// Cancels Firmware upgrade
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void CancelFirmwareUpgrade(object parameter)
		{
			var userSelection = (this.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.StopFirmwareUpgradeConfirmation),CustomDialogIcons.Question, null, true));
			// Nothing happens unless the user confirms with Yes.
			if (userSelection == CustomDialogResults.Yes)
			{
				if (!this.IsTestCaseRunning)
				{
					// The remaining time for the current type is converted from milliseconds to
					// whole minutes for the message; 420000 ms gives 7.
					int ApproximateTime = GetTimeoutForUpgradingFirmware() / 60000;//60000 - 1 min
					this.UpdateFirmwareUpdateDetails(VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageCancelled,ApproximateTime), ActivityTaskStatus.Cancelled);
					Log.LogInformation("CancelFirmwareUpgrade: {Message}", VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageCancelled, ApproximateTime));
				}
				// The flag only stops further device types from starting; the type already sending
				// keeps running. The timer, armed with the same remaining timeout, later marks
				// that type failed so the run can wind up.
				this.IsCancelled = true;
                if (!this.IsTestCaseRunning)
                {
					if (remainingTimeTimer != null)
					{
						this.StopTimer();
						remainingTimeTimer.Dispose();
					}
					remainingTimeTimer = new Timer(GetTimeoutForUpgradingFirmware());
					this.StartTimer();
                }
			}
		}

		/// <summary>
		/// Calculates the Remaining Time 
		/// </summary>
		/// <param name="sender">The object that started this event.</param>
		/// <param name="e">Event Parameters</param>
		private void remainingTime_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Forces the current type to Fail with no files left, so
			// UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus always moves on. With the
			// cancel flag set, UpgradeFirmwareForNextDeviceType starts nothing and the stage goes
			// to UpgradeFinished. The timer is then stopped so it fires once per cancel.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
			{
				if (sender != remainingTimeTimer || !remainingTimeTimer.Enabled)
				{
					return;
				}
				this.CurrentDeviceFirmwareUpdateTypeModelView.FirmwareUpgradeStatus = FirmwareUpgradeStatus.Fail;
				this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDeviceFilesLeftToSend = 0;
				UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus();
				this.StopTimer();
			}), null);
		}

		/// <summary>
		/// Gives timeout value to wait for cancel firmware upgrade
		/// </summary>
		/// <returns></returns>
		private int GetTimeoutForUpgradingFirmware()
		{
			// The estimate minus the whole minutes elapsed, in milliseconds. A 10-minute type
			// started 3.7 minutes ago gives (10 - 3) * 60000 = 420000.
			int timeoutValue = (this.CurrentDeviceFirmwareUpdateTypeModelView.ApproximateTimeToUpdateDeviceType - (int)(DateTime.UtcNow - this.startingTimeOfDeviceFirmwareUpgrade).TotalMinutes) * 60 * 1000;
			// Once the estimate is used up, the wait falls back to one minute, so the timer always
			// gets a positive interval.
			if (timeoutValue <= 0)
			{
				timeoutValue = 60000;//60000 - 1 minute
			}
			return timeoutValue;
		}

		/// <summary>
		/// Check if firmware upgrade can be cancelled.
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		/// <returns>Determines whether this instance [can cancel firmware upgrade].</returns>
		private bool CanCancelFirmwareUpgrade(object parameter)
		{
			// Cancel is offered once a device type has started (or in test mode), and only until a
			// cancel is confirmed.
			return ((this.IsTestCaseRunning || this.CurrentDeviceFirmwareUpdateTypeModelView != null) && !this.IsCancelled);
		}

		/// <summary>
		/// Command to invoke when the user wants to upgrade other devices.
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void FirmwareUpgradeOtherDevices(object parameter)
		{
			// Only returns to the selection stage. Ticks, statuses and the activity log are left
			// as they are.
			this.CurrentFirmwareUpgradeStage = FirmwareUpgradeStages.UpgradeNotStarted;
		}

		/// <summary>
		/// Command to invoke when the user wants to Retry the device types that were failed during the firmware upgrade
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void RetryFailedDeviceTypes(object parameter)
		{
			// Makes UpgradeFirmwareForNextDeviceType select types in Retry instead of NoUpdate.
			this.isRetrying = true;

			// Types still in Retry from an earlier retry are moved to NoUpdate first, so they are
			// not rerun. This must come before the next step, or it would demote the types that
			// step has just marked Retry.
			var failedDeviceTypeCollections = this.DeviceTypesCollection.Values
				.SelectMany(p => p)
				.Where(p => p.IsReadyForFirmwareUpgrade && p.FirmwareUpgradeStatus == FirmwareUpgradeStatus.Retry)
				.ToList();

			foreach (DeviceFirmwareUpdateTypeModelView deviceTypeCollection in failedDeviceTypeCollections)
			{
				deviceTypeCollection.FirmwareUpgradeStatus = FirmwareUpgradeStatus.NoUpdate;
			}

			// Only ticked types that ended the last run in Fail are retried. Their status becomes
			// Retry, and both estimates are rebuilt from them alone.
			var retryDeviceTypeCollections = this.DeviceTypesCollection.Values
				.SelectMany(p => p)
				.Where(p => p.IsReadyForFirmwareUpgrade && p.FirmwareUpgradeStatus == FirmwareUpgradeStatus.Fail)
				.ToList();

			foreach (DeviceFirmwareUpdateTypeModelView deviceTypeCollection in retryDeviceTypeCollections)
			{
				deviceTypeCollection.FirmwareUpgradeStatus = FirmwareUpgradeStatus.Retry;
			}

			this.DeviceTypeForUpdationCollection = new ObservableCollection<DeviceFirmwareUpdateTypeModelView>(retryDeviceTypeCollections);

			this.TotalApproximateTimeToUpgrade = retryDeviceTypeCollections.Sum(p => p.ApproximateTimeToUpdateDeviceType);
			this.TotalApproximateRemainingTimeToUpgrade = TotalApproximateTimeToUpgrade;

			this.StartFirmwareUpgradeForDevices();
		}

		/// <summary>
		/// Check whether Retry can be done for the device types which are failed for firmware upgrade
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		/// <returns>Determines whether this instance [can retry firmware upgrade], or not</returns>
		private bool CanRetryFailedDevices(object parameter)
		{
			// True while any ticked device type is in Fail. It is re-queried when the stage
			// becomes UpgradeFinished.
			var retryCount = this.DeviceTypesCollection.Values
				.SelectMany(p => p)
				.Where(p => p.IsReadyForFirmwareUpgrade && p.FirmwareUpgradeStatus == FirmwareUpgradeStatus.Fail)
				.Count();
			return retryCount > 0;
		}

		/// <summary>
		/// Command to invoke for Updating the device firmware status in UI when user selects Update link, Update device type.
		/// </summary>
		/// <param name="parameter">The parameter, look at <see cref="System.Windows.Input.DelegateCommand&lt;T&gt;"/> for more information.</param>
		private void UpdateDeviceTypeFirmwareUpgradeStatus(object parameter)
		{
				
			if(parameter is LinkType)
			{
				// Clicking a link type cycles its flag: a mixed (null) or ticked link becomes
				// unticked, and an unticked one becomes ticked.
				this.LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter] = (this.LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter] == null) ? false :
									(this.LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter] == false) ? true : false;
				this.RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");

				// The new value is never null at this point, so every device type of the link
				// takes it.
				var isReadyForFirmwareUpgrade = LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter];
				if (isReadyForFirmwareUpgrade != null)
				{
					foreach (var item in this.DeviceTypesCollection[(LinkType)parameter])
					{
						item.IsReadyForFirmwareUpgrade = (bool)isReadyForFirmwareUpgrade;
					}
				}
			}
			else if(parameter is DeviceFirmwareUpdateTypeModelView)
            {
				// The link type is read from the first link node of the first device, so the
				// device type must hold at least one device with at least one link node.
				LinkType linkType = (parameter as DeviceFirmwareUpdateTypeModelView).DevicesToUpdateCollection.First().LinkNodeModelViewCollection.First().LinkType;
				var deviceTypes = DeviceTypesCollection[linkType];
                // Derives the link's tri-state from its device types. The first item sets the
                // value and any differing item makes it null, so ticked, ticked, unticked gives
                // null. An empty collection also leaves it null.
                var isReadyForFirmwareUpgrade = default(bool?);
                foreach (var item in deviceTypes)
                {
                    if (isReadyForFirmwareUpgrade == null)
                    {
						isReadyForFirmwareUpgrade = item.IsReadyForFirmwareUpgrade;
                    }
					else if (isReadyForFirmwareUpgrade != item.IsReadyForFirmwareUpgrade)
					{
						isReadyForFirmwareUpgrade = null;
						break;
					}
                }

				LinkTypesReadyForFirmwareUpgrade[linkType] = isReadyForFirmwareUpgrade;
				this.RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");
			}

			//Raise events to refresh the UI
			((DelegateCommand<object>)this.StartFirmwareUpgradeCommand).RaiseCanExecuteChanged();
			// The estimate is recomputed after every click, from all ticked device types across
			// all link types.
			this.TotalApproximateTimeToUpgrade = this.DeviceTypesCollection.SelectMany(p => p.Value).Where(p => p.IsReadyForFirmwareUpgrade).Sum(p => p.ApproximateTimeToUpdateDeviceType);
		}

		/// <summary>
		/// Sets the Firmware upgrade requested
		/// </summary>
		private void SetFirmwareUpgradeRequested()
		{
			// Link nodes on links applicable to device firmware upgrade are flagged as requested
			// and all others are cleared; each one raises its change so the tree shows it or hides
			// it. Child nodes come from GetChildLinkNodesBasedOnLinkType, whereas CloseWindow
			// walks LinkNodeModelViewCollection.
			foreach (var linkNodeModelView in RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf).Union( RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf == false).SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.ProcessorModelViewCollection).SelectMany(p => p.GetChildLinkNodesBasedOnLinkType()).ToList())
			{
				if (linkNodeModelView.LinkType.IsApplicableForDeviceFirmwareUpgrade())
				{
					linkNodeModelView.IsFirmwareUpgradeRequested = true;
				}
				else
				{
					linkNodeModelView.IsFirmwareUpgradeRequested = false;
				}
				linkNodeModelView.RaiseLinkNodeChangeForDeviceFirmwareUpgrade();
			}
		}
		/// <summary>
		/// Occurs when [firmware upgradation].
		/// </summary>
		/// <param name="uiEventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs"/> instance containing the event data.</param>
		private void OnFirmwareUpgradation(UICommunicationEventArgs uiEventArgs)
		{
			this.SetFirmwareUpgradeRequested();

			// empty device types when nothing is selected to be upgraded
			if (this.DomainModelView.DeviceTypesToBeUpgraded != null)
			{
				// When the domain names device types to be upgraded, the types of the first link
				// type present are pre-ticked, in the order QSLink, QSIPLink, QSPlusLink,
				// MountingBridgeLink, QSPlusIPLink. Only that one link type is touched; if none is
				// present, the empty collection leaves everything as it is.
				var deviceTypes = new ObservableCollection<DeviceFirmwareUpdateTypeModelView>();

				if (DeviceTypesCollection.ContainsKey(LinkType.QSLink))
				{
					deviceTypes = DeviceTypesCollection[LinkType.QSLink];
				}
				else if (DeviceTypesCollection.ContainsKey(LinkType.QSIPLink))
				{
					deviceTypes = DeviceTypesCollection[LinkType.QSIPLink];
				}
				else if (DeviceTypesCollection.ContainsKey(LinkType.QSPlusLink))
				{
					deviceTypes = DeviceTypesCollection[LinkType.QSPlusLink];
				}
				else if (DeviceTypesCollection.ContainsKey(LinkType.MountingBridgeLink))
				{
					deviceTypes = DeviceTypesCollection[LinkType.MountingBridgeLink];
				}
				else if (this.DeviceTypesCollection.ContainsKey(LinkType.QSPlusIPLink))
				{
					deviceTypes = this.DeviceTypesCollection[LinkType.QSPlusIPLink];
				}

				foreach (var item in deviceTypes)
				{
					item.IsReadyForFirmwareUpgrade = true;
				}
			}

			// The application is launched in order to update the firmware/ to switch the COMMS method
			this.SelectedFirmwareUpgradeScreenMode = (FirmwareUpgradeScreenMode)uiEventArgs.Data;
		}

		/// <summary>
		/// Method to set the Hardware Revision of deviceModelView, if its already activated.
		/// This method is to take care when the link/processor are activated.
		/// In many cases, the project is directly loaded from a .QSX? file, the DeviceModelView's HardwareRevision Property is not set yet when this method is called.
		/// Hence checking for if HardwareRevision is zero as well.
		/// </summary>
		private void SetHardwareRevisionForActivatedDevices()
		{
            if (RootAreaModelView != null)
            {
                // Only assigned QS, MyRoomPlus QS and RF links that have devices are searched, and
                // only activated devices still at revision 0 are changed.
                foreach (var deviceModelView in RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
                                               .Union(RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf == false)
                                               .SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.EnclosureModelViewCollection)
                                               .SelectMany(p => p.ProcessorModelViewCollection)
                                               .SelectMany(p => p.LinkNodeModelViewCollection).Where(p => (p.LinkType.IsQSOrMyRoomPlusQSLink() || p.LinkType.IsRFLink()))
                                               .Where(p => p.DeviceNodesOnAssignedLink.Count > 0 && (p.LinkAssignedTo != null))
                                               .SelectMany(p => p.DeviceNodesOnAssignedLink)
                                               .Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>()
                                               .Where(p => p.IsActivated && p.HardwareRevision == 0).ToList())
                {
                    // The revision is looked up from the device's family and product type.
                    byte hardwareRevision = UtilityFunctions.GetHardwareRevision(deviceModelView.DeviceFamilyType, deviceModelView.DeviceProductType);
                    Log.LogInformation("[FirmwareInit] HardwareRevision was 0 for activated device with DeviceClass={DeviceClass}. Inferred from XML as HardwareRevision={HardwareRevision}",
                                        deviceModelView.DeviceClassType, hardwareRevision);
                    deviceModelView.HardwareRevision = hardwareRevision;
                }
            }
        }

		/// <summary>
		/// Starts the firmware upgrade for devices.
		/// </summary>
		private void StartFirmwareUpgradeForDevices()
		{
			// The stage switches, the log is cleared and the cancel flag is reset before the first
			// device type starts. This way a cancel from an earlier run cannot stop this one.
			this.CurrentFirmwareUpgradeStage = FirmwareUpgradeStages.UpgradeInProgress;
			this.ActivityMessageCollection.Clear();
			this.IsCancelled = false;
			if (remainingTimeTimer != null)
			{
				this.StopTimer();
			}

            // Attaches the progress handler once per distinct link used by the ticked types.
            // ResetDeviceOSFirmwareUpdateDisplay removes it at the end of the run.
            this.SubscribeToLinkTelemetryData(LinkRuntimeDomainObject_PropertyChanged);
			
			CommunicationHelper.ResetCommunicationIfRequired();
			this.UpgradeFirmwareForNextDeviceType();
		}

		/// <summary>
		/// Handles the PropertyChanged event of the <see cref="LinkRuntimeDomainObject"/> control.
		/// </summary>
		/// <param name="sender">The object that started this event.</param>
		/// <param name="e">Event Parameters</param>
		protected virtual void LinkRuntimeDomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only UpdateProgress changes matter. The recalculation is posted to the dispatcher at
			// background priority, so ProgressBarValue changes on the UI thread.
			if (e.PropertyName == "UpdateProgress")
			{
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
				{
					this.ProgressBarValue = CalculateTotalLinkUpdateProgress();
				}), null);
			}
		}

		private int CalculateTotalLinkUpdateProgress()
		{
			int totalProgress = 0;
			int totalCount = 0;
			if(CurrentDeviceFirmwareUpdateTypeModelView!=null)
			{ 
			  // Averages link progress over the links in the current type's count map by summing
			  // the links' values and dividing by the link count; two links at 50 and 70 give
			  // 120 / 2 = 60. Returns 0 when no type has started or the map is empty.
			  totalCount = CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Count;

			   foreach (var link in CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Keys )
				   totalProgress += link.UpdateProgress;
			   if (totalCount > 0)
				   totalProgress = totalProgress / totalCount;
			}

			return totalProgress;
		}

		/// <summary>
		/// Subscribes to link Telemetry data.
		/// </summary>
		/// <param name="propertyChangedEventHandler">The property changed event handler.</param>
		private void SubscribeToLinkTelemetryData(System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler)
		{
			// Distinct keeps a link shared by several ticked types from being subscribed twice.
			// UnsubscribeToLinkTelemetryData recomputes the set the same way, so both reach the
			// same links only while the ticks are unchanged.
			foreach (var link in this.DeviceTypesCollection.SelectMany(p => p.Value)
				.Where(p => p.IsReadyForFirmwareUpgrade)
				.SelectMany(p => p.DevicesToUpdateMap)
				.Select(p => p.Key)
				.Distinct()
                .ToList())
			{
				link.SubscribeToLinkTelemetryData(propertyChangedEventHandler);
			}
		}

		/// <summary>
		/// Unsubscribes to link Telemetry data.
		/// </summary>
		/// <param name="propertyChangedEventHandler">The property changed event handler.</param>
		private void UnsubscribeToLinkTelemetryData(System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler)
		{
			foreach (var link in this.DeviceTypesCollection.SelectMany(p => p.Value)
				.Where(p => p.IsReadyForFirmwareUpgrade)
				.SelectMany(p => p.DevicesToUpdateMap)
				.Select(p => p.Key)
				.Distinct()
				.ToList())
			{
				link.UnsubscribeToLinkTelemetryData(propertyChangedEventHandler);
			}
		}

		/// <summary>
		/// Upgrades the firmware for next device type.
		/// </summary>
		protected void UpgradeFirmwareForNextDeviceType()
		{
			bool isDeviceUpgrading = false;

			// After a cancel nothing new starts, and control falls through to the display reset.
			if (!this.isCancelled)
			{
				List<DeviceFirmwareUpdateTypeModelView> deviceTypesToUpgrade;

				// A retry run picks types in Retry, a normal run those in NoUpdate. Each type
				// started below moves to InProgress and leaves the next query, so the run ends
				// once every chosen type has been taken.
				if (this.isRetrying == true)
				{
					deviceTypesToUpgrade = this.DeviceTypesCollection.Values
					.SelectMany(p => p)
					.Where(p => p.IsReadyForFirmwareUpgrade && p.FirmwareUpgradeStatus == FirmwareUpgradeStatus.Retry)
					.ToList();
				}
				else
				{
					deviceTypesToUpgrade = this.DeviceTypesCollection.Values
					.SelectMany(p => p)
					.Where(p => p.IsReadyForFirmwareUpgrade && p.FirmwareUpgradeStatus == FirmwareUpgradeStatus.NoUpdate)
					.ToList();
				}

				if (deviceTypesToUpgrade.Count > 0)
				{
					isDeviceUpgrading = true;
					// Types are taken in the order of DeviceTypesCollection; the first one still
					// waiting becomes current.
					this.CurrentDeviceFirmwareUpdateTypeModelView = deviceTypesToUpgrade[0];
					this.CurrentDeviceFirmwareUpdateTypeModelView.FirmwareUpgradeStatus = FirmwareUpgradeStatus.InProgress;
					// The per-link count map is rebuilt from the planned devices, leaving out
					// links with none. Progress averaging and the event handlers then adjust these
					// counts.
					this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Clear();
					this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDeviceFilesLeftToSend = this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfTotalDeviceFilesToSend;
					foreach (var DeviceToUpdate in this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap.Keys)
					{
						if (this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[DeviceToUpdate].Count > 0)
						{
							this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Add(DeviceToUpdate, this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[DeviceToUpdate].Count);
						}
					}

                    // The updater is chosen by the link type of the first link in
                    // DevicesToUpdateMap: RF links use QSFirmwareUpdater, and all others use
                    // QSFirmwareUpdaterByDeviceClass. Handlers are attached per device type and
                    // detached in ResetCurrentDeviceFirmwareUpdateTypeModelView.
                    if (this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap.Keys.ToList()[0].LinkType.IsRFLink())
                    {
						QSFirmwareUpdater.Instance.FirmwareUpdateFailed += this.QSFirmwareUpdater_FirmwareUpdateFailed;
						QSFirmwareUpdater.Instance.OverallProgressUpdate += this.QSFirmwareUpdater_OverallProgressUpdate;
                    }
                    else
                    {
						QSFirmwareUpdaterByDeviceClass.Instance.FirmwareUpdateFailed += this.QSFirmwareUpdater_FirmwareUpdateFailed;
						QSFirmwareUpdaterByDeviceClass.Instance.OverallProgressUpdate += this.QSFirmwareUpdater_OverallProgressUpdate;
                    }

					Log.LogInformation("Starting Firmware update of device: {DeviceClassType} | Hw Rev: {HardwareRevision}",
						this.CurrentDeviceFirmwareUpdateTypeModelView.DeviceClassTypeDisplayValue,
						this.CurrentDeviceFirmwareUpdateTypeModelView.HardwareRevision);
					// Recorded just before the thread starts, so the cancel timeout counts from
					// the start of this type.
					this.startingTimeOfDeviceFirmwareUpgrade = DateTime.UtcNow;

                    // The upgrade runs on a separate thread named DeviceOSFirmwareUpdateThread.
                    // Its outcome comes back only as updater events, which the handlers below post
                    // to the dispatcher.
                    ThreadFactory.StartNew(delegate
                             {
								 DomainModelView.UpdateQSDeviceFirmware(this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateCollection, this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap.Keys.ToList()[0].LinkType);
                             }, "DeviceOSFirmwareUpdateThread", true);
				}
			}
			// When cancelled, or when no type is left, the run is wound up on the dispatcher.
			if (!isDeviceUpgrading)
			{
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
				{
					this.ResetDeviceOSFirmwareUpdateDisplay();
				}), null);
			}
		}

		/// <summary>
		/// Resets the device OS firmware update display.
		/// </summary>
		protected virtual void ResetDeviceOSFirmwareUpdateDisplay()
		{
			// Telemetry is detached before the stage becomes UpgradeFinished, and that stage
			// change also re-evaluates Retry.
			this.UnsubscribeToLinkTelemetryData(this.LinkRuntimeDomainObject_PropertyChanged);
			this.CurrentFirmwareUpgradeStage = FirmwareUpgradeStages.UpgradeFinished;
        }

        /// <summary>
        /// Q sfirmware updater_ firmware update failed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        protected void QSFirmwareUpdater_FirmwareUpdateFailed(object sender, FirmwareUpdateFailedEventArgs eventArgs)
        {
            // Handling is posted to the dispatcher so the activity log and bound properties change
            // on the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                this.UpdateStatusOnFirmwareUpdateFailed(eventArgs);
            }), null); 
        }

        /// <summary>
        /// Overall progress update event handler for q s firmware updater.
        /// </summary>
        /// <param name="sender">
        /// The sender of the object instance.
        /// </param>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        protected void QSFirmwareUpdater_OverallProgressUpdate(object sender, FirmwareUpdateProcessProgressUpdateEventArgs eventArgs)
        {
            // Posted to the dispatcher for the same reason as failures; the progress handler also
            // changes bound state.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                this.UpdateStatusOnOverallProgressUpdate(eventArgs);
            }), null);    
        }

        /// <summary>
        /// Updates the device os firmware update status on FirmwareUpdateFailed..
        /// </summary>
        /// <param name="properties">
        /// The properties.
        /// </param>
        protected virtual void UpdateStatusOnFirmwareUpdateFailed(FirmwareUpdateFailedEventArgs properties)
        {
            // A single space unless the selected system has more than one processor; then the
            // message names the processor by one-based address and display name. The root area
            // parent is cast to ProcessorSystemModelView here.
            string tempMessage = " ";

            LinkModelView deviceLink = ModelViewCache.GetModelView(properties.LinkId, typeof(LinkModelView)) as LinkModelView;
            if (deviceLink != null)
            {
                var processor = deviceLink.ProcessorModelView;
                if ((ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView).ProcessorModelViewCollection.Count > 1)
                {
                    tempMessage = VisualIdManager.GetManager().GetString(I18NStringKey.BaseDeviceMessageWithProcessorInformation, processor.AddressOfProcessorInSystemOneBased, processor.DisplayName);
                }
            }
            // Whatever the error type, the current device type is marked Fail after the switch.
            switch (properties.FirmwareUpdateErrorType)
            {
                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.InLowPowerMode:
                    this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                    // Low power takes the whole link out of the count map, so it no longer counts
                    // toward progress, and logs it as 0 of its planned devices.
                    if (deviceLink != null && this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.ContainsKey(deviceLink))
                    {
                        this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Remove(deviceLink);
                        string failedToUpgradeMessage = VisualIdManager.GetManager().GetString(I18NStringKey.BaseDeviceNotInvolvedInFirmwareUpgradeError, this.Description, tempMessage, 0, this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink].Count);
                        this.UpdateFirmwareUpdateDetails(failedToUpgradeMessage, ActivityTaskStatus.Failed);
                    }

                    break;

                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.ModelMismatch:
                    this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                    this.UpdateFirmwareUpdateDetails(VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageModelMismatchError, this.Description, tempMessage), ActivityTaskStatus.Failed);
                    break; 

                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.WrongFile:
                    // Wrong-file and out-of-memory errors count one file as done instead of
                    // updating progress; a wrong file also shows an error dialog.
                    this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDeviceFilesLeftToSend--;
                    this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.WrongFileForFirmwareUpgrade), false);
                    this.UpdateFirmwareUpdateDetails(properties.Reason, ActivityTaskStatus.Failed);
                    break;

                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.DeviceBusy:
                    if (deviceLink != null && this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap.ContainsKey(deviceLink))
                    {
                        BitArray deviceBitmap = properties.DeviceBitmap;
                        foreach (var deviceToUpdate in this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink])
                        {
                            foreach (LinkNodeModelView linkNode in deviceToUpdate.LinkNodeModelViewCollection)
                            {
                                // Bits in DeviceBitmap are indexed by link address minus one, so
                                // address 5 is bit 4. Each flagged device lowers its link's count
                                // by one and is logged once, even if several of its link nodes are
                                // flagged.
                                var devicePosition = (int)linkNode.AddressOnLink.Value - 1;
                                if (deviceBitmap[devicePosition])
                                {
                                    var tempString = VisualIdManager.GetManager().GetString(I18NStringKey.DeviceMayBeInUseDuringFirmwareUpdate, deviceToUpdate.DisplayName);
                                    this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap[deviceLink]--;
                                    this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                                    this.UpdateFirmwareUpdateDetails(tempString, ActivityTaskStatus.Failed);
                                    break;
                                }
                            }
                        }
                    }

                    break;

                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.OutOfMemory:
                    this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDeviceFilesLeftToSend--;
                    this.UpdateFirmwareUpdateDetails(VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageDownloadingError, this.Description), ActivityTaskStatus.Failed);
                    break;

                case ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.ErrorFromQSProcessor:
                    this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                    this.UpdateFirmwareUpdateDetails(properties.Reason, ActivityTaskStatus.Failed);
                    break;

                default:
                    this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                    this.UpdateFirmwareUpdateDetails(properties.Reason, ActivityTaskStatus.Failed);
                    break;
            }
			this.CurrentDeviceFirmwareUpdateTypeModelView.FirmwareUpgradeStatus = FirmwareUpgradeStatus.Fail;
		}

		/// <summary>
		/// Updates the device os firmware update status on OverallProgressUpdate.
		/// </summary>
		/// <param name="properties">
		/// The properties.
		/// </param>
		protected virtual void UpdateStatusOnOverallProgressUpdate(FirmwareUpdateProcessProgressUpdateEventArgs properties)
		{
			string statusString = string.Empty, tempString = " ";
			// The bar drops to 0 on every updater event; link telemetry then raises it again.
			this.ProgressBarValue = 0;
            LinkModelView deviceLink = ModelViewCache.GetModelView(properties.LinkId, typeof(LinkModelView)) as LinkModelView;
            if (deviceLink != null)
            {
                var processor = deviceLink.ProcessorModelView;
                // Same processor naming as for failures: added only when the system has more than
                // one processor.
                if ((ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView).ProcessorModelViewCollection.Count > 1)
                {
                    tempString = VisualIdManager.GetManager().GetString(I18NStringKey.BaseDeviceMessageWithProcessorInformation, processor.AddressOfProcessorInSystemOneBased, processor.DisplayName);
                }
            }

			switch (properties.CurrentAction)
			{
				case FirmwareUpdateProcessAction.CompilingInformationAboutDevices:
					// CompilingInformationAboutDevices and OpeningSession both log their message and set the bar text,
					// with the ellipsis string appended.
					this.UpdateFirmwareUpdateDetailsAndProgressStatus(VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageIdentifyChangesForSelectedProductType, this.Description));
					break;
				
                case FirmwareUpdateProcessAction.OpeningSession:
                    this.UpdateFirmwareUpdateDetailsAndProgressStatus(VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdatePerformRequiredActions));
					break;

				case FirmwareUpdateProcessAction.UpdatingDevice:
					// Handled only for a link not yet in the count map; the link is added with the
					// number of devices the bitmap reports.
					if (deviceLink != null && this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.ContainsKey(deviceLink) == false)
					{
						this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.Add(deviceLink, properties.NumberOfDevicesInDeviceBitmap);
						BitArray deviceBitmap = properties.DeviceBitmap;

						// Not Yet Started
						statusString = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageNotYetStarted, this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap[deviceLink], this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink].Count, this.Description, tempString);
						this.UpdateFirmwareUpdateDetails(statusString);

						// With fewer devices in the bitmap than planned, the log lists by display
						// name each planned device none of whose link nodes has its bit set. With
						// 4 planned and 3 reported, the one missing device is listed.
						if (this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap[deviceLink] < this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink].Count)
						{
							// Failed Downloading
							statusString = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageFailedDownloading, tempString);
							this.UpdateFirmwareUpdateDetails(statusString);
							foreach (var deviceToUpdate in this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink])
							{
								bool updatingDevice = false;
								foreach (LinkNodeModelView linkNode in deviceToUpdate.LinkNodeModelViewCollection)
								{
									var devicePosition = (int)linkNode.AddressOnLink.Value - 1;
									if (deviceBitmap[devicePosition])
									{
										updatingDevice = true;
										break;
									}
								}

								if (updatingDevice == false)
								{
									this.UpdateFirmwareUpdateDetails(deviceToUpdate.DisplayName);
								}
							}							
						}
					}
					break;

				case FirmwareUpdateProcessAction.FirmwareUpdateFinished:
					// The type becomes Success. The partial message is used when the link's count
					// is below its planned count, such as 3 of 4. FirmwareUpdateFinished itself never starts the
					// next device type.
					this.CurrentDeviceFirmwareUpdateTypeModelView.UpdateFirmwareUpdateProgress();
                    if (deviceLink != null && this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap.ContainsKey(deviceLink) &&
						this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap[deviceLink] < this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink].Count)
					{
						// Partial Completion
						statusString = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessagePartialCompletation, this.Description, tempString, this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDevicesToUpdateMap[deviceLink], this.CurrentDeviceFirmwareUpdateTypeModelView.DevicesToUpdateMap[deviceLink].Count);
						this.UpdateFirmwareUpdateDetails(statusString);
					}
					else
					{
						// Completion
						statusString = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageCompletation, this.Description, tempString);
						this.UpdateFirmwareUpdateDetails(statusString);
					}

					this.CurrentDeviceFirmwareUpdateTypeModelView.FirmwareUpgradeStatus = FirmwareUpgradeStatus.Success;
					Log.LogInformation("Firmware update finished of device: {DeviceClassType} | Hw Rev: {HardwareRevision}", 
						this.CurrentDeviceFirmwareUpdateTypeModelView.DeviceClassTypeDisplayValue,
						this.CurrentDeviceFirmwareUpdateTypeModelView.HardwareRevision);
					break;

				case FirmwareUpdateProcessAction.ReadyForNextDeviceType:
					// ReadyForNextDeviceType (raised when a run ends) is what moves the run on:
					// UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus starts the next type
					// once no files are left to send.
					this.UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus();
					break;
				default:
					// Any other action logs the action's enum display string and shows it on the
					// bar.
					this.UpdateFirmwareUpdateDetailsAndProgressStatus(BelridorEnum.GetValueString(properties.CurrentAction, VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)blankEngravingString)));
					break;
			}
		}

		/// <summary>
		/// Updates the firmware update details.
		/// </summary>
		/// <param name="message">The message.</param>
		private void UpdateFirmwareUpdateDetails(string message)
		{
			// Plain progress messages keep the ActivityMessage's default task status.
			var activityMessage = new ActivityMessage(message);
			this.ActivityMessageCollection.Add(activityMessage);
		}

		/// <summary>
		/// Updates the firmware update details.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="status">The status.</param>
		private void UpdateFirmwareUpdateDetails(string message, ActivityTaskStatus status)
		{
			var activityMessage = new ActivityMessage(message);
			// Failures and cancels carry an explicit status, so the log can show them apart from
			// plain progress.
			activityMessage.TaskStatus = status;
			this.ActivityMessageCollection.Add(activityMessage);
		}

		/// <summary>
		/// Updates the firmware update details and progress status.
		/// </summary>
		/// <param name="message">The message.</param>
		private void UpdateFirmwareUpdateDetailsAndProgressStatus(string message)
		{
			this.UpdateFirmwareUpdateDetails(message);
			// The bar shows the latest step message followed by the ellipsis string.
			this.ProgressBarText = message + languageManager.GetString((I18NStringKey)ellipsisetringID);
		}

		/// <summary>
		/// Updates the current device firmware update type model view status.
		/// </summary>
		private void UpdateCurrentDeviceFirmwareUpdateTypeModelViewStatus()
		{
			// Moves on only when every file of the current type has been sent or counted;
			// otherwise it waits for later events. With estimates of 5 and 8 minutes, 13 remain,
			// and finishing the 5-minute type leaves 8.
			if (this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfDeviceFilesLeftToSend == 0)
			{
				if (remainingTimeTimer != null)
				{
					this.StopTimer();
				}
				this.TotalApproximateRemainingTimeToUpgrade -= this.CurrentDeviceFirmwareUpdateTypeModelView.ApproximateTimeToUpdateDeviceType;
				this.ResetCurrentDeviceFirmwareUpdateTypeModelView();
				this.UpgradeFirmwareForNextDeviceType();
			}
		}

		/// <summary>
		/// Resets the current device firmware update type model view.
		/// </summary>
		private void ResetCurrentDeviceFirmwareUpdateTypeModelView()
		{
			// Detaches from both updaters, whichever one was attached. This must run before
			// UpgradeFirmwareForNextDeviceType attaches again, or each event would reach the
			// handlers twice.
			QSFirmwareUpdater.Instance.FirmwareUpdateFailed -= this.QSFirmwareUpdater_FirmwareUpdateFailed;
			QSFirmwareUpdater.Instance.OverallProgressUpdate -= this.QSFirmwareUpdater_OverallProgressUpdate;
			QSFirmwareUpdaterByDeviceClass.Instance.FirmwareUpdateFailed -= this.QSFirmwareUpdater_FirmwareUpdateFailed;

			QSFirmwareUpdaterByDeviceClass.Instance.OverallProgressUpdate -= this.QSFirmwareUpdater_OverallProgressUpdate;
			this.CurrentDeviceFirmwareUpdateTypeModelView.NumberOfProcessorDeviceFirmwareUpdatesCompleted = 0;
			// The bar text becomes the completion message, formatted with the ellipsis and
			// blank-engraving strings as its arguments.
			this.ProgressBarText = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateStatusMessageCompletation, languageManager.GetString((I18NStringKey)ellipsisetringID), languageManager.GetString((I18NStringKey)FirmwareUpgradeViewModel.blankEngravingString));
		}

		private void StartTimer()
		{
			// StopTimer undoes both the start and the Elapsed subscription, so each cancel's
			// handler fires once.
			remainingTimeTimer.Start();
			remainingTimeTimer.Elapsed += this.remainingTime_Elapsed;
		}
		private void StopTimer()
		{
			remainingTimeTimer.Stop();
			remainingTimeTimer.Elapsed -= this.remainingTime_Elapsed;
		}

		#endregion
		/// <summary>
		/// Logger shared by this class, used for cancel, hardware revision inference and the start
		/// and finish of each device type.
		/// </summary>
		static Microsoft.Extensions.Logging.ILogger<FirmwareUpgradeViewModel> Log => BelridorLogging<FirmwareUpgradeViewModel>.Log;
	}
}
