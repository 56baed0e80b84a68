/*
 * Runs the processor list on the activation screen. A ProcessorDiscoverer searches the network,
 * and each record it finds or loses becomes an add, update or remove on the discovered-processor
 * collection, done on the dispatcher thread. Published UI events keep other views informed of the
 * selected device and of when a search starts and finishes. A search has two timed phases: a
 * 15-second searching phase, then a 60-second refresh timer that restarts the discoverer while
 * discovery stays in progress. Leaving the tab or the activate action, closing the project or
 * switching views all go through ResetDiscovery, which clears the selection, the list,
 * identification and the discoverer.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.Specialized;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows.Threading;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Activation;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Main;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using System.Windows.Input;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Microsoft.Extensions.Logging;
    using System.Timers;

    /// <summary>
    /// View model class for activate processor view
    /// </summary>
    [BelridorLogging]
    public class ActivateProcessorsLeftViewModel : ActivateProcessorsBaseViewModel
    {
        #region Instance Members

        /// <summary>
        /// Set once in the constructor and used only by SyncWithSystem.
        /// </summary>
        private readonly IAppSyncManager appSyncManager;

        /// <summary>
        /// isSearching covers only the first timed phase of a search, while isDiscoveryInProgress
        /// stays true until the user stops discovery or it is reset.
        /// </summary>
        bool isSearching;
        bool isDiscoveryInProgress;
        bool isDiscoveryDetailVisible;
        /// <summary>
        /// Always change this through SelectedDevice, so that identification of the previous device
        /// is stopped and the change is published.
        /// </summary>
        private DiscoveredProcessorModelView selectedDevice;
        /// <summary>
        /// CommunicationAddress and CommunicationPort are filled from the selected processor system
        /// each time a search starts.
        /// </summary>
        string communicationAddress;
        int? communicationPort;
        /// <summary>
        /// Mirrors the boolean sent with DeviceDataUpdating events.
        /// </summary>
        bool processorDataUpdating;
        /// <summary>
        /// Used to maintain when the discovery must be stopped.
        /// </summary>
        System.Timers.Timer discoveryTimer;

        /// <summary>
        /// Used to maintain when the discovery must be restrated during active by another user tim.
        /// </summary>
        System.Timers.Timer discoveryRefreshTimer;

        /// <summary>
        /// Discovery restart interval
        /// </summary>
        private const int DiscoveryRefreshTimeInterval = 60000;

        /// <summary>
        /// The amount of time to wait until the discovery time ends.
        /// </summary>
        private const int DiscoveryWaitTime = 15000;

        /// <summary>
        ///  Processor Discoverer instance
        /// </summary>
        ProcessorDiscoverer processorDiscoverer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivateProcessorsLeftViewModel(IAppSyncManager appSync)
        {
            // The commands are not created here; ConfigureCommands assigns every command property.
            appSyncManager = appSync;
        }

        /// <summary>
        /// Command to show the processor guide document
        /// </summary>
        public ICommand ProcessorGuideCommand { get; private set; }
        /// <summary>
        /// Each command wraps a private handler with an object parameter, and the view supplies
        /// that parameter.
        /// </summary>
        public ICommand SelectedItemChangedCommand { get; private set; }
        public ICommand StartIdentifyDeviceCommand { get; private set; }
        public ICommand StartStopDiscoveryCommand { get; private set; }
        public ICommand StopIdentifyDeviceCommand { get; private set; }
        public ICommand SyncWithSystemCommand { get; private set; }
        /// <summary>
        /// The feature flag is read again on every get, and no change notification is raised for
        /// this property.
        /// </summary>
        public bool SupportAppbasedProcActivation
        {
            get
            {
                return FeatureFlagType.APP_BASED_PROCESSOR_ACTIVATION.IsFeatureFlagEnabled();
            }
        }
        /// <summary>
        /// Gets the Activated Discovered processors Count
        /// </summary>
        public int ActivatedDiscoveredProcessorCount
        {
            // Counts entries that are activated or report being claimed. For example, with three
            // discovered entries where one is activated and one is claimed, the result is 2.
            get { return DiscoveredProcessorModelViewCollection.Count(discovered => discovered.IsActivated || discovered.IsReportedAsClaimed); }
        }

        /// <summary>
        /// Gets the activated processor count
        /// </summary>
        public int ActivatedProcessorCount
        {
            get
            {
                // Reads SelectedProcessorSystem without a null check, so a system must be selected
                // before this getter is used.
                return SelectedProcessorSystem.ProcessorModelViewCollection.Count(t => t.IsActivated);
            }
        }

        /// <summary>
        /// Gets the Bridge count
        /// </summary>
        public int ConnectBridgeCount
        {
            get
            {
                // Comes straight from the project singleton; this class never raises a change
                // notification for it.
                return ProjectModelView.GetInstance.ConnectBridgeCount;
            }
        }

        public DiscoveredProcessorModelView SelectedDevice
        {
            get
            {
                return selectedDevice;
            }

            set
            {
                // Reference comparison: assigning the same instance again raises nothing and
                // publishes nothing.
                if (selectedDevice != value)
                {
                    // This must run before the field is replaced, because
                    // StopIdentifyDeviceIfIdentifying acts on whatever SelectedDevice currently
                    // holds.
                    StopIdentifyDeviceIfIdentifying();

                    selectedDevice = value;
                    RaisePropertyChangedEvent("SelectedDevice");
                    // Publishes an ActivationEvents message carrying the new device, which can be
                    // null.
                    OnSelectedDeviceChanged();
                }
            }
        }

        /// <summary>
        /// True while the activate-processors action is current. OnActivateTabSelected checks it to
        /// decide whether to restart discovery.
        /// </summary>
        private bool IsActivateProcessorSelected { get; set; }

        /// <summary>
        /// Becomes true when a search starts. It becomes false when the first processor is found,
        /// when the 15-second timer elapses, or on reset.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return isSearching;
            }
            private set
            {
                if (isSearching != value)
                {
                    isSearching = value;
                    RaisePropertyChangedEvent("IsSearching");
                }
            }
        }

        /// <summary>
        /// Toggled by StartStopDiscovery. StartDiscoveryRefreshTimer also checks it, so the refresh
        /// timer is only created while this is true.
        /// </summary>
        public bool IsDiscoveryInProgress
        {
            get
            {
                return isDiscoveryInProgress;
            }
            private set
            {
                if (isDiscoveryInProgress != value)
                {
                    isDiscoveryInProgress = value;
                    RaisePropertyChangedEvent("IsDiscoveryInProgress");
                }
            }
        }

        /// <summary>
        /// Set to true when the user starts discovery and cleared only by ResetDiscovery.
        /// </summary>
        public bool IsDiscoveryDetailVisible
        {
            get
            {
                return isDiscoveryDetailVisible;
            }
            private set
            {
                if (isDiscoveryDetailVisible != value)
                {
                    isDiscoveryDetailVisible = value;
                    RaisePropertyChangedEvent("IsDiscoveryDetailVisible");
                }
            }
        }

        public bool IsAllActivate
        {
            get
            {
                // True only for a MyRoom project while no processor of the selected system is
                // activated.
                return ProjectModelView.OpenedProjectDBType == ProductType.MyRoom && ActivatedProcessorCount == 0;
            }
        }

        public string CommunicationAddress
        {
            get
            {
                return communicationAddress;
            }
            set
            {
                // Ordinal, case-sensitive comparison. String.Compare treats two nulls as equal and
                // null as less than any string, so a change to or from null still notifies.
                if (String.Compare(value, communicationAddress, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    communicationAddress = value;
                    // Raised through OnPropertyChanged, whereas the flag properties above use
                    // RaisePropertyChangedEvent.
                    OnPropertyChanged("CommunicationAddress");
                }
            }
        }

        public int? CommunicationPort
        {
            get
            {
                return communicationPort;
            }
            set
            {
                // With a nullable comparison, null and any port are unequal, so moving between "no
                // port" and a port raises the notification.
                if (value != communicationPort)
                {
                    communicationPort = value;
                    OnPropertyChanged("CommunicationPort");
                }
            }
        }

        public bool ProcessorDataUpdating
        {
            get
            {
                return processorDataUpdating;
            }
            set
            {
                // There is no equality guard, so every assignment raises the notification. It is
                // queued asynchronously at Render priority rather than raised inline.
                processorDataUpdating = value;
                RaisePropertyChangedEventAsync("ProcessorDataUpdating", DispatcherPriority.Render);


            }
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// The base subscriptions are set up first. Each subscription below has a filter predicate,
        /// so its handler only sees events from the matching context or with matching data.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSerialNumberManualEntryDoneOnProcessor, QuantumResiUICommunicationType.SerialNumberManualEntry,
                args => args.UIContext == UIContext.Activate);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnRemoteConnectionRequested, QuantumResiUICommunicationType.RemoteConnectionRequested,
                args => args.UIContext == UIContext.Activate);
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(ActivateActionChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCloseProject, UICommunicationType.CloseProject,
              args => args.UIContext == UIContext.Application);
            // The filter guarantees that Data is a bool, so the unboxing cast in
            // OnProcessorsUpdating cannot fail.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorsUpdating, QuantumResiUICommunicationType.DeviceDataUpdating, args => args.Data is bool);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnApplicationViewChangeRequested, QuantumResiUICommunicationType.SwitchToCanvasViewRequested, args => args.UIContext == UIContext.Application);
            // Only non-empty string data passes. The handler compares it with the selected
            // device's MAC address.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnStopProcessorIdentificationRequested, QuantumResiUICommunicationType.StopProcessorIdentification, args => args.UIContext == UIContext.Activate && !string.IsNullOrEmpty((string)args.Data));
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            base.OnObjectSelected(args);
            // Only processor-system selections in the Activate context are handled here; all other
            // selections go to the base class only.
            if (args.UIContext == UIContext.Activate && args.Data is ProcessorSystemModelView)
            {
                OnProcessorSystemSelected(args);
            }
        }

        private void OnStopProcessorIdentificationRequested(UICommunicationEventArgs obj)
        {
            // Identification is stopped only when the request names the MAC address of the device
            // currently selected; requests for other devices are ignored.
            if (SelectedDevice != null && SelectedDevice.MacAddress.Equals((string)obj.Data))
            {
                StopIdentifyDeviceIfIdentifying();
            }
        }

        private void OnProcessorsUpdating(UICommunicationEventArgs obj)
        {
            var allowUpdating = (bool)obj.Data;
            ProcessorDataUpdating = allowUpdating;
        }

        /// <summary>
        /// The base commands are configured first. Each command created here is new and has no
        /// can-execute check.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ProcessorGuideCommand = new DelegateCommand<object>(OpenProcessorGuide);
            SelectedItemChangedCommand = new DelegateCommand<object>(SelectedItemChanged);
            StartIdentifyDeviceCommand = new DelegateCommand<object>(StartIdentifyDevice);
            StartStopDiscoveryCommand = new DelegateCommand<object>(StartStopDiscovery);
            StopIdentifyDeviceCommand = new DelegateCommand<object>(StopIdentifyDevice);
            SyncWithSystemCommand = new DelegateCommand<object>(SyncWithSystem);
        }

        protected override void ProcessorModelViewCollection_CollectionChangedForMakingDeviceAvailable(
           CollectionChangeEventArgs eventArgs)
        {
            // Only removals re-publish the selected device and re-announce the discovered count;
            // adds and resets pass through without effect here.
            if (eventArgs.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                OnSelectedDeviceChanged();
                OnPropertyChanged("ActivatedDiscoveredProcessorCount");
            }
        }

        protected override void OnActivateTabSelected(UIEventArgs args)
        {
            base.OnActivateTabSelected(args);
            // StartStopDiscoveryCommand toggles discovery. This relies on leaving the tab having
            // already called ResetDiscovery through OnBeforeActivateTabChange, which leaves
            // discovery stopped, so the toggle starts it.
            if (IsActivateProcessorSelected && !IsCommunicationModeOffline)
            {
                StartStopDiscoveryCommand.Execute(null);
            }
        }

        private void OnApplicationViewChangeRequested(UICommunicationEventArgs args)
        {
            // Switching to the canvas view tears down discovery completely.
            ResetDiscovery();
        }

        protected override void AddListenersForProcessor(ProcessorModelView processor)
        {
            // The count is announced before the base class attaches its listeners to the
            // processor.
            RaisePropertyChangedEvent("ActivatedProcessorCount");
            base.AddListenersForProcessor(processor);
        }

        protected override void RemoveListenersForProcessor(ProcessorModelView processor)
        {
            // The count is announced before the base class detaches its listeners.
            RaisePropertyChangedEvent("ActivatedProcessorCount");
            base.RemoveListenersForProcessor(processor);
        }

        protected override void ProcessorModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            base.ProcessorModelViewCollection_CollectionChanged(eventArgs);
            // Any change to the processor collection re-publishes the current SelectedDevice, so
            // listeners can refresh their view of it.
            OnSelectedDeviceChanged();

        }

        /// <summary>
        /// This event handler notifies for any state change
        /// </summary>
        /// <param name="eventArgs">Arguments for the event</param>
        protected override void processor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only IsActivated and Status changes are handled; all other properties are ignored.
            switch (eventArgs.Value.PropertyName)
            {
                case "IsActivated":

                    RaisePropertyChangedEvent("ActivatedProcessorCount");
                    RaisePropertyChangedEvent("ActivatedDiscoveredProcessorCount");

                    // IsAllActivate is re-announced when every processor of the selected system is
                    // activated or when none is.
                    if (ActivatedProcessorCount == SelectedProcessorSystem.ProcessorModelViewCollection.Count || ActivatedProcessorCount == 0)
                    {
                        RaisePropertyChangedEvent("IsAllActivate");
                    }
                    // Published only while at most one processor is activated. For example, going
                    // from 0 to 1 activated publishes, but going from 1 to 2 does not.
                    if (ActivatedProcessorCount <= 1)
                    {
                        UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorStatusChanged);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                    }
                    break;
                case "Status":

                    // Update the status
                    ProcessorModelView processor = eventArgs.Sender as ProcessorModelView;
                    if (processor != null)
                    {
                        // The status of an activated processor is copied onto the discovered entry
                        // with the same MAC address, if one is listed.
                        if (processor.IsActivated)
                        {
                            var discoveredProcessor = DiscoveredProcessorModelViewCollection.FirstOrDefault(
                                discovered => discovered.MacAddress == processor.MacAddress);

                            if (discoveredProcessor != null)
                            {
                                discoveredProcessor.SetUpdatingState(processor.Status);
                            }
                        }

                        // Any status except UpdateFail re-announces the discovered count.
                        if (processor.Status != ProcessorStatus.UpdateFail)
                        {
                            RaisePropertyChangedEvent("ActivatedDiscoveredProcessorCount");
                        }
                    }
                    break;

            }


        }

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            ResetDiscovery();
        }

        /// <summary>
        /// The order matters. The flags are cleared first. Nulling SelectedDevice stops
        /// identification of the current device through its setter and publishes a null selection.
        /// Then the update is cancelled and the list is cleared. Finally StopDiscovery disposes the
        /// discoverer and publishes Finished, but only if one existed.
        /// </summary>
        private void ResetDiscovery()
        {
            IsSearching = false;
            IsDiscoveryInProgress = false;
            IsDiscoveryDetailVisible = false;
            SelectedDevice = null;
            CancelProcessorUpdate();
            ClearDiscoveredProcessorsList();
            StopIdentifyDeviceIfIdentifying();

            StopDiscovery();
        }

        private void StartIdentifyDevice(object parameter)
        {
            // Assumes a device is selected. IsIdentifying is read right after the start call, and
            // false means the start failed, so the error is shown.
            SelectedDevice.StartIdentifyDevice();
            if (!SelectedDevice.IsIdentifying)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.IdentifyDeviceFailed));
            }


        }

        private void StartStopDiscovery(object parameter)
        {
            // Acts as a toggle: stops when discovery is in progress, otherwise starts.
            if (IsDiscoveryInProgress)
            {
                IsDiscoveryInProgress = false;
                StopDiscovery();
            }
            else
            {
                IsDiscoveryInProgress = true;
                IsDiscoveryDetailVisible = true;
                // Passing false keeps the MyRoom check in DiscoverProcessors, so the search may be
                // skipped even though the flags above are now set.
                DiscoverProcessors(false);
            }
        }

        private void StopIdentifyDevice(object parameter)
        {
            StopIdentifyDeviceIfIdentifying();
            // If the device still reports identifying after the stop attempt, the stop is treated
            // as failed and the error is shown.
            if (SelectedDevice.IsIdentifying)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.IdentifyDeviceFailed));
            }

        }

        /// <summary>
        /// Runs as an async void command handler and awaits the application sync on the calling
        /// context.
        /// </summary>
        private async void SyncWithSystem(object parameter)
        {
            await appSyncManager.AppSyncing();
        }

        private void StopIdentifyDeviceIfIdentifying()
        {
            if (SelectedDevice != null && SelectedDevice.IsIdentifying)
            {
                SelectedDevice.StopIdentifyDevice();
            }
        }

        private void OpenProcessorGuide(object parameter)
        {
            // The command parameter's string form is used as the URL, so the view must bind the
            // guide address as the parameter.
            QuantumResiUtilities.StartProcessWithURL(parameter.ToString());
        }

        /// <summary>
        /// Publishes ProcessorsRefreshRequested and reads the Cancel flag right after publishing.
        /// When no subscriber set Cancel, identification is stopped and MasterProcessor is
        /// re-announced. Nothing happens in offline communication mode.
        /// </summary>
        private void RefreshDevicesInternal(bool refreshDevices, UIEventArgs args = null)
        {
            if (!IsCommunicationModeOffline)
            {
                UICommunicationEventArgs refreshProcessor = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorsRefreshRequested);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(refreshProcessor);

                if (!refreshProcessor.Cancel)
                {
                    StopIdentifyDeviceIfIdentifying();
                    RaisePropertyChangedEvent("MasterProcessor");
                }
                if (args != null)
                {
                    // Copies the cancellation back to the caller's event args, so the original
                    // requester learns that the refresh was cancelled.
                    args.Cancel = refreshProcessor.Cancel;
                }
            }
        }

        /// <summary>
        /// Switching to ActivateProcessors arms discovery; switching to any other action tears it
        /// down.
        /// </summary>
        private void ActivateActionChanged(UIEventArgs<ActivateAction> eventArgs)
        {
            if (eventArgs.Data == ActivateAction.ActivateProcessors)
            {
                // The processor system map is reloaded before any discovery starts.
                CommunicationHelper.ReloadProcessorSystemMap();
                IsActivateProcessorSelected = true;
                // Discovery starts automatically only when the tab flag is set and the
                // communication mode is online.
                if (IsActivateTabClickedForFirstTime && !IsCommunicationModeOffline)
                {
                    StartStopDiscoveryCommand.Execute(null);
                }
            }
            else
            {
                // Reset discovery on moving from activate processor view.
                IsActivateProcessorSelected = false;
                Log.LogInformation("Resetting processor discovery on moving from activate processor view.");
                ResetDiscovery();
            }
        }

        protected override void OnObjectDeselected(UIEventArgs args)
        {
            if (args.UIContext == UIContext.Application)
            {
                // Casts to a nullable enum: any data that is not an ApplicationMainTab gives null,
                // and the comparison below then fails.
                var tab = args.Data as ApplicationMainTab;

                if (tab != null && tab == ApplicationMainTab.Activate)
                {
                    OnBeforeActivateTabChange(args);
                }
            }
            else if (args.UIContext == UIContext.Activate && args.Data is ProcessorSystemModelView)
            {
                // Deselecting a processor system only stops identification; discovery keeps
                // running.
                OnProcessorSystemDeSelected(args);
            }
            base.OnObjectDeselected(args);
        }

        private void OnBeforeActivateTabChange(UIEventArgs args)
        {
            ResetDiscovery();
        }

        private void OnSerialNumberManualEntryDoneOnProcessor(UIEventArgs args)
        {
            // Selects the first discovered entry with this serial number. If none matches, null is
            // passed, which clears the selection.
            string serialNumber = args.Data.ToString();
            var processor = DiscoveredProcessorModelViewCollection.FirstOrDefault(processor1 => processor1.SerialNumber.Equals(serialNumber));
            SelectDiscoveredProcessor(processor);
        }

        /// <summary>
        /// Handles the RemoteConnectionRequested UI eventing
        /// Refreshes/reloads the processor systems based on the communication mode
        /// </summary>
        /// <param name="args">Arguments for the UI context</param>
        private void OnRemoteConnectionRequested(UIEventArgs args)
        {
            // The event args are passed along so that a cancellation raised during the refresh
            // reaches whoever requested the remote connection.
            RefreshDevicesInternal(false, args);
        }
        #endregion

        #region Processor Discovery

        /// <summary>
        /// Handles the processors discovery respond by validating every scenario if we have the right condition to start a
        /// new discovery.
        /// </summary>
        /// <param name="skipVerification">Determines if we should skip the verification cycle and just start the search.</param>
        private void DiscoverProcessors(bool skipVerification)
        {
            // The search runs by default. Only an unskipped check on a MyRoom project can suppress
            // it.
            bool shouldSearch = true;

            // When a discovery is triggered by a user click, we should avoid triggering the second if the first one is still running.
            if (!skipVerification && ProjectModelView.GetInstance.IsmyRoomProject())
            {
                // On MyRoom, search only if the system has processors and at least one is not
                // activated. For example, two processors that are both activated means no search,
                // and an empty collection also means no search.
                shouldSearch = SelectedProcessorSystem.ProcessorModelViewCollection.Count > 0 &&
                               SelectedProcessorSystem.ProcessorModelViewCollection.Any(p => !p.IsActivated);
            }

            if (shouldSearch)
            {

                //When a discovery is triggered by a user click, we should avoid triggering the second if the first one is still running.
                SearchForProcessorsAsynchronously();

            }
        }

        /// <summary>
        /// Method that starts a search for eligible processors according to the selected communication mode.
        /// </summary>
        private void SearchForProcessorsAsynchronously()
        {
            try
            {
                // Clearing the selection first stops any identification and publishes a null
                // device before the list is rebuilt.
                SelectedDevice = null;

                // TCP systems use their TCP address, other systems use the multicast address as
                // text. The port is taken from TcpPort in both cases.
                CommunicationAddress = SelectedProcessorSystem.UseTcpConnection ? SelectedProcessorSystem.TcpAddress
                    : SelectedProcessorSystem.MulticastAddress.ToString();

                CommunicationPort = SelectedProcessorSystem.TcpPort;

                // Started is published and the 15-second timer is armed before the discoverer
                // starts, so the searching phase is timed from this point.
                OnProcessorDiscoveryStarted();
                StartDiscoveryTimer();

                IsSearching = true;

                IsDiscoveryInProgress = true;

                // Disposes any previous discoverer and clears the list before starting a new one.
                StartDiscoveryAsynchronously();
            }
            catch (ThreadAbortException exception)
            {
                // A ThreadAbortException is only logged. Other exceptions are logged and also
                // shown to the user.
                Log.LogError(exception);
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                MessageDialogService.ShowError(exception.Message);
            }
        }

        private void SelectedItemChanged(object parameter)
        {
            // Selecting a discovered processor row makes it the selected device.
            if (parameter is DiscoveredProcessorModelView)
            {
                SelectedDevice = parameter as DiscoveredProcessorModelView;
            }
            // Bug 213939 - [CstDesign][CSTQA 19Dec2022] Activate  page: Selecting iRoom safety bridge for activation 
            // results in blank property panel. Following condition is added to set selected device in device property panel 
            // if processor is not identified in local network.
            else if (parameter is KeyValuePair<NetworkInterface, List<DiscoveredDeviceModelView>>)

            {
                // A network-interface group node was selected instead of a device, so the existing
                // device is marked as selected again for this UI context.
                if (SelectedDevice != null)
                {
                    SelectedDevice.IsSelected[UIContext] = true;
                }
            }


        }

        /// <summary>
        /// Will trigger when a processor system gets selected.
        /// </summary>
        private void OnSelectedDeviceChanged()
        {
            // The data can be null when nothing is selected, and subscribers receive that null
            // as-is.
            UICommunicationEventArgs activationTabShowedEvent = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ActivationEvents, SelectedDevice);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(activationTabShowedEvent);
        }

        /// <summary>
        /// Notify that a processor discovery has been started.
        /// </summary>
        private void OnProcessorDiscoveryStarted()
        {
            // Sends ProcessorSearchStatus.Started on ProcessorsRefreshed.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorsRefreshed, ProcessorSearchStatus.Started);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Notify that a processor discovery has been finished.
        /// </summary>
        private void OnProcessorDiscoveryFinished()
        {
            // Sends ProcessorSearchStatus.Finished. StopDiscovery is its only caller.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorsRefreshed, ProcessorSearchStatus.Finished);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// This method is executed when a processor system gets deselected.
        /// </summary>
        /// <param name="eventArguments">Event arguments</param>
        private void OnProcessorSystemDeSelected(UIEventArgs eventArguments)
        {
            // Only identification is stopped; the discovered list and timers are left unchanged.
            StopIdentifyDeviceIfIdentifying();
        }

        private void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Find out if the change is related to the communication mode  
            bool previousCommunicationMode = false;
            if (SelectedProcessorSystem != null)
            {
                // Records whether the outgoing system used TCP, for the comparison below.
                previousCommunicationMode = SelectedProcessorSystem.UseTcpConnection;
            }

            // Set the currently selected system
            SelectedProcessorSystem = eventArguments.Data as ProcessorSystemModelView;
            if (IsActivateTabClickedForFirstTime)
            {
                // A refresh runs if either the old or the new system uses TCP. For example,
                // multicast to multicast gives no refresh, while TCP to multicast or multicast to
                // TCP refreshes.
                if (previousCommunicationMode || SelectedProcessorSystem.UseTcpConnection)
                {
                    RefreshDeviceOnProcessorySystemChanged();
                }
            }
            // The selection and both derived values are re-announced whether or not a refresh ran.
            RaisePropertyChangedEvent("SelectedProcessorSystem");
            RaisePropertyChangedEvent("IsAllActivate");
            RaisePropertyChangedEvent("ActivatedProcessorCount");
        }

        /// <summary>
        /// Executes the Refresh Command if the old or new communication mode is TCP.
        /// Refresh/Reload the processor systems based on the communication mode.
        /// ** NOTE **: 
        ///    TCP - Fetches the processor systems from the local database
        ///    Non-TCP - Reloads/Refreshes the Runtime map from the controller and then reloads the processors from the database using GetProcessorDevicesByMAP

        /// </summary>
        private void RefreshDeviceOnProcessorySystemChanged()
        {
            // The refreshDevices argument has no effect inside RefreshDevicesInternal; the null
            // args mean no cancellation is reported back.
            RefreshDevicesInternal(false, null);
        }

        /// <summary>
        /// Handles the MasterProcessor.
        /// </summary>
        /// <param name="value">Processor.</param>
        protected override void SetSelectedProcessorSystem(ProcessorSystemModelView value)
        {
            // Remove Handler from existing master processor if there is one
            if (SelectedProcessorSystem != null)
            {
                // Listeners are removed from the outgoing system before the swap, so its processor
                // events stop reaching this view model.
                RemoveListenersForSystem(selectedProcessorSystem);
            }

            // Set the Master processor
            selectedProcessorSystem = value;
            // Announced before the new system's listeners are attached.
            RaisePropertyChangedEvent("SelectedProcessorSystem");

            // Add handler for new master processor
            if (SelectedProcessorSystem != null)
            {
                // Attaching to the new system routes its processor events to the overrides in this
                // class.
                AddListenersForSystem(selectedProcessorSystem);
            }
        }

        /// <summary>
        /// Starts the discovery timer.
        /// </summary>
        void StartDiscoveryTimer()
        {
            // Stopping first keeps a single search timer, so starting a new search restarts the
            // full 15 seconds.
            StopDiscoveryTimer();
            discoveryTimer = new System.Timers.Timer(DiscoveryWaitTime);
            // With no synchronizing object set, System.Timers.Timer raises Elapsed on a
            // thread-pool thread.
            discoveryTimer.Elapsed += DiscoveryTimer_Elapsed;
            // AutoReset is left at its default of true, but DiscoveryTimer_Elapsed stops the timer
            // on its first tick, so it acts as one-shot.
            discoveryTimer.Start();
        }

        /// <summary>
        /// Stops the discovery timer.
        /// </summary>
        void StopDiscoveryTimer()
        {
            if (discoveryTimer != null)
            {
                // The timer is unsubscribed before it is disposed, and the field is nulled so the
                // next Start always creates a fresh timer.
                discoveryTimer.Stop();
                discoveryTimer.Elapsed -= DiscoveryTimer_Elapsed;
                discoveryTimer.Dispose();
                discoveryTimer = null;
            }
        }

        /// <summary>
        /// Starts the discovery timer, to keep the discovery alive.
        /// </summary>
        void StartDiscoveryRefreshTimer()
        {
            StopDiscoveryRefreshTimer();
            // No refresh timer is created if discovery was already stopped. For example, if the
            // user stops discovery during the first 15 seconds, no refresh follows.
            if (IsDiscoveryInProgress)
            {
                // Every 60 seconds, with AutoReset on, the discoverer is restarted until
                // StopDiscoveryRefreshTimer runs.
                discoveryRefreshTimer = new System.Timers.Timer(DiscoveryRefreshTimeInterval);
                discoveryRefreshTimer.Elapsed += DiscoveryRefreshTimmer_Elapsed;
                discoveryRefreshTimer.Start();
            }
        }

        /// <summary>
        /// Restarts the discovery.
        /// </summary>
        void DiscoveryRefreshTimmer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (sender == discoveryRefreshTimer && processorDiscoverer != null)
                {
                    // Restarts the existing discoverer without clearing the list, unlike
                    // StartDiscoveryAsynchronously, which clears it and creates a new discoverer.
                    processorDiscoverer.StartDiscoveryAsync();

                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Stops the discovery timer.
        /// </summary>
        void StopDiscoveryRefreshTimer()
        {
            if (discoveryRefreshTimer != null)
            {
                // Stopped, unsubscribed and disposed; the field is then nulled so a later start
                // builds a new timer.
                discoveryRefreshTimer.Stop();
                discoveryRefreshTimer.Elapsed -= DiscoveryRefreshTimmer_Elapsed;
                discoveryRefreshTimer.Dispose();
                discoveryRefreshTimer = null;
            }
        }

        /// <summary>
        /// Will be called when discovery timer reaches it's time.
        /// </summary>
        void DiscoveryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ends the searching phase and hands over to the refresh timer. The collection is then
            // re-announced so bindings re-read it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (sender != discoveryTimer)
                {
                    return;
                }
                StopDiscoveryTimer();
                IsSearching = false;
                StartDiscoveryRefreshTimer();
                RaisePropertyChangedEvent("DiscoveredProcessorModelViewCollection");
            }), DispatcherPriority.Normal);
        }


        /// <summary>
        /// Selects the discovered processor.
        /// </summary>
        /// <param name="discoveredProcessor">The discovered processor.</param>
        void SelectDiscoveredProcessor(DiscoveredProcessorModelView discoveredProcessor)
        {
            // The setter stops old identification and publishes the change; the new device is then
            // marked as selected for this UI context.
            SelectedDevice = discoveredProcessor;
            if (SelectedDevice != null)
            {
                SelectedDevice.IsSelected[UIContext] = true;
            }
        }

        /// <summary>
        /// Start the processor discovery asynchrously.
        /// </summary>
        public void StartDiscoveryAsynchronously()
        {
            // StopDiscovery always leaves processorDiscoverer null, so the check below always
            // creates a new discoverer with fresh event subscriptions.
            StopDiscovery();

            ClearDiscoveredProcessorsList();

            if (processorDiscoverer == null)
            {
                processorDiscoverer = new ProcessorDiscoverer();
            }

            // Subscribing before StartDiscovery means no early found or lost events are missed.
            processorDiscoverer.DeviceFound += DeviceDiscoverer_DeviceFound;
            processorDiscoverer.DeviceLost += DeviceDiscoverer_DeviceLost;
            processorDiscoverer.StartDiscovery();
        }

        /// <summary>
        ///  Stops the processor discovery.
        /// </summary>
        public void StopDiscovery()
        {
            // Logged on every call, even when there is no discoverer to stop.
            Log.LogInformation("{ClassName} {MethodName} discovery stopped", "ActivateProcessorsLeftViewModel", "StopDiscovery");

            if (processorDiscoverer != null)
            {
                // The refresh timer is stopped only when a discoverer exists.
                StopDiscoveryRefreshTimer();
                processorDiscoverer.DeviceFound -= DeviceDiscoverer_DeviceFound;
                processorDiscoverer.DeviceLost -= DeviceDiscoverer_DeviceLost;
                // Handlers are detached before disposal, and the field is nulled so the refresh
                // timer handler skips the restart.
                processorDiscoverer.Dispose();
                processorDiscoverer = null;

                // Finished is published only when a discoverer was actually stopped, so repeated
                // calls publish it at most once.
                OnProcessorDiscoveryFinished();
            }
        }

        /// <summary>
        /// Handle the device found event of processor discoverer.
        /// </summary>
        private void DeviceDiscoverer_DeviceFound(object sender, EventArgs e)
        {
            // Only DeviceDiscoveryEventArgs carry text records; any other event args are ignored.
            if (e is DeviceDiscoveryEventArgs args)
            {
                AddDiscoveredProcessor(args.TextRecords);
            }
        }

        /// <summary>
        ///  Handle the device lost event of processor discoverer.
        /// </summary>
        private void DeviceDiscoverer_DeviceLost(object sender, EventArgs e)
        {
            if (e is DeviceDiscoveryEventArgs args)
            {
                RemoveDiscoveredProcessor(args.TextRecords);
            }
        }
        /// <summary>
        /// Add or update the discovered processor to UI.
        /// </summary>
        protected void AddDiscoveredProcessor(Dictionary<TxtRecordFields, string> txtRecord)
        {
            // The work is queued on the Dispatcher, so the bound collection is only changed on the
            // dispatcher thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Entries are matched by MAC address. A record without a MacAddress key makes
                    // the indexer throw KeyNotFoundException, which the catch below logs.
                    DiscoveredProcessorModelView discoveredProcessor = DiscoveredProcessorModelViewCollection.FirstOrDefault(processor => processor.MacAddress == txtRecord[TxtRecordFields.MACADDR]);
                    if (discoveredProcessor != null)
                    {
                        // An entry already listed is updated in place, so its position and
                        // selection are kept.
                        discoveredProcessor.PopulateProperties(txtRecord);
                        Log.LogInformation("Discovered processor's record update | MACAddress: {MacAddress} | IPAddress: {IPAddress} | DeviceClass: {DeviceClass} | Service Name: {ServiceName} | Claim Status: {ClaimStatus} | Code Version: {CodeVersion} | Firmware Status: {FirmwareStatus} | Network Status: {NetworkStatus} | Serial Number: {SerialNumber}",
                            discoveredProcessor.MacAddress, discoveredProcessor.IPAddress,
                            discoveredProcessor.DeviceClassType, discoveredProcessor.ServiceName,
                            discoveredProcessor.ClaimStatus, discoveredProcessor.CodeVersion, discoveredProcessor.FirmwareStatus,
                            discoveredProcessor.NetworkStatus,
                            discoveredProcessor.SerialNumber
                        );
                    }
                    else
                    {
                        discoveredProcessor = new DiscoveredProcessorModelView(txtRecord);
                        DiscoveredProcessorModelViewCollection.Add(discoveredProcessor);
                        // A processor not yet reported as claimed may belong to a claim already in
                        // progress on the selected system.
                        if (!discoveredProcessor.IsReportedAsClaimed)
                        {
                            UpdateProcessorsInClaimingState(discoveredProcessor);
                        }

                        Log.LogInformation("A Processor discovered | MACAddress: {MacAddress} | IPAddress: {IPAddress} | DeviceClass: {DeviceClass} | Service Name: {ServiceName} | Claim Status: {ClaimStatus} | Code Version: {CodeVersion} | Firmware Status: {FirmwareStatus} | Network Status: {NetworkStatus} | Serial Number: {SerialNumber}",
                            discoveredProcessor.MacAddress, discoveredProcessor.IPAddress,
                            discoveredProcessor.DeviceClassType, discoveredProcessor.ServiceName,
                            discoveredProcessor.ClaimStatus, discoveredProcessor.CodeVersion, discoveredProcessor.FirmwareStatus,
                            discoveredProcessor.NetworkStatus,
                            discoveredProcessor.SerialNumber
                        );
                        // The first processor found ends the searching phase early and is selected
                        // automatically. Later additions leave the selection alone, and the
                        // 15-second timer still runs to completion.
                        if (DiscoveredProcessorModelViewCollection.Count == 1)
                        {
                            // First processor found, just select it
                            IsSearching = false;
                            SelectDiscoveredProcessor(DiscoveredProcessorModelViewCollection.First());
                        }
                    }

                    // Runs for every found event, new or repeated, so the link to the activated
                    // processor follows the latest record.
                    discoveredProcessor.UpdateActivatedProcessor(CancellationTokenSource);

                    RaisePropertyChangedEvent("ActivatedDiscoveredProcessorCount");
                }
                catch (Exception exception)
                {
                    Log.LogError(exception);
                }
            }), DispatcherPriority.Normal);
        }

        private void UpdateProcessorsInClaimingState(DiscoveredProcessorModelView discoveredProcessor)
        {
            // Picks the first non-activated processor of the selected system whose claim is in
            // progress for this MAC, links it to the discovered entry both ways and copies its
            // status.
            ProcessorModelView processor = SelectedProcessorSystem.ProcessorModelViewCollection.FirstOrDefault(p => !p.IsActivated && p.IsClaimingInProgressWithMacAddress(discoveredProcessor.MacAddress));
            if (processor != null)
            {
                processor.SetDiscoveredProcessorForClaiming(discoveredProcessor);
                discoveredProcessor.SetUpdatingState(processor.Status);
            }
        }

        protected void RemoveDiscoveredProcessor(Dictionary<TxtRecordFields, string> txtRecord)
        {
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Lost events are matched by service name rather than by MAC address. Unknown
                    // names are ignored.
                    DiscoveredProcessorModelView discoveredProcessor = DiscoveredProcessorModelViewCollection.FirstOrDefault(processor => processor.ServiceName == txtRecord[TxtRecordFields.SERVICENAME]);

                    if (discoveredProcessor != null)
                    {
                        // The entry is removed before OnProcessorRemovedFromNetwork runs, so any
                        // reselection can only pick a remaining entry.
                        DiscoveredProcessorModelViewCollection.Remove(discoveredProcessor);

                        Log.LogInformation("Discovered processor removed | MACAddress: {MacAddress} | IPAddress {IPAddress} | Service Name: {ServiceName}",
                            discoveredProcessor.MacAddress, discoveredProcessor.IPAddress, discoveredProcessor.ServiceName);

                        OnProcessorRemovedFromNetwork(discoveredProcessor);
                        RaisePropertyChangedEvent("ActivatedDiscoveredProcessorCount");
                    }
                }), DispatcherPriority.Normal);
        }


        /// <summary>
        /// Called when the discovered processor is going to be removed.
        /// </summary>
        private void OnProcessorRemovedFromNetwork(DiscoveredProcessorModelView processorRemoved)
        {
            // Only removing the selected device changes the selection: the first remaining entry
            // is selected, or the selection is cleared if the list is empty.
            if (SelectedDevice != null && processorRemoved == SelectedDevice)
            {
                if (DiscoveredProcessorModelViewCollection.Any())
                {
                    SelectDiscoveredProcessor(DiscoveredProcessorModelViewCollection.First());
                }
                else
                {
                    SelectDiscoveredProcessor(null);
                }
            }

            // The removed entry's link to its activated processor is always cleared.
            processorRemoved.ActivatedProcessorModelView = null;
        }

        #endregion
        #region Logging

        /// <summary>
        /// A static expression-bodied property that returns the shared logger for this type on each
        /// access.
        /// </summary>
        private static ILogger<ActivateProcessorsLeftViewModel> Log => BelridorLogging<ActivateProcessorsLeftViewModel>.Log;

        #endregion
    }
}
