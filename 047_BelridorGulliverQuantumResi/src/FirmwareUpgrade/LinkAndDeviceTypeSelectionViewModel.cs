/*
 * Counts the installed devices that have a firmware upgrade, and lets the user choose all device
 * types or chosen device types per link type before it opens the upgrade progress dialog. When the
 * popup opens, it clears the per-link selection state and hooks change listeners onto the domain's
 * link-type-to-device-type dictionary. Unless device status is already fetched, it then starts a
 * background thread that refreshes processor response states, waits three seconds, arms a
 * 30-second one-shot timer and refreshes enclosure and control-station devices. When that timer
 * fires, the qualifying devices are counted and the status moves to fetched. The tri-state
 * per-link values and the per-type IsReadyForFirmwareUpgrade flags are kept in step in both
 * directions, and the Next command publishes the final device list and the mode to the progress
 * view.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    /// <summary>
    /// This will capture the user's choice of upgrading Specific link devices or All link devices.
    /// </summary>
    /// <remarks>Applicable only in Adding ProcessorFirmware feature flow</remarks>
    [BelridorLogging]
    public class LinkAndDeviceTypeSelectionViewModel : TreeViewModel
    {
        /// <summary>
        /// public constructor
        /// </summary>
        public LinkAndDeviceTypeSelectionViewModel()
        {
        }

        #region Private members

        /// <summary>
        /// Number of devices for which a firmware upgrade is available.
        /// </summary>
        private int totalNumberOfDevicesForUpdate;

        /// <summary>
        /// The selected LinkAndDeviceTypeSelectionMode. It also indicates which device types should be upgraded.
        /// </summary>
        private LinkAndDeviceTypeSelectionMode selectedLinkAndDeviceTypeMode = LinkAndDeviceTypeSelectionMode.AllDeviceTypes;

        /// <summary>
        /// diagnostics command time out duration in milliseconds
        /// </summary>
        private const int CommandTimeOutInterval = 30000;

        /// <summary>
        /// 3 seconds
        /// </summary>
        private const int ProcessorStatusFetchInterval = 3000;
        
        /// <summary>
        /// Tri-state checkbox value per link type: true when every device type under that link is
        /// ticked, false when none is, and null when they are mixed.
        /// </summary>
        private ObservableDictionary<LinkType, bool?> linkTypesReadyForFirmwareUpgrade;

        /// <summary>
        /// List to store containing devices over which device firmware upgrade has to be performed
        /// </summary>
        private List<DeviceModelViewBase> devicesForFirmwareUpgrade = new List<DeviceModelViewBase>();
        #endregion Private members

        #region Properties
        /// <summary>
        /// Gets or sets the selected LinkAndDevice type mode -Upgrade all or selected devices
        /// </summary>
        public LinkAndDeviceTypeSelectionMode SelectedLinkAndDeviceTypeMode
        {
            get
            {
                return selectedLinkAndDeviceTypeMode;
            }
            set
            {
                if (this.selectedLinkAndDeviceTypeMode != value)
                {
                    this.selectedLinkAndDeviceTypeMode = value;
                    RaisePropertyChangedEvent("SelectedLinkAndDeviceTypeMode");
                }
            }
        }

        /// <summary>
        /// Get the root area of the selected project.
        /// Root Area is the database area object to which the Processors are assigned.
        /// consider that as Level 3 in project tree i.e. RootArea(Level 3)
        ///                                                               | 
        ///                                                               |
        ///                                                        Other Nested Level
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                // Read through the application singleton on every access, so the value follows
                // whichever root area parent is selected at the moment and is never cached here.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }
        public override ICollection SourceCollection
        {
            get
            {
                // Supplies the tree base class with the root area's instance and non-templated
                // areas, re-read on every access.
                return this.RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
            }
        }
        /// <summary>
        /// Gets the Device Types Collection.
        /// </summary>
        public ObservableDictionary<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> DeviceTypesCollection
        {
            get
            {
                // The dictionary belongs to the domain model view, not to this class.
                // ClearCollection empties it, and DeviceTypesCollection_CollectionChanged listens
                // to it, so its entries drive the per-link checkbox dictionary.
                return DomainModelView.LinkTypeToDeviceFirmwareUpdateTypeDictionary;
            }
        }

        public ObservableDictionary<LinkType, bool?> LinkTypesReadyForFirmwareUpgrade
        {
            get
            {
                // Created on first read, so ClearCollection, the collection handler and the toggle
                // logic can Clear, Add or index it without a null check.
                if (linkTypesReadyForFirmwareUpgrade == null)
                {
                    linkTypesReadyForFirmwareUpgrade = new ObservableDictionary<LinkType, bool?>();
                }
                // Entries are changed in place rather than through the setter, so code that edits
                // them raises LinkTypesReadyForFirmwareUpgrade by hand afterwards.
                return linkTypesReadyForFirmwareUpgrade;
            }
            private set
            {
                if (value != linkTypesReadyForFirmwareUpgrade)
                {
                    linkTypesReadyForFirmwareUpgrade = value;
                    RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");
                }
            }
        }

        /// <summary>
        /// Get or Sets the number of devices for firmware upgrade.
        /// </summary>
        public int TotalNumberOfDevicesForUpdate
        {
            get
            {
                return totalNumberOfDevicesForUpdate;
            }
            set
            {
                // Unlike the other setters, this one raises the change even when the value is the
                // same. It can be reached from the timer callback, so the event may be raised on a
                // thread pool thread.
                totalNumberOfDevicesForUpdate = value;
                RaisePropertyChangedEvent("TotalNumberOfDevicesForUpdate");
            }
        }

        /// <summary>
        /// Gets the count of devices in the device types selected for upgrade
        /// </summary>
        public int SelectedDevicesForUpdate
        {
            get
            {
                // Computed on every read: it flattens the device-type entries of all link types,
                // keeps those flagged ready, and sums their device counts. Example: link A has
                // ticked types with 3 and 2 devices and link B has one ticked type with 4 devices
                // and one unticked type with 6, giving 3 + 2 + 4 = 9. Nothing stores this value,
                // so each handler that changes a flag or a device list raises its change itself.
                return DomainModelView.LinkTypeToDeviceFirmwareUpdateTypeDictionary.Values.SelectMany(p => p).Where(p => p.IsReadyForFirmwareUpgrade).Sum(p => p.DevicesToUpdateCollection.Count);
            }
        }

        /// <summary>
        /// gets the project modelview
        /// </summary>
        public DomainModelView DomainModelView
        {
            get
            {
                // This reads SelectedDomainModelView, while IsActivatedProcessorInProject and
                // OnPopupOpened read the project's DomainModelView property directly.
                return ProjectModelView.GetInstance.SelectedDomainModelView;
            }
        }

        /// <summary>
        /// This defines the current status of diagnostics - fetching,fetched etc.
        /// </summary>
        private Status currentStatus;

        /// <summary>
        /// Background thread that runs InitializeRuntimeProperties. It is kept so OnDispose can
        /// stop it while it is still running, and each diagnostics start replaces it with a new
        /// thread.
        /// </summary>
        private Thread initializeRuntimePropertiesThread;

        /// <summary>
        /// This is the timer that starts on a command going out and checks if it times out.
        /// </summary>
        private System.Threading.Timer firmwareUpgradeWaitTimer;

        /// <summary>
        /// property to get or set the current status of diagnostics
        /// </summary>
        public Status CurrentStatus
        {
            get
            {
                return currentStatus;
            }
            // Set both from the UI thread and from the timer callback, so the change event is
            // raised on whichever thread sets the value.
            set
            {
                if (currentStatus != value)
                {
                    currentStatus = value;
                    RaisePropertyChangedEvent("CurrentStatus");
                }
            }
        }

        /// <summary>
        /// This identifies whether any activated processor model exists in the project. 
        /// If there is atleast 1 activated processor in the project this property returns true.
        /// otherwise returns false (RMS-71948).
        /// </summary>
        public bool IsActivatedProcessorInProject
        {
            get
            {
                // Walks every processor system in the project's domain model view. An empty
                // project, or one whose processors are all inactive, yields false, and
                // OnPopupOpened then skips the listener setup, the mode reset and the diagnostics.
                return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Any(processorSystem => processorSystem.ProcessorModelViewCollection.Count > 0 && processorSystem.ProcessorModelViewCollection.Any(processorModelView => processorModelView.IsActivated));
            }
        }
        #endregion properties

        #region Commands

        /// <summary>
        /// The command to open the firmware upgrade progress popup window.
        /// </summary>
        public ICommand NextDeviceUpgradePopupWindowCommand { get; private set; }

        /// <summary>
        /// command to invoke on popup opened.
        /// </summary>
        public ICommand LinkAndDeviceTypeSelectionOpenedCommand { get; private set; }

        /// <summary>
        /// Takes either a LinkType for a per-link checkbox or a DeviceFirmwareUpdateTypeModelView
        /// for a per-type checkbox; any other parameter only re-raises SelectedDevicesForUpdate.
        /// </summary>
        public ICommand UpdateDeviceTypeFirmwareUpgradeStatusCommand { get; private set; }
        #endregion Commands

        #region Subscriptions

        /// <summary>
        /// Configures the event subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Only messages whose UI context is this view are handled, so the same communication
            // type sent for another context is ignored. The base subscriptions are configured
            // after this one.
            this.SubscribeToUICommunicationEvent(this.OnOpeningLinkAndDeviceTypeDialog, QuantumResiUICommunicationType.OpenLinkAndDeviceTypeSelectionPopup, p => p.UIContext == QuantumResiUIContext.LinkAndDeviceTypeSelectionView);
            base.ConfigureEventSubscriptions();
        }
        #endregion Subscriptions

        /// <summary>
        /// Method invoked when opening the link and device type selection pop up.
        /// This method updates the count of devices with an available firmware upgrade.
        /// </summary>
        /// <param name="eventArgs">arguments to the event</param>
        private void OnOpeningLinkAndDeviceTypeDialog(UICommunicationEventArgs eventArgs)
        {
            // Offline mode stops everything here: the status becomes OfflineMode, and
            // OnPopupOpened checks that status and skips clearing and diagnostics.
            if (!GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                CurrentStatus = Status.OfflineMode;
                return;
            }

            // The status moves to fetching before the payload is examined, so a missing or false
            // payload leaves it fetching until the diagnostics timeout counts the devices.
            CurrentStatus = Status.FetchingDeviceStatus;

            // Only a boxed true payload counts the devices at once and marks the status fetched. A
            // null, non-bool or false payload falls through. Once the status is fetched,
            // OnPopupOpened does not start the diagnostics thread.
            if (eventArgs.Data != null && eventArgs.Data is bool && (bool)eventArgs.Data == true)
            {
                UpdateCountOfFirmwareUpgradableDevices();
                CurrentStatus = Status.DeviceStatusFetched;
            }
        }

        private List<LinkNodeModelView> GetProcessorLinkNodes()
        {
            // Gathers link nodes from every processor and keeps link types that pass
            // IsQSOrMyRoomPlusQSLink, IsPowerPanelLink or IsRFLink, plus QSWireless, WallStation
            // and Analog. LinkType.EcoSystem nodes are kept only when they have an assigned link
            // and at least one filtered device node. The result feeds device discovery and the
            // per-node request flags.
            return GetProcessorModelViews()
                        .SelectMany(p => p.LinkNodeModelViewCollection)
                        .Where(p => p.LinkType.IsQSOrMyRoomPlusQSLink() || p.LinkType == LinkType.QSWireless
                        || p.LinkType.IsPowerPanelLink() || p.LinkType.IsRFLink() || p.LinkType == LinkType.WallStation
                        || p.LinkType == LinkType.Analog || ((p.LinkType == LinkType.EcoSystem) && (p.LinkAssignedTo != null) && p.DeviceNodesOnAssignedLinkFiltered.Count > 0)).ToList();
        }

        private List<ProcessorModelView> GetProcessorModelViews()
        {
            // Takes the leaf areas directly under the root and, for non-leaf areas, their child
            // leaf lists. Union merges the two so that an area reached both ways appears once, and
            // the result is then flattened into enclosures and their processors.
            return RootAreaModelView.AreaModelViewCollection
                        .Where(p => p.IsLeaf).ToList()
                        .Union(RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
                        .SelectMany(p => p.EnclosureModelViewCollection)
                        .SelectMany(p => p.ProcessorModelViewCollection)
                        .ToList();
        }

        /// <summary>
        /// This method starts the thread that refreshes the runtime state of the processors and devices in the project.
        /// </summary>
        private void StartDiagnosticsThreads()
        {
            // An earlier run that is still refreshing or waiting on its timer will finish the count.
            if ((initializeRuntimePropertiesThread != null && initializeRuntimePropertiesThread.IsAlive) || firmwareUpgradeWaitTimer != null)
            {
                return;
            }
            // starting new thread
            initializeRuntimePropertiesThread = new Thread(InitializeRuntimeProperties);
            // The thread runs InitializeRuntimeProperties off the UI thread, because that method
            // sleeps for three seconds and walks every processor and device.
            initializeRuntimePropertiesThread.Start();
        }

        /// <summary>
        /// Diposes the diagnostics timer.
        /// </summary>
        private void DisposeDiagnosticsTimer()
        {
            // The null check and the reset to null let this run more than once safely. It is
            // called when InitializeRuntimeProperties starts, from the timer callback itself and
            // from OnDispose.
            if (firmwareUpgradeWaitTimer != null)
            {
                firmwareUpgradeWaitTimer.Dispose();
                firmwareUpgradeWaitTimer = null;
            }
        }

        /// <summary>
        /// Diagnoses the command timeout.
        /// </summary>
        /// <param name="stateObject">The timer state.</param>
        private void DiagnosticsCommandTimeOut(object stateObject)
        {
            Log.LogInformation("class: LinkAndDeviceTypeSelectionViewModel | DiagnosticsCommandTimeOut()");
            // This is a timer callback on a thread pool thread. It disposes its own timer first so
            // the timer cannot fire again, then counts qualifying devices from whatever states the
            // refresh has produced so far and marks the status fetched. The diagnostics path has
            // no other completion signal, so the count is taken 30 seconds after the timer is
            // armed.
            DisposeDiagnosticsTimer();
            UpdateCountOfFirmwareUpgradableDevices();
            CurrentStatus = Status.DeviceStatusFetched;
        }

        private void UpdateCountOfFirmwareUpgradableDevices()
        {
            // Does nothing when offline or when there is no root area, which leaves the previous
            // device list and total untouched.
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline && RootAreaModelView != null)
            {
                var deviceCollection = GetDevices();
                // A device qualifies when it answered (Healthy or Unhealthy), its controlling
                // processor is neither Unknown nor NotPresent, and its firmware status reports an
                // upgrade. Example: a Healthy device with an upgrade under a Healthy processor
                // counts; an Unhealthy device with no FirmwareRevStatus is skipped; a Healthy
                // device whose processor is NotPresent is skipped, so the total is 1. In
                // all-device-types mode this list is the payload.
                devicesForFirmwareUpgrade = deviceCollection.Where(device => ((device.DeviceResponseState == DeviceResponseStateEnum.Healthy || device.DeviceResponseState == DeviceResponseStateEnum.Unhealthy) && (device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.Unknown && device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.NotPresent) && device.FirmwareRevStatus != null && device.FirmwareRevStatus.IsFirmwareUpgradeAvailable)).ToList();

                // Only the per-device logging is inside the try, so a failure while reading device
                // details is logged as an error and the total below is still set.
                try
                {
                    deviceCollection.ForEach(device =>
                    {
                        Log.LogInformation("class: LinkAndDeviceTypeSelectionViewModel | method: UpdateCountOfFirmwareUpgradableDevices | Device Id: {DeviceId} | Device Model Number: {ModelNumber} | DeviceResponseState: {DeviceResponseState} | ControllingProcessor Id: {ControllingProcessorId} | ControllingProcessor's DeviceResponseState: {ControllingProcessorResponseState} | ControllingProcessor IPAddress: {ControllingProcessorIPAddress} | IsFirmwareUpgradeAvailable: {IsFirmwareUpgradeAvailable}", device.Id,
                             device.ModelNumber, device.DeviceResponseState, device.ControllingProcessor?.Id,
                             device.ControllingProcessor?.DeviceResponseState, device.ControllingProcessor?.IPAddress, device.FirmwareRevStatus?.IsFirmwareUpgradeAvailable);
                    });
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "class: LinkAndDeviceTypeSelectionViewModel | method: UpdateCountOfFirmwareUpgradableDevices | Error occurred while fetching device details");
                }
                
                // The total always equals the size of the list that all-device-types mode later
                // sends to the progress view.
                TotalNumberOfDevicesForUpdate = devicesForFirmwareUpgrade.Count;
                Log.LogInformation("class: LinkAndDeviceTypeSelectionViewModel | method: UpdateCountOfFirmwareUpgradableDevices | TotalNumberOfDevicesForUpdate = {TotalNumberOfDevicesForUpdate}", TotalNumberOfDevicesForUpdate);
            }
        }
        /// <summary>
        /// Refreshes the response state of the processors, starts the timeout timer and refreshes the state of the devices.
        /// </summary>
        private void InitializeRuntimeProperties()
        {
            // Drops any timer left from an earlier run before a new one is armed below.
            DisposeDiagnosticsTimer();
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline && RootAreaModelView != null)
            {
                List<ProcessorModelView> processorModelViews = GetProcessorModelViews();
                foreach (var processorModelView in processorModelViews)
                {
                    Log.LogInformation("class: LinkAndDeviceTypeSelectionViewModel | method: InitializeRuntimeProperties | Processor Id : {ProcessorId}  Processor IPAddress :{ProcessorIPAddress}  Processor's DeviceResponseState: {DeviceResponseState}", processorModelView.Id, processorModelView.IPAddress, processorModelView.DeviceResponseState);
                    // Only processors whose state is still Unknown are asked to refresh;
                    // processors with a known state are left as they are.
                    if (processorModelView.DeviceResponseState == DeviceResponseStateEnum.Unknown)
                    {
                        processorModelView.UpdateDeviceResponseState();
                    }
                }
                // A fixed three-second pause gives the processor refreshes time to land before
                // device states are checked below; nothing waits on the refreshes themselves.
                Thread.Sleep(ProcessorStatusFetchInterval);
                // One-shot timer: it is due in 30 seconds and has an infinite period, so
                // DiagnosticsCommandTimeOut runs once. It is armed before the device loop, so the
                // count happens 30 seconds from here however long the loop takes.
                firmwareUpgradeWaitTimer = new System.Threading.Timer(DiagnosticsCommandTimeOut);
                firmwareUpgradeWaitTimer.Change(CommandTimeOutInterval, System.Threading.Timeout.Infinite);
                var deviceCollection = GetDevices();

                foreach (var device in deviceCollection)
                {
                    Log.LogInformation("class: LinkAndDeviceTypeSelectionViewModel | method: InitializeRuntimeProperties | ControllingProcessor Id : {ControllingProcessorId} ControllingProcessor IPAddress : {ControllingProcessorIPAddress} ControllingProcessor's DeviceResponseState: {ControllingProcessorDeviceResponseState}", device.ControllingProcessor.Id, device.ControllingProcessor.IPAddress, device.ControllingProcessor.DeviceResponseState);
                    // Devices behind a processor that is Unknown or NotPresent are not refreshed.
                    // Only enclosure and control-station devices have a refresh call here; other
                    // device kinds keep their current state.
                    if (device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.Unknown && device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.NotPresent)
                    {
                        if (device is EnclosureDeviceModelView)
                        {
                            ((EnclosureDeviceModelView)device).RefreshDeviceState();
                        }
                        else if (device is ControlStationDeviceModelView)
                        {
                            ((ControlStationDeviceModelView)device).RefreshDeviceState();
                        }
                    }
                }
            }
        }

        private List<DeviceModelViewBase> GetDevices()
        {
            // Combines two sources, both rebuilt on every call so callers see current states: the
            // device nodes on each kept link node, and the wired dimmer nodes reached through each
            // node's LinkAssignedTo.
            var processorLinkNodes = GetProcessorLinkNodes();
            // Link devices are kept when they are activated, of the unassigned keypad class, or of
            // one specific enclosure device type, and only if their IsGrafikDevice flag is false.
            var grafikDevices = processorLinkNodes.Select(p => p.DeviceNodesOnAssignedLinkFiltered)
                                .SelectMany(p => p)
                                .Select(p => p.DeviceModelView)
                                .OfType<DeviceModelViewBase>()
                                .Where(device => device != null && (device.IsActivated || (int)device.DeviceClassType == (int)DeviceClass.UnassignedKeypad  || device.DeviceType.Equals(EnclosureDeviceType.Q_Hub_Pro)) && !device.IsGrafikDevice).ToList();

            // Wired dimmer devices are kept only when activated, with no class or type exceptions.
            var linkedDevices = processorLinkNodes.Select(p => p.LinkAssignedTo.AssignedWiredDimmerNodesOnH48Q96Link)
                                .SelectMany(p => p)
                                .Select(p => p.DeviceModelView)
                                .OfType<DeviceModelViewBase>()
                                .Where(device => device.IsActivated).ToList();
            // The dimmer devices are appended after the link devices in the returned list.
            grafikDevices.AddRange(linkedDevices);
            return grafikDevices;
        }

        #region Command Handlers

        /// <summary>
        /// This member configures all the commands on the ViewModel.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are configured first; then the three commands are created, each wired
            // to its handler below.
            base.ConfigureCommands();
            this.NextDeviceUpgradePopupWindowCommand = new DelegateCommand<object>(NextDeviceUpgradePopupWindow);
            this.LinkAndDeviceTypeSelectionOpenedCommand = new DelegateCommand<object>(OnPopupOpened);
            this.UpdateDeviceTypeFirmwareUpgradeStatusCommand = new DelegateCommand<object>(UpdateDeviceTypeFirmwareUpgradeStatus);
        }

        private void OnPopupOpened(object parameter)
        {
            // Skipped entirely in offline mode, which is set by OnOpeningLinkAndDeviceTypeDialog.
            if (!(this.CurrentStatus == Status.OfflineMode))
            {
                // Clears the shared device-type dictionary, the per-link values and the node
                // request flags first, so the count shown drops to zero before new entries arrive.
                ClearCollection();
                RaisePropertyChangedEvent("SelectedDevicesForUpdate");
                OnPropertyChanged("IsActivatedProcessorInProject");
                if (this.IsActivatedProcessorInProject)
                {
                    // Nulling DeviceTypesToBeUpgraded makes
                    // DeviceTypesCollection_CollectionChanged add each newly arriving link type as
                    // unticked (false). While it is non-null, new link types start ticked.
                    ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = null;

                    // Removing the listener before adding it means repeated openings never attach
                    // the handler twice.
                    RemoveCollectionChangeListener(DeviceTypesCollection, DeviceTypesCollection_CollectionChanged);
                    AddCollectionChangeListener(DeviceTypesCollection, DeviceTypesCollection_CollectionChanged);

                    // Every opening resets the mode to all device types, whatever was chosen last
                    // time.
                    SelectedLinkAndDeviceTypeMode = LinkAndDeviceTypeSelectionMode.AllDeviceTypes;
                    // Diagnostics start only when the status is not already fetched, for example
                    // not after a true payload in OnOpeningLinkAndDeviceTypeDialog.
                    if (this.CurrentStatus != Status.DeviceStatusFetched)
                    {
                        StartDiagnosticsThreads();
                    }
                }
            }
        }

        private void ClearCollection()
        {
            // The per-link dictionary is cleared directly as well, so it ends up empty whatever
            // event the domain dictionary raises when it is cleared.
            DeviceTypesCollection.Clear();
            LinkTypesReadyForFirmwareUpgrade.Clear();
            // Link nodes are walked only when a root area exists, because GetProcessorLinkNodes
            // reads it.
            if(RootAreaModelView != null)
            {
                foreach (LinkNodeModelView node in GetProcessorLinkNodes())
                {
                    node.IsDeviceFirmwareUpgradeRequested = false;
                }
            }
        }

        private void DeviceTypesCollection_CollectionChanged(Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs eventArgs)
        {
            NotifyCollectionChangedEventArgs e = eventArgs.Value;
            // Add: each new link type gets a per-link entry only once. The handlers on the link's
            // type list and on each type's device list are removed before they are attached, so a
            // re-added entry is never subscribed twice.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (KeyValuePair<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> item in e.NewItems)
                {
                    if (!LinkTypesReadyForFirmwareUpgrade.ContainsKey(item.Key))
                    {
                        if (DomainModelView.DeviceTypesToBeUpgraded == null)
                        {
                            LinkTypesReadyForFirmwareUpgrade.Add(item.Key, false);
                        }
                        else
                        {
                            LinkTypesReadyForFirmwareUpgrade.Add(item.Key, true);
                        }
                    }

                    item.Value.CollectionChanged -= DeviceFirmwareUpdateTypeModelView_CollectionChanged;
                    item.Value.CollectionChanged += DeviceFirmwareUpdateTypeModelView_CollectionChanged;

                    foreach (DeviceFirmwareUpdateTypeModelView modelView in item.Value)
                    {
                        modelView.DevicesToUpdateCollection.CollectionChanged -= DevicesToUpdateCollection_CollectionChanged;
                        modelView.DevicesToUpdateCollection.CollectionChanged += DevicesToUpdateCollection_CollectionChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Remove: detaches the same handlers and drops the link's entry. Any other action,
                // such as Reset, only re-raises the count at the end.
                foreach (KeyValuePair<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> item in e.OldItems)
                {
                    foreach (DeviceFirmwareUpdateTypeModelView modelView in item.Value)
                    {
                        modelView.DevicesToUpdateCollection.CollectionChanged -= DevicesToUpdateCollection_CollectionChanged;
                    }
                    item.Value.CollectionChanged -= DeviceFirmwareUpdateTypeModelView_CollectionChanged;
                    if (LinkTypesReadyForFirmwareUpgrade.ContainsKey(item.Key))
                    {
                        LinkTypesReadyForFirmwareUpgrade.Remove(item.Key);
                    }
                }
            }
            this.RaisePropertyChangedEvent("SelectedDevicesForUpdate");
        }

        private void DevicesToUpdateCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to a type's device list changes the summed count, so only the count is
            // re-raised.
            this.RaisePropertyChangedEvent("SelectedDevicesForUpdate");
        }

        private void DeviceFirmwareUpdateTypeModelView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<DeviceFirmwareUpdateTypeModelView> collection = sender as ObservableCollection<DeviceFirmwareUpdateTypeModelView>;
            // A change to a link's type list recomputes that link's tri-state through its first
            // entry. An emptied list only re-raises the count, and the link's value stays as it
            // was.
            if (collection != null && collection.Count > 0)
            {
                UpdateDeviceTypeFirmwareUpgradeStatus(collection[0]);
            }
            else
            {
                this.RaisePropertyChangedEvent("SelectedDevicesForUpdate");
            }
        }

        private void UpdateDeviceTypeFirmwareUpgradeStatus(object parameter)
        {
            // Update dictionary
            if (parameter is LinkType)
            {
                bool? status = LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter];
                // A link click cycles the state: mixed (null) becomes false, false becomes true,
                // and true becomes false. A click on a mixed link therefore unticks all of its
                // types.
                if (status == null)
                    status = false;
                else if (status == false)
                    status = true;
                else if (status == true)
                    status = false;

                LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter] = status;
                RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");

                // If state is true or false, set all the view models to corresponding state
                if (LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter] != null)
                {
                    // After the cycle the value is never null, so every device type under the link
                    // is set to match. For example, a link with three types turned true ticks all
                    // three.
                    foreach (var model in DeviceTypesCollection[(LinkType)parameter])
                    {
                        model.IsReadyForFirmwareUpgrade = (bool)LinkTypesReadyForFirmwareUpgrade[(LinkType)parameter];
                    }
                }
            }
            else if (parameter is DeviceFirmwareUpdateTypeModelView)
            {
                // The link type is taken from the entry's first device and that device's first
                // link node, so the entry needs at least one device with one link node.
                LinkType linkType = (parameter as DeviceFirmwareUpdateTypeModelView).DevicesToUpdateCollection[0].LinkNodeModelViewCollection[0].LinkType;

                var deviceUpdateTypeCollection = DeviceTypesCollection[linkType];
                // Tri-state fold: the first entry seeds the value, and the first later entry that
                // differs sets it to null and stops the loop. Example: flags true, true, false
                // give null; all true give true; all false give false; an empty list leaves null.
                bool? update = null;

                // If all the type options are set, checkbox becomes true. If atleast 1 option is set, checkbox becomes null. If no options is submitted, checkbox becomes false
                foreach (var viewModel in deviceUpdateTypeCollection)
                {
                    // If state is null, assign first result and continue next element
                    if (update == null)
                    {
                        update = viewModel.IsReadyForFirmwareUpgrade;
                        continue;
                    }

                    // Check next result against current state
                    if (update != viewModel.IsReadyForFirmwareUpgrade)
                    {
                        update = null;
                        break;
                    }
                }
                // The result is written straight into the per-link dictionary, and the property
                // change is raised so the link's checkbox refreshes.
                LinkTypesReadyForFirmwareUpgrade[linkType] = update;
                RaisePropertyChangedEvent("LinkTypesReadyForFirmwareUpgrade");
            }
            // Raised in every branch, including for a parameter of an unrecognised type.
            this.RaisePropertyChangedEvent("SelectedDevicesForUpdate");
        }

        private void NextDeviceUpgradePopupWindow(object parameter)
        {
            // The selection popup is closed before the progress dialog is prepared.
            base.ClosePopupView("LinkAndDeviceTypeSelectionView");

            if (this.SelectedLinkAndDeviceTypeMode == LinkAndDeviceTypeSelectionMode.SelectedDeviceTypes)
            {
                devicesForFirmwareUpgrade.Clear();
                // Selected mode replaces the list from the counting step with the devices of every
                // ticked type across all link types.
                devicesForFirmwareUpgrade = DeviceTypesCollection.Values.SelectMany(deviceFirmwareUpdateTypeModelView => deviceFirmwareUpdateTypeModelView)
                    .Where(deviceFirmwareUpdateTypeModelView => deviceFirmwareUpdateTypeModelView.IsReadyForFirmwareUpgrade)
                    .SelectMany(p => p.DevicesToUpdateCollection).ToList();
            }
            else if (SelectedLinkAndDeviceTypeMode == LinkAndDeviceTypeSelectionMode.AllDeviceTypes)
            {
                // All mode keeps devicesForFirmwareUpgrade from the counting step, then clears the
                // per-link state and sets the node request flags and type ticks again.
                ClearCollection();
                ResetDeviceFirmwareUpdateTypeModelViewCollection();
            }
            DialogHandle dialogHandle = base.PrepareDialog("FirmwareUpgradeProgressView");

            // The payload is an object array holding the device list and then the mode. It is
            // published after the dialog is prepared and before the dialog is shown modally.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.FirmwareUpgradeProgressView, QuantumResiUICommunicationType.OpeningFirmwareUpgradeProgressDialog, new object[] { devicesForFirmwareUpgrade, SelectedLinkAndDeviceTypeMode });
            this.EventMessenger.PublishUICommunicationEvent(args);

            // To show the popup
            base.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.GrafikTDeviceFirmwareUpgradeSelectionViewTitle), false, null);
        }

        private void ResetDeviceFirmwareUpdateTypeModelViewCollection()
        {
            // Each kept link node is requested when its ShowLinkNodeInDeviceFirmwareTool is true,
            // and its request is cleared otherwise.
            foreach (LinkNodeModelView node in GetProcessorLinkNodes())
            {
                // When All is selected the link nodes should be based on their DDR and CCI status.
                // For this we use the property ShowLinkNodeInDeviceFirmwareTool.
                if (node.ShowLinkNodeInDeviceFirmwareTool)
                {
                    node.IsDeviceFirmwareUpgradeRequested = true;
                }
                else
                {
                    node.IsDeviceFirmwareUpgradeRequested = false;
                }
            }
            // Ticks every device type under LinkType.EcoSystem links and under links that pass
            // IsQSOrMyRoomPlusQSLink or IsRFLink; types under other link types keep their flags.
            // All is used only to run the setter on each element, and because the lambda always
            // returns true, it never stops early.
            DeviceTypesCollection.Where(item => item.Key == LinkType.EcoSystem || item.Key.IsQSOrMyRoomPlusQSLink() || item.Key.IsRFLink())
                .SelectMany(item => item.Value)
                .All(value =>
                {
                    value.IsReadyForFirmwareUpgrade = true;
                    return true;
                });
        }

        /// <summary>
        /// Method to dispose.
        /// </summary>
        protected override void OnDispose()
        {
            // Disposes the timer, then stops the diagnostics thread if it is still running, and
            // only then runs the base teardown.
            DisposeDiagnosticsTimer();
            AbortThread(initializeRuntimePropertiesThread);
            base.OnDispose();
        }

        private void AbortThread(Thread thread)
        {
            // A null thread, or one that has already finished, is left alone.
            if (thread != null)
            {
                if (thread.IsAlive)
                {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// Returns the shared class logger on every access; all the log calls above go through it.
        /// </summary>
        private static ILogger<LinkAndDeviceTypeSelectionViewModel> Log => BelridorLogging<LinkAndDeviceTypeSelectionViewModel>.Log;
        #endregion Command Handlers
    }
}
