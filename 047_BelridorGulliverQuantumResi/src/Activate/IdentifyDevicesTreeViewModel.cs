/*
 * Finds devices heard on the selected processor link that are not yet activated, keeps them in an
 * observable list that can be filtered by type, and sends identify commands so each device wiggles
 * or moves in turn. Selecting a link in OnObjectSelected fixes the link, its parent processor and
 * the identify strategy that every later command goes through. Activation events from other views
 * arrive through OnActivationEvents, which routes them to the handlers below. Discovery runs
 * through the unassociated device discovery manager, and devices reach AddDeviceHeardOnLink either
 * as DeviceHeard events or as device-present command responses. Command responses and timer
 * callbacks are interpreted according to the shared CurrentAddressingCommandMode, together with
 * isWaitingForCommandResponse, TimerForCommandTimeout and CurrentDeviceHeardInfo. Most methods
 * dereference selectedLinkModelView without checking it, so a link must be selected before
 * activation events or commands arrive.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// So this class's functionality has been broken into the following 
    /// topics (could make this stand alone when time permits or take it 
    /// off when we have extended use to ship without the full system).
    /// Discover Devices.   Asking the processor for devices on the 
    ///    link.
    /// Identify Device.  Causes a dimmer or switch to wiggle and shades
    ///    to be picked off the limits.
    ///    
    /// At a higher level, all the procedures here generate commands for 
    /// the QS LEAP-Processor Protocol and generally don't require knowledge
    /// of Processor Addresses or the capability to send/recieve via the
    /// transceiver.
    /// </summary>
    [BelridorLogging]
    public class IdentifyDevicesTreeViewModel : TreeViewModel, ILeapCommandReceiver, ICommandReceiver, ISynchronizeInvoke
    {
        #region Private fields
        /// <summary>
        /// Context stamped on the events this view publishes. OnObjectSelected replaces it with
        /// ActivateDevices or ActivateOblaniaDevices, depending on where the accepted selection came
        /// from.
        /// </summary>
        private UIContext currentContext = QuantumResiUIContext.ActivateDevices;
        /// <summary>
        /// True while the device list still has to be fetched when activation is entered. It
        /// becomes false when discovery reports Began or LEAP reports that all devices were
        /// removed, and becomes true again on exit and on every activation mode change.
        /// </summary>
        private bool isRFShadeListToBeRetreived = true;

        /// <summary>
        /// Device that was last sent an identify command, or that was accepted as identifying.
        /// Everything except GetPreviousDeviceToBeIdentified reads it through the
        /// CurrentDeviceHeardInfo property.
        /// </summary>
        private DeviceHeardInfo currentDeviceHeardInfo;
        private DomainObjectModelViewBase selectedModelView;
        /// <summary>
        /// This is null whenever the selection is not a link, and in that case
        /// StartStopIdentifyingDevice sends nothing at all.
        /// </summary>
        private ProcessorModelView processorModelView; // Parent processor Model View, This is for Processor level commands.
        /// <summary>
        /// Which request is outstanding. HandleReceivedCommand and HandleCommandSentToProcTimeout
        /// both read it to decide what an incoming response or an expired timer means.
        /// </summary>
        private CurrentAddressingCommandMode currentAddressingCommandMode;
        /// <summary>
        /// One-shot timer for the command currently awaited. DisposeTimerAndStopWaitingForResponse
        /// always runs before a new one is created, so at most one is armed at a time.
        /// </summary>
        private Timer TimerForCommandTimeout = null;
        /// <summary>
        /// Wait after a stop-identify sent on a non-RF link before HandleCommandSentToProcTimeout
        /// runs, which may start a deferred device query.
        /// </summary>
        private const int StopIdentifyShadeRequestTimeOutInMilliSeconds = 1000;
        /// <summary>
        /// Created fresh for every IdentifyDevice call. The start-identify response subscription is
        /// attached to this particular instance.
        /// </summary>
        private IdentifyRequestHandler identifyRequestHandler;
        private readonly object identifyRequestLock = new object();
        private EventHandler<IdentifyResponseRecievedEventArgs> unaddressedDeviceStartIdentifyResponseHandler;
        // 25 seconds is the QS Timeout + Xerxes Query Time + 1 Seconds.
        private const int StartIdentifyShadeRequestTimeOutInMilliSeconds = 25000;
        /// <summary>
        /// Wait after a start-identify on a non-RF link. RF links use the 25000 ms value above.
        /// </summary>
        private const int StartIdentifyForQSShadeRequestTimeOutInMilliSeconds = 2000;

        /// <summary>
        /// Snapshot of the last complete QS refresh result. It is replaced by an empty list when an
        /// RF discovery reports Began or LEAP removes all devices.
        /// </summary>
        private List<DeviceHeardInfo> devicesOnSelectedLink;
        /// <summary>
        /// Created lazily by the DevicesOnLink getter. On Began and remove-all responses it is
        /// replaced with a new collection instead of being cleared.
        /// </summary>
        private ObservableCollection<DeviceHeardInfo> devicesOnLink;
        private ActivationMode selectedActivationmode;
        private LinkNodeModelView selectedLinkModelView;
        /// <summary>
        /// Set when FetchShadeListFromLink starts a query, and cleared on exit or on a timeout
        /// status. OnSelectedActivationModeChanged only refreshes while this is true.
        /// </summary>
        private bool isInAddressingMode;
        /// <summary>
        /// Set when a non-RF refresh first has to stop a running identify. The query is then issued
        /// from the stop response or from the stop timeout, whichever comes first.
        /// </summary>
        private bool isQueryingDevices;
        private bool isWaitIconShown;
        /// <summary>
        /// True from the moment the discovery manager reports its command executed until discovery
        /// finishes, times out or fails. While true, RefreshDevicesOnLink ignores RF refresh
        /// requests.
        /// </summary>
        private bool isWaitingForCommandResponse;
        /// <summary>
        /// Latest RepeatersStatus event value. NoRepeaterActivated blocks fetching and refreshing
        /// RF device lists.
        /// </summary>
        private RepeatersStatus activatedRepeatersStatus;
        /// <summary>
        /// These three numbers are only cast to I18NStringKey to look up localized dialog text.
        /// </summary>
        private const int SystemNotCommunicatingError = 3512;
        private const int ActivationTimeoutError = 15216;
        private const int HarwareReportedError = 20124;
        /// <summary>
        /// Comes from the bool in a CanProceedWithoutActivatingAllRepeater activation event. It
        /// must be true before an RF list can be fetched.
        /// </summary>
        private bool canProceedToActivateDevices;
        /// <summary>
        /// Released by DisposeTimerForXerxesToWake when the view is disposed.
        /// </summary>
        private Timer timerToWaitForXerxesToWake = null;
        /// <summary>
        /// Parameter keys used to read a response's status and its completion description out of
        /// IncomingCommandValue.
        /// </summary>
        private ParameterTypeInIncomingCommandParametersDictionary commandStatus = ParameterTypeInIncomingCommandParametersDictionary.StatusCustomization;
        private ParameterTypeInIncomingCommandParametersDictionary commandDescription =
            ParameterTypeInIncomingCommandParametersDictionary.DescriptionCustomization;
        /// <summary>
        /// Serial of the device deactivated most recently, with 0 meaning none. After a QS refresh
        /// completes, WiggleLastDeactivatedDevice starts identifying this device again so the
        /// installer lands back on it.
        /// </summary>
        private uint lastDeactivatedDeviceSerialNumber;
        /// <summary>
        /// Armed by OnActivationEntered and consumed once by the WORD devices timer handler, so
        /// each entry refreshes at most once.
        /// </summary>
        private bool refreshListForWORDDevices;
        /// <summary>
        /// Chooses between the PowerCycledDevices and AllDevices scan options when discovery
        /// starts.
        /// </summary>
        private bool isRecentlyPoweredOnOptionEnabled;
        private ActivationDeviceListFilterOptions selectedDeviceListFilterOption;
        /// <summary>
        /// Built only when a link is selected. Start and stop identify requests both go through it.
        /// </summary>
        private ModelViews.ModelViews.IdentifyUnaddressedDevieStrategy identifyCommandStrategy;
        /// <summary>
        /// Resolved in Initialize. Its handlers are disposed when the Activate tab is deselected
        /// and when the view is disposed.
        /// </summary>
        private IUnassociatedDeviceDiscoveryManager unassociatedDeviceDiscoveryManager;
        #endregion

        #region Properties
        private static ILogger<IdentifyDevicesTreeViewModel> Log => BelridorLogging<IdentifyDevicesTreeViewModel>.Log;
        /// <summary>
        /// Application dispatcher. IdentifyDevice and the identify response handler use it to reach
        /// the UI thread from pool threads.
        /// </summary>
        private Dispatcher UIThreadDispatcher => Application.Current.Dispatcher;

        /// <summary>
        /// Command to identify the next heard device.
        /// </summary>
        public ICommand IdentifyNextDeviceCommand { get; private set; }

        /// <summary>
        /// Steps backwards through the filtered list, wrapping from the first device to the last.
        /// </summary>
        public ICommand IdentifyPreviousDeviceCommand { get; private set; }

        /// <summary>
        /// Toggles the current device. It is enabled only while some unactivated entry reports
        /// identification in progress.
        /// </summary>
        public ICommand StopIdentifyDeviceCommand { get; private set; }

        /// <summary>
        /// Start or stop for whichever heard device is passed in. It has no CanExecute, so it is
        /// always enabled.
        /// </summary>
        public ICommand IdentifyDeviceCommand { get; private set; }

        /// <summary>
        /// Clears the list and rediscovers. The filter and power-cycle options call the same method
        /// with null.
        /// </summary>
        public ICommand RefreshDevicesOnLinkCommand { get; private set; }

        /// <summary>
        /// Overrides the base class
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, then the discovery manager is resolved.
            // QueryAllDevicesOnSelectedLink and OnActivateTabDeSelected depend on that manager
            // being set.
            base.Initialize();
            unassociatedDeviceDiscoveryManager = ServiceLocator.Instance.Get<IUnassociatedDeviceDiscoveryManager>();
        }

        /// <summary>
        /// Overrides the base class
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // These CanExecute predicates are only evaluated again when
            // RecalculateCommandsExecutionState raises CanExecuteChanged.
            IdentifyNextDeviceCommand = new DelegateCommand<object>(IdentifyNextDevice, CanIdentifyNextDevice);
            IdentifyPreviousDeviceCommand = new DelegateCommand<object>(IdentifyPreviousDevice, CanIdentifyPreviousDevice);
            StopIdentifyDeviceCommand = new DelegateCommand<object>(StopIdentifyDevice, CanStopIdentifyDevice);
            IdentifyDeviceCommand = new DelegateCommand<object>(StartStopIdentifyingDevice);
            RefreshDevicesOnLinkCommand = new DelegateCommand<object>(RefreshDevicesOnLink);
        }

        /// <summary>
        /// Overrides the Base Class Method
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // No filter here, because OnActivationEvents checks the context itself. It also has to
            // accept activation mode changes coming from other contexts.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEntered, (UICommunicationType)QuantumResiUICommunicationType.ActivationModeEntered,
               args => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext));
            // The filter guarantees the data is a DeviceModelViewBase plus a uint, which lets
            // OnDeviceActivationStatusChanged cast both elements without checks.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDeviceActivationStatusChanged, (UICommunicationType)QuantumResiUICommunicationType.DeviceActivationStatusChanged,
                args => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext) && args.Data is object[] array
            && array[0] is DeviceModelViewBase && array[1] is uint);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshShadeListOnWORDDevicesTimerCompleted
                , (UICommunicationType)QuantumResiUICommunicationType.WORDDevicesTimerCompleted, args => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext));
        }


        /// <summary>
        /// Overrides the base class
        /// </summary>
        /// <param name="eventArguments">Arguments sent with the UI event.</param>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Only deselecting the Activate main tab matters here. Handler disposal is then queued
            // onto the UI thread.
            base.OnObjectDeSelected(eventArguments);
            //unsubscribe events on Main TabControl selection
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ApplicationMainTab &&
                (ApplicationMainTab)(eventArguments.Data) == ApplicationMainTab.Activate)
            {
                RunOnUIThreadAsync(() =>
                {
                    OnActivateTabDeSelected(eventArguments);
                });
            }
        }

        /// <summary>
        /// Refresh the Filters on Link Tree
        /// </summary>
        /// <param name="args">Event Args</param>
        private void RefreshShadeListOnWORDDevicesTimerCompleted(UICommunicationEventArgs args)
        {
            // Refreshes only when OnActivationEntered armed the flag, a WORD device is assigned to
            // the link, and RF fetching is allowed.
            if (refreshListForWORDDevices &&
                selectedLinkModelView.LinkAssignedTo.IsAnyWordAssignedOnLink() && CanFetchListOfRFShades())
            {
                RefreshDevicesOnLink(null);
            }
            // Cleared whether or not a refresh ran, so a later timer event does nothing until the
            // next activation entry.
            refreshListForWORDDevices = false;
        }

        /// <summary>
        /// The Current Addressing Command mode.
        /// </summary>
        public CurrentAddressingCommandMode CurrentAddressingCommandMode
        {
            get { return currentAddressingCommandMode; }
            set
            {
                // No change notification is raised, so bindings do not see mode changes.
                if (value != currentAddressingCommandMode)
                {
                    currentAddressingCommandMode = value;
                }
            }
        }

        public bool IsInactivatedDeviceMessageDisplayed
        {
            // Depends only on the current product type, not on any list state.
            get { return CurrentProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3(); }
        }

        /// <summary>
        /// Gets or sets the selected Activation Mode
        /// </summary>
        public ActivationMode SelectedActivationMode
        {
            get
            {
                return selectedActivationmode;
            }
            set
            {
                if(selectedActivationmode != value)
                {
                    selectedActivationmode = value;
                    RaisePropertyChangedEvent(nameof(SelectedActivationMode));
                }
            }
        }

        /// <summary>
        /// Overrides the base class.
        /// </summary>
        public override ICollection SourceCollection
        {
            // Tree source is the instance and non-templated areas of the currently selected root
            // area.
            get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection; }
        }

        /// <summary>
        /// The Collection of DeviceHeard on ETR/RF Link
        /// When Identifying devices in Quantum Mode, this is the collection of devices received on link
        /// into QS Viz device. (default activated dimmer/switch/shades will also get stuck in the collection)
        /// </summary>
        public ObservableCollection<DeviceHeardInfo> DevicesOnLink
        {
            get
            {
                // Lazy creation means the getter never returns null, even before any discovery has
                // run.
                if (devicesOnLink == null)
                {
                    devicesOnLink = new ObservableCollection<DeviceHeardInfo>();
                }
                return devicesOnLink;
            }
            private set
            {
                // The setter raises a change notification, so bound views follow a replaced
                // collection.
                if (value != devicesOnLink)
                {
                    devicesOnLink = value;
                    RaisePropertyChangedEvent(nameof(DevicesOnLink));
                }
            }
        }

        /// <summary>
        /// Gets the heard device that is currently being identified.
        /// </summary>
        public DeviceHeardInfo CurrentDeviceHeardInfo
        {
            get
            {
                return currentDeviceHeardInfo;
            }
            private set
            {
                if (currentDeviceHeardInfo != value)
                {
                    currentDeviceHeardInfo = value;
                    RaisePropertyChangedEvent(nameof(CurrentDeviceHeardInfo));
                }
            }
        }

        /// <summary>
        /// Gets the surogate object that is shared between the Identify Wall Stations tree object
        /// and the Identify Devices tree Object.
        /// </summary>
        public DomainObjectModelViewBase SelectedModelView
        {
            get
            {
                return selectedModelView;
            }
            private set
            {
                if (selectedModelView != value)
                {
                    // The value is pushed to the shared RefreshDevicesHelper singleton before it
                    // is stored locally, so other trees reading the helper agree with this view.
                    RefreshDevicesHelper.Instance.SelectedModelView = value;
                    selectedModelView = value;
                    RaisePropertyChangedEvent(nameof(SelectedModelView));
                }
            }
        }

        public bool IsWaitIconShown
        {
            get
            {
                return isWaitIconShown;
            }
            set
            {
                if (isWaitIconShown != value)
                {

                    // Every change is published as an ActivationEvents message carrying a bool so
                    // other views can show or hide their wait indicator. OnActivationEvents on
                    // this view matches no branch for a bool and ignores it.
                    isWaitIconShown = value;
                    var args = new UICommunicationEventArgs(currentContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, isWaitIconShown);
                    EventMessenger.PublishUICommunicationEvent(args);
                    RaisePropertyChangedEvent(nameof(IsWaitIconShown));
                }
            }
        }

        public bool IsRecentlyPoweredOnOptionEnabled
        {
            get
            {
                return isRecentlyPoweredOnOptionEnabled;
            }
            set
            {
                if (isRecentlyPoweredOnOptionEnabled != value)
                {
                    // The scan option depends on this flag, so toggling it rescans straight away.
                    isRecentlyPoweredOnOptionEnabled = value;
                    RaisePropertyChangedEvent(nameof(IsRecentlyPoweredOnOptionEnabled));
                    RefreshDevicesOnLink(null);
                }
            }
        }

        public ActivationDeviceListFilterOptions SelectedDeviceListFilterOption
        {
            get { return selectedDeviceListFilterOption; }
            set
            {
                if (selectedDeviceListFilterOption != value)
                {
                    selectedDeviceListFilterOption = value;
                    
                    // If a device is mid-identify and no longer fits the new filter, it is
                    // stopped. For example, switching to Shades while a dimmer wiggles sends a
                    // stop. Fans and any other option leave it running.
                    if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                    {
                        switch (SelectedDeviceListFilterOption)
                        {
                            case ActivationDeviceListFilterOptions.Shades:
                                if (!CurrentDeviceHeardInfo.IsHeardDeviceShade)
                                {
                                    // The argument has static type DeviceHeardInfo, so this calls
                                    // the bool overload that sends the stop command, not the
                                    // toggling object overload.
                                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                                }
                                break;
                            case ActivationDeviceListFilterOptions.DimmersSwitches:
                                if (!CurrentDeviceHeardInfo.IsInlineDimmerOrSwitch && !CurrentDeviceHeardInfo.DeviceClass.IsEuropeanPID())
                                {
                                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                                }
                                break;
                        }
                    }

                    // The count, availability and navigation commands all depend on the filter, so
                    // every one of them is refreshed.
                    RaisePropertyChangedEvent(nameof(SelectedDeviceListFilterOption));
                    RaisePropertyChangedEvent(nameof(InactivatedDeviceAvailableCount));
                    RaisePropertyChangedEvent(nameof(IsAnyInactivatedDeviceAvailable));
                    RecalculateCommandsExecutionState();
                }
            }
        }

        public IEnumerable<ActivationDeviceListFilterOptions> AvailableDeviceListFilterOptions
        {
            get
            {
                // Lists every enum value in declaration order, wrapped read-only so the view
                // cannot change the choices.
                var options = new List<ActivationDeviceListFilterOptions>();
                options.AddRange(Enum.GetValues(typeof(ActivationDeviceListFilterOptions)).Cast<ActivationDeviceListFilterOptions>());
                return new ReadOnlyCollection<ActivationDeviceListFilterOptions>(options);
            }
        }

        #endregion

        #region Protected
        /// <summary>
        /// Overrides the base class's method to handle Selection of Area, Device and Switch.
        /// </summary>
        /// <param name="eventArguments">Arguments sent with the UI event.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Accepts link, area, processor or enclosure selections in ActivateDevices, but only
            // CCA links in ActivateOblaniaDevices. Anything else leaves the state untouched.
            if (eventArguments?.UIContext != null &&
                (eventArguments.UIContext.Equals(QuantumResiUIContext.ActivateDevices) && (eventArguments.Data is LinkNodeModelView || eventArguments.Data is AreaModelView
                || eventArguments.Data is ProcessorModelView || eventArguments.Data is EnclosureModelView) ||
                (eventArguments.UIContext.Equals(QuantumResiUIContext.ActivateOblaniaDevices) && ((eventArguments.Data as LinkNodeModelView)?.IsCcaLink == true))))
            {
                currentContext = eventArguments.UIContext;
                SelectedModelView = eventArguments.Data as DomainObjectModelViewBase;
                // For a non-link selection, selectedLinkModelView keeps its previous value while
                // processorModelView becomes null, which makes StartStopIdentifyingDevice do
                // nothing.
                if (SelectedModelView is LinkNodeModelView)
                {
                    // parent is always a processor, since only link nodes and switches are allowed in tree.
                    selectedLinkModelView = (LinkNodeModelView)SelectedModelView;
                    // The link is assigned first so that IdentifyUnaddressedDeviceOnLeap is
                    // evaluated for the new link. That bool is captured once, when the strategy is
                    // built.
                    identifyCommandStrategy = new ModelViews.ModelViews.IdentifyUnaddressedDevieStrategy(IdentifyUnaddressedDeviceOnLeap);
                    processorModelView = ((DomainObjectModelViewBase)selectedLinkModelView).ParentModelView as ProcessorModelView;
                }
                else 
                {
                    processorModelView = null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether any inactivated device is available to show
        /// </summary>
        public bool IsAnyInactivatedDeviceAvailable
        {
            get
            {
                return InactivatedDeviceAvailableCount != 0;
            }
        }

        /// <summary>
        /// The counter of inactived devices available
        /// </summary>
        public int InactivatedDeviceAvailableCount
        {
            get
            {
                // The filtered list is rebuilt on every read, so the count always reflects the
                // current filter and activation states.
                return GetDeviceListBasedOnFilter().Count;
            }
        }

        /// <summary>
        /// This property will be used to determine whether unaddressed device is identified on non QS legacy assigned 
        /// ETR Link O RF Link.
        /// </summary>
        public bool IdentifyUnaddressedDeviceOnLeap
        {
            get
            {
                bool isFeatureEnabled = false;
                if (selectedLinkModelView != null)
                {
                    // True only for an RF link when the UnassociatedDeviceDiscovery feature flag
                    // is on. With no link selected it is false.
                    isFeatureEnabled = selectedLinkModelView.IsRFLink &&
                                       FeatureFlagType.UnassociatedDeviceDiscovery.IsFeatureFlagEnabled();
                }

                return isFeatureEnabled;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Occurs when Device Activation Status is changed.
        /// If in Quantum Config Mode, will add the newly activated device in DevicesOnLink while
        /// updating the liststore.
        /// Else If in HomeWorks or Oblania Config it will remove the newly activated device from DevicesOnLink
        /// </summary>
        /// <param name="args">UI Communication Event Args</param>
        private void OnDeviceActivationStatusChanged(UICommunicationEventArgs args)
        {
            // Only PC-driven activation keeps heard entries in sync with activation changes. Other
            // modes ignore this event.
            if (SelectedActivationMode == ActivationMode.UsingPC)
            {
                var data = args.Data as object[];
                DeviceModelViewBase deviceModelView = data[0] as DeviceModelViewBase;
                uint serialNumber = (uint)data[1];
                if (DevicesOnLink == null  || (deviceModelView == null &&
                    SelectedActivationMode != ActivationMode.UsingPC))
                {
                    return;
                }
                // On activation, the model view is attached to the heard entry with the same
                // serial and the current device is cleared, so identify no longer points at a
                // configured device.
                if (deviceModelView.IsActivated)
                {
                    lastDeactivatedDeviceSerialNumber = 0;
                    DeviceHeardInfo heardDevice = DevicesOnLink.Where(device => device.SerialNumber == deviceModelView.SerialNumber).FirstOrDefault();
                    if (heardDevice != null)
                    {
                        heardDevice.DeviceModelViewBase = deviceModelView;
                        CurrentDeviceHeardInfo = null;
                    }
                }
                else
                {
                    // On deactivation, the serial is remembered for WiggleLastDeactivatedDevice
                    // and the entry whose model view matches has that view detached, which makes
                    // it unactivated again.
                    lastDeactivatedDeviceSerialNumber = serialNumber;
                    DeviceHeardInfo heardDevice = DevicesOnLink.Where(device => deviceModelView.Equals(device.DeviceModelViewBase)).FirstOrDefault();
                    if (heardDevice != null)
                    {
                        heardDevice.DeviceModelViewBase = null;
                    }
                }
                RecalculateCommandsExecutionState();
                // Runs even when no heard entry matched, because the link-level refresh or removal
                // decides what happens next.
                OnDeviceActivatedDeactivated(deviceModelView);
                OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
            }
        }

        /// <summary>
        /// This method will update link tree
        /// </summary>
        /// <param name="activatedDeviceModelViewBase">Device Model View base to be updated</param>
        private void OnDeviceActivatedDeactivated(DeviceModelViewBase activatedDeviceModelViewBase)
        {
            // On RF links, the newly activated entry is removed, other views are blocked, its
            // identify is stopped and the first remaining device is identified. For example, with
            // [A, B, C] and A activated, A is removed and B starts. A deactivation matches
            // nothing, because the lookup requires IsActivated.
            if (selectedLinkModelView.IsRFLink)
            {
                var heardDevice = DevicesOnLink.FirstOrDefault(p => p.SerialNumber == activatedDeviceModelViewBase.SerialNumber && activatedDeviceModelViewBase.IsActivated);
                if (heardDevice != null)
                    DevicesOnLink.Remove(heardDevice);
                OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));

                PublishEventToDisallowOtherViewsFromSendingCommand();
                if (activatedDeviceModelViewBase != null && activatedDeviceModelViewBase.IsActivated && heardDevice != null)
                {
                    Log.LogInformation("IdentifyDevicesTreeViewModel | Sending stop identify command for last activated RF shade with activatedDeviceHeardInfo serial number as: {HeardInfoSerialNumber} and activatedDeviceModelViewBase serial number as {ModelViewSerialNumber}"
                        , heardDevice.SerialNumber, activatedDeviceModelViewBase.SerialNumber);
                    StopIdentifyDevice(heardDevice);
                }

                WiggleFirstDevice();
            }
            else
            {
                // Non-RF links refresh from the processor, but not while another node is still
                // receiving its serial number. A refresh at that point would interrupt PC
                // activation.
                if (!IsUsingPCActivationInProgress())
                {
                    RefreshDevicesOnLink(null);
                }
                else
                {
                    Log.LogInformation("Skipping link refresh after {Device} activation status change because devices are still waiting for serial number activation",
                        activatedDeviceModelViewBase?.DeviceName);
                }
            }
        }

        private bool IsUsingPCActivationInProgress()
        {
            if (SelectedActivationMode == ActivationMode.UsingPC)
            {
                // Comparing to true makes a missing link count as no activation in progress.
                return selectedLinkModelView?.DeviceNodesOnAssignedLinkFiltered.Any(node =>
                    node.DeviceModelView.DeviceStatus == DeviceActivationStates.Activating) == true;
            }

            return false;
        }

        /// <summary>
        /// Event handler for UICommunicationEvent. Will get head whenever HWQS reports
        /// that a new repeater has deactivated/activated.
        /// </summary>
        /// <param name="eventArgs">UI Communication Event Args</param>
        private void OnActivatedRepeatersStatusChanged(UICommunicationEventArgs eventArgs)
        {
            activatedRepeatersStatus = (RepeatersStatus)eventArgs.Data;
        }

        /// <summary>
        /// Event handler for UICommunicationEvent. Will get head whenever repeaters on a link successfully get activated.
        /// If Yes, will query for all devices on link, else no action will take place.
        /// </summary>
        /// <param name="args">UI Communication Event Args</param>
        private void OnProceedToActivateDevicesOnLink(UIEventArgs args)
        {
            // Index 1 holds the bool, and OnActivationEvents already checked its type before
            // routing here.
            canProceedToActivateDevices = (bool)(args.Data as object[])[1];
        }

        /// <summary>
        /// Subscribing Entity for UICommunication Event when a Device stops Identifying 
        /// </summary>
        /// <param name="args">UI Communication Event Args.</param>
        private void OnStopIdentifyingDevice(UICommunicationEventArgs args)
        {
            if (CurrentDeviceHeardInfo != null)
            {
                // The flag is cleared before the stop, which keeps identification-state checks
                // from treating this device as still wiggling.
                CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                StopIdentifyDevice(CurrentDeviceHeardInfo);
                RecalculateCommandsExecutionState();
            }
        }

        /// <summary>
        /// Occurs upon Entering Addressing Mode, Triggered by ActivationMode UICommunicationEvent
        /// </summary>
        /// <param name="args">UI Communication Event Args</param>
        private void OnActivationEntered(UICommunicationEventArgs args)
        {
            if (isRFShadeListToBeRetreived)
            {
                // The list is fetched and the one-time WORD refresh is armed in the same step.
                FetchShadeListFromLink();
                refreshListForWORDDevices = true;
            }
        }

        private void DisposeTimerForXerxesToWake()
        {
            if (timerToWaitForXerxesToWake != null)
            {
                timerToWaitForXerxesToWake.Dispose();
                timerToWaitForXerxesToWake = null;
            }
        }

        /// <summary>
        /// Get the list of devices on a link.
        /// Won't be called via UI, called only when Activation Mode is Entered, Addressing Mode is entered.
        /// </summary>
        private void FetchShadeListFromLink()
        {
            // Non-RF links always query. RF links query only while the list is still to be
            // retrieved and repeaters allow it.
            if (!selectedLinkModelView.IsRFLink ||
                (isRFShadeListToBeRetreived && CanFetchListOfRFShades()))
            {
                // Waiting state is cleared first so the new query is not blocked by an older
                // response flag.
                isWaitingForCommandResponse = false;
                IsWaitIconShown = false;
                isInAddressingMode = true;
                QueryAllDevicesOnSelectedLink();
            }
        }

        private bool CanFetchListOfRFShades()
        {
            // Needs an RF link, permission to proceed, and at least some repeater activated. For
            // example, proceed = true with NoRepeaterActivated gives false.
            return selectedLinkModelView.IsRFLink && (canProceedToActivateDevices && (activatedRepeatersStatus != RepeatersStatus.NoRepeaterActivated));
        }

        /// <summary>
        /// Occurs upon Exiting Addressing Mode, Triggered by ActivationMode UICommunicationEvent
        /// </summary>
        /// <param name="args">UI Communication Event Args</param>
        private void OnActivationExited(UICommunicationEventArgs args)
        {
            // A running identify is stopped before the state is reset, so the device does not keep
            // wiggling after exit.
            if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
            {
                StopIdentifyDevice(CurrentDeviceHeardInfo);
            }
            CurrentDeviceHeardInfo = null;
            isInAddressingMode = false;
            IsWaitIconShown = false;
            // Re-armed so the next activation entry fetches a fresh list.
            isRFShadeListToBeRetreived = true;
            isWaitingForCommandResponse = false;

            if (DevicesOnLink != null)
            {
                // The clear is marshalled to the UI thread because exit can be triggered from a
                // processor response.
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, delegate
                {
                    DevicesOnLink.Clear();
                });
                OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
            }
        }

        /// <summary>
        /// Entity that is subscribed for all the Activation Events related messages
        /// </summary>
        /// <param name="args">Event Args of UICommunication</param>
        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // The order of checks matters: the two-element repeater-permission array is tested
            // first, then the single-object payloads by type.
            if (QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext))
            {
                object[] data = args.Data as object[];
                if (data != null && data[0] is ActivationState
                    && ((ActivationState)data[0]) == ActivationState.CanProceedWithoutActivatingAllRepeater
                    && data[1] is bool)
                {
                    OnProceedToActivateDevicesOnLink(args);
                }
                else if (args.Data is DeviceHeard)
                {
                    OnDeviceHeard(args);
                }
                else if (args.Data is RepeatersStatus)
                {
                    OnActivatedRepeatersStatusChanged(args);
                }
                else if (args.Data is DeviceModelViewBase)
                {
                    // A bare DeviceModelViewBase payload is treated as a request to stop the
                    // current identify.
                    OnStopIdentifyingDevice(args);
                }
                else if (args.Data is ActivationState && ((ActivationState)(args.Data)) == ActivationState.AddressingModeExited)
                {
                    OnActivationExited(args);
                }
            }
            else if (QuantumResiUIContext.IsUIContextForActivateOblaniaOrDevices(args.UIContext) && args.Data is ActivationMode)
            {
                OnSelectedActivationModeChanged(args);
            }
        }

        /// <summary>
        /// Entity that is subscribed on receiving event for selected activation mode.
        /// </summary>
        /// <param name="args">UI Communication Event args.</param>
        private void OnSelectedActivationModeChanged(UICommunicationEventArgs args)
        {
            // Data is already an ActivationMode, so it is round-tripped through its name back into
            // the enum.
            SelectedActivationMode = (ActivationMode)Enum.Parse(typeof(ActivationMode), (args.Data.ToString()));
            isWaitingForCommandResponse = false;
            isRFShadeListToBeRetreived = true;
            // Wait state, command mode and timer are all reset, and the communications manager is
            // asked on the dispatcher to drop any expectation of an earlier response.
            ResetCommandModeAndWaitingForCommandResponseStates();
            DisposeTimerAndStopWaitingForResponse();
            StopWaitingForEarlierSentCommand();

           
            // Refreshes only while already in addressing mode, and for RF links only when
            // repeaters allow it, the same test CanFetchListOfRFShades applies.
            if (isInAddressingMode &&
                (!selectedLinkModelView.IsRFLink ||
                (selectedLinkModelView.IsRFLink &&
                (canProceedToActivateDevices && (activatedRepeatersStatus != RepeatersStatus.NoRepeaterActivated)))))
            {
                RefreshDevicesOnLink(null);
            }
        }

        private void OnActivateTabDeSelected(UIEventArgs args)
        {
            Log.LogInformation("IdentifyDevicesTreeViewModel | Disposing unassociated device discovery handler");
            unassociatedDeviceDiscoveryManager.DisposeHandlers();
        }

        /// <summary>
        /// Entity that is subscribed for handling DeviceHeard UI Communication Event
        /// </summary>
        /// <param name="args">Event Args of UICommunication</param>
        private void OnDeviceHeard(UICommunicationEventArgs args)
        {
            if(args.Data is DeviceHeard deviceHeardEvent)
            {
                // Only events produced by unassociated discovery are accepted. Others are ignored
                // without logging.
                if (deviceHeardEvent.DiscoveryMechanism == "UnassociatedDeviceDiscovery")
                {
                    // Every non-digit character is stripped from the href, and the remaining
                    // digits are parsed and compared with the link id. For example, "/link/12"
                    // gives 12. Digits from separate segments join, so "/a/1/b/2" also gives 12.
                    // An href with no digits, or with too many, fails TryParse and is logged.
                    if (int.TryParse(Regex.Replace(deviceHeardEvent.Link.Href, @"[^0-9]+", string.Empty), out int parsedHref))
                    {
                        if (parsedHref != (long)selectedLinkModelView.LinkAssignedTo.Id)
                        {
                            Log.LogInformation("Received device heard link href {DeviceHeardLinkHref} is not match with the selected link {SelectedLinkId}"
                                , deviceHeardEvent.Link.Href, selectedLinkModelView.LinkAssignedTo.Id);
                            return;
                        }
                        DeviceHeardReceived(deviceHeardEvent);
                    }
                    else
                    {
                        Log.LogInformation("Received device heard link href {DeviceHeardLinkHref} is not valid", deviceHeardEvent.Link.Href);
                    }
                }
            }
        }

        /// <summary>
        /// Entity that is subscribed for notification whenever a command is executed
        /// </summary>
        private void OnCommandExecuted()
        {
            // The discovery manager calls this back once its request has been sent. From then on
            // the wait icon shows and RF refreshes are refused.
            IsWaitIconShown = true;
            isWaitingForCommandResponse = true;
        }

        #region Send Commands
        /// <summary>
        /// Send a Refresh Device to the selected link node.
        /// </summary>
        private void QueryAllDevicesOnSelectedLink()
        {
            if (SelectedActivationMode == ActivationMode.UsingPC)
            {
                if (!selectedLinkModelView.IsRFLink)
                {
                    // The mode depends on link type, so HandleReceivedCommand sends QS and RF
                    // responses to different parsers.
                    CurrentAddressingCommandMode = CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode;
                }
                else
                {
                    CurrentAddressingCommandMode = CurrentAddressingCommandMode.QueryingCurrentRFDevicesOnLinkMode;
                }

                // Unsubscribing first keeps the handler from being attached twice when discovery
                // restarts.
                unassociatedDeviceDiscoveryManager.UnassociatedDeviceDiscoveryFinishedEvent -= OnUnassociatedDeviceDiscoveryFinished;
                unassociatedDeviceDiscoveryManager.UnassociatedDeviceDiscoveryFinishedEvent += OnUnassociatedDeviceDiscoveryFinished;
                var scanOption = IsRecentlyPoweredOnOptionEnabled ? "PowerCycledDevices" : "AllDevices";
                // This view is passed as the receiver, so responses come back through
                // CommandReceived and LeapCommandReceived.
                unassociatedDeviceDiscoveryManager.BeginUnassociatedDeviceDiscovery(selectedLinkModelView, this, OnCommandExecuted, scanOption);
            }
            else
            {
                unassociatedDeviceDiscoveryManager.UnassociatedDeviceDiscoveryFinishedEvent -= OnUnassociatedDeviceDiscoveryFinished;
                // In any mode other than UsingPC, discovery is stopped. The cancel runs on a pool
                // thread so the UI is not held up.
                Task.Run(() =>
                {
                    unassociatedDeviceDiscoveryManager.CancelUnassociatedDeviceDiscovery(selectedLinkModelView);
                });
                if (CurrentDeviceHeardInfo != null)
                {
                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                    CurrentDeviceHeardInfo = null;
                }
            }
            // Navigation and stop availability depend on the list and the current device, so they
            // are recalculated after either branch.
            RecalculateCommandsExecutionState();
        }

        /// <summary>
        /// Identify next device 
        /// </summary>
        /// <param name="parameter"></param>
        private void IdentifyNextDevice(object parameter)
        {
            // Relies on CanIdentifyNextDevice having found a device. On RF links only the old
            // device's flag is cleared before the next starts, while non-RF links send an explicit
            // stop first.
            DeviceHeardInfo nextDeviceToBeIdentified = GetNextDeviceToBeIdentified();
            if (selectedLinkModelView.IsRFLink)
            {
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                }

                PublishEventToDisallowOtherViewsFromSendingCommand();
                StartIdentifyDevice(nextDeviceToBeIdentified);
            }
            else
            {
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                }
                StartStopIdentifyingDevice(nextDeviceToBeIdentified);
            }
        }

        /// <summary>
        /// Can identify next device
        /// </summary>
        /// <param name="parameter"></param>
        private bool CanIdentifyNextDevice(object parameter)
        {
            // Enabled only when GetNextDeviceToBeIdentified returns a device, which needs at least
            // two filtered devices.
            bool canEnable = false;
            if (GetNextDeviceToBeIdentified() != null)
            {
                canEnable = true;
            }
            return canEnable;
        }

        /// <summary>
        /// Identify previous device
        /// </summary>
        /// <param name="parameter"></param>
        private void IdentifyPreviousDevice(object parameter)
        {
            // This mirrors IdentifyNextDevice but moves backwards through the filtered list.
            DeviceHeardInfo previousDeviceToBeIdentified = GetPreviousDeviceToBeIdentified();
            if (selectedLinkModelView.IsRFLink)
            {
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                }

                PublishEventToDisallowOtherViewsFromSendingCommand();
                StartIdentifyDevice(previousDeviceToBeIdentified);
            }
            else
            {
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                }
                StartStopIdentifyingDevice(previousDeviceToBeIdentified);
            }
            
        }

        /// <summary>
        /// Can identify previous device
        /// </summary>
        /// <param name="parameter"></param>
        private bool CanIdentifyPreviousDevice(object parameter)
        {
            bool canEnable = false;
            if (GetPreviousDeviceToBeIdentified() != null)
            {
                canEnable = true;
            }
            return canEnable;
        }

        /// <summary>
        /// Stop Identifying a device, when the device's wiggle icon is clicked a second time
        /// </summary>
        /// <param name="parameter"></param>
        private void StopIdentifyDevice(object parameter)
        {
            // The object overload only toggles the current device. It stops it when identifying,
            // and otherwise starts it again.
            StartStopIdentifyingDevice(CurrentDeviceHeardInfo);
        }

        /// <summary>
        /// Can Stop Identifying a device, when the device's wiggle icon is clicked a second time
        /// </summary>
        /// <param name="parameter"></param>
        private bool CanStopIdentifyDevice(object parameter)
        {
            bool canEnable = false;
            // Enabled only while an unactivated heard entry reports identification in progress.
            if (IsAnyDeviceInIdentificationProcess())
            {
                canEnable = true;
            }
            return canEnable;
        }

        /// <summary>
        /// Start / Stop Identifying Device
        /// </summary>
        /// <param name="parameter"></param>
        private void StartStopIdentifyingDevice(object parameter)
        {
            DeviceHeardInfo deviceHeard = parameter as DeviceHeardInfo;
            // Nothing is sent unless both a link and its parent processor are known. The commands
            // are still recalculated afterwards.
            if (selectedLinkModelView != null && processorModelView != null)
            {
                //No Identification is going on or some other device is wiggling.
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo == deviceHeard)
                {
                    // Clicking the device that is already current toggles it between stop and
                    // start.
                    if (CurrentDeviceHeardInfo.IsIdentificationInProgress)
                    {
                        StopIdentifyDevice(deviceHeard);
                    }
                    else
                    {
                        if (selectedLinkModelView.IsRFLink)
                        {
                            PublishEventToDisallowOtherViewsFromSendingCommand();
                        }
                        StartIdentifyDevice(deviceHeard);
                    }
                }
                else if (CurrentDeviceHeardInfo != null)
                {
                    // Switching devices on RF only clears the old flag and starts the new one.
                    // Non-RF links send a stop for the old device first.
                    if (selectedLinkModelView.IsRFLink)
                    {
                        PublishEventToDisallowOtherViewsFromSendingCommand();
                        CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                        StartIdentifyDevice(deviceHeard);
                    }
                    else
                    {
                        if (CurrentDeviceHeardInfo.IsIdentificationInProgress)
                        {
                            StopIdentifyDevice(CurrentDeviceHeardInfo);
                        }
                        StartIdentifyDevice(deviceHeard);
                    }
                }
                else
                {
                    StartIdentifyDevice(deviceHeard);
                }
            }
            RecalculateCommandsExecutionState();
        }

        private void PublishEventToDisallowOtherViewsFromSendingCommand()
        {
            // The payload is the current command mode with a null response. Other views use it to
            // hold back their own commands while this view talks to the link.
            UICommunicationEventArgs args = new UICommunicationEventArgs(currentContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, new object[] { CurrentAddressingCommandMode, null });
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Send Command to Refresh Devices on link node.
        /// </summary>
        /// <param name="parameter"></param>
        private void RefreshDevicesOnLink(object parameter)
        {
            // RF refresh runs only when no response is awaited and no other command is in
            // progress. It stops any identify, empties the list, blocks other views and then
            // queries.
            if (!isWaitingForCommandResponse && selectedLinkModelView.IsRFLink && !IsAnyOtherCommandInProgress())
            {
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                }

                CurrentDeviceHeardInfo = null;
                if (DevicesOnLink != null)
                {
                    DevicesOnLink.Clear();
                    OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                    OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
                }
                RecalculateCommandsExecutionState();

                PublishEventToDisallowOtherViewsFromSendingCommand();
                QueryAllDevicesOnSelectedLink();
            }
            else if (!selectedLinkModelView.IsRFLink && !IsAnyOtherCommandInProgress())
            {
                // Non-RF links cannot query while a device is identifying. The stop is sent and
                // isQueryingDevices defers the query to the stop response or the stop timeout.
                if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                {
                    isQueryingDevices = true;
                    StopIdentifyDevice(CurrentDeviceHeardInfo);
                    CurrentDeviceHeardInfo = null;
                }
                else
                {
                    QueryAllDevicesOnSelectedLink();
                }
            }                   
        }

        /// <summary>
        /// The refresh command has no CanExecute, so only these three are re-evaluated.
        /// </summary>
        private void RecalculateCommandsExecutionState()
        {
            ((DelegateCommand<object>)IdentifyPreviousDeviceCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)IdentifyNextDeviceCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)StopIdentifyDeviceCommand).RaiseCanExecuteChanged();
        }

        private bool IsAnyOtherCommandInProgress()
        {
            // This is shared across views, so a command from any view blocks start, stop and
            // refresh here.
            return QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress();
        }

        /// <summary>
        /// Stops a dimmer device from identifying
        /// </summary>
        /// <param name="selectedDevice">Device being identified</param>
        private bool StopIdentifyDevice(DeviceHeardInfo selectedDeviceHeardInfo)
        {
            // Returns true when the strategy accepted the stop. It returns false, without sending
            // anything, when another command is in progress or the link's parent is not a
            // processor.
            bool result = false;

            if (!IsAnyOtherCommandInProgress())
            {
                if (!selectedLinkModelView.IsRFLink)
                {
                    // Only non-RF links switch to StopIdentifyingShade mode. On RF the mode is
                    // left as it was, so stop responses are read as identify responses.
                    CurrentAddressingCommandMode = CurrentAddressingCommandMode.StopIdentifyingShade_Mode;
                }

                // parent is always a processor, since only link nodes and switches are allowed in tree.
                if (((DomainObjectModelViewBase)selectedLinkModelView).ParentModelView is ProcessorModelView)
                {
                    if (identifyCommandStrategy.StopUnaddressedDeviceIdentify(selectedLinkModelView,
                        selectedDeviceHeardInfo.SerialNumber, this))
                    {
                        if(!selectedLinkModelView.IsRFLink && CurrentDeviceHeardInfo != null)
                        {
                            DisposeTimerAndStopWaitingForResponse();
                            // The timer's state is the current device's serial.
                            // HandleCommandSentToProcTimeout ignores it and decides from the mode
                            // alone.
                            TimerForCommandTimeout = new Timer(HandleCommandSentToProcTimeout, CurrentDeviceHeardInfo.SerialNumber,
                            StopIdentifyShadeRequestTimeOutInMilliSeconds, Timeout.Infinite);
                        }
                        
                        if (CurrentDeviceHeardInfo != null && CurrentDeviceHeardInfo.IsIdentificationInProgress)
                        {
                            CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                        }

                        result = true;
                    }
                    else
                    {
                        // If the strategy refuses, the processor is treated as not communicating
                        // and the device is marked as no longer identifying.
                        MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)SystemNotCommunicatingError));
                        selectedDeviceHeardInfo.IsIdentificationInProgress = false;
                    }
                }
                else
                {
                    Log.LogInformation("IdentifyDevicesTreeViewModel | Couldn't Process StopIdentifyDevice Request as Parent of LinkNode is not Processor. SelectedLinkModelView Id {SelectedLinkId} has Parent type {ParentObjectType}", 
                        selectedLinkModelView.Id, selectedLinkModelView.ParentModelView?.ObjectType);
                }
            }

            return result;
        }

        /// <summary>
        /// Start identify shades calling method.
        /// </summary>
        /// <param name="selectedDeviceHeardInfo"></param>
        private void StartIdentifyDevice(DeviceHeardInfo selectedDeviceHeardInfo)
        {
            // The request is dropped without any message when another command is in progress.
            if(!IsAnyOtherCommandInProgress())
            { 
                CurrentAddressingCommandMode = CurrentAddressingCommandMode.SendingShadeIdentifyCommand_Mode;
                // parent is always a processor, since only link nodes and switches are allowed in tree.
                if (((DomainObjectModelViewBase)selectedLinkModelView).ParentModelView is ProcessorModelView)
                {
                    IdentifyDevice(selectedDeviceHeardInfo);
                }
                else
                {
                    Log.LogInformation("IdentifyDevicesTreeViewModel | Couldn't Process StartIdentifyDevice Request as Parent of LinkNode is not Processor. SelectedLinkModelView Id {SelectedLinkId} has Parent type {ParentObjectType}", 
                        selectedLinkModelView.Id, selectedLinkModelView.ParentModelView?.ObjectType);
                }
               
            }
        }

        /// <summary>
        /// Used to make a dimmer/switch wiggle and shades pickoff limits
        /// </summary>
        /// <param name="selectedDevice">Device to wake up.</param>
        private async void IdentifyDevice(DeviceHeardInfo selectedDeviceHeardInfo)
        {
            // The send runs on a pool thread to keep the UI responsive, and the error dialog is
            // marshalled back through UIThreadDispatcher.
            await Task.Run(() =>
            {
                lock (identifyRequestLock)
                {
                    identifyRequestHandler = new IdentifyRequestHandler();
                    bool isSuccess = true;
                    // The response subscription is made before the request is sent, so an early reply
                    // still reaches the handler created just above.
                    SubscribeForUnaddressedDeviceStartIdentifyResponse(selectedDeviceHeardInfo);
                    isSuccess = identifyCommandStrategy.StartUnaddressedDeviceIdentify(identifyRequestHandler, selectedLinkModelView,
                        selectedDeviceHeardInfo.SerialNumber, this);

                    // On the LEAP path the response event sets the current device and clears the
                    // timer. Only the legacy path arms a timeout and marks the device current here.
                    if (!IdentifyUnaddressedDeviceOnLeap)
                    {
                        if (isSuccess)
                        {
                            DisposeTimerAndStopWaitingForResponse();
                            // RF starts get 25 seconds and non-RF starts get 2 seconds before
                            // HandleCommandSentToProcTimeout runs.
                            if (selectedLinkModelView.IsRFLink)
                            {
                                TimerForCommandTimeout = new Timer(HandleCommandSentToProcTimeout, null,
                                    StartIdentifyShadeRequestTimeOutInMilliSeconds, Timeout.Infinite);
                            }
                            else
                            {
                                TimerForCommandTimeout = new Timer(HandleCommandSentToProcTimeout, null,
                                    StartIdentifyForQSShadeRequestTimeOutInMilliSeconds, Timeout.Infinite);
                            }
                            CurrentDeviceHeardInfo = selectedDeviceHeardInfo;
                        }
                        else
                        {
                            UIThreadDispatcher.BeginInvoke(() =>
                            {
                                MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)SystemNotCommunicatingError));
                            });
                        }
                    }
                }
            });
        }
        private void OnUnassociatedDeviceDiscoveryFinished()
        {
            // Discovery is finished, so the wait state and mode are reset and the first filtered
            // device is identified automatically.
            DisposeTimerAndStopWaitingForResponse();
            isWaitingForCommandResponse = false;
            ResetCommandModeAndWaitingForCommandResponseStates();
            WiggleFirstDevice();
        }
        #endregion

        #region Process Command Responses
        /// <summary>
        /// Parse and Handle Command Sent to Proc Time Responses
        /// </summary>
        /// <param name="incomingCommand">Incoming Packet Queue.</param>
        internal void HandleReceivedCommand(IncomingCommandValue incomingCommand)
        {
            try
            {
                // The mode set when the request was sent decides how the response is parsed.
                // Responses arriving in an unlisted mode are ignored.
                switch (CurrentAddressingCommandMode)
                {
                    case CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode:
                        HandleQSDeviceResponse(incomingCommand);
                        break;

                    case CurrentAddressingCommandMode.QueryingCurrentRFDevicesOnLinkMode:
                        HandleQueryingCurrentRFDevicesOnLinkModeCommandResponse(incomingCommand);
                        break;

                    case CurrentAddressingCommandMode.SendingShadeIdentifyCommand_Mode:
                    case CurrentAddressingCommandMode.StopIdentifyingShade_Mode:
                        // The pending timer is disposed first so a late timeout cannot act on a
                        // request that has already been answered.
                        DisposeTimerAndStopWaitingForResponse();
                        HandleSendingShadeIdentifyCommandModeResponse(incomingCommand);
                        break;

                    case CurrentAddressingCommandMode.DefaultNoIdentificationOrIdentifyShadesMode:
                        HandleActivationModeTimeout(incomingCommand);
                        break;
                }
            }
            catch (Exception e)
            {
                // Any parsing failure is shown to the user as an error dialog instead of escaping
                // the dispatcher callback.
                MessageDialogService.ShowError(e.Message);
            }
        }

        private void HandleQSDeviceResponse(IncomingCommandValue incomingCommand)
        {
            // The helper accumulates multi-packet responses, and the list is applied only once the
            // last packet arrives. For example, with three packets, packets 1 and 2 change nothing
            // and packet 3 rebuilds the list.
            var devicesInLinkEnumerable = RefreshDevicesHelper.Instance.HandleRefreshCommandResponse(incomingCommand, SelectedActivationMode, currentAddressingCommandMode);

            if (RefreshDevicesHelper.Instance.PacketNumber == RefreshDevicesHelper.Instance.TotalNumberOfPackets)
            {
                //To Support operation in Non-Synchroous Mode for HW/QS Systems
                devicesOnSelectedLink = devicesInLinkEnumerable.ToList();
                // This runs before the list is rebuilt so that a deferred query flag is consumed.
                HandleSendingShadeIdentifyCommandModeResponse(incomingCommand);

                // The list is cleared and refilled in place so that bound views keep the same
                // collection instance.
                DevicesOnLink.Clear();
                foreach (DeviceHeardInfo deviceHeardInfo in devicesInLinkEnumerable)
                {
                    DevicesOnLink.Add(deviceHeardInfo);
                }

                OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
                // After the list is rebuilt, identification resumes on the last deactivated
                // device, or on the first filtered device if there is none.
                WiggleLastDeactivatedDevice();
                RecalculateCommandsExecutionState();
            }
            else if (incomingCommand.ContainsParameter(commandStatus))
            {
                // A partial response that carries a status is only checked for a timeout.
                HandleActivationModeTimeout(incomingCommand);
            }
        }

        private void HandleActivationModeTimeout(IncomingCommandValue incomingCommand)
        {
            // A timeout ends addressing mode and publishes AddressingModeExited so other views
            // leave activation too.
            if (incomingCommand.ContainsParameter(commandStatus) &&
                        GetStatusOfCommand(incomingCommand) == DeviceOrLinkCommandStatusCommand.Status.Timeout)
            {
                isInAddressingMode = false;
                isWaitingForCommandResponse = false;
                ResetCommandModeAndWaitingForCommandResponseStates();
                UICommunicationEventArgs args = new UICommunicationEventArgs(currentContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent(args);
            }

        }

        private void HandleSendingShadeIdentifyCommandModeResponse(IncomingCommandValue incomingCommand)
        {
            // Identify responses arrive as device-present data. Responses without it, or received
            // outside PC activation, are ignored.
            ParameterTypeInIncomingCommandParametersDictionary commandValueType = ParameterTypeInIncomingCommandParametersDictionary.DevicePresentOnLinkQueryResponseCustomization;

            if (incomingCommand.ContainsParameter(commandValueType) && SelectedActivationMode == ActivationMode.UsingPC)
            {
                // Only a start response marks the current device as identifying. A stop response
                // leaves the flag as StopIdentifyDevice set it.
                if (CurrentDeviceHeardInfo != null && (CurrentAddressingCommandMode == CurrentAddressingCommandMode.SendingShadeIdentifyCommand_Mode))
                {
                    CurrentDeviceHeardInfo.IsIdentificationInProgress = true;
                    RecalculateCommandsExecutionState();
                }
                DevicePresentCommand.DeviceDefinition deviceIdentified = ((List<DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(commandValueType)).FirstOrDefault();

                // Only a response for the device that is current is forwarded to other views.
                if (CurrentDeviceHeardInfo != null && deviceIdentified != null && CurrentDeviceHeardInfo.SerialNumber == deviceIdentified.SerialNumberOfDevice)
                {
                    SendCommandToOtherViews(incomingCommand);
                }

                // A query deferred by RefreshDevicesOnLink runs now that the stop has been
                // answered.
                if (isQueryingDevices)
                {
                    isQueryingDevices = false;
                    QueryAllDevicesOnSelectedLink();
                }
                else
                {
                    // RF links return to the default mode after each identify response. Non-RF
                    // links keep the mode, so their later timeouts are read the same way.
                    if (selectedLinkModelView.IsRFLink)
                    {
                        CurrentAddressingCommandMode = CurrentAddressingCommandMode.DefaultNoIdentificationOrIdentifyShadesMode;
                    }
                }
            }
        }

        private void SendCommandToOtherViews(IncomingCommandValue incomingCommand)
        {
            // The context is always ActivateDevices here, whatever currentContext is, and the
            // payload pairs the mode with the raw response.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, new object[] { CurrentAddressingCommandMode, incomingCommand });
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Gets the status of the command executed from Incoming Command value.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command value from HW/QS.</param>
        /// <returns>Field from enum Status as a <see cref="DeviceOrLinkCommandStatusCommand.Status"/></returns>
        private DeviceOrLinkCommandStatusCommand.Status GetStatusOfCommand(IncomingCommandValue incomingCommand)
        {
            // The raw parameter value is converted to uint and then cast to the status enum.
            return (DeviceOrLinkCommandStatusCommand.Status)
                Convert.ToUInt32(incomingCommand.GetParameterValue(commandStatus));
        }

        /// <summary>
        /// Handles "Query Current Devices on Link" Mode command responses.
        /// </summary>
        /// <param name="incomingCommand">The incoming command response from HW/QS System.</param>
        private void HandleQueryingCurrentQSDevicesOnLinkNodeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // A timeout status is ignored, and device data is parsed only while still in QS query
            // mode.
            if (incomingCommand.ContainsParameter(commandStatus) && GetStatusOfCommand(incomingCommand)
                == DeviceOrLinkCommandStatusCommand.Status.Timeout)
            {
                return;
            }

            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DevicePresentOnLinkQueryResponseCustomization) &&
               (CurrentAddressingCommandMode == CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode))
            {
                HandleQSDeviceResponse(incomingCommand);
            }
        }

        /// <summary>
        /// Handles "Query Current Devices on Link" Mode command responses.
        /// </summary>
        /// <param name="incomingCommand">The incoming command response from HW/QS System.</param>
        private void HandleQueryingCurrentRFDevicesOnLinkModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // RF responses either carry a status with an optional description, or carry
            // device-present data for a single heard device.
            if (incomingCommand.ContainsParameter(commandStatus))
            {
                switch (GetStatusOfCommand(incomingCommand))
                {
                    // An acknowledgement only means the request is running, and the actual devices
                    // arrive in later responses.
                    case DeviceOrLinkCommandStatusCommand.Status.AckOrOperationInProgress:
                        // process after receiving response from hardware
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.Timeout:
                        // On timeout the wait state is dropped and the timer is released, and the
                        // list keeps whatever was heard so far.
                        isWaitingForCommandResponse = false;
                        ResetCommandModeAndWaitingForCommandResponseStates();
                        DisposeTimerAndStopWaitingForResponse();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.CompleteOrIdle:
                        if (incomingCommand.ContainsParameter(commandDescription))
                        {
                            switch ((CompleteDescriptions)Convert.ToUInt32((incomingCommand.GetParameterValue(commandDescription))))
                            {
                                // Began marks the list as retrieved and swaps in empty
                                // collections, so every device reported afterwards forms a fresh
                                // list.
                                case CompleteDescriptions.Began:
                                    isRFShadeListToBeRetreived = false;
                                    devicesOnSelectedLink = new List<DeviceHeardInfo>();
                                    DevicesOnLink = new ObservableCollection<DeviceHeardInfo>();
                                    break;
                                // When no devices are found, waiting ends and WiggleFirstDevice is
                                // called, which finds nothing unless entries were already present.
                                case CompleteDescriptions.NoDevicesFoundError:
                                    DisposeTimerAndStopWaitingForResponse();
                                    isWaitingForCommandResponse = false;
                                    ResetCommandModeAndWaitingForCommandResponseStates();
                                   
                                    WiggleFirstDevice();
                                    break;
                                default:
                                    break;
                            }

                            OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                            OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
                        }
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.ErrReportedByHwConsultTheError:
                        {
                            isWaitingForCommandResponse = false;
                            ResetCommandModeAndWaitingForCommandResponseStates();
                           
                            string errorValue = Convert.ToString((incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ErrorMessage)));
                            // The hardware's error text is inserted into the localized message
                            // shown to the user.
                            MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)HarwareReportedError, errorValue));
                           
                        }
                        break;
                }
            }
            else if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DevicePresentOnLinkQueryResponseCustomization) &&
               (CurrentAddressingCommandMode == CurrentAddressingCommandMode.QueryingCurrentRFDevicesOnLinkMode))
            {
                HandleQueryingCurrentRFDevicesOnLinkNodeResponse(incomingCommand);
            }
        }

        /// <summary>
        /// Handles "Query Current Devices On Link Node" Mode command responses.
        /// </summary>
        /// <param name="incomingCommand">The incoming command response from HW/QS System.</param>
        private void HandleQueryingCurrentRFDevicesOnLinkNodeResponse(IncomingCommandValue incomingCommand)
        {
            // Only the first definition in each response is used, so each response adds at most
            // one device.
            DevicePresentCommand.DeviceDefinition deviceIdentified = ((List<DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DevicePresentOnLinkQueryResponseCustomization)).FirstOrDefault();
            if (deviceIdentified != null)
            {
                DeviceClass deviceClass = ModelInfoObjectBase.GetDeviceClassType(deviceIdentified.DeviceClass);
                AddDeviceHeardOnLink(deviceIdentified, deviceClass);
            }

            OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
            OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
        }

        private void WiggleLastDeactivatedDevice()
        {
            if (DevicesOnLink != null)
            {
                // A serial of 0 means nothing was deactivated, which falls through to identifying
                // the first filtered device.
                var deviceHeard = lastDeactivatedDeviceSerialNumber == 0 ? null :
                    DevicesOnLink.Where(device => device.SerialNumber == lastDeactivatedDeviceSerialNumber).FirstOrDefault();
                if (deviceHeard != null)
                {
                    StartIdentifyDevice(deviceHeard);
                }
                else
                {
                    WiggleFirstDevice();
                }
            }
        }

        private void WiggleFirstDevice()
        {
            if (DevicesOnLink != null)
            {
                // The first unactivated device that matches the filter is identified. An empty
                // filtered list sends nothing.
                var deviceHeard = GetDeviceListBasedOnFilter().FirstOrDefault();
                if (deviceHeard != null)
                {
                    StartIdentifyDevice(deviceHeard);
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops the waiting for earlier sent command to complete, and return when the current command finishes if any.
        /// </summary>
        private void StopWaitingForEarlierSentCommand()
        {
            // The reset is queued at Normal priority on the dispatcher, and the object passed as
            // state is not read by the callback.
            base.Dispatcher.BeginInvoke(new DispatcherOperationCallback((param) =>
            {
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
                return null;
            }), DispatcherPriority.Normal, new object());
        }

        private void ResetCommandModeAndWaitingForCommandResponseStates()
        {
            // These two are always reset together, so the wait icon never stays on once the mode
            // is back to default.
            IsWaitIconShown = false;
            CurrentAddressingCommandMode = CurrentAddressingCommandMode.DefaultNoIdentificationOrIdentifyShadesMode;
        }

        private void HandleWaitingForXerxesToWakeTimeout(object serialNumber)
        {
            // The serial argument is ignored, and the list fetch re-checks its own conditions.
            FetchShadeListFromLink();
        }

        private void HandleCommandSentToProcTimeout(object serialNumber)
        {

            // Runs on a timer thread. A stop timeout issues a deferred non-RF query, a start
            // timeout resets the pending expectation, and an RF query timeout gives up waiting and
            // identifies the first device. Other modes do nothing.
            switch (CurrentAddressingCommandMode)
            {
                case CurrentAddressingCommandMode.StopIdentifyingShade_Mode:
                    if(isQueryingDevices && !selectedLinkModelView.IsRFLink && !IsAnyOtherCommandInProgress())
                    {
                        isQueryingDevices = false;
                        QueryAllDevicesOnSelectedLink();
                    }
                    break;
                case CurrentAddressingCommandMode.DefaultNoIdentificationOrIdentifyShadesMode:
                case CurrentAddressingCommandMode.SendingShadeIdentifyCommand_Mode:
                    StopWaitingForEarlierSentCommand();
                    break;
                case CurrentAddressingCommandMode.QueryingCurrentRFDevicesOnLinkMode:
                    //Retry edge case when the link is not successful
                    isWaitingForCommandResponse = false;
                    ResetCommandModeAndWaitingForCommandResponseStates();
                    OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
                    OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
                    WiggleFirstDevice();
                   
                    break;
            }
        }

        private void HandleCommandTimeout()
        {
            // Nothing needs to be done as we need to check polling status after the
            // HandleCommandSentToProcTimeout has occured.
        }

        protected void DisposeTimerAndStopWaitingForResponse()
        {
            // The timer is disposed and the field cleared, so the next command can create a new
            // one and repeated calls are harmless.
            if (TimerForCommandTimeout != null)
            {
                TimerForCommandTimeout.Dispose();
                TimerForCommandTimeout = null;
            }
        }

        private DeviceModelViewBase GetActivatedDeviceWithHeardSerialNumber(uint serialNumber)
        {
            DeviceModelViewBase retValue = null;
            // Returns null when the selection is not a link. Otherwise it returns the first
            // activated node on the assigned link with the same serial.
            if ((SelectedModelView != null) && (SelectedModelView is LinkNodeModelView))
            {
                List<LinkNodeModelView> devicesOnLink = ((SelectedModelView as LinkNodeModelView).DeviceNodesOnAssignedLink.Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated)).ToList();
                if (devicesOnLink.Count > 0)
                {
                    if (devicesOnLink[0].DeviceModelView is DeviceModelViewBase)
                    {
                        retValue = devicesOnLink[0].DeviceModelView as DeviceModelViewBase;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets the heard devices that are not activated and match the selected device list filter.
        /// </summary>
        /// <returns>The filtered list of heard devices.</returns>
        private List<DeviceHeardInfo> GetDeviceListBasedOnFilter()
        {
            // Activated devices are always excluded, and then the filter narrows by type. For
            // example, a shade and a dimmer, neither activated, give only the shade under Shades
            // and only the dimmer under DimmersSwitches.
            List<DeviceHeardInfo> filteredList = DevicesOnLink.Where(device => device.DeviceModelViewBase == null || !device.DeviceModelViewBase.IsActivated).ToList();

            switch (SelectedDeviceListFilterOption)
            {
                case ActivationDeviceListFilterOptions.Shades:
                    filteredList = filteredList.FindAll(device => device.IsHeardDeviceShade);
                    break;
                case ActivationDeviceListFilterOptions.DimmersSwitches:
                    // Device classes with European PIDs count as dimmers or switches, even when
                    // they are not inline.
                    filteredList = filteredList.FindAll(device => device.IsInlineDimmerOrSwitch || device.DeviceClass.IsEuropeanPID());
                    break;
                case ActivationDeviceListFilterOptions.Fans:
                    filteredList = filteredList.FindAll(device => device.DeviceClass.IsInlineFanControlDevice());
                    break;
                default:
                    break;
            }

            return filteredList;
        }

        private void SubscribeForUnaddressedDeviceStartIdentifyResponse(DeviceHeardInfo deviceHeardInfo)
        {
            // The lambda captures the device, so the response is tied to the device that was asked
            // to identify, not to whatever is current later.
            EventHandler<IdentifyResponseRecievedEventArgs> identifyResponseRecieved = (sender, e) =>
            {
                UnaddressedDeviceStartIdentify_ResponseReceived(e, deviceHeardInfo);
            };
            unaddressedDeviceStartIdentifyResponseHandler = identifyResponseRecieved;

            identifyRequestHandler.DeviceStartIdentifyResponseRecieved -= identifyResponseRecieved;
            identifyRequestHandler.DeviceStartIdentifyResponseRecieved += identifyResponseRecieved;
        }

        private void UnsubscribeForUnaddressedDeviceStartIdentifyResponse(DeviceHeardInfo deviceHeardInfo)
        {
            EventHandler<IdentifyResponseRecievedEventArgs> identifyResponseRecieved = unaddressedDeviceStartIdentifyResponseHandler;

            identifyRequestHandler.DeviceStartIdentifyResponseRecieved -= identifyResponseRecieved;
        }

        private void UnaddressedDeviceStartIdentify_ResponseReceived(IdentifyResponseRecievedEventArgs identifyResponseRecievedEventArgs,
            DeviceHeardInfo deviceHeardInfo)
        {
            // Identify state is changed on the UI thread, while the broadcast and the error dialog
            // below run on the event's thread.
            UIThreadDispatcher.BeginInvoke(() =>
            {
                ProcessIdentifyRequestResponse(identifyResponseRecievedEventArgs.CommandInProgress, deviceHeardInfo);
            });

            if(identifyResponseRecievedEventArgs.CommandInProgress)
            {
                PublishEventToUpdateHeardDeviceOnOtherView(deviceHeardInfo);
            }
            

            // The error dialog appears only when the request failed and a message was supplied.
            if (!identifyResponseRecievedEventArgs.CommandInProgress
                && !string.IsNullOrEmpty(identifyResponseRecievedEventArgs.Message))
            {
                MessageDialogService.ShowError(identifyResponseRecievedEventArgs.Message);
            }
        }

        private void PublishEventToUpdateHeardDeviceOnOtherView(DeviceHeardInfo deviceHeardInfo)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, (UICommunicationType)QuantumResiUICommunicationType.DeviceHeardEvents, deviceHeardInfo);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void ProcessIdentifyRequestResponse(bool response, DeviceHeardInfo deviceHeardInfo)
        {
            // Any legacy timeout is cancelled first, because the response has arrived.
            DisposeTimerAndStopWaitingForResponse();

            if(response)
            {
                // Success makes the responding device current and marks it as identifying.
                CurrentDeviceHeardInfo = deviceHeardInfo;
                if (CurrentDeviceHeardInfo != null)
                {
                    CurrentDeviceHeardInfo.IsIdentificationInProgress = true;
                }
            }
            else
            {
                // On failure, the flag on whichever device is current is cleared, which may be a
                // device other than the one that responded.
                if (CurrentDeviceHeardInfo != null)
                {
                    CurrentDeviceHeardInfo.IsIdentificationInProgress = false;
                }

                UnsubscribeForUnaddressedDeviceStartIdentifyResponse(deviceHeardInfo);
            }
        }

        public DeviceHeardInfo GetNextDeviceToBeIdentified()
        {
            DeviceHeardInfo nextDeviceToBeIdentified = null;

            // Returns null unless the filtered list has at least two devices.
            if (DevicesOnLink != null && DevicesOnLink.Count > 0)
            {
                List<DeviceHeardInfo> favFilteredDevices = GetDeviceListBasedOnFilter();
                if (favFilteredDevices != null && favFilteredDevices.Count > 1)
                {
                    // IndexOf gives -1 when the current device is absent, so the first device is
                    // chosen. For example, with three devices and the current one at index 2, the
                    // next index is 3 and wraps to 0.
                    int nextDeviceIndex = favFilteredDevices.IndexOf(CurrentDeviceHeardInfo) + 1;
                    if (nextDeviceIndex >= favFilteredDevices.Count)
                    {
                        nextDeviceIndex = 0;
                    }
                    nextDeviceToBeIdentified = favFilteredDevices[nextDeviceIndex];
                }
            }

            return nextDeviceToBeIdentified;
        }

        public DeviceHeardInfo GetPreviousDeviceToBeIdentified()
        {
            DeviceHeardInfo previousDeviceToBeIdentified = null;

            if (DevicesOnLink != null && DevicesOnLink.Count > 0)
            {
                List<DeviceHeardInfo> favFilteredDevices = GetDeviceListBasedOnFilter();

                if (favFilteredDevices != null && favFilteredDevices.Count > 1)
                {
                    // For an absent current device, IndexOf gives -1 and minus one gives -2, which
                    // wraps to the last device. With the current device at 0 the index becomes -1
                    // and also wraps to the last.
                    int prevDeviceIndex = favFilteredDevices.IndexOf(currentDeviceHeardInfo) - 1;
                    if (prevDeviceIndex < 0)
                    {
                        prevDeviceIndex = favFilteredDevices.Count - 1;
                    }
                    previousDeviceToBeIdentified = favFilteredDevices[prevDeviceIndex];
                }

            }
            return previousDeviceToBeIdentified;
        }

        public bool IsAnyDeviceInIdentificationProcess()
        {
            bool isAnyDeviceInIdentificationMode = false;
            if (DevicesOnLink != null && DevicesOnLink.Count > 0)
            {
                // Only entries without a model view count, so an activated device that is still
                // flagged does not enable the stop command.
                if (DevicesOnLink.FirstOrDefault(p => p.DeviceModelViewBase == null && p.IsIdentificationInProgress) != null)
                {
                    isAnyDeviceInIdentificationMode = true;
                }
            }
            return isAnyDeviceInIdentificationMode;
        }

        #endregion

        #region ICommandReceiver and ISynchronizeInvoke members
        public void CommandReceived(IncomingCommandValue command, object sender = null)
        {
            // Note: originally I passed the command as state to BeginInvoke, however due to a memory error I saw in ANTS, this needs to be set to null. 
            // Don't pass any state you can't guarantee will exist when the callback is run.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (SendOrPostCallback)delegate (object a) { HandleReceivedCommand(command); }, null);
        }

        public void CommandTimeoutExpired(object sender = null)
        {
            // Note: originally I passed the command as state to BeginInvoke, however due to a memory error I saw in ANTS, this needs to be set to null. 
            // Don't pass any state you can't guarantee will exist when the callback is run.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (SendOrPostCallback)delegate (object a) { HandleCommandTimeout(); }, null);
        }

        public void CommunicationFailed(object sender =null)
        {

        }

        /// <summary>
        /// These ISynchronizeInvoke members run the delegate right away on the calling thread.
        /// InvokeRequired always reports true.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return (IAsyncResult)method.DynamicInvoke(args);
        }

        public object EndInvoke(IAsyncResult result)
        {
            return result.AsyncState;
        }

        public object Invoke(Delegate method, object[] args)
        {
            return method.DynamicInvoke(args);
        }

        public bool InvokeRequired
        {
            get { return true; }
        }
        #endregion

        public void LeapCommandReceived(LeapCommandResponse response)
        {
            // A remove-all response resets both lists the same way a discovery Began does.
            if (response.ResponseType == LeapResponseType.RemoveAllDevicesOnLinkResponse)
            {
                isRFShadeListToBeRetreived = false;
                devicesOnSelectedLink = new List<DeviceHeardInfo>();
                DevicesOnLink = new ObservableCollection<DeviceHeardInfo>();
            }
        }

        private void DeviceHeardReceived(DeviceHeard deviceHeard)
        {
            // A blank or missing class encoding gives DeviceClass.None. A null encoding makes
            // Convert.ToUInt32 return 0 for the definition's raw class, and a hex value such as
            // "1A" becomes 26.
            DeviceClass deviceClass = string.IsNullOrWhiteSpace(deviceHeard.DeviceClass?.HexadecimalEncoding)
                ? DeviceClass.None
                : DeviceClassUtility.GetMaskedDeviceClassType(deviceHeard.DeviceClass?.HexadecimalEncoding);
            DevicePresentCommand.DeviceDefinition deviceIdentified = new DevicePresentCommand.DeviceDefinition(
            deviceHeard.SerialNumber, Convert.ToUInt32(deviceHeard.DeviceClass?.HexadecimalEncoding, 16));
            AddDeviceHeardOnLink(deviceIdentified, deviceClass);
        }

        private void AddDeviceHeardOnLink(DevicePresentCommand.DeviceDefinition deviceIdentified, DeviceClass deviceClass)
        {
            uint serialNumber = deviceIdentified.SerialNumberOfDevice;
            // If a heard serial already belongs to an activated device on the link, that device's
            // model view is attached, so the filter hides the entry.
            DeviceModelViewBase activatedDeviceModelViewBase = GetActivatedDeviceWithHeardSerialNumber(serialNumber);
            DeviceHeardInfo deviceHeardInfo = new DeviceHeardInfo(serialNumber, deviceIdentified.DeviceClass, activatedDeviceModelViewBase, true);
            // Only the switch-type classes listed below are added. Every other class is dropped,
            // although the count notifications still fire.
            switch (deviceClass)
            {
                case DeviceClass.GRAFIKEyeQS2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryURTofXQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryELVofXQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryFluorescentMLVofXQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryEveningLVQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryEveningMLMXQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605Q2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605VPQ2Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605ProQ2Btn:
                // Intentional fall through QS Switch Pids
                case DeviceClass.GRAFIKEyeInlineAccessoryELVofXQ8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryEveningLVQ8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryEveningMLMXQ8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605Q8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605VPQ8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryTokuden26202605ProQ8Btn:
                case DeviceClass.GRAFIKEyeInlineAccessoryURTQ8Btn:
                // Intentional fall through RA3 Switch Pids
                case DeviceClass.RA3SignalNetworkSwitch:
                case DeviceClass.GRAFIKEye3BtnPidEnabled:
                case DeviceClass.DaliQsSwitch:
                case DeviceClass.DaliHandHeldRemote:
                    // Duplicates by serial are skipped. The add runs synchronously on the
                    // dispatcher because discovery callbacks can come from other threads.
                    if (!DevicesOnLink.Any(p => p.SerialNumber == serialNumber))
                    {
                        Dispatcher.Invoke(() =>
                        {
                            DevicesOnLink.Add(deviceHeardInfo);
                        });
                    }
                    break;
                default:
                    break;
            }

            OnPropertyChanged(nameof(IsAnyInactivatedDeviceAvailable));
            OnPropertyChanged(nameof(InactivatedDeviceAvailableCount));
        }

        protected override void OnDispose()
        {
            // Both timers are released first, then the identify strategy is dropped and the
            // discovery handlers are disposed before base cleanup.
            DisposeTimerAndStopWaitingForResponse();
            DisposeTimerForXerxesToWake();
            identifyCommandStrategy = null;
            if (unassociatedDeviceDiscoveryManager != null)
            {
                unassociatedDeviceDiscoveryManager.DisposeHandlers();
                unassociatedDeviceDiscoveryManager = null;
            }
            base.OnDispose();
        }
    }
}
