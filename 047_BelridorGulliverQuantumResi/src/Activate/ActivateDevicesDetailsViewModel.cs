/*
 * Drives activation of the devices on one selected link: it tracks which link, processor and
 * processor system are selected, puts the link's processor into addressing mode, and then
 * activates or deactivates devices one at a time. Selection events fill the device dictionary,
 * repeater counts and the first unactivated device. UI communication events start or leave
 * addressing mode, change the activation mode and request Q96 next, previous or stop-wiggle
 * commands. Each request sets currentAddressingCommandMode and deviceCommandSentFor before it goes
 * out, so that HandleReceivedCommand, LeapCommandReceived and AddressingModeTimeOutHandler can
 * route the reply or timeout to the matching handler. Those handlers then update device status,
 * publish progress and either send the next device from sortedListOnDeviceFamilyType or end the
 * cycle.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This class represents the view in Quantum that lists the devices in a Link. Take note that the data contained is cached and
    /// it refreshed periodically only when this TAB is activated.
    /// </summary>
    [BelridorLogging]
    public class ActivateDevicesDetailsViewModel : ActivateDevicesDetailsBase, Services.Core.LAPFramework.ILeapCommandReceiver
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Wait window for the enter-addressing reply on links that are not H48.
        /// OnEnterAddressingModeOnLink arms AddressingModeWaitTimer with it (65 s) once the manager
        /// reports that the enter command was sent.
        /// </summary>
        private readonly int EnterAddressingTimeOutInMilliSecond = 65000;
        /// <summary>
        /// Despite the name, this 25 s window arms AddressingModeWaitTimer for exit, assign and
        /// unassign commands alike. Expiry lands in AddressingModeTimeOutHandler, which branches on
        /// currentAddressingCommandMode.
        /// </summary>
        private readonly int ExitAddressingTimeOutInMilliSecond = 25000;
        private const int StartQSDeviceIdentifyTimeOutInMilliSeconds = 3000;
        private const int StartRFDeviceIdentifyTimeOutInMilliSeconds = 10000;
        /// <summary>
        /// Longer enter-addressing window (240 s) that OnEnterAddressingModeOnLink uses instead of
        /// the 65 s value when the selected link is an H48 link.
        /// </summary>
        private const int H48Q96EnterAddressingTimeoutInMilliSeconds = 240000;
        /// <summary>
        /// One-shot window (3 s) for a Q96 next or previous device request. When it runs out,
        /// HandleNextQ96DeviceRequestTimeout reports the interface as not responding.
        /// </summary>
        private const int Q96NextDeviceTimeOutInMilliSeconds = 3000;
        /// <summary>
        /// Interval of rfDeviceButtonPressCommandWaitTimer, which HandleReceivedCommand creates the
        /// first time a device-present reply arrives in CW or RF detection mode.
        /// </summary>
        private const int rfDeviceButtonPressTimeOutInMilliSeconds = 5000;
        /// <summary>
        /// Parameter key whose value HandleEnterAddressingModeCommandResponse reads as text and
        /// passes on when the link reports panic mode.
        /// </summary>
        private const ParameterTypeInIncomingCommandParametersDictionary incomingCommandData = ParameterTypeInIncomingCommandParametersDictionary.ProcessorID;
        /// <summary>
        /// Static, so a single signal object is shared by every instance of this view model.
        /// </summary>
        internal static AutoResetEvent AutoEvent = new AutoResetEvent(false);
        /// <summary>
        /// Backing field of SelectedModelView. It may hold a link node, area, processor or
        /// enclosure, so code that needs a link must cast it and check.
        /// </summary>
        private DomainObjectModelViewBase selectedModelView;
        /// <summary>
        /// Central routing state. Every outgoing request sets it first, and the reply and timeout
        /// handlers switch on it. After a reply is handled it usually returns to a detection mode
        /// chosen by GetCurrentAddressingCommandMode. A wrong value here sends a reply to the wrong
        /// handler; HandleReceivedCommand shows "Unrecognized command" for values it has no case
        /// for.
        /// </summary>
        private CurrentAddressingCommandMode currentAddressingCommandMode;
        /// <summary>
        /// Device whose assign, unassign or device-present request is outstanding. It is not
        /// cleared after the reply, so it still names the last device until the next request
        /// replaces it.
        /// </summary>
        private DeviceModelViewBase deviceCommandSentFor;

        /// <summary>
        /// Timer to time out a next/previous Q96 device request.
        /// </summary>
        private System.Threading.Timer nextPrevDeviceRequestTimer;
        /// <summary>
        /// True only when the current selection is a link node whose own IsRFLink is set. An area,
        /// processor, enclosure or empty selection fails the pattern match and yields false.
        /// </summary>
        public bool IsRFLink
        {
            get
            {
                return ((SelectedModelView as LinkNodeModelView) is LinkNodeModelView linkMV && linkMV.IsRFLink) ? true : false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the selected link IsSeeTouchQSLink.
        /// </summary>
        public bool IsQSLink
        {
            get
            {
                // Same pattern as IsRFLink, but tests the link type with IsQSOrMyRoomPlusQSLink,
                // so both QS and MyRoom-plus QS links count.
                return ((SelectedModelView as LinkNodeModelView) is LinkNodeModelView linkMV && linkMV.LinkType.IsQSOrMyRoomPlusQSLink()) ? true : false;
            }
        }
        /// <summary>
        /// Reads selectedLinkNodeModelView rather than SelectedModelView. That field is set in
        /// OnObjectSelected only for QS, CCA-connection and V3 links, so the value reflects the
        /// last supported link chosen.
        /// </summary>
        public bool IsCCAChannelSelectionAllowed
        {
            get
            {
                return selectedLinkNodeModelView.IsCcaLink;
            }
        }
        /// <summary>
        /// Called from the base class. It broadcasts the current canProceedAnyway flag together
        /// with the CanProceedWithoutActivatingAllRepeater state, so other views can offer or
        /// withhold the proceed-anyway option.
        /// </summary>
        protected override void PublishEventToProceedWithoutActivatingAllRepeater()
        {
            var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, ActivationState.CanProceedWithoutActivatingAllRepeater, canProceedAnyway);
            EventMessenger.PublishUICommunicationEvent(commArgs);
        }
        /// <summary>
        /// Read-only view of totalRepeatersCount, which ProceedWithActivation recomputes each time
        /// activation starts.
        /// </summary>
        internal int TotalRepeatersCount
        {
            get { return totalRepeatersCount; }
        }

        /// <summary>
        /// Gets the list of filtered H48 Action nodes which are device nodes
        /// </summary>
        public List<LinkNodeModelView> DevicesNodesOnH48Link
        {
            get
            {
                // Builds a fresh list on every read from the link the selected node is assigned
                // to, so each caller gets its own snapshot. The items are the same node instances,
                // which is why IndexOf in SendNextDeviceForActivation still finds them. The getter
                // assumes a link node is selected.
                return (SelectedModelView as LinkNodeModelView).LinkAssignedTo.AssignedDeviceNodesOnH48Q96Link.ToList();
            }
        }

        /// <summary>
        /// Raises change notifications only on a real change. It also raises the derived link-type
        /// and H48 list properties, because their getters all read this value.
        /// </summary>
        public override DomainObjectModelViewBase SelectedModelView
        {
            get { return selectedModelView; }
            protected set
            {
                if (selectedModelView != value)
                {
                    selectedModelView = value;
                    RaisePropertyChangedEvent(nameof(SelectedModelView));
                    RaisePropertyChangedEvent(nameof(IsH48Link));
                    RaisePropertyChangedEvent(nameof(IsRFLink));
                    RaisePropertyChangedEvent(nameof(DevicesNodesOnH48Link));
                    RaisePropertyChangedEvent(nameof(IsQSLink));
                }
            }
        }
        /// <summary>
        /// Backing field of SelectedActivationMode. Several methods read this field directly
        /// instead of the property.
        /// </summary>
        private ActivationMode selectedActivationMode;
        /// <summary>
        /// Set only from OnSelectedActivationModeChanged. HideActionColumn is re-raised with it
        /// because that getter depends on the mode.
        /// </summary>
        public ActivationMode SelectedActivationMode
        {
            get { return selectedActivationMode; }
            private set
            {
                if (selectedActivationMode != value)
                {
                    selectedActivationMode = value;
                    RaisePropertyChangedEvent(nameof(SelectedActivationMode));
                    RaisePropertyChangedEvent(nameof(HideActionColumn));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether to hide Action Column.
        /// </summary>
        public bool HideActionColumn
        {
            get
            {
                // The action column is shown only while in addressing mode and in button-press, PC
                // or next/previous mode. Typed-in serial numbers, mobile app mode, or not being in
                // addressing mode all hide it.
                if (IsInAddressingMode)
                {
                    if (IsInButtonPressActivationMode() || selectedActivationMode == ActivationMode.UsingPC || selectedActivationMode == ActivationMode.UsingNextPrevious)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Backing field of IsCurrentlyInActivationCycle. It is true from the moment a request for
        /// a device is sent until its reply, error or batch end clears it.
        /// </summary>
        private bool isCurrentlyInActivationCycle;

        /// <summary>
        /// Gets or sets a value indicating whether it is currently in activation cycle
        /// </summary>
        public bool IsCurrentlyInActivationCycle
        {
            get { return isCurrentlyInActivationCycle; }
            set
            {
                // Each real change is published as a bool on the ActivationEvents channel under
                // the details-view context. OnActivationEvents in this class listens only for the
                // ActivateDevices context, so these publications do not come back to it.
                if (isCurrentlyInActivationCycle != value)
                {
                    isCurrentlyInActivationCycle = value;
                    var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, isCurrentlyInActivationCycle);
                    EventMessenger.PublishUICommunicationEvent(commArgs);
                }
            }
        }
        /// <summary>
        /// Backing field of SelectedLinkModelView. The property setter moves the property-change
        /// listener onto whichever link is stored here.
        /// </summary>
        private LinkModelView selectedLink;

        /// <summary>
        /// Gets or sets the selected Link model view.
        /// </summary>
        public LinkModelView SelectedLinkModelView
        {
            get
            {
                return selectedLink;
            }

            set
            {
                // The listener is detached from the old link before the swap. Without this,
                // changes on a previously selected link would still raise SubnetAddress and
                // SystemRFChannel here.
                if (selectedLink != null)
                {
                    RemovePropertyChangeListener(selectedLink, SelectedLinkModelView_PropertyChanged);
                }

                var previousLink = selectedLink;
                selectedLink = value;

                if (selectedLink != null)
                {
                    // The listener is attached even when the same link is assigned again. The
                    // remove call above keeps it from being registered twice.
                    AddPropertyChangeListener(selectedLink, SelectedLinkModelView_PropertyChanged);
                }

                // OnSelectedLinkChanged, and with it the CCA channel check, runs only when the
                // reference actually differs.
                if (selectedLink != previousLink)
                {
                    OnSelectedLinkChanged();
                }
            }
        }

        private void OnSelectedLinkChanged()
        {
            // Runs the check only for the details-view context and only for CCA links that already
            // have a channel. It collects the devices that cannot use that channel and shows one
            // error listing their paths, one per line. The dialog is posted to the UI thread
            // without waiting.
            if (UIContext == QuantumResiUIContext.ActivateDevicesDetailsView)
            {
                if (SelectedLinkModelView?.LinkType.IsCCALink() == true)
                {
                    if (SelectedLinkModelView.SystemRFChannel is byte selectedChannel)
                    {
                        // The link is fetched as a domain object by the model view's Id, because
                        // the channel provider works on the domain link.
                        IEnumerable<DomainDeviceBase> deviceIncompatibleWithChannel = CcaDefaultChannelProvider.GetDevicesIncompatibleWithChannel(Link.Fetch(SelectedLinkModelView.Id), selectedChannel);

                        if (deviceIncompatibleWithChannel.Any())
                        {
                            string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ClearConnectChannelIsNotSupportedOnDevice, selectedChannel, string.Join(Environment.NewLine, deviceIncompatibleWithChannel.Select(d => d.Path.FullPathWithoutRootAreaAndProcessorSystemName)));
                            RunOnUIThreadAsync(()=> MessageDialogService.ShowError(errorMessage));
                        }
                    }
                }
            }
        }

        public ushort? SubnetAddress
        {
            get { return SelectedLinkModelView?.SubnetAddress; }

            set
            {
                // Returns early on an equal value, so rebinding the same subnet does not open the
                // confirmation dialog. The change is announced after TryUpdatingSubnetMask in
                // every case, so a declined or rejected value is re-read from the link.
                if (Nullable.Equals(SubnetAddress, value) == false)
                {
                    TryUpdatingSubnetMask(value);
                    RaisePropertyChangedEventAsync(nameof(SubnetAddress));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected Link model view.
        /// </summary>
        public byte? SystemRFChannel
        {
            get
            {
                return SelectedLinkModelView?.SystemRFChannel;
            }

            set
            {
                // A null value is ignored. When the user declines or validation fails, the
                // property change is raised so the binding re-reads the link's unchanged channel
                // and the display reverts. On success TryUpdatingSystemRFChannel raises the change
                // itself.
                if (value.HasValue && !TryUpdatingSystemRFChannel(value))
                {
                    RaisePropertyChangedEventAsync(nameof(SystemRFChannel));
                }
            }
        }

        /// <summary>
        /// Gets Refresh Device Connected State
        /// </summary>
        public ICommand RefreshConnectedDeviceStates { get; private set; }

        /// <summary>
        /// Initializes this instance. This method is called after the constructor.
        /// </summary>
        public override void Initialize()
        {
            // Sets the first-entry flag after base initialization and listens to the countdown
            // timer, whose property changes are handled by CountDownTimer_PropertyChanged.
            base.Initialize();
            isEnteringActivationForTheFirstTime = true;
            AddPropertyChangeListener(CountDownTimer, CountDownTimer_PropertyChanged);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A link-node change while addressing is active leads to saving and leaving addressing
            // mode; see OnSelectedNodeChanging.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedNodeChanging, QuantumResiUICommunicationType.LinkNodeChanged);
            // The filter lets the handler run only when the action selector moves to something
            // other than ActivateDevices.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, (args) => !args.Data.Equals(ActivateAction.ActivateDevices));
            // Activation events and data-sync requests are accepted only from the ActivateDevices
            // context. Events this class publishes under the details-view context are therefore
            // not routed back here.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents, args => args.UIContext == QuantumResiUIContext.ActivateDevices);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SyncActivationData, QuantumResiUICommunicationType.StartActivationDataSync, args => args.UIContext == QuantumResiUIContext.ActivateDevices);
        }

        /// <summary>
        /// Called when model view is de selected.
        /// </summary>
        /// <param name="eventArguments">Event arguments.</param>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);

            // Clears the selection only for the same four model-view types that OnObjectSelected
            // accepts. selectedLinkNodeModelView, processorModelView and the selected link keep
            // their last values.
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateDevices &&
                (eventArguments.Data is LinkNodeModelView ||
                eventArguments.Data is AreaModelView ||
                eventArguments.Data is ProcessorModelView ||
                eventArguments.Data is EnclosureModelView))
            {
                SelectedModelView = null;
            }
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command's parameter is ignored. RefreshDeviceConnectedState always queries every
            // device on selectedLinkNodeModelView.
            RefreshConnectedDeviceStates = new DelegateCommand<object>(RefreshDeviceConnectedState);
        }

        /// <summary>
        /// Requests the device present command.
        /// </summary>
        /// <param name="deviceModelViewBase">Device model view base.</param>
        protected override bool RequestDevicePresentCommand(DeviceModelViewBase deviceModelViewBase)
        {
            // Returns false without a message when another addressing command is still in
            // progress, and shows a comm error when the manager refuses the request. On success it
            // marks the device Activating and starts a one-shot timer. The answer then arrives
            // through DeviceHeardReceived or UpdateDisplayOnDeviceIdentified, or through
            // HandleDevicePresentRequestTimeout. All three paths end in
            // HandleDevicePresentRequestResponse.
            bool retVal = false;
            uint serialNumber = deviceModelViewBase.SerialNumber;

            if (IsAnyOtherCommandInProgress() == false)
            {
                if (!CcaDeviceActivationManagerInstance.RequestDevicePresentStatus(selectedLinkNodeModelView, serialNumber, this))
                {
                    ShowCommErrorMessageBox(deviceModelViewBase.Name);
                }
                else
                {
                    IsWaitingForResponse = true;
                    IsCurrentlyInActivationCycle = true;
                    // This flag makes LeapCommandReceived accept a DeviceHeard response regardless
                    // of discovery mechanism. It also sends the heard device into
                    // HandleDevicePresentRequestResponse instead of the button-press path.
                    isWaitingForDeviceHeardEvent = true;
                    deviceModelViewBase.DeviceStatus = DeviceActivationStates.Activating;

                    // Timeout.Infinite as the period makes the timer fire once. The serial number
                    // travels as the timer state and is unboxed in the callback, which runs on a
                    // thread-pool thread.
                    devicePresentRequestTimer = new Timer(HandleDevicePresentRequestTimeout, serialNumber, DevicePresentRequestTimeOutInMilliSeconds, Timeout.Infinite);
                    deviceCommandSentFor = deviceModelViewBase;
                    retVal = true;
                }
            }

            return retVal;
        }

        private void SelectedLinkModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only the subnet and channel properties of the link are relayed. Other link property
            // changes are ignored here.
            switch (e.Value.PropertyName)
            {
                case nameof(SubnetAddress):
                    RaisePropertyChangedEventAsync(nameof(SubnetAddress));
                    break;

                case nameof(SystemRFChannel):
                    RaisePropertyChangedEventAsync(nameof(SystemRFChannel));
                    break;
            }
        }

        /// <summary>
        /// Called when model view is selected.
        /// </summary>
        /// <param name="eventArguments">Event arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Accepts a link node, area, processor or enclosure selected in the ActivateDevices
            // context. A device model view selected in that context skips this block and is
            // handled by the separate check further down.
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateDevices &&
                (eventArguments.Data is LinkNodeModelView ||
                eventArguments.Data is AreaModelView ||
                eventArguments.Data is ProcessorModelView ||
                eventArguments.Data is EnclosureModelView))
            {
                SelectedModelView = eventArguments.Data as DomainObjectModelViewBase;

                // Only QS or MyRoom-plus QS, CCA-connection and V3 link nodes become the working
                // link. Any other selection clears the working link and processor.
                if (SelectedModelView is LinkNodeModelView &&
                    (((LinkNodeModelView)SelectedModelView).LinkType.IsQSOrMyRoomPlusQSLink() ||
                    ((LinkNodeModelView)SelectedModelView).LinkType.IsCcaLinkConnection() ||
                    ((LinkNodeModelView)SelectedModelView).LinkType == LinkType.BelridorAdvantageV3Link))
                {
                    // selectedLinkNodeModelView has to be set before the following calls.
                    // SetFirstUnActivatedDevice and the repeater and dictionary refresh both read
                    // it to choose between the H48 and filtered device lists.
                    selectedLinkNodeModelView = (LinkNodeModelView)SelectedModelView;
                    SelectedLinkModelView = selectedLinkNodeModelView.LinkAssignedTo;
                    // The processor is the link node's parent in the model tree.
                    // SaveAndTransferProject, the ping, and the Q96 requests all use it later.
                    processorModelView = (((DomainObjectModelViewBase)selectedLinkNodeModelView).ParentModelView as ProcessorModelView);
                    SetSelectedProcessorSystemModelView(processorModelView.AssignedProcessorSystemModelView);
                    // Selection is reset to the first unactivated device, and the device
                    // dictionary is rebuilt from scratch (true) for the newly chosen link.
                    ShowUnactivatedDevicesOrBallasts = false;
                    SetFirstUnActivatedDevice();
                    UpdateDevicesDictionaryAndRepeaterCount(true);
                }
                else
                {
                    // The previous link id and type are logged only when a link had been chosen
                    // before this unsupported selection.
                    if (selectedLinkNodeModelView != null)
                    {
                        string strProcessor = "ProcessorModelview is set to null for link ID " + ((DomainObjectModelViewBase)selectedLinkNodeModelView).Id.ToString() + " :: Selected Link type " + selectedLinkNodeModelView.LinkType.ToString();
                        Log.LogInformation("{MessageDetails}", strProcessor);
                    }
                    selectedLinkNodeModelView = null;
                    processorModelView = null;
                }
                // Raised asynchronously, so bindings pick up the new link, subnet and channel
                // after this handler returns.
                RaisePropertyChangedEventAsync(nameof(SelectedLinkModelView));
                RaisePropertyChangedEventAsync(nameof(SubnetAddress));
                RaisePropertyChangedEventAsync(nameof(SystemRFChannel));
            }
            else if (eventArguments.UIContext == UIContext.Application)
            {
                // Selecting the Activate main tab in the application context refreshes the H48
                // list binding and the device dictionary through OnActivateTabSelected.
                ApplicationMainTab tabName = eventArguments.Data as ApplicationMainTab;
                if (tabName != null && tabName == ApplicationMainTab.Activate)
                {
                    this.OnActivateTabSelected(eventArguments);
                }
            }
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateDevices)
            {
                // A device chosen in the device list makes its own link node the SelectedDevice,
                // so later activation targets that node.
                DeviceModelViewBase deviceModelView = eventArguments.Data as DeviceModelViewBase;
                if (deviceModelView != null)
                {
                    this.SelectedDevice = deviceModelView.LinkNodeResponsibleForLinkAssignment;
                }

            }
        }

        /// <summary>
        /// Backing field of SelectedProcessorSystemModelView. SetSelectedProcessorSystemModelView
        /// compares against it to skip repeated version queries.
        /// </summary>
        private ProcessorSystemModelView selectedLinkAssignedToProcessorSystem;

        /// <summary>
        /// Gets or sets the selected ProcessorSystemModelView.
        /// </summary>
        private ProcessorSystemModelView SelectedProcessorSystemModelView
        {
            get { return this.selectedLinkAssignedToProcessorSystem; }

            set
            {
                this.selectedLinkAssignedToProcessorSystem = value;
            }
        }

        /// <summary>
        /// Sets the selected ProcessorSystemModelView.
        /// </summary>
        /// <param name="newProcessorSystemModelView">ProcessorSystem Model View.</param>
        private void SetSelectedProcessorSystemModelView(ProcessorSystemModelView newProcessorSystemModelView)
        {
            // A null system is ignored. The IPL version query runs as a background task only when
            // the system's Id differs from the stored one, so choosing another link on the same
            // processor system does not query again.
            if (newProcessorSystemModelView != null)
            {
                if (SelectedProcessorSystemModelView == null || SelectedProcessorSystemModelView.Id != newProcessorSystemModelView.Id)
                {
                    this.selectedLinkAssignedToProcessorSystem = newProcessorSystemModelView;
                    var processorSystem = new List<ProcessorSystem>();
                    processorSystem.Add(this.SelectedProcessorSystemModelView.ProcessorSystem);
                    this.StartTask(() =>
                    {
                        // The task observes the shared cancellationToken, so cancelling that token
                        // also stops this version update.
                        return ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsAsync(processorSystem, this.cancellationToken.Token);
                    }, this.cancellationToken);
                }
            }
        }

        /// <summary>
        /// Updates the number of devices and repeaters on link
        /// </summary>
        /// <param name="resetDevicesDictionary">Flag to indicate if devices dictionary has to be reset</param>
        private void UpdateDevicesDictionaryAndRepeaterCount(bool resetDevicesDictionary)
        {
            // On RF links it counts activated repeaters with a non-zero serial and adds the
            // repeaters the processor reports. For example, 2 such repeaters on the link plus 1
            // from the processor gives ActivatedRepeaterCount 3. With true it also clears and
            // refills the device dictionary.
            if (IsRFLink)
            {
                int repeaterCount = 0;
                // The count is assigned directly, so it replaces the running value that
                // WiggleNextDevice and the deactivation handlers adjust by one.
                repeaterCount = this.DeviceNodesOnAssignedLinkFiltered.Count(p =>
                    {
                        return p.DeviceModelView is DeviceModelViewBase deviceModelViewBase &&
                        deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater &&
                        deviceModelViewBase.SerialNumber != 0 && deviceModelViewBase.IsActivated;
                    });

                if (processorModelView != null)
                {
                    repeaterCount += processorModelView.GetActivedRepeatersCountOnJanusProcessor();
                }

                this.ActivatedRepeaterCount = repeaterCount;
            }

            if (resetDevicesDictionary)
            {
                InitializeDevicesDictionary();
                UpdateDevicesDictionary();
            }
        }

        /// <summary>
        /// Updates the devices dictionary
        /// </summary>
        private void UpdateDevicesDictionary()
        {
            // Fills devicesDictionary with device and serial pairs from the H48 list or the
            // filtered list. Dictionary.Add throws on a duplicate key, so callers clear it through
            // InitializeDevicesDictionary first, as both call sites here do.
            if (this.selectedLinkNodeModelView == null)
            {
                return;
            }

            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                if (this.DevicesNodesOnH48Link != null)
                {
                    foreach (LinkNodeModelView linkNode in this.DevicesNodesOnH48Link)
                    {
                        this.devicesDictionary.Add(linkNode.DeviceModelView, linkNode.DeviceModelView.SerialNumber);
                    }
                }
            }
            else
            {
                if (this.DeviceNodesOnAssignedLinkFiltered != null)
                {
                    foreach (LinkNodeModelView linkNode in this.DeviceNodesOnAssignedLinkFiltered)
                    {
                        this.devicesDictionary.Add(linkNode.DeviceModelView, linkNode.DeviceModelView.SerialNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Called when activation events are received.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Routes by the shape of the payload: a bare ActivationState, an object array starting
            // with an ActivationState, an ActivationMode, an ActivationSection, an object array of
            // command mode and incoming command, or a bool. The array case whose first element is
            // an ActivationState is tested before the command-mode array case.
            if (args.Data is ActivationState)
            {
                ActivationState activationState = (ActivationState)args.Data;
                switch (activationState)
                {
                    case ActivationState.EnteringAddressingMode:
                        {
                            // EnteringAddressingMode starts the save, transfer and ping sequence
                            // in OnStartActivation. The enter command itself is sent only when
                            // that sequence succeeds.
                            OnStartActivation(args);
                            break;
                        }

                    case ActivationState.ExitingAddressingModeCorrectly:
                        {
                            OnCorrectlyExitingActivation(args);
                            break;
                        }

                    // These two states need no handling here and are consumed without effect.
                    case ActivationState.ExitingAddressingModeForcefully:
                    case ActivationState.AddressingModeEntered:
                        {
                            break;
                        }

                    case ActivationState.RetryActivation:
                        {
                            OnRetryingActivation(args);
                            break;
                        }

                    case ActivationState.AddressingModeExited:
                        {
                            // AddressingModeExited arriving here leads to the timeout reset and an
                            // information message; see the note on OnRFLinkExittedOnTimeout.
                            OnRFLinkExittedOnTimeout(args);
                            break;
                        }
                }
            }
            else if (args.Data is object[] && (args.Data as object[])[0] is ActivationState)
            {
                // The array carries the wiggle request in element 0 and the interface number as a
                // uint in element 1. The Send methods read that second element.
                switch ((ActivationState)(args.Data as object[])[0])
                {
                    case ActivationState.WigglePreviousQEDShade:
                        {
                            this.SendRequestPreviousQ96DeviceCommand(args);
                            break;
                        }

                    case ActivationState.WiggleNextQEDShade:
                        {
                            this.SendRequestNextQ96DeviceCommand(args);
                            break;
                        }

                    case ActivationState.StopQEDShadeWiggling:
                        {
                            this.SendRequestStopQ96DeviceWigglingCommand(args);
                            break;
                        }
                }
            }
            else if (args.Data is ActivationMode)
            {
                OnSelectedActivationModeChanged(args);
            }
            else if (args.Data is ActivationSection)
            {
                OnCurrentActivationSectionChanged(args);
            }
            else if (args.Data is object[] && (args.Data as object[])[0] is CurrentAddressingCommandMode && (args.Data as object[])[1] is IncomingCommandValue)
            {
                OnIncomingCommandReceived(args);
            }
            else if (args.Data is bool)
            {
                // A bool payload is routed to OnCommandSent.
                OnCommandSent(args);
            }
        }

        /// <summary>
        /// Called when on start activation.
        /// </summary>
        /// <param name="args">Communication Event args.</param>
        private void OnStartActivation(UICommunicationEventArgs args)
        {
            // Runs only when online and the processor is activated. Quantum Resi, RadioRA 3 or a
            // ClearConnect Type X link save and transfer the whole project first, while Quantum or
            // MyRoom products use their own transfer. Any other product skips the transfer and
            // proceeds. Activation continues only when the chosen transfer returns true.
            if (IsCommunicationModeOnline() && IsProcessorActivated(processorModelView))
            {
                bool isProceed = true;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || this.SelectedLinkModelView.LinkType == LinkType.ClearConnectTypeXLink)
                    isProceed = SaveAndTransferProject(processorModelView);
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    isProceed = SaveAndTransferQuantumOrMyRoomProject((ProcessorModelView)this.processorModelView);
                if (isProceed)
                    ProceedWithActivation();
            }
        }

        /// <summary>
        /// Starts the activation.
        /// </summary>
        protected override void StartActivation()
        {
            // A CCA precondition for the chosen mode gates the enter command. When it fails, the
            // display takes the addressing error path and no command is sent.
            if (CanProceedForCcaLinkActivation(selectedActivationMode))
            {
                StartLinkActivation();
            }
            else
            {
                UpdateDisplayOnAddressingModeError();
            }
        }

        /// <summary>
        /// Gets devices nodes on H48 Link.
        /// </summary>
        /// <param name="serialNumber">Serial number of device.</param>
        /// <returns>Link node model views.</returns>
        protected override List<LinkNodeModelView> GetDevicesNodesOnH48Link(uint serialNumber)
        {
            // Returns only activated nodes on the H48 list whose device carries the given serial.
            return this.DevicesNodesOnH48Link.Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated).ToList();
        }

        /// <summary>
        /// Disposes timer and stop waiting for response.
        /// </summary>
        protected override void DisposeTimerAndStopWaitingForResponse()
        {
            // The base timers are disposed first, then the device-present and Q96 next/previous
            // timers. Each field is set to null, so a second call does nothing. The RF
            // button-press timer is not touched here; ExitActivation stops it.
            base.DisposeTimerAndStopWaitingForResponse();
            if (this.devicePresentRequestTimer != null)
            {
                this.devicePresentRequestTimer.Dispose();
                this.devicePresentRequestTimer = null;
            }

            if (this.nextPrevDeviceRequestTimer != null)
            {
                this.nextPrevDeviceRequestTimer.Dispose();
                this.nextPrevDeviceRequestTimer = null;
            }
        }

        /// <summary>
        /// Checks whether OS upgrade is needed or not
        /// </summary>
        /// <param name="processorModelView">Processor model View</param>
        /// <returns>return true when OS upgrade is not avaiable or when its successfull</returns>
        protected override bool PingAndUpgradeOSIfNeeded(ProcessorModelView processorModelView)
        {
            // Outside test mode, communication clients of all activated processors in the system
            // are removed in parallel before pinging. For a LEAP link a responding processor
            // returns true even when its client is missing; in that case
            // IsOSUpgradeDoneSuccessfully is false, and ProceedWithActivation then takes the error
            // path. A non-responding processor cancels activation and returns false.
            if (!UtilityFunctions.IsInTestMode)
            {
                Parallel.ForEach(processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated), proc =>
                {
                    proc.RemoveCommunicationClient();
                });
            }

            // The feature flag alone triggers the ping, but the result is used only inside the
            // SupportLeap branch. A non-LEAP link always falls through to the base implementation.
            bool isLeapEnabled = this.selectedLinkNodeModelView.SupportLeap || FeatureFlagType.DisableSecureChannel.IsFeatureFlagEnabled();
            // Defaults to NotResponding, so a LEAP link is treated as not responding unless the
            // ping above replaces this value.
            ProcessorsResponse processorsResponse = new ProcessorsResponse(DeviceResponseStateEnum.NotResponding);
            if (isLeapEnabled)
            {
                processorsResponse = PingSelectedSystems(processorModelView.AssignedProcessorSystemModelView, isLeapEnabled: isLeapEnabled);
            }

            if (this.selectedLinkNodeModelView.SupportLeap)
            {
                this.textValidatingProcessors = VisualIdManager.GetManager().GetString(I18NStringKey.VID_ActivationWizard_ValidateProcessorPage_ValidatingProcessors);
                this.overallProcessorCommunicationMessage = this.LogMajorActivity(this.textValidatingProcessors, 0, string.Empty);

                if (processorsResponse.ProcessorResponseStateEnum == DeviceResponseStateEnum.Responding)
                {
                    // Counted only when the processor responded, before its status and the OS
                    // upgrade flag are refreshed.
                    this.totalNumberOfProcessors++;
                    this.UpdateProcessorCommunicationStatus(processorModelView);
                    this.isOSUpgradeRequired = this.IsOSUpgradeAvailable;
                    this.IsOSUpgradeDoneSuccessfully = true;

                    if (!processorModelView.DoesCommunicationClientExist)
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.VID_Activation_Leap_CommunicationFailure));
                        Log.LogInformation("Selected Processor did not Respond");
                        this.IsOSUpgradeDoneSuccessfully = false;
                    }
                    else if (this.isOSUpgradeRequired)
                    {
                        // When an upgrade is available, a modal dialog is shown and the method
                        // still returns true afterwards.
                        DialogHandle dialogHandle = base.PrepareDialog("ProcessorsOSUpgradeKey");
                        ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.VID_ActivationWizard_ValidateProcessor_OSUpgradeMessage));
                    }

                    return true;
                }
                else
                {
                    NotifyAndCancelActivation(processorModelView);
                    return false;
                }
            }

            return base.PingAndUpgradeOSIfNeeded(processorModelView);
        }

        private ProcessorsResponse PingSelectedSystems(ProcessorSystemModelView processorSystem, bool isLeapEnabled)
        {
            // Only activated processors of the system are pinged; inactive ones never affect the
            // result.
            return ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(processorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated), isLeapEnabled);
        }

        /// <summary>
        /// Is processor responding
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <returns>true if is responding</returns>
        internal override bool IsResponding(ProcessorModelView processor)
        {
            bool responding = false;

            // On LEAP links a processor counts as responding exactly when it holds a communication
            // client, which PingAndUpgradeOSIfNeeded removes and the ping restores.
            if (this.selectedLinkNodeModelView.SupportLeap)
            {
                responding = processor.DoesCommunicationClientExist;
            }
            else
            {
                responding = base.IsResponding(processor);
            }

            return responding;
        }

        /// <summary>
        /// Proceeds with activation.
        /// </summary>
        protected override void ProceedWithActivation()
        {
            // Counts every repeater on the filtered list whether activated or not, and adds one
            // when the processor is a QuantumRadioPoint. For example, 3 repeaters on a RadioPoint
            // processor give 4. SendNextDeviceForActivation compares ActivatedRepeaterCount
            // against this total to decide when non-repeaters may be activated.
            this.totalRepeatersCount = this.DeviceNodesOnAssignedLinkFiltered.Count(p =>
            {
                return p.DeviceModelView is DeviceModelViewBase deviceModelViewBase &&
                deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater;
            });

            if (this.processorModelView != null && (EnclosureDeviceType)this.processorModelView.DeviceType == EnclosureDeviceType.QuantumRadioPoint)
            {
                this.totalRepeatersCount++;
            }

            // The OS upgrade result from PingAndUpgradeOSIfNeeded decides whether the enter
            // command goes out or the addressing error path runs.
            if (this.IsOSUpgradeDoneSuccessfully)
            {
                this.StartActivation();
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError();
            }
        }

        /// <summary>
        /// Called when correctly exiting activation.
        /// </summary>
        /// <param name="args">Communication Event args.</param>
        private void OnCorrectlyExitingActivation(UICommunicationEventArgs args)
        {
            // Clears the heard-device class shown in the UI before the base exit, so no stale
            // device type remains visible after leaving addressing mode.
            this.HeardDeviceClassType = DeviceClass.Unknown;
            ExitLinkActivation(true, true);
        }

        /// <summary>
        /// Chooses the listening mode to return to after a command finishes. RF links get RF
        /// detection, H48 links get H48 detection, and all others get CW detection. RF is tested
        /// first, so a link that reports both is treated as RF.
        /// </summary>
        private CurrentAddressingCommandMode GetCurrentAddressingCommandMode()
        {
            var command = CurrentAddressingCommandMode.DevicePresentCommandSentForCWDetection;

            if (IsRFLink)
            {
                command = CurrentAddressingCommandMode.DevicePresentCommandSentForRFDetection;
            }
            else if (IsH48Link)
            {
                command = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
            }

            return command;
        }

        /// <summary>
        /// Called when selected Activation Mode is changed.
        /// </summary>
        /// <param name="args">Communication Event args.</param>
        private void OnSelectedActivationModeChanged(UICommunicationEventArgs args)
        {
            // The payload is turned back into ActivationMode through its text form, so an unknown
            // name makes Enum.Parse throw.
            SelectedActivationMode = (ActivationMode)Enum.Parse(typeof(ActivationMode), args.Data.ToString());
            this.HeardDeviceClassType = DeviceClass.Unknown;

            // Outside addressing mode only the mode and heard class change. Inside it,
            // button-press mode hands update control to this instance and sets the detection mode,
            // but only when no device cycle is running.
            if (IsInAddressingMode)
            {
                switch (SelectedActivationMode)
                {
                    case ActivationMode.PressingDeviceButtons:
                        {
                            if (IsCurrentlyInActivationCycle == false)
                            {
                                QSAddressingCommunicationsManager.Instance.ChangeControlToUpdate(this);
                                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                            }

                            break;
                        }

                    case ActivationMode.TypedInSerialNumbers:
                        {
                            // Typed-in serial mode only needs fresh progress numbers; no detection
                            // mode is set.
                            this.PublishActivationProgressData();
                            break;
                        }

                    case ActivationMode.UsingNextPrevious:
                        {
                            // The detection mode is left alone while a cycle is running, so a
                            // reply for the device in flight is still routed to its handler.
                            if (!IsCurrentlyInActivationCycle)
                            {
                                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                            }

                            this.PublishActivationProgressData();
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
        }

        private void OnRFLinkExittedOnTimeout(UICommunicationEventArgs args)
        {
            // This event is raised on a RF Link as we don't get a response for the exit addressing command if the RF Link Times out on its own after 3 minutes.
            this.AutoExitAddressingModeOnTimeout();
        }

        /// <summary>
        /// Called when command is sent.
        /// </summary>
        /// <param name="eventArgs">Communication Event args.</param>
        private void OnCommandSent(UICommunicationEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Called when incoming command is received.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnIncomingCommandReceived(UIEventArgs args)
        {
            // For a next or previous wiggle with a command attached, the heard device is shown
            // through UpdateDisplayOnDeviceIdentified. Any other case, including a missing
            // command, clears the displayed class.
            if (args.Data is object[])
            {
                var commandParameters = args.Data as object[];
                var commandModeReceived = (CurrentAddressingCommandMode)commandParameters[0];

                if (commandModeReceived == CurrentAddressingCommandMode.QEDShadeWigglePrevious ||
                    commandModeReceived == CurrentAddressingCommandMode.QEDShadeWiggleNext)
                {
                    if (commandParameters[1] != null)
                    {
                        var incomingCommand = commandParameters[1] as IncomingCommandValue;
                        this.UpdateDisplayOnDeviceIdentified(incomingCommand);
                    }
                    else
                    {
                        this.HeardDeviceClassType = DeviceClass.Unknown;
                    }
                }
                else
                {
                    this.HeardDeviceClassType = DeviceClass.Unknown;
                }
            }
        }

        /// <summary>
        /// Called when tab is changing.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnTabChanging(UIEventArgs args)
        {
            // Hands the tab change to AskBeforeExitingActivation along with its event arguments.
            this.AskBeforeExitingActivation(args);
        }

        /// <summary>
        /// Called when selected node is changing.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSelectedNodeChanging(UIEventArgs args)
        {
            // Nothing happens unless addressing mode is active. The project is saved first, then
            // the exit command is sent, then WaitTillInAddressingMode is called before the node
            // change continues.
            if (this.IsInAddressingMode)
            {
                if (this.ProjectNeedsSave)
                {
                    this.SaveProject();
                }

                this.ExitActivation();
                this.WaitTillInAddressingMode();
            }
        }

        /// <summary>
        /// Called when activate tab is selected.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnActivateTabSelected(UIEventArgs args)
        {
            // The H48 list notification is raised by string name, so it stays in step with the
            // property name only by hand.
            RaisePropertyChangedEvent("DevicesNodesOnH48Link");
            // Clears and refills the device dictionary and clears the activation logging cache
            // each time the tab is shown.
            InitializeDevicesDictionary();
            UpdateDevicesDictionary();
            ActivateDevicesLogging.Instance.ClearCache();
        }

        /// <summary>
        /// Called when retrying activation.
        /// </summary>
        /// <param name="args">Communication Event args.</param>
        private void OnRetryingActivation(UICommunicationEventArgs args)
        {
            // A retry request from another view restarts the batch over devices that are not yet
            // activated or failed.
            this.RetryActivationOnFailedDevices();
        }

        /// <summary>
        /// Called when Current Activation Section is changed.
        /// </summary>
        /// <param name="args">Communication Event args.</param>
        private void OnCurrentActivationSectionChanged(UICommunicationEventArgs args)
        {
            // A null argument keeps the current section and only reruns the reset below.
            if (args != null)
            {
                CurrentActivationSection = (ActivationSection)args.Data;
            }

            // In the button-press section, or the exit section on an H48 link, the identified
            // device and heard class are cleared. The current device's model view is then
            // republished as selected so other views rebind to it.
            if (CurrentActivationSection == ActivationSection.ButtonPressSection ||
               (this.selectedLinkNodeModelView.IsH48Link && CurrentActivationSection == ActivationSection.ExitActivationSection))
            {
                this.deviceIdentified = null;
                this.HeardDeviceClassType = DeviceClass.Unknown;
                var deviceHeardEventArgs = new UIEventArgs(this.UIContext, this.selectedDevice.DeviceModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(deviceHeardEventArgs);
            }
        }

        /// <summary>
        /// Starts/Stops Identifying the device.
        /// </summary>
        /// <param name="deviceModelViewBase">Device model that should be identified.</param>
        /// <param name="commandMode">Modes at which the address command can be send.</param>
        protected override bool StartStopIdentifyDevice(DeviceModelViewBase deviceModelViewBase, CurrentAddressingCommandMode commandMode)
        {
            // Returns true whenever no response is pending and no other command runs, even when
            // the device has no responsible link node and nothing is sent. The command mode is
            // stored before StartDeviceIdentify, so the reply is routed correctly.
            bool retval = false;
            if (IsWaitingForResponse == false && IsAnyOtherCommandInProgress() == false)
            {
                retval = true;

                currentAddressingCommandMode = commandMode;
                if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment != null)
                {
                    this.StartDeviceIdentify(deviceModelViewBase, commandMode);
                }
            }

            return retval;
        }

        /// <summary>
        /// Checks if serial number is already activated.
        /// </summary>
        /// <returns>Device already activated.</returns>
        protected override ILinkAssignableModelView CheckIfSerialNumberAlreadyActivatedForOtherDevice()
        {
            // Looks up devices on the H48 or filtered list whose serial equals deviceIdentified's
            // serial and returns the first match, whatever its activation state. It returns null
            // when the selection is not a link node or nothing matches. deviceIdentified must
            // already be set.
            ILinkAssignableModelView deviceModelViewBase = null;

            if (this.SelectedModelView != null &&
                this.SelectedModelView is LinkNodeModelView)
            {
                var linkNodeMV = (this.SelectedModelView as LinkNodeModelView);
                List<LinkNodeModelView> linkNodeModelView = new List<LinkNodeModelView>();
                if (linkNodeMV.IsH48Link)
                {
                    linkNodeModelView = this.DevicesNodesOnH48Link.Where(
                       p => p.DeviceModelView.SerialNumber == deviceIdentified.SerialNumberOfDevice).ToList();
                }
                else
                {
                    linkNodeModelView = linkNodeMV.DeviceNodesOnAssignedLinkFiltered.Where(
                        p => p.DeviceModelView.SerialNumber == deviceIdentified.SerialNumberOfDevice).ToList();
                }

                if (linkNodeModelView.Count > 0)
                {
                    deviceModelViewBase = linkNodeModelView[0].DeviceModelView;
                }
            }

            return deviceModelViewBase;
        }

        /// <summary>
        /// Refreshes the connected status of the devices on the selected link
        /// </summary>
        private void RefreshDeviceConnectedState(object parameter)
        {
            // Starts discovery of every device on the link, then sets the mode. Replies are routed
            // to HandleQueryingCurrentQSDevicesOnLinkMode until the last packet arrives.
            CcaDeviceActivationManagerInstance.BeginUnassociatedDeviceDiscovery(this.selectedLinkNodeModelView, this, null, "AllDevices");
            currentAddressingCommandMode = CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode;
        }

        /// <summary>
        /// Gets the link address for devices on H48 Link
        /// </summary>
        /// <param name="linkNodeMV">Link node model view</param>
        /// <returns>Link Address</returns>
        private byte CalculateLinkAddressForDevicesOnH48Link(LinkNodeModelView linkNodeMV)
        {
            // Returns 0 on links that are not H48. On H48 links the bus address, interface number
            // and bus number must all have values, because their .Value is read.
            var linkAddress = (byte)0;

            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                var addressOnBus = (byte)linkNodeMV.AddressOnLinkZeroBased.Value;
                // Packs the values as ((interface << 3 | bus-1) << 3) | address, cut to a byte.
                // For example, interface 1, bus 2, address 4 gives (8|1)=9, 9<<3=72, 72|4=76.
                // UpdateDisplayOnH48DeviceIdentified later recovers bus 2 from 76.
                linkAddress = CalculateLinkAddressFromBusNumberAndInterfaceNumber(linkNodeMV.InterfaceNumber.Value, linkNodeMV.BusNumber.Value, addressOnBus);
            }

            return linkAddress;
        }

        /// <summary>
        /// Gets the link address for QED Shade devices on H48 Link, which is just the address on bus.
        /// </summary>
        /// <param name="linkNodeMV">Link node model view</param>
        /// <returns>Link Address</returns>
        private byte CalculateLinkAddressForQEDShadeOnH48Link(LinkNodeModelView linkNodeMV)
        {
            // Q96 shade interfaces are addressed by the zero-based bus address alone; off H48
            // links the result is 0.
            var linkAddress = (byte)0;

            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                // Taking just the Address on bus
                linkAddress = (byte)linkNodeMV.AddressOnLinkZeroBased.Value;
                return linkAddress;
            }

            return linkAddress;
        }

        /// <summary>
        /// Gets a value indicating the combined 8 bit value that represents the Bus number, Interface number and address on bus
        /// </summary>
        /// <param name="interfaceNumber">Interface number</param>
        /// <param name="busNumber">Bus number</param>
        /// <param name="addressOnBus">Address on the bus</param>
        /// <returns>Link Address</returns>
        private byte CalculateLinkAddressFromBusNumberAndInterfaceNumber(int interfaceNumber, int busNumber, uint addressOnBus)
        {
            // <InterfaceNumberMSB1s (3 bits)><BusNumber – 1 (3 bits)><AddressOnBus (5 bits)>
            return (byte)(((byte)((interfaceNumber << 3 | ((byte)(busNumber - 1))) << 3)) | addressOnBus);
        }

        /// <summary>
        /// Initializes Devices dictionary
        /// </summary>
        private void InitializeDevicesDictionary()
        {
            // Creates the dictionary on first use, then always clears it. Callers refill it
            // through UpdateDevicesDictionary.
            if (this.devicesDictionary == null)
            {
                this.devicesDictionary = new Dictionary<ILinkAssignableModelView, uint>();
            }

            this.devicesDictionary.Clear();
        }

        /// <summary>
        /// Initializes the list of inactive devices
        /// </summary>
        private void InitializeListOfInactiveDevices()
        {
            // Query devices based on H48 or Assigned link, on the select node and select the inactive ones.
            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                // Inactive means a non-zero serial and not activated. Devices with no serial
                // entered are left out of this list and so out of the progress total.
                this.listOfInactiveDevices = this.DevicesNodesOnH48Link.Where(
                    p => p.DeviceModelView.SerialNumber != 0 &&
                    !p.DeviceModelView.IsActivated).Select(p =>
                        {
                            return p.DeviceModelView;
                        }).ToList();
            }
            else
            {
                this.listOfInactiveDevices = this.DeviceNodesOnAssignedLinkFiltered.Where(
                    p => p.DeviceModelView.SerialNumber != 0 &&
                    !p.DeviceModelView.IsActivated).Select(p =>
                        {
                            return p.DeviceModelView;
                        }).ToList();
            }
        }

        /// <summary>
        /// Handles the command timeout
        /// </summary>
        protected override void HandleCommandTimeout()
        {
        }

        /// <summary>
        /// Handles the processor not communicating response
        /// </summary>
        protected override void HandleProcessorNotCommunicating()
        {

        }

        /// <summary>
        /// handles Next Q96 Device request timeout
        /// </summary>
        /// <param name="interfaceNumber">Interface number</param>
        private void HandleNextQ96DeviceRequestTimeout(object interfaceNumber)
        {
            // Runs on a thread-pool thread when the 3 s window expires. The heard-device fields
            // are cleared there, and all UI work is posted to the dispatcher.
            this.deviceHeardInfo = null;
            this.WiredDimmerHeardInfo = null;
            // The interface arrives zero-based as the timer state; for example, interface 0 is
            // shown to the user as 1.
            var displayableInterfaceNumber = ((uint)interfaceNumber) + 1; //Display the next inteface 1 based
            string errorMessage = languageManager.GetString(I18NStringKey.VID_Quantum_ActivateDevices_Q96InterfaceNotRespondingForWiggling, displayableInterfaceNumber);
            base.Dispatcher.BeginInvoke(new DispatcherOperationCallback(delegate
            {
                // Outside next/previous mode the message is a dialog. In that mode it is published
                // as a QEDShadeWiggleError array of state and message, so the wiggle view can show
                // it inline.
                if (this.SelectedActivationMode != ActivationMode.UsingNextPrevious)
                {
                    MessageDialogService.ShowError(errorMessage);
                }
                else
                {
                    var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, new object[] { ActivationState.QEDShadeWiggleError, errorMessage });
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                }

                    //Rest expectancy for leap
                    QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

                // Clears the waiting flag set by the Send methods, so another next or previous
                // request can go out.
                IsWaitingForResponse = false;
                return null;
            }), DispatcherPriority.Normal, new object());
        }

        /// <summary>
        /// Handles the device present request timeout
        /// </summary>
        /// <param name="serialNumber">Serial number of device</param>
        private void HandleDevicePresentRequestTimeout(object serialNumber)
        {
            //// This is the timeout mechanism for DevicePresent command for RF and PC flash links
            this.deviceHeardInfo = null;

            // async Dispatcher call.
            base.Dispatcher.BeginInvoke(new DispatcherOperationCallback(delegate
            {

                //Rest expectancy for leap
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

                // The serial number comes from the timer state boxed in
                // RequestDevicePresentCommand and is unboxed as uint.
                HandleDevicePresentRequestResponse((uint)serialNumber);
                return null;
            }), DispatcherPriority.Normal, new object());
        }

        /// <summary>
        /// Handles the received command
        /// </summary>
        /// <param name="incomingCommand">Incoming command</param>
        protected override void HandleReceivedCommand(IncomingCommandValue incomingCommand)
        {
            try
            {
                // Every handler is chosen by the mode stored when the request was sent, not by the
                // content of the reply.
                switch (this.currentAddressingCommandMode)
                {
                    case CurrentAddressingCommandMode.EnterAddressingMode:
                        {
                            this.HandleEnterAddressingModeCommandResponse(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.ExitingAddressingMode:
                        {
                            this.HandleExitAddressingModeCommandResponse(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.DeviceAssignCommand:
                        {
                            this.HandleQSAssignCommandResponse(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.DeviceUnAssignCommand:
                        {
                            this.HandleQSUnAssignCommandResponse(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.DevicePresentCommandSentForCWDetection:
                    case CurrentAddressingCommandMode.DevicePresentCommandSentForRFDetection:
                        {
                            // The RF button-press timer is created lazily on the first detection
                            // reply, and its Elapsed handler is attached once. ExitActivation
                            // stops and detaches it.
                            if (this.rfDeviceButtonPressCommandWaitTimer == null)
                            {
                                this.rfDeviceButtonPressCommandWaitTimer = new System.Timers.Timer(rfDeviceButtonPressTimeOutInMilliSeconds);
                                this.rfDeviceButtonPressCommandWaitTimer.Elapsed += this.rfDeviceButtonPressCommandWaitTimer_Elapsed;
                            }

                            // The reply reaches the QS identification handler only when
                            // ProcessReadyToIdentifyRFAndQSDevicesFromSpaceMode accepts it.
                            if (this.ProcessReadyToIdentifyRFAndQSDevicesFromSpaceMode(incomingCommand))
                            {
                                this.HandleReadyToIdentifyQSDevicesFromSpaceModeCommandResponse(incomingCommand);
                            }

                            break;
                        }

                    case CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode:
                        {
                            this.HandleQueryingCurrentQSDevicesOnLinkMode(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection:
                        {
                            this.HandleReadyToIdentifyH48DevicesFromSpaceModeCommandResponse(incomingCommand);
                            break;
                        }

                    case CurrentAddressingCommandMode.QEDShadeWiggleNext:
                    case CurrentAddressingCommandMode.QEDShadeWigglePrevious:
                        // A wiggle reply cancels the pending 3 s timer through the dispose call
                        // and returns to the link's detection mode.
                        DisposeTimerAndStopWaitingForResponse();
                        currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                        break;
                    default:
                        MessageDialogService.ShowError("Unrecognized command");
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception in a handler, such as the duplicate-serial PreValidationException
                // rethrown by UpdateDeviceSerialNumberOnActivation, clears the waiting, cycle and
                // batch flags. The message is then logged and shown, so the UI does not stay
                // blocked.
                IsWaitingForResponse = false;
                IsCurrentlyInActivationCycle = false;
                this.IsSendingAllDevicesForActivation = false;
                Log.LogError(e);
                MessageDialogService.ShowError(e.Message);
            }
        }

        /// <summary>
        /// To handle leap commend received
        /// </summary>
        /// <param name="response">Gets the Leap Response Object</param>
        public void LeapCommandReceived(LeapCommandResponse response)
        {
            // Entry point for LEAP replies through ILeapCommandReceiver. Addressing replies,
            // exceptions and heard devices are handled by type, and every other reply type is
            // treated as completion of the pending assign or unassign.
            switch (response.ResponseType)
            {
                case LeapResponseType.EnterOrExitAddressingModeResponse:
                    EnterOrExitAddressingModeResponse addressingModeResponse = response.To<EnterOrExitAddressingModeResponse>();
                    if(addressingModeResponse != null)
                    {
                        // The enter check comes first, so while the mode is EnterAddressingMode
                        // any addressing reply counts as entry, even one flagged as exit.
                        if (addressingModeResponse.IsEnterAddressingMode || currentAddressingCommandMode == CurrentAddressingCommandMode.EnterAddressingMode)
                        {
                            DisposeTimerAndEnableUI();
                            UpdateDisplayOnEnteringAddressingMode();
                        }
                        else if ((addressingModeResponse.IsExitedAddressingMode || currentAddressingCommandMode == CurrentAddressingCommandMode.ExitingAddressingMode))
                        {
                            // Leaving addressing mode forgets the last identified device before
                            // the display switches.
                            LastIdentifiedDevice = null;
                            DisposeTimerAndEnableUI();
                            UpdateDisplayOnExitingAddressingMode();
                        }
                    }
                    break;

                case LeapResponseType.RequestExceptionResponse:
                    ExceptionResponse exceptionResponse = response.To<ExceptionResponse>();
                    // Timers are disposed before the exception is reported, so no timeout fires
                    // for the same request afterwards.
                    DisposeTimerAndStopWaitingForResponse();

                    if (currentAddressingCommandMode == CurrentAddressingCommandMode.DeviceAssignCommand)
                    {
                        HandleAddressDeviceCommandException(exceptionResponse, deviceCommandSentFor?.FullPathWithoutAreaWithAngleSeparator);
                    }
                    else if (currentAddressingCommandMode == CurrentAddressingCommandMode.DeviceUnAssignCommand)
                    {
                        HandleUnaddressDeviceCommandException(exceptionResponse, deviceCommandSentFor?.FullPathWithoutAreaWithAngleSeparator);
                    }
                    else
                    {
                        HandleAddressingModeCommandException(exceptionResponse);
                    }

                    // The device named by the last request is marked failed. An unassign failure
                    // goes through the deactivation error path; everything else goes through the
                    // activation error path.
                    if (this.deviceCommandSentFor != null)
                    {
                        if (currentAddressingCommandMode == CurrentAddressingCommandMode.DeviceUnAssignCommand)
                        {
                            this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentFor);
                        }
                        else
                        {
                            this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentFor);
                        }
                    }
                    break;

                case LeapResponseType.DeviceHeardResponse:
                    // The null-conditional chain yields null when any level of the body is
                    // missing, and such replies are ignored.
                    var deviceHeard = response.To<DeviceHeardResponse>()?.Body?.DeviceStatus?.DeviceHeard;
                    if (deviceHeard != null && !string.IsNullOrEmpty(deviceHeard.DiscoveryMechanism))
                    {
                        // A channel change started on a device forwards the device's serial to
                        // other views and skips activation handling.
                        if (deviceHeard.DiscoveryMechanism.Equals("UserInitiatedChannelChange"))
                        {
                            ShowChannelChangePopupOnResponseReceived(deviceHeard);
                        }
                        else if (isWaitingForDeviceHeardEvent || DeviceHeardButtonPress(deviceHeard.DiscoveryMechanism) || this.DeviceHeardUsingPCFlashOrWiggle(deviceHeard.DiscoveryMechanism))
                        {
                            DeviceHeardReceived(deviceHeard);
                        }
                    }

                    break;

                default:
                    DisposeTimerAndStopWaitingForResponse();
                    if (currentAddressingCommandMode == CurrentAddressingCommandMode.DeviceAssignCommand)
                    {
                        // Uses the heard device's serial when one was identified, otherwise the
                        // serial already on the device. A zero result is logged and the device
                        // status is left unchanged.
                        uint serialNumber = deviceIdentified != null ? deviceIdentified.SerialNumberOfDevice : deviceCommandSentFor.SerialNumber;
                        if (serialNumber != 0)
                        {
                            UpdateDeviceStatusOnActivationOverLeap(deviceCommandSentFor, serialNumber);
                        }
                        else
                        {
                            Log.LogError("SerialNumber: {SerialNumber} is not valid for device activation", serialNumber);
                        }
                    }
                    else if (currentAddressingCommandMode == CurrentAddressingCommandMode.DeviceUnAssignCommand)
                    {
                        UpdateDeviceStatusOnDeActivation(deviceCommandSentFor, deviceCommandSentFor.SerialNumber);
                    }
                    break;
            }
        }

        private bool DeviceHeardButtonPress(string discoveryMechanism)
        {
            // True only in button-press mode with the UserInteraction mechanism.
            return this.SelectedActivationMode == ActivationMode.PressingDeviceButtons && discoveryMechanism.Equals("UserInteraction");
        }

        private bool DeviceHeardUsingPCFlashOrWiggle(string discoveryMechanism)
        {
            // True only in PC mode with the UnassociatedDeviceDiscovery mechanism.
            return this.SelectedActivationMode == ActivationMode.UsingPC && discoveryMechanism.Equals("UnassociatedDeviceDiscovery");
        }

        private void DeviceHeardReceived(Services.Core.LAPFramework.DeviceHeard deviceHeard)
        {
            this.SelectedDeviceInDeviceHeardMode = this.SelectedDevice.DeviceModelView;
            // A blank hexadecimal class yields Unknown. Otherwise the masked class derived from
            // the hex text is used for the type check.
            DeviceClass deviceClass = !string.IsNullOrWhiteSpace(deviceHeard.DeviceClass?.HexadecimalEncoding) ? DeviceClassUtility.GetMaskedDeviceClassType(deviceHeard.DeviceClass?.HexadecimalEncoding) : DeviceClass.Unknown;

            // The same hex text is parsed base 16 for the stored definition; for example, "1A"
            // becomes 26.
            this.deviceIdentified = new DevicePresentCommand.DeviceDefinition(deviceHeard.SerialNumber, Convert.ToUInt32(deviceHeard.DeviceClass?.HexadecimalEncoding, 16));
            uint serialNumberOfDevice = this.deviceIdentified.SerialNumberOfDevice;
            DeviceModelViewBase activatedDeviceWithHeardSerialNo = this.GetActivatedDeviceWithHeardSerialNumber(serialNumberOfDevice);
            bool correctDeviceTypeHeard = this.CheckIfCorrectDeviceTypeHeard(deviceClass);

            this.deviceHeardInfo = new DeviceHeardInfo(serialNumberOfDevice, this.deviceIdentified.DeviceClass, activatedDeviceWithHeardSerialNo, correctDeviceTypeHeard);
            // A pending device-present request takes the response path. Otherwise the heard device
            // is treated as a button press with link address 0xFF, which enables the
            // forced-deactivation branch in HandleButtonPressResponse.
            if (isWaitingForDeviceHeardEvent)
            {
                this.HandleDevicePresentRequestResponse(serialNumberOfDevice);
            }
            else
            {
                this.HandleButtonPressResponse(activatedDeviceWithHeardSerialNo, 0xFF);
            }

            // In PC mode the raw DeviceHeard object is also published so other views can react to
            // the flash.
            if (this.SelectedActivationMode == ActivationMode.UsingPC)
            {
                SendCommandToOtherViews(deviceHeard);
            }
        }

        /// <summary>
        /// Finishes waiting for response and Re-Enables the UI
        /// </summary>
        private void DisposeTimerAndEnableUI()
        {
            // Disposes timers before re-enabling the UI, so a timeout cannot fire after the user
            // regains control.
            this.DisposeTimerAndStopWaitingForResponse();
            this.EnableUI();
        }

        private void HandleQueryingCurrentQSDevicesOnLinkMode(IncomingCommandValue incomingCommand)
        {
            // ToList makes the returned sequence run to the end; the list itself is discarded.
            RefreshDevicesHelper.Instance.HandleRefreshCommandResponseForConnectedStatus(incomingCommand, ActivationMode.PressingDeviceButtons, currentAddressingCommandMode).ToList();
            // Stays in the query mode until the packet counter reaches the total. For example,
            // with 3 packets the mode returns to CW detection after the third one.
            if (RefreshDevicesHelper.Instance.PacketNumber == RefreshDevicesHelper.Instance.TotalNumberOfPackets)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForCWDetection;
            }
        }

        /// <summary>
        /// Handles the enter addressing mode response.
        /// </summary>
        /// <param name="incomingCommand">Incoming command.</param>
        private void HandleEnterAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Replies with a status settle the enter request. A DevicePresentCommand without a
            // status is a Q96 interface error, which is stored and shown in one dialog after the
            // status reply.
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
                string data = Convert.ToString(incomingCommand.GetParameterValue(incomingCommandData));

                switch (status)
                {
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        // When the link-type parameter equals 10, the subnet and channel from the
                        // reply are copied onto the link. Timers and UI stay as they are, and the
                        // entry display is left for a later reply.
                        if ((byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkType) == 10)
                        {
                            this.selectedLinkNodeModelView.LinkAssignedTo.SubnetAddress = (ushort)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SubnetMask);
                            this.selectedLinkNodeModelView.LinkAssignedTo.SystemRFChannel = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SystemRFChannel);
                        }
                        else
                        {
                            this.DisposeTimerAndStopWaitingForResponse();
                            this.EnableUI();
                            this.UpdateDisplayOnEnteringAddressingMode();
                        }

                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.FailedAtGenerator:
                    case DeviceOrLinkCommandStatusCommand.Status.NoResponse:
                        // FailedAtGenerator and NoResponse both reset addressing state and publish
                        // AddressingModeExited.
                        this.UpdateDisplayOnAddressingModeTimeout();
                        this.DisposeTimerAndStopWaitingForResponse();
                        this.EnableUI();
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.Error:
                        this.DisposeTimerAndStopWaitingForResponse();
                        // For Error, the error description is read from the same parameter slot as
                        // the link type above.
                        switch ((ErrorDescriptions)(byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkType))
                        {
                            case ErrorDescriptions.LinkInPanicMode:
                                // Panic mode sets the idle-state flag and exits. When the exit
                                // reply arrives, UpdateDisplayOnExitingAddressingMode sees the
                                // flag, clears it and sends the enter command again.
                                this.UpdateDisplayOnAddressingModeError(data, true);
                                break;

                            case ErrorDescriptions.BootLoaderActive:
                                this.UpdateDisplayOnAddressingModeError(languageManager.GetString(I18NStringKey.VID_Quantum_ActivateDevices_EnterAddressingModeErrorForProcessorInBootModeMessage), false);
                                break;

                            default:
                                this.UpdateDisplayOnAddressingModeError(languageManager.GetString(I18NStringKey.VID_Quantum_ActivateDevices_EnterAddressingModeErrorMessage), false);
                                break;
                        }

                        break;
                }

                // Runs after every status reply, so Q96 errors collected during entry are shown
                // once and the collection is cleared.
                this.DisplayQ96InterfaceErrorsAfterEnteringActivation();
            }
            else if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DevicePresent)
            {
                this.LogQ96InterfaceErrorForLaterDisplay(incomingCommand);
            }
        }

        protected override void OnActivateTabDeSelected(UIEventArgs args)
        {
            base.OnActivateTabDeSelected(args);
            // The activation manager is released when the tab loses focus and the field is nulled;
            // OnDispose checks the field before touching it again.
            ccaDeviceActivationManager?.DisposeHandlers();
            ccaDeviceActivationManager = null;
        }

        /// <summary>
        /// Handles the exit addressing mode response.
        /// </summary>
        /// <param name="incomingCommand">incomingCommand Value.</param>
        private void HandleExitAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // The last identified device is forgotten and the UI re-enabled before the status is
            // read. A reply without a status therefore still unblocks the view.
            this.LastIdentifiedDevice = null;
            this.DisposeTimerAndStopWaitingForResponse();
            this.EnableUI();

            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
                Log.LogInformation("ActivateDevicesDetailsViewModel => HandleExitAddressingModeCommandResponse DeviceOrLinkCommandStatusCommand.Status: {Status}", status);
                switch (status)
                {
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        UpdateDisplayOnExitingAddressingMode();
                        break;

                    // FailedAtGenerator does not exit the display; it goes to
                    // UpdateAddressingModeWaitHandler instead.
                    case DeviceOrLinkCommandStatusCommand.Status.FailedAtGenerator:
                        UpdateAddressingModeWaitHandler();
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.NoResponse:
                        UpdateDisplayOnAddressingModeTimeout();
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.Error:
                        UpdateDisplayOnAddressingModeError();
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the QS assign command response.
        /// </summary>
        /// <param name="incomingCommand">incoming Command Value.</param>
        private void HandleQSAssignCommandResponse(IncomingCommandValue incomingCommand)
        {
            this.DisposeTimerAndStopWaitingForResponse();
            // Stays 0 when the reply has no output number. It is passed on as the Q96 shade
            // address in SetDevicePropertiesOnActivation.
            ushort outputNumberOnLink = 0;
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
                uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumber));
                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.OutputNumberId))
                {
                    outputNumberOnLink = Convert.ToUInt16(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.OutputNumberId));
                }

                // Success activates deviceCommandSentFor with the serial from the reply.
                // NoResponse and Error both mark it failed. Any other status leaves it unchanged.
                switch (status)
                {
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        this.UpdateDeviceStatusOnActivation(this.deviceCommandSentFor, serialNumber, outputNumberOnLink);
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.NoResponse:
                        this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentFor);
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.Error:
                        this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentFor);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the QS unassign command response.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command value</param>
        private void HandleQSUnAssignCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Timers are disposed before anything else, and the mode is reset at the end whatever
            // the status was.
            this.DisposeTimerAndStopWaitingForResponse();

            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
                uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumber));

                switch (status)
                {
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        this.UpdateDeviceStatusOnDeActivation(this.deviceCommandSentFor, serialNumber);
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.NoResponse:
                        this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentFor);
                        break;

                    case DeviceOrLinkCommandStatusCommand.Status.Error:
                        this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentFor);
                        break;
                }
            }

            currentAddressingCommandMode = GetCurrentAddressingCommandMode();
        }

        /// <summary>
        /// Handles the ready to identify QS devices from space mode command response.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command Value.</param>
        private void HandleReadyToIdentifyQSDevicesFromSpaceModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Replies are ignored outside addressing mode. A status value of 2 ends addressing
            // mode through AutoExitAddressingModeOnTimeout. A reply with device information is
            // shown as the identified device.
            if (IsInAddressingMode)
            {
                this.DisposeTimerAndStopWaitingForResponse();
                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status) &&
                   Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status)) == 2u)
                {
                    if (IsInAddressingMode)
                    {
                        this.AutoExitAddressingModeOnTimeout();
                    }
                }
                else if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DeviceInformation))
                {
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForCWDetection;
                    UpdateDisplayOnDeviceIdentified(incomingCommand);
                }
            }
        }

        /// <summary>
        /// Handles the ready to identify H48 devices from space mode command response.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command Value.</param>
        private void HandleReadyToIdentifyH48DevicesFromSpaceModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Same status-2 exit as the QS handler, but it returns right after. The
            // device-information and DevicePresentCommand checks are independent, so one reply can
            // both identify a device and report a Q96 interface error.
            if (IsInAddressingMode)
            {
                this.DisposeTimerAndStopWaitingForResponse();
                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status) &&
                   Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status)) == 2u)
                {
                    if (IsInAddressingMode)
                    {
                        this.AutoExitAddressingModeOnTimeout();
                    }

                    return;
                }

                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DeviceInformation))
                {
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                    UpdateDisplayOnH48DeviceIdentified(incomingCommand);
                }

                if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DevicePresent)
                {
                    currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                    // In next/previous mode the interface error is published for inline display
                    // instead of a dialog.
                    UpdateDisplayOnQ96InterfaceError(incomingCommand, showErrorInMessageBox: SelectedActivationMode != ActivationMode.UsingNextPrevious);
                }
            }
        }

        private void UpdateDisplayOnQ96InterfaceError(IncomingCommandValue incomingCommand, bool showErrorInMessageBox)
        {
            /* On Q96 Error, the interface that is in error is the 0 based interface number sent. For the user we have to show the 1 based which
             * is why we increment Interface number by 1 and send it to the language manager to show.
             */
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandInterfaceNumber) &&
                incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandErrorResponseType))
            {
                // Both parameters must be present. For example, a zero-based interface 2 from the
                // reply is shown as interface 3.
                int userFriendlyInterfaceNumberWithWhichErrorOccurred = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandInterfaceNumber);
                userFriendlyInterfaceNumberWithWhichErrorOccurred = userFriendlyInterfaceNumberWithWhichErrorOccurred + 1;

                ResponseForInterfaceCommand.ErrorResponseType errorType = (ResponseForInterfaceCommand.ErrorResponseType)(byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandErrorResponseType);
                string errorMessage = languageManager.GetString(GetQ96StringKeyForErrorCode(errorType), userFriendlyInterfaceNumberWithWhichErrorOccurred);
                if (showErrorInMessageBox)
                {
                    MessageDialogService.ShowError(errorMessage);
                }
                else
                {
                    var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, new object[] { ActivationState.QEDShadeWiggleError, errorMessage });
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                }
            }
        }

        #region Handling Q96 Errors on entering ctivation mode

        /// <summary>
        /// Each known Q96 error type maps to its own message key. Any other value falls back to the
        /// not-responding message that the 3 s timeout also uses.
        /// </summary>
        private I18NStringKey GetQ96StringKeyForErrorCode(ResponseForInterfaceCommand.ErrorResponseType errorType)
        {
            switch (errorType)
            {
                case ResponseForInterfaceCommand.ErrorResponseType.InterfaceNotInAddressingModeAnymore:
                    return I18NStringKey.VID_Quantum_ActivateDevices_InterfaceNotInAddressingMode;

                case ResponseForInterfaceCommand.ErrorResponseType.UARTErrorDuringLastCommandExecution:
                    return I18NStringKey.VID_Quantum_ActivateDevices_UartErrorOnInterface;

                case ResponseForInterfaceCommand.ErrorResponseType.UnrecognizedCommandSentToTheInterface:
                    return I18NStringKey.VID_Quantum_ActivateDevices_UnrecognizedCommandSentToInterface;

                case ResponseForInterfaceCommand.ErrorResponseType.InterfaceBusyMovingTheQEDShade:
                    return I18NStringKey.VID_Quantum_ActivateDevices_InterfaceBusyMovingQEDShade;

                case ResponseForInterfaceCommand.ErrorResponseType.InterfaceBusyFlashingTheQEDShade:
                    return I18NStringKey.VID_Quantum_ActivateDevices_InterfaceBusyFlashingQEDShade;

                default:
                    return I18NStringKey.VID_Quantum_ActivateDevices_Q96InterfaceNotRespondingForWiggling;
            }
        }

        private void DisplayQ96InterfaceErrorsAfterEnteringActivation()
        {
            // With nothing collected, no dialog is shown.
            if (this.ErrorCodeToInterfaceMap.Count == 0)
            {
                return;
            }

            string errorStringToDisplay = "";
            bool isFirstEntry = true;
            // Each error type becomes one paragraph, separated by a blank line. For example, UART
            // errors on interfaces 2 and 4 plus a busy-moving error on 1 give a UART paragraph
            // listing "2, 4" and a busy-moving paragraph listing "1".
            foreach (ResponseForInterfaceCommand.ErrorResponseType errorResponseType in this.ErrorCodeToInterfaceMap.Keys)
            {
                if (isFirstEntry)
                {
                    isFirstEntry = false;
                }
                else
                {
                    //Add another new line to put a blank line between 2 types of errors being displayed
                    errorStringToDisplay = errorStringToDisplay + "\n\n";
                }

                List<int> interfaceListForThisErrorCode = this.ErrorCodeToInterfaceMap[errorResponseType];
                if (interfaceListForThisErrorCode.Count == 1)
                {
                    //Log Singular error
                    errorStringToDisplay = errorStringToDisplay + languageManager.GetString(GetQ96StringKeyForErrorCode(errorResponseType), interfaceListForThisErrorCode[0]);
                }
                else
                {
                    //Log Aggregate error
                    string listOfInterfaces = string.Join(", ", interfaceListForThisErrorCode);
                    errorStringToDisplay = errorStringToDisplay + languageManager.GetString(GetQ96StringKeyForErrorCode(errorResponseType), listOfInterfaces);
                }
            }

            MessageDialogService.ShowError(errorStringToDisplay);
            // Cleared after display so the next entry starts empty.
            // UpdateDisplayOnAddressingModeTimeout clears it too.
            this.ErrorCodeToInterfaceMap.Clear();
        }

        private void LogQ96InterfaceErrorForLaterDisplay(IncomingCommandValue incomingCommand)
        {
            /* On Q96 Error, the interface that is in error is the 0 based interface number sent. For the user we have to show the 1 based which
             * is why we increment Interface number by 1 and send it to the language manager to show.
             */
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandInterfaceNumber) &&
                incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandErrorResponseType))
            {
                // The interface is stored one-based, like the live error path. A repeated report
                // for the same interface adds it again, so it is listed twice.
                int interfaceNumberWithError = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandInterfaceNumber);
                interfaceNumberWithError = interfaceNumberWithError + 1;

                ResponseForInterfaceCommand.ErrorResponseType errorType = (ResponseForInterfaceCommand.ErrorResponseType)(byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ResponseForInterfaceCommandErrorResponseType);
                if (!this.ErrorCodeToInterfaceMap.ContainsKey(errorType))
                {
                    this.ErrorCodeToInterfaceMap.Add(errorType, new List<int>());
                }

                this.ErrorCodeToInterfaceMap[errorType].Add(interfaceNumberWithError);
            }
        }

        #endregion

        /// <summary>
        /// Updates the display on entering addressing mode.
        /// </summary>
        private void UpdateDisplayOnEnteringAddressingMode()
        {
            // Marks the link as addressing, publishes progress, and then picks the detection mode
            // for the activation mode. Mobile-app mode keeps whatever mode was already stored.
            this.IsInAddressingMode = true;
            this.PublishActivationProgressData();

            switch (this.selectedActivationMode)
            {
                case ActivationMode.PressingDeviceButtons:
                    if (this.selectedLinkNodeModelView.IsH48Link)
                    {
                        this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                    }
                    else
                    {
                        this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForCWDetection;
                    }

                    break;

                case ActivationMode.UsingPC:
                    this.currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                    break;

                case ActivationMode.UsingNextPrevious:
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                    break;
                case ActivationMode.UsingMobileApp:
                    break;
            }

            // Repeater gating is reset to permissive before the batch. SendNextDeviceForActivation
            // and UpdateDeviceStatusOnErrorActivating clear CanProceedAnyway again when a repeater
            // is missing or fails.
            this.CanProceedAnyway = true;
            this.RepeatersStatus = Belridor.Gulliver.QuantumResi.Activate.RepeatersStatus.AllRepeatersActivated;
            this.doesUserWishToProceedAnyway = false;
            this.ActivateAllDevices();

            // This must follow ActivateAllDevices, which builds sortedListOnDeviceFamilyType. The
            // countdown starts only when an activated wireless keypad is in that list.
            if (this.sortedListOnDeviceFamilyType.Any(d => d.DeviceClassType == DeviceClass.WirelessKeypad && d.IsActivated))
            {
                CountDownTimer.Start();
            }

            this.SetFirstUnActivatedDevice();
        }

        /// <summary>
        /// Publish event on Processor Communication Status
        /// </summary>
        private void PublishActivationProgressData()
        {
            // Count the number of remaining devices that are displayed and update the progress data
            this.InitializeListOfInactiveDevices();
            // Total is the inactive list with non-zero serials, and failed is the subset already
            // in Error, with passed starting at 0. For example, 5 inactive devices of which 2
            // failed give 5, 0 and 2.
            int numberOfRemainingDevices = 0;
            if (this.selectedLinkNodeModelView.IsH48Link)
            {
               numberOfRemainingDevices = this.DevicesNodesOnH48Link.Where(
                        p => p.DeviceModelView.SerialNumber != 0 &&
                        !p.DeviceModelView.IsActivated &&
                        p.DeviceModelView.DeviceStatus == DeviceActivationStates.Error).Count();
            }
            else
            {
                numberOfRemainingDevices = this.DeviceNodesOnAssignedLinkFiltered.Where(
                        p => p.DeviceModelView.SerialNumber != 0 &&
                        !p.DeviceModelView.IsActivated &&
                        p.DeviceModelView.DeviceStatus == DeviceActivationStates.Error).Count();
            }

            activationProgressData = new ActivationProgressData(this.listOfInactiveDevices.Count, 0, numberOfRemainingDevices);
            var eventArgs = new ActivationProgressEventArgs(activationProgressData);

            EventMessenger.PublishEvent<ActivationProgressEvent, ActivationProgressEventArgs>(eventArgs);
        }

        /// <summary>
        /// Call this method to first send a activate command to all devices irrespective of there current status.
        /// </summary>
        protected override void ActivateAllDevices()
        {
            // Statuses are refreshed, then the send order is built. H48 links keep link order.
            // Other links drop devices flagged IsWORD and put repeaters first; OrderByDescending
            // is stable, so each group keeps its link order. The base class then begins the batch.
            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                UpdateStatusOfDevices(this.DevicesNodesOnH48Link);
                var list = this.DevicesNodesOnH48Link.Select(p => p.DeviceModelView);
                this.sortedListOnDeviceFamilyType = list.OfType<DeviceModelViewBase>().ToList();
            }
            else
            {
                UpdateStatusOfDevices(this.DeviceNodesOnAssignedLinkFiltered);
                var list = this.DeviceNodesOnAssignedLinkFiltered.Where(p => (p.DeviceModelView is DeviceModelViewBase deviceModelViewBase && deviceModelViewBase.IsWORD == false)).OrderByDescending(p => p.DeviceModelView is DeviceModelViewBase deviceModelViewBase && deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater).Select(p => p.DeviceModelView);
                this.sortedListOnDeviceFamilyType = list.OfType<DeviceModelViewBase>().ToList();
            }

            base.ActivateAllDevices();
        }

        /// <summary>
        /// DoUpdateDisplayOnExitingAddressingMode
        /// </summary>
        private void UpdateDisplayOnExitingAddressingMode()
        {
            this.IsInAddressingMode = false;
            // Devices still Activating (their activation canceled by the exit) go back to NotActivated, so they are offered
            // again next time.
            if (this.sortedListOnDeviceFamilyType != null)
            {
                foreach (var device in this.sortedListOnDeviceFamilyType)
                {
                    if (device.DeviceStatus == DeviceActivationStates.Activating)
                    {
                        device.DeviceStatus = DeviceActivationStates.NotActivated;
                    }
                }
            }

            // A normal exit publishes AddressingModeExited. After a panic-mode failure the flag is
            // cleared and the enter command is sent again instead.
            if (this.isEnterAddressinModeFailedDueToIdleState == false)
            {
                var commArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent(commArgs);
            }
            else
            {
                this.isEnterAddressinModeFailedDueToIdleState = false;
                this.SendEnterAddressingModeCommand();
            }
        }

        /// <summary>
        /// Updates the device status on activation over Leap
        /// </summary>
        /// <param name="deviceModelView">Link assignable Model view</param>
        /// <param name="serialNumber">Serial numebr of the device</param>
        private void UpdateDeviceStatusOnActivationOverLeap(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            // Order matters: hardware revision, then the serial, which throws on a duplicate
            // serial and stops the rest, then status and the next device, and logging last.
            UpdateDeviceHardwareRevision(deviceModelView);
            UpdateDeviceSerialNumberOnActivation(deviceModelView, serialNumber);
            UpdateDeviceStatusOnActivation(deviceModelView, serialNumber);
            this.WiggleNextDevice(deviceModelView);
            ActivateDevicesLogging.Instance.LogActivationActivity(deviceModelView.GetLinkAssignableObject());
        }

        /// <summary>
        /// Updates device status on activation.
        /// </summary>
        /// <param name="deviceModelView">Device Model View</param>
        /// <param name="serialNumber">Serial number of device.</param>
        /// <param name="outputNumbeOnLink">To identify device an QED Shade</param>
        private void UpdateDeviceStatusOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber, ushort outputNumbeOnLink)
        {
            // Properties and hardware revision are set first. H48 links then copy the wired
            // dimmer's revision, clear the heard display when it matches, return to H48 detection
            // and move to the next unactivated device. Other links defer to the two-argument
            // overload.
            SetDevicePropertiesOnActivation(deviceModelView, serialNumber, outputNumbeOnLink);
            UpdateDeviceHardwareRevision(deviceModelView);
            if (IsH48Link)
            {
                if (WiredDimmerHeardInfo != null)
                {
                    if (deviceModelView is DeviceModelViewBase deviceMV)
                    {
                        deviceMV.HardwareRevision = WiredDimmerHeardInfo.HardwareRevision;
                    }
                }

                if (deviceIdentified != null && deviceIdentified.SerialNumberOfDevice == serialNumber)
                {
                    this.HeardDeviceClassType = DeviceClass.Unknown;
                    var deviceHeardEventArgs = new DeviceHeardEventArgs(this.UIContext, null);
                    EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardEventArgs);
                }

                this.currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                // Only next/previous mode publishes the status change here on H48 links.
                if (this.SelectedActivationMode == ActivationMode.UsingNextPrevious)
                {
                    ActivationStatusChanged(deviceModelView, serialNumber);
                }

                this.SelectNextUnactivatedDeviceInOrder(deviceModelView, this.isSendingAllDevicesForActivation, this.DevicesNodesOnH48Link);
            }
            else
            {
                UpdateDeviceStatusOnActivation(deviceModelView, serialNumber);
            }

            // After either path the next device is sent or the cycle ends, and the activation is
            // logged.
            this.WiggleNextDevice(deviceModelView);
            ActivateDevicesLogging.Instance.LogActivationActivity(deviceModelView.GetLinkAssignableObject());
        }

        /// <summary>
        /// Updates device status on activation.
        /// </summary>
        /// <param name="deviceModelView">Device Model View</param>
        /// <param name="serialNumber">Serial number of device.</param>
        private void UpdateDeviceStatusOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            // Both branches clear the heard class when the activated serial is the heard one,
            // reset the detection mode and move the selection forward. Button-press mode also
            // publishes a null heard event to clear the heard-device display. Other modes publish
            // the activation status change instead.
            if (IsInButtonPressActivationMode())
            {
                if (this.deviceIdentified != null && this.deviceIdentified.SerialNumberOfDevice == serialNumber)
                {
                    this.HeardDeviceClassType = DeviceClass.Unknown;
                    var deviceHeardEventArgs = new DeviceHeardEventArgs(this.UIContext, null);
                    EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardEventArgs);
                }

                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, this.isSendingAllDevicesForActivation, this.DeviceNodesOnAssignedLinkFiltered);
            }
            else
            {
                if (this.deviceIdentified != null && this.deviceIdentified.SerialNumberOfDevice == serialNumber)
                {
                    this.HeardDeviceClassType = DeviceClass.Unknown;
                }

                ActivationStatusChanged(deviceModelView, serialNumber);
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, this.isSendingAllDevicesForActivation, this.DeviceNodesOnAssignedLinkFiltered);
            }
        }

        /// <summary>
        /// Auto wiggle the next activating device
        /// </summary>
        /// <param name="deviceModelView">Device model view</param>
        private void WiggleNextDevice(ILinkAssignableModelView deviceModelView)
        {
            // An activated RF repeater raises the count and starts the countdown when proceeding
            // is allowed. The batch then either continues or is rebuilt with the user's choice
            // copied from CanProceedAnyway, so the repeater-first order is applied again.
            if (IsRFLink)
            {
                if (deviceModelView is DeviceModelViewBase deviceMV &&
                    deviceMV.DeviceFamilyType == DeviceFamily.Repeater)
                {
                    ActivatedRepeaterCount++;
                    if (this.CanProceedAnyway)
                    {
                        this.CountDownTimer.Start();
                    }

                    if (this.isSendingAllDevicesForActivation)
                    {
                        SendNextDeviceForActivation();
                    }
                    else
                    {
                        this.doesUserWishToProceedAnyway = this.CanProceedAnyway;
                        ActivateAllDevices();
                    }

                    return;
                }
            }

            // For non-repeaters a batch continues with the next device; a single activation ends
            // the cycle here.
            if (this.isSendingAllDevicesForActivation)
            {
                this.SendNextDeviceForActivation();
            }
            else
            {
                IsCurrentlyInActivationCycle = false;
            }
        }

        private void SetDevicePropertiesOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber, ushort qedAddress)
        {
            // On V3 links, devices other than Whisper interfaces get the full wired-dimmer serial
            // and are activated. Whisper interfaces are activated as Q96 shades with address
            // qedAddress | interface << 8; for example, interface 2 and address 5 give 0x0205,
            // which is 517. Other links go through the serial update path.
            deviceModelView.DeviceStatus = DeviceActivationStates.Activated;
            if (deviceModelView is DeviceModelViewBase deviceMV && selectedLinkNodeModelView.LinkType == LinkType.BelridorAdvantageV3Link && deviceMV.DeviceClassType != DeviceClass.QSWhisperInterface)
            {
                deviceMV.SerialNumberForWiredDimmer = DeviceModelViewBase.GetFullSerialNumberForWiredDimmer(serialNumber, deviceModelView.DeviceClassType);
                deviceModelView.ActivateDevice();
            }
            else if (deviceModelView is DeviceModelViewBase deviceModelViewBase && selectedLinkNodeModelView.LinkType == LinkType.BelridorAdvantageV3Link && deviceModelViewBase.DeviceClassType == DeviceClass.QSWhisperInterface)
            {
                deviceModelViewBase.SerialNumberForWiredDimmer = DeviceModelViewBase.GetFullSerialNumberForWiredDimmer(serialNumber, deviceModelView.DeviceClassType);
                var address = (ushort)(qedAddress | ((deviceModelView.LinkNodeResponsibleForLinkAssignment.InterfaceNumber.Value) << 8));
                deviceModelViewBase.ActivateQ96ShadeDevice((ushort)address);
            }
            else
            {
                UpdateDeviceSerialNumberOnActivation(deviceModelView, serialNumber);
            }
        }

        /// <summary>
        /// Update device serial number
        /// </summary>
        /// <param name="deviceModelView">Device model view</param>
        /// <param name="serialNumber">Serial number</param>
        private void UpdateDeviceSerialNumberOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            try
            {
                // The setter runs business-rule checks. Only the two duplicate-serial codes reset
                // the status and rethrow to the caller's handler; any other validation failure is
                // swallowed and the device is still activated.
                deviceModelView.SerialNumber = serialNumber;
            }
            catch (PreValidationException bre)
            {
                if (bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceWithSaneSerialNumberEntered ||
                    bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceWithSaneSerialNumberAlreadyEntered)
                {
                    // This is to retry activation if another device with the same serial number is already activated
                    deviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
                    throw;
                }
            }

            deviceModelView.ActivateDevice();
        }

        /// <summary>
        /// Sends the next device for activation.
        /// </summary>
        protected override void SendNextDeviceForActivation()
        {
            bool isStarted = false;

            // Walks the send order and starts the first device that still needs activation. Its
            // node is selected in the matching list, because the send uses SelectedDevice.
            foreach (var device in this.sortedListOnDeviceFamilyType)
            {
                if (this.ShouldWaitForActivation(device))
                {
                    int indexOfSelectedDevice = -1;
                    if (this.selectedLinkNodeModelView.IsH48Link)
                    {
                        indexOfSelectedDevice = this.DevicesNodesOnH48Link.IndexOf(device.LinkNodeResponsibleForLinkAssignment);
                        this.SelectedDevice = this.DevicesNodesOnH48Link[indexOfSelectedDevice];
                    }
                    else
                    {
                        indexOfSelectedDevice = this.DeviceNodesOnAssignedLinkFiltered.IndexOf(device.LinkNodeResponsibleForLinkAssignment);
                        this.SelectedDevice = this.DeviceNodesOnAssignedLinkFiltered[indexOfSelectedDevice];
                    }

                    // On CCA links a non-repeater is skipped until all repeaters are activated or
                    // proceeding is allowed. For example, with 1 of 2 repeaters activated and
                    // CanProceedAnyway false, every non-repeater is passed over.
                    if (this.IsCcaLink && !(this.IsCcaLink && (device.DeviceFamilyType == DeviceFamily.Repeater || this.ActivatedRepeaterCount == this.totalRepeatersCount || this.CanProceedAnyway)))
                    {
                        continue;
                    }

                    isStarted = this.HandleSerialNumberActivation(device);

                    break;
                }
                else if (device.SerialNumber == 0 && device.DeviceFamilyType == DeviceFamily.Repeater && !this.doesUserWishToProceedAnyway)
                {
                    this.CanProceedAnyway = false;
                }
            }

            // When nothing was started the batch is over: both cycle flags clear.
            // ActivationModeEntered is published unless this is an RF link whose repeater gating
            // failed or none is activated. RF repeater status is recomputed, and repeater counts
            // are refreshed without rebuilding the dictionary.
            if (!isStarted)
            {
                IsCurrentlyInActivationCycle = false;
                IsSendingAllDevicesForActivation = false;
                if (!this.selectedLinkNodeModelView.IsRFLink || (this.CanProceedAnyway && this.RepeatersStatus != Belridor.Gulliver.QuantumResi.Activate.RepeatersStatus.NoRepeaterActivated))
                {
                    //To notify SetFilesDetails class that activation is complete
                    var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationModeEntered);
                    EventMessenger.PublishUICommunicationEvent(commArgs);
                }

                if (IsRFLink && this.doesUserWishToProceedAnyway == false)
                {
                    this.CalculateRepeaterStatus();
                }

                this.UpdateDevicesDictionaryAndRepeaterCount(false);
            }
        }

        /// <summary>
        /// Is In ButtonPress Activation Mode
        /// </summary>
        /// <returns>Bool depending on the mode</returns>
        private bool IsInButtonPressActivationMode()
        {
            return this.SelectedActivationMode == ActivationMode.PressingDeviceButtons;
        }

        /// <summary>
        /// Updates device status on de-activation.
        /// </summary>
        /// <param name="deviceModelView">Device Model View.</param>
        /// <param name="serialNumber">serial number of the device.</param>
        private void UpdateDeviceStatusOnDeActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            // Local deactivation comes first. On H48 links or in button-press mode the detection
            // mode is reset and the selection moves on. The dictionary entry is checked with the
            // now current serial, and the RF repeater count drops by one for a repeater.
            deviceModelView.DeactivateDevice(null);

            if (deviceModelView is DeviceModelViewBase deviceMV && deviceMV.IsWORD)
            {
                CountDownTimer.Start();
            }

            if (IsH48Link)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
                SelectNextUnactivatedDeviceInOrder(deviceModelView, false, this.DevicesNodesOnH48Link);
            }
            else if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, false, this.DeviceNodesOnAssignedLinkFiltered);
            }

            this.IsEntryInDevicesDictionary(deviceModelView, deviceModelView.SerialNumber);

            if (IsRFLink)
            {
                if (deviceModelView is DeviceModelViewBase deviceModelViewBase && deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater)
                {
                    ActivatedRepeaterCount--;
                }
            }

            // If the device is deactivated due to an incorrect attempt at activation of the device reset the variables
            if (this.HeardAndAlreadyActivatedDevice != null && this.deviceIdentified != null && this.deviceIdentified.SerialNumberOfDevice == serialNumber)
            {
                this.OnHeardDeviceDeactivated();
            }

            ActivationStatusChanged(deviceModelView, serialNumber);

            IsCurrentlyInActivationCycle = false;
        }

        /// <summary>
        /// Notify device activation status changes
        /// </summary>
        /// <param name="deviceModelViewBase">Device model view</param>
        /// <param name="serialNumber">Serial number of the device</param>
        private void ActivationStatusChanged(ILinkAssignableModelView deviceModelViewBase, uint serialNumber)
        {
            // Payload is an object array of the device and its serial, published under the
            // details-view context.
            var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.DeviceActivationStatusChanged, new object[] { deviceModelViewBase, serialNumber });
            EventMessenger.PublishUICommunicationEvent(commArgs);
        }

        /// <summary>
        /// Updates device status on error in de-activation.
        /// </summary>
        /// <param name="deviceModelView">Device Model View.</param>
        private void UpdateDeviceStatusOnErrorDeActivating(DeviceModelViewBase deviceModelView)
        {
            //mark the status of the device being de-activated as error.
            if (IsH48Link)
            {
                // Even when the unassign fails, the device is deactivated locally and marked
                // NotActivated, and the dictionary and repeater counts are rebuilt.
                currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
            }
            else if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
            }

            deviceModelView.DeactivateDevice(null);
            deviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
            IsCurrentlyInActivationCycle = false;
            this.UpdateDevicesDictionaryAndRepeaterCount(true);
        }

        /// <summary>
        /// Updates device status on error in de-activation.
        /// </summary>
        /// <param name="deviceModelView">Device Model View.</param>
        private void UpdateDeviceStatusOnErrorActivating(DeviceModelViewBase deviceModelView)
        {
            // Sets Error status and adds one to the failed count when progress data exists. In a
            // batch, a failed repeater blocks proceeding unless the user already chose to proceed,
            // and the next device is sent; otherwise the cycle ends.
            if (IsH48Link)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
            }
            else if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
            }

            //mark the status of the device being activated as error.
            deviceModelView.DeviceStatus = DeviceActivationStates.Error;

            if (activationProgressData != null)
            {
                activationProgressData.NumberOfFailedDevices += 1;
            }

            if (isSendingAllDevicesForActivation)
            {
                if (deviceModelView.DeviceFamilyType == DeviceFamily.Repeater && this.doesUserWishToProceedAnyway == false)
                {
                    this.CanProceedAnyway = false;
                }

                this.SendNextDeviceForActivation();
            }
            else
            {
                IsCurrentlyInActivationCycle = false;
            }
        }

        /// <summary>
        /// Updates the display on addressing mode timeout.
        /// </summary>
        private void UpdateDisplayOnAddressingModeTimeout()
        {
            // Resets the detection mode, leaves addressing mode, drops any Q96 errors still
            // collected, and publishes AddressingModeExited.
            if (IsH48Link)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.DevicePresentCommandSentForH48Detection;
            }
            else if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
            }

            IsInAddressingMode = false;
            IsCurrentlyInActivationCycle = false;

            ErrorCodeToInterfaceMap.Clear();

            var commArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
            EventMessenger.PublishUICommunicationEvent(commArgs);
        }

        private void AutoExitAddressingModeOnTimeout()
        {
            // The reset runs before the information dialog, so the state is already consistent
            // while the dialog is shown.
            UpdateDisplayOnAddressingModeTimeout();
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.MessageBody_ActivationWizard_ExitActivationMessage));
        }

        /// <summary>
        /// Updates the display on addressing mode error.
        /// </summary>
        protected override void UpdateDisplayOnAddressingModeError()
        {
            // The UI is re-enabled at once. The exit event is posted at Background priority, so it
            // runs after the dispatcher's pending normal-priority work.
            EnableUI();
            this.IsInAddressingMode = false;

            this.Dispatcher.BeginInvoke(new DispatcherOperationCallback(
                (param) =>
                {
                    var commArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                    EventMessenger.PublishUICommunicationEvent(commArgs);
                    return null;
                }), DispatcherPriority.Background, new object());
        }

        private void UpdateDisplayOnAddressingModeError(string data, bool exitAddressingMode)
        {
            // With true, the data text is not shown; the flag makes the exit reply send the enter
            // command again. With false, data is shown and the normal error path runs.
            if (exitAddressingMode)
            {
                this.isEnterAddressinModeFailedDueToIdleState = true;
                this.ExitActivation();
                this.EnableUI();
                return;
            }

            MessageDialogService.ShowInformation(data);
            UpdateDisplayOnAddressingModeError();
        }

        /// <summary>
        /// Connects the device identified.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command value.</param>
        internal void UpdateDisplayOnDeviceIdentified(IncomingCommandValue incomingCommand)
        {
            // Only the first device in the list is used. An empty list clears the heard info and
            // takes the device-present path with serial 0, which marks the pending device as
            // failed.
            var connectedDevices = (List<DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceInformation);
            if (connectedDevices.Count == 0)
            {
                this.deviceHeardInfo = null;
                HandleDevicePresentRequestResponse(0);
                return;
            }

            SelectedDeviceInDeviceHeardMode = SelectedDevice.DeviceModelView;
            deviceIdentified = connectedDevices[0];
            uint identifiedElement = deviceIdentified.SerialNumberOfDevice;
            byte linkAddress = deviceIdentified.LinkAddress;
            DeviceClass deviceClass = ModelInfoObjectBase.GetDeviceClassType(deviceIdentified.DeviceClass);
            DeviceModelViewBase activatedDeviceWithHeardSerialNo = GetActivatedDeviceWithHeardSerialNumber(identifiedElement);
            bool correctDeviceTypeHeard = CheckIfCorrectDeviceTypeHeard(deviceClass);
            this.deviceHeardInfo = new DeviceHeardInfo(identifiedElement, deviceIdentified.DeviceClass, activatedDeviceWithHeardSerialNo, correctDeviceTypeHeard);
            // A waiting device-present request gets the serial; otherwise the heard device is
            // treated as a button press with the link address from the reply.
            if (isWaitingForDeviceHeardEvent)
            {
                HandleDevicePresentRequestResponse(identifiedElement);
            }
            else
            {
                HandleButtonPressResponse(activatedDeviceWithHeardSerialNo, linkAddress);
            }
        }

        /// <summary>
        /// Updates the display on H48 Device identified.
        /// </summary>
        /// <param name="incomingCommand">Incoming Command value.</param>
        internal void UpdateDisplayOnH48DeviceIdentified(IncomingCommandValue incomingCommand)
        {
            // An empty list only clears the wired-dimmer info; nothing is published.
            var connectedDevices = (List<DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceInformation);
            if (connectedDevices.Count == 0)
            {
                this.WiredDimmerHeardInfo = null;
                return;
            }

            deviceIdentified = connectedDevices[0];
            uint serialNumber = deviceIdentified.SerialNumberOfDevice;
            byte linkAddress = deviceIdentified.LinkAddress;
            // Takes the bus field back out of the link address. For example, 76 >> 3 is 9, 9 & 7
            // is 1, plus 1 gives bus 2.
            int busNumber = ((linkAddress >> 3) & 0x7) + 1;
            int interfaceAddress = deviceIdentified.InterfaceAddress;
            DeviceClass deviceClass = ModelInfoObjectBase.GetDeviceClassType(deviceIdentified.DeviceClass);
            DeviceModelViewBase activatedDeviceWithHeardSerialNo = GetActivatedDeviceWithHeardSerialNumber(serialNumber);
            bool correctDeviceTypeHeard = CheckIfCorrectDeviceTypeHeard(deviceClass);
            string serialNumberString = Convert.ToString(serialNumber);
            // Replaces the plain decimal text from the line above with the full wired-dimmer
            // serial for the heard class.
            serialNumberString = DeviceModelViewBase.GetFullSerialNumberForWiredDimmer(serialNumber, deviceClass);
            this.WiredDimmerHeardInfo = new WiredDimmerHeardInfo(serialNumber, deviceIdentified.DeviceClass, activatedDeviceWithHeardSerialNo, interfaceAddress, busNumber, correctDeviceTypeHeard, serialNumberString);
            this.HeardAndAlreadyActivatedDevice = activatedDeviceWithHeardSerialNo;
            this.HeardDeviceClassType = this.WiredDimmerHeardInfo.DeviceClass;
            SelectedDeviceInDeviceHeardMode = SelectedDevice.DeviceModelView;

            // A link address of 0xFF for a serial already held by an activated device forces that
            // device back to NotActivated and deactivates it.
            if (linkAddress == 0xFF && this.HeardAndAlreadyActivatedDevice != null)
            {
                this.HeardAndAlreadyActivatedDevice = null;
                activatedDeviceWithHeardSerialNo.DeviceStatus = DeviceActivationStates.NotActivated;
                activatedDeviceWithHeardSerialNo.DeactivateDevice(null);
            }

            // The heard info is published before the support check and the possible model update,
            // so views show the device even when it is then rejected.
            var deviceHeardEventArgs = new DeviceHeardEventArgs(this.UIContext, this.WiredDimmerHeardInfo);
            EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardEventArgs);
            this.ShowMessageIfDeviceNotSupported();
            this.UpdateDeviceModelIfRequired(this.WiredDimmerHeardInfo);
        }

        private void HandleButtonPressResponse(DeviceModelViewBase deviceModelViewBase, byte linkAddress)
        {
            // deviceHeardInfo must already be set; both callers assign it first. Every device on
            // the link is then allowed to respond to activation or deactivation.
            this.HeardAndAlreadyActivatedDevice = deviceModelViewBase;
            this.HeardDeviceClassType = this.deviceHeardInfo.DeviceClass;
            SelectedDeviceInDeviceHeardMode = SelectedDevice.DeviceModelView;

            foreach (LinkNodeModelView linkNodeMV in this.selectedLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered)
            {
                if (linkNodeMV.DeviceModelView is DeviceModelViewBase deviceMV)
                {
                    deviceMV.ShouldDeviceRespondToActivationOrDeactivation = true;
                }
            }

            // With link address 0xFF, a heard device matched by serial but not activated is forced
            // to NotActivated and deactivated. A repeater among them also lowers
            // ActivatedRepeaterCount by one.
            if (linkAddress == 0xFF && this.HeardAndAlreadyActivatedDevice != null && !deviceModelViewBase.IsActivated)
            {
                this.HeardAndAlreadyActivatedDevice = null;
                deviceModelViewBase.DeviceStatus = DeviceActivationStates.NotActivated;
                deviceModelViewBase.DeactivateDevice(null);

                // Since this device has been forced to be tagged as deactivated means that it was an RF repeater that had been activated when it wasn't.
                if (deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater)
                {
                    this.ActivatedRepeaterCount--;
                }
            }

            var deviceHeardEventArgs = new DeviceHeardEventArgs(this.UIContext, this.deviceHeardInfo);
            EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardEventArgs);
            this.ShowMessageIfDeviceNotSupported();
            this.UpdateDeviceModelIfRequired(this.deviceHeardInfo);
        }

        /// <summary>
        /// Handles the device present request response.
        /// </summary>
        /// <param name="serialNumber">Serial numebr of the device handled in response</param>
        private void HandleDevicePresentRequestResponse(uint serialNumber)
        {
            // Clears the waiting flag and timers first. The pending device is activated with the
            // given serial only when a device was heard and its class equals the device's class
            // and is either supported or a shade. Every other case, including a timeout, marks the
            // device failed and may show the unsupported message.
            this.isWaitingForDeviceHeardEvent = false;

            //Rest expectancy for leap
            QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

            this.DisposeTimerAndStopWaitingForResponse();
            if (deviceHeardInfo != null && deviceCommandSentFor != null)
            {
                if (deviceHeardInfo.IsDeviceClassSupported && deviceHeardInfo.DeviceClass == deviceCommandSentFor.DeviceClassType)
                {
                    // Status goes back to NotActivated before the activate command, which then
                    // sets it to Activating.
                    deviceCommandSentFor.DeviceStatus = DeviceActivationStates.NotActivated;
                    this.SendCommandToActivateDevice(deviceCommandSentFor, serialNumber, true);
                    return;
                }
                else if (deviceHeardInfo.IsHeardDeviceShade && deviceHeardInfo.DeviceClass == deviceCommandSentFor.DeviceClassType)
                {
                    deviceCommandSentFor.DeviceStatus = DeviceActivationStates.NotActivated;
                    this.SendCommandToActivateDevice(deviceCommandSentFor, serialNumber, true);
                    return;
                }
            }

            this.UpdateDeviceStatusOnErrorActivating(deviceCommandSentFor);
            this.ShowMessageIfDeviceNotSupported();
        }

        /// <summary>
        /// Shows the error message if the device heard is not a wireless device
        /// </summary>
        private void ShowMessageIfDeviceNotSupported()
        {
            // && binds tighter than ||, so the message shows for a heard device that is not
            // supported, not a shade and not of unknown class. It also shows on an H48 link whose
            // wired-dimmer info is unsupported. An unknown class alone never triggers it.
            if (deviceHeardInfo != null && (!deviceHeardInfo.IsDeviceClassSupported && !deviceHeardInfo.IsHeardDeviceShade && !deviceHeardInfo.IsUnknownDeviceClass) || (selectedLinkNodeModelView.IsH48Link && this.WiredDimmerHeardInfo != null && !this.WiredDimmerHeardInfo.IsDeviceClassSupported))
            {
                RunOnUIThread(delegate
                {
                    // Show Error message for servers
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.MessageBody_ActivationWizard_DeviceNotSupportedMessage));
                });

                Log.LogInformation("Device heard info not compatible: {DeviceHeardInfo}", deviceHeardInfo?.ToString());
            }
        }

        /// <summary>
        /// Updates device model from 4W to 3W if heard device is a 3W. It also updates the load interface
        /// </summary>
        /// <param name="deviceHeard">Device heard</param>
        private void UpdateDeviceModelIfRequired(DeviceHeardInfo deviceHeard)
        {
            // Applies only when the wrong family was heard, the selected device is not activated,
            // and both the heard class and the device are Maestro dimmers. A compatible model with
            // the heard class must exist, the device must be a control station that allows the
            // change, and the user must confirm.
            if (deviceHeard != null &&
                deviceHeard.IsCorrectDeviceFamilyHeard == false &&
                SelectedDeviceInDeviceHeardMode.IsActivated == false &&
                deviceHeard.DeviceClass.IsMaestroDimmer())
            {

                if (SelectedDeviceInDeviceHeardMode is DeviceModelViewBase deviceMV && deviceMV.DeviceClassType.IsMaestroDimmer())
                {
                    // The current model is captured before ChangeModelInfo, because
                    // UpdateLoadInterfaceForDevice needs both the old and the new model.
                    ModelInfo currentModelInfo = deviceMV.SwitchLegControllerModelViewCollection.First().PowerBoosterModelInfo;
                    ModelInfo newModelInfoIfRequired = deviceMV.CompatibleModelInfosWithObsolete.FirstOrDefault(m => m.GetDeviceClass() == deviceHeard.DeviceClass);
                    if (newModelInfoIfRequired != null)
                    {
                        if (SelectedDeviceInDeviceHeardMode is ControlStationDeviceModelView device)
                        {
                            if (device.CanChangeModelInfo(newModelInfoIfRequired) &&
                                MessageDialogService.ShowDualStateMessageBox(languageManager.GetString(I18NStringKey.MessageBody_ActivationWizard_DeviceModelMismatchMessage),
                                                                         languageManager.GetString(I18NStringKey.MessageCaption_DeviceModelMismatch),
                                                                         languageManager.GetString(I18NStringKey.Button_ActivationWizard_UpdateDevice),
                                                                         languageManager.GetString(I18NStringKey.Button_ActivationWizard_KeepCurrent),
                                                                         CustomDialogIcons.Warning)
                                == DualStateDialogResult.Button1)
                            {
                                device.IsAuto = false;
                                device.ChangeModelInfo(newModelInfoIfRequired);

                                if (currentModelInfo != null)
                                {
                                    device.UpdateLoadInterfaceForDevice((uint)device.SwitchLegControllerModelViewCollection.First().OutputNumber, newModelInfoIfRequired, currentModelInfo, device.SwitchLegControllerModelViewCollection.First().PowerBoosterChainCount);
                                }

                                // After the model change the device goes through activate or
                                // deactivate again, so the changed model is sent.
                                ActivateDeactivateDevice(deviceMV);
                            }
                        }
                    }
                }
            }
        }

        private bool IsAnyOtherCommandInProgress()
        {
            // Checks the shared communications manager's in-progress flag before a command is
            // sent.
            return QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress();
        }
        /// <summary>
        /// Sends the command to activate link.
        /// </summary>
        /// <param name="addressableEntity">Addressable entity Information</param>
        /// <param name="serialNumber">serial number of the device to be activated</param>
        protected override void SendCommandToActivate(object addressableEntity, uint serialNumber)
        {
            // On H48 links the bus address uses the packed interface, bus and address byte, except
            // for Q96 shade interfaces, which use the plain address. Both values stay 0 when the
            // node lacks them.
            DeviceModelViewBase deviceModelViewBase = (DeviceModelViewBase)addressableEntity;
            byte busAddressForWiredDimmer = 0;
            byte interfaceAddressForWiredDimmer = 0;
            if (this.selectedLinkNodeModelView.IsH48Link)
            {
                if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.AddressOnLinkZeroBased != null)
                {
                    if (!(deviceModelViewBase.DeviceType is EnclosureDeviceType) ||
                        (EnclosureDeviceType)deviceModelViewBase.DeviceType != EnclosureDeviceType.Q96ShadeInterface)
                    {
                        busAddressForWiredDimmer = CalculateLinkAddressForDevicesOnH48Link(deviceModelViewBase.LinkNodeResponsibleForLinkAssignment);
                    }
                    else
                    {
                        busAddressForWiredDimmer = CalculateLinkAddressForQEDShadeOnH48Link(deviceModelViewBase.LinkNodeResponsibleForLinkAssignment);
                    }
                }
            }

            if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber != null)
            {
                interfaceAddressForWiredDimmer = (byte)deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber.Value;
            }

            // Flags, Activating status and the assign mode are set before the send. A reply or
            // timeout from here on goes to the assign handlers.
            this.IsCurrentlyInActivationCycle = true;
            this.IsWaitingForResponse = true;

            deviceModelViewBase.DeviceStatus = DeviceActivationStates.Activating;
            currentAddressingCommandMode = CurrentAddressingCommandMode.DeviceAssignCommand;
            // Sleeps the calling thread for the configured delay between commands before arming
            // the 25 s timer.
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
            this.deviceCommandSentFor = deviceModelViewBase;

            // The class text comes from the heard device as uppercase hex when one was identified,
            // and otherwise from the model's class through Enum hex formatting.
            string deviceClassTypeHex = this.deviceIdentified != null ? deviceIdentified.DeviceClass.ToString("X") : Enum.Format(typeof(Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass), deviceModelViewBase.DeviceClassType, "x");
            // When another command is in progress nothing is sent, but the Activating state and
            // the armed timer remain. AddressingModeTimeOutHandler later marks the device failed.
            if (this.IsAnyOtherCommandInProgress() == false)
            {
                // The activate call runs later on the dispatcher. A refusal shows the status code
                // and marks deviceCommandSentFor failed.
                this.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        DeviceResponseInfo deviceResponseInfo = this.CcaDeviceActivationManagerInstance.ActivateDeviceOnLink(this.selectedLinkNodeModelView, deviceModelViewBase, busAddressForWiredDimmer, interfaceAddressForWiredDimmer, this, deviceClassTypeHex, serialNumber);

                        if (!deviceResponseInfo.IsDeviceActivated)
                        {
                            this.ShowCommErrorMessageBox(this.deviceCommandSentFor.Name, deviceResponseInfo.StatusCode);
                            this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentFor);
                        }
                    }));
            }
        }

        /// <summary>
        /// Sends the command to deActivate link.
        /// </summary>
        /// <param name="addressableEntity">Addressable entity Information</param>
        protected override void SendCommandToDeActivate(object addressableEntity)
        {
            this.SendCommandToDeActivateDevice((ILinkAssignableModelView)addressableEntity);
        }

        /// <summary>
        /// Sends Command to de activate device.
        /// </summary>
        /// <param name="deviceModelViewBase">Device model view base.</param>
        private void SendCommandToDeActivateDevice(ILinkAssignableModelView deviceModelViewBase)
        {
            // Only devices with a serial are deactivated, and only when no reply is pending and no
            // other command runs; otherwise the call does nothing. The status shown while waiting
            // is Activating, the same as for activation.
            if (deviceModelViewBase.SerialNumber != 0 && IsWaitingForResponse == false && this.IsAnyOtherCommandInProgress() == false)
            {
                if (deviceModelViewBase is DeviceModelViewBase deviceMV)
                {
                    this.IsCurrentlyInActivationCycle = true;
                    deviceModelViewBase.DeviceStatus = DeviceActivationStates.Activating;
                    currentAddressingCommandMode = CurrentAddressingCommandMode.DeviceUnAssignCommand;
                    this.deviceCommandSentFor = deviceMV;
                    IsWaitingForResponse = true;

                    Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);

                    this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                    // Starts at 0xFF and is replaced by the interface number when the node has
                    // one.
                    byte qedAddress = 0xFF;
                    if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber != null)
                    {
                        qedAddress = (byte)deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber.Value;
                    }

                    DeviceResponseInfo response = this.CcaDeviceActivationManagerInstance.DeactivateDeviceOnLink(this.selectedLinkNodeModelView, deviceMV, qedAddress, this);

                    // A failure is reported here only when the LEAP exception path has not already
                    // handled it, so the user does not see two messages.
                    if (!response.IsDeviceActivated && !response.LeapExceptionAlreadyHandled)
                    {
                        this.ShowCommErrorMessageBox(this.deviceCommandSentFor.Name);
                        this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentFor);
                    }
                }
            }
        }

        /// <summary>
        /// The event handler is invoked when AddressingModeTimeOutHandler is raised.
        /// </summary>
        /// <param name="stateObject">State object param.</param>
        protected override void AddressingModeTimeOutHandler(object stateObject)
        {
            // Enter and exit timeouts publish the response event and reset addressing. Assign and
            // unassign timeouts reset expectations asynchronously, then update the device
            // synchronously on the dispatcher. A next-wiggle timeout only resets expectations, and
            // a previous-wiggle timeout does nothing here.
            switch (this.currentAddressingCommandMode)
            {
                case CurrentAddressingCommandMode.EnterAddressingMode:
                    this.PublishCommandResponseEvent();
                    this.UpdateDisplayOnAddressingModeTimeout();
                    break;

                case CurrentAddressingCommandMode.ExitingAddressingMode:
                    this.PublishCommandResponseEvent();
                    this.UpdateDisplayOnAddressingModeTimeout();
                    break;

                case CurrentAddressingCommandMode.DeviceAssignCommand:
                    this.StopWaitingForEarlierSentCommand();
                    base.Dispatcher.Invoke(() =>
                    {
                        this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentFor);
                        return;
                    });
                    break;

                case CurrentAddressingCommandMode.DeviceUnAssignCommand:
                    this.StopWaitingForEarlierSentCommand();
                    base.Dispatcher.Invoke(() =>
                    {
                        this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentFor);
                        return;
                    });
                    break;

                case CurrentAddressingCommandMode.QEDShadeWiggleNext:
                    this.StopWaitingForEarlierSentCommand();
                    break;

                case CurrentAddressingCommandMode.QEDShadeWigglePrevious:
                    break;
            }
        }

        /// <summary>
        /// Starts  link's activation.
        /// </summary>
        private void StartLinkActivation()
        {
            // Clears the idle-state restart flag, so an ordinary start is not treated as a
            // panic-mode restart.
            this.isEnterAddressinModeFailedDueToIdleState = false;
            SendEnterAddressingModeCommand();
        }

        /// <summary>
        /// Exits activation.
        /// </summary>
        protected override void ExitActivation()
        {
            // The RF button-press timer is stopped and its handler detached before the exit
            // command, so it cannot fire after addressing ends.
            if (this.rfDeviceButtonPressCommandWaitTimer != null)
            {
                this.rfDeviceButtonPressCommandWaitTimer.Stop();
                this.rfDeviceButtonPressCommandWaitTimer.Elapsed -= this.rfDeviceButtonPressCommandWaitTimer_Elapsed;
                this.rfDeviceButtonPressCommandWaitTimer = null;
            }

            SendExitLinkActivationCommand();
        }

        /// <summary>
        /// When reset command is called while a command is in progress reset timer for any command in progress
        /// </summary>
        private void StopWaitingForEarlierSentCommand()
        {
            // Posted to the dispatcher, so expectation parameters are reset on the UI thread after
            // the current work.
            this.Dispatcher.BeginInvoke(new DispatcherOperationCallback(
                (param) =>
                {
                    //Rest expectancy for leap
                    QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
                    return null;
                }), DispatcherPriority.Normal, new object());
        }

        /// <summary>
        /// Sends command to exit link activation
        /// </summary>
        private void SendExitLinkActivationCommand()
        {
            // Sends only with a link selected, no reply pending and no other command running;
            // otherwise the exit is dropped. The reconnect handler is removed before sending.
            // Non-LEAP links announce a forced exit and disable the UI, while LEAP links wait for
            // LeapCommandReceived.
            if (this.selectedLinkNodeModelView != null && IsWaitingForResponse == false && this.IsAnyOtherCommandInProgress() == false)
            {
                this.IsWaitingForResponse = true;
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
                this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= this.OnProcessorReconnection;
                if (!this.CcaDeviceActivationManagerInstance.ExitAddressingModeOnLink(this.selectedLinkNodeModelView, this))
                {
                    this.ShowCommErrorMessageBox(processorModelView.Name);
                    this.UpdateDisplayOnAddressingModeError();
                }
                else
                {
                    if (selectedLinkNodeModelView.SupportLeap == false)
                    {
                        var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeForcefully);
                        EventMessenger.PublishUICommunicationEvent(commArgs);
                        this.DisableUI();
                    }
                }
            }
        }

        /// <summary>
        /// Sends command to enter link activation
        /// </summary>
        private void SendEnterAddressingModeCommand()
        {
            // A second call while a reply is pending does nothing. The reconnect handler is
            // removed and then added, so it is never subscribed twice.
            if (IsWaitingForResponse == false)
            {
                this.IsWaitingForResponse = true;
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnterAddressingMode;

                try
                {
                    this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= this.OnProcessorReconnection;
                    this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent += this.OnProcessorReconnection;
                    // OnEnterAddressingModeOnLink arms the wait timer once the manager has sent
                    // the command. A refusal shows a comm error and resets addressing.
                    if (!this.CcaDeviceActivationManagerInstance.EnterAddressingModeOnLink(this.selectedLinkNodeModelView, this, this.OnEnterAddressingModeOnLink))
                    {
                        this.ShowCommErrorMessageBox(processorModelView.Name);
                        this.DisposeTimerAndStopWaitingForResponse();
                        this.UpdateOnAddressingModeError();
                    }
                }
                catch (ProcessorLeapVersionNotMatchException)
                {
                    this.RunOnUIThread(() =>
                    {
                        ServiceLocator.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VID_Leap_ProcessorVersionNotSupported));
                    });

                    this.DisposeTimerAndStopWaitingForResponse();
                    this.UpdateOnAddressingModeError();
                }
                catch (UninitializedLinkStatusResponseException uninitializedLinkStatusResponseException)
                {
                    this.RunOnUIThread(() =>
                    {
                        ServiceLocator.Instance.GetMessageDialogService().ShowError(uninitializedLinkStatusResponseException.Message);
                    });

                    this.DisposeTimerAndStopWaitingForResponse();
                    this.UpdateOnAddressingModeError();
                }
            }
        }

        /// <summary>
        /// Callback method that's called by the manager after sending start addressing command
        /// </summary>
        private void OnEnterAddressingModeOnLink()
        {
            // H48 links get the 240 s window and all others the 65 s window, measured from when
            // the command was sent.
            if (selectedLinkNodeModelView.IsH48Link)
            {
                AddressingModeWaitTimer.Change(H48Q96EnterAddressingTimeoutInMilliSeconds, Timeout.Infinite);
            }
            else
            {
                AddressingModeWaitTimer.Change(EnterAddressingTimeOutInMilliSecond, Timeout.Infinite);
            }

        }

        /// <summary>
        /// Updates  when there is an error during addressing mode is entered.
        /// </summary>
        private void UpdateOnAddressingModeError()
        {
            // Resets the display and then publishes the command response event, so listeners stop
            // waiting for the enter reply.
            this.UpdateDisplayOnAddressingModeError();
            this.PublishCommandResponseEvent();
        }

        /// <summary>
        /// Sends the request next Q96 device command.
        /// </summary>
        /// <param name="args">Communication Event Args.</param>
        private void SendRequestNextQ96DeviceCommand(UICommunicationEventArgs args)
        {
            // Ignored while any reply is pending. The 3 s timer is armed before the request with
            // the interface as its state. A refusal is handled like an addressing error.
            if (!IsWaitingForResponse)
            {
                var nextPreviousQ96DeviceCommandArgs = (object[])args.Data;
                uint interfaceAddress = (uint)nextPreviousQ96DeviceCommandArgs[1];
                WiredDimmerHeardInfo = null;

                IsWaitingForResponse = true;

                this.nextPrevDeviceRequestTimer = new Timer(HandleNextQ96DeviceRequestTimeout, interfaceAddress, Q96NextDeviceTimeOutInMilliSeconds, Timeout.Infinite);

                if (!processorModelView.RequestNextQ96DevicePresent(this.selectedLinkNodeModelView, (byte)interfaceAddress, this))
                {
                    this.ShowCommErrorMessageBox(processorModelView.Name);

                    this.UpdateDisplayOnAddressingModeError();
                    this.PublishCommandResponseEvent();
                }
            }
        }

        /// <summary>
        /// Sends the request stop Q96 device wiggling command.
        /// </summary>
        /// <param name="args">Communication Event Args.</param>
        private void SendRequestStopQ96DeviceWigglingCommand(UICommunicationEventArgs args)
        {
            // Unlike next and previous, stop-wiggle sets no waiting flag and no timer, so it never
            // blocks later requests.
            if (!IsWaitingForResponse)
            {
                var stopWiggleDeviceCommandArgs = (object[])args.Data;
                uint interfaceAddress = (uint)stopWiggleDeviceCommandArgs[1];
                WiredDimmerHeardInfo = null;

                if (!processorModelView.RequestStopQ96DeviceWiggling(this.selectedLinkNodeModelView, (byte)interfaceAddress, this))
                {
                    this.ShowCommErrorMessageBox(processorModelView.Name);

                    this.UpdateDisplayOnAddressingModeError();
                    this.PublishCommandResponseEvent();
                }
            }
        }

        /// <summary>
        /// Sends the request previous Q96 device command.
        /// </summary>
        /// <param name="args">Communication Event Args.</param>
        private void SendRequestPreviousQ96DeviceCommand(UICommunicationEventArgs args)
        {
            // Previous shares the next-device timeout handler, so both report the same
            // not-responding message.
            if (!IsWaitingForResponse)
            {
                IsWaitingForResponse = true;
                var nextPreviousQ96DeviceCommandArgs = (object[])args.Data;
                uint interfaceAddress = (uint)nextPreviousQ96DeviceCommandArgs[1];

                this.nextPrevDeviceRequestTimer = new Timer(HandleNextQ96DeviceRequestTimeout, interfaceAddress, Q96NextDeviceTimeOutInMilliSeconds, Timeout.Infinite);

                WiredDimmerHeardInfo = null;
                if (!processorModelView.RequestPreviousQ96DevicePresent(this.selectedLinkNodeModelView, (byte)interfaceAddress, this))
                {
                    this.ShowCommErrorMessageBox(processorModelView.Name);

                    this.UpdateDisplayOnAddressingModeError();
                    this.PublishCommandResponseEvent();
                }
            }
        }

        /// <summary>
        /// Retries the activation on failed devices.
        /// </summary>
        private void RetryActivationOnFailedDevices()
        {
            // Query devices based on H48 or Assigned link, on the selected node and select the ones which are error or not activated.
            this.InitializeListOfInactiveDevices();
            // Needs activationProgressData, which PublishActivationProgressData creates on
            // entering addressing mode. Counters restart and the total is recomputed from the
            // refreshed inactive list before the batch starts again with the current proceed
            // choice.
            activationProgressData.NumberOfFailedDevices = 0;
            activationProgressData.NumberOfPassedDevices = 0;
            activationProgressData.TotalNumberOfInactiveDevices = listOfInactiveDevices.Count;
            this.doesUserWishToProceedAnyway = this.CanProceedAnyway;
            ActivateAllDevices();
        }

        /// <summary>
        /// Sets the first un activated device.
        /// </summary>
        private void SetFirstUnActivatedDevice()
        {
            // The selection is posted at Background priority, so it applies after pending layout
            // and binding work. The internal variant below sets it immediately.
            LinkNodeModelView selectedDevice = this.GetFirstUnactivatedDevice();

            if (selectedDevice != null)
            {
                base.Dispatcher.BeginInvoke(new DispatcherOperationCallback(delegate
                {
                    this.SelectedDevice = selectedDevice;
                    return null;
                }), DispatcherPriority.Background, new object());
            }
        }

        internal void SetFirstUnActivatedDeviceInternal()
        {
            LinkNodeModelView selectedDevice = this.GetFirstUnactivatedDevice();

            if (selectedDevice != null)
            {
                this.SelectedDevice = selectedDevice;
            }
        }

        /// <summary>
        /// Gets the first un activated device.
        /// </summary>
        /// <returns>Selected Device.</returns>
        protected override LinkNodeModelView GetFirstUnactivatedDevice()
        {
            // Unlike the inactive list, devices without a serial count here, so the first node not
            // activated is chosen even if no serial was entered for it.
            if (selectedLinkNodeModelView.IsH48Link)
            {
                return this.DevicesNodesOnH48Link.FirstOrDefault(
                        p => p.DeviceModelView.IsActivated == false);
            }
            else
            {
                return this.DeviceNodesOnAssignedLinkFiltered.FirstOrDefault(
                            p => p.DeviceModelView.IsActivated == false);
            }
            
        }

        /// <summary>
        /// Recalculates the commands execution state.
        /// </summary>
        protected override void RecalculateCommandsExecutionState()
        {
            // Casts the retry and proceed commands to their delegate types so their CanExecute
            // state is re-queried.
            base.RecalculateCommandsExecutionState();
            ((DelegateCommand<DeviceModelViewBase>)this.RetryActivatingDevicesCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.ProceedAnywayCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when dispose is required
        /// </summary>
        protected override void OnDispose()
        {
            //Rest expectancy for leap
            QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
            // Expectations are reset first. The reconnect handler is removed and handlers disposed
            // only when the manager still exists, since OnActivateTabDeSelected may have released
            // it. The countdown timer stops after base disposal.
            if (ccaDeviceActivationManager is not null)
            {
                this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= this.OnProcessorReconnection;
                ccaDeviceActivationManager.DisposeHandlers();
                ccaDeviceActivationManager = null;
            }
            base.OnDispose();
            CountDownTimer.Stop();
        }

        /// <summary>
        /// Try updating Subnet Mask
        /// </summary>
        /// <param name="SubnetAddress">value to update</param>
        /// <returns>true/false</returns>
        private bool TryUpdatingSubnetMask(ushort? SubnetAddress)
        {
            // Needs a selected link and a Yes answer. A business-rule rejection is shown and false
            // is returned, leaving the link's subnet unchanged.
            bool successFlag = false;
            if (SelectedLinkModelView is not null && MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.VID_Activation_UpdateSubnetMask_Message), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                try
                {
                    SelectedLinkModelView.SubnetAddress = SubnetAddress;
                    successFlag = true;
                }
                catch (PreValidationException bre)
                {
                    MessageDialogService.ShowError(bre.Message);
                }
            }

            return successFlag;
        }

        /// <summary>
        /// Try updating System RF Channel Value
        /// </summary>
        /// <param name="value">value to update</param>
        /// <returns>true/false</returns>
        private bool TryUpdatingSystemRFChannel(byte? value)
        {
            // After a confirmed channel change, every device assigned to the link is deactivated
            // and set to NotActivated, and the channel change is announced. A business-rule
            // rejection is shown and false is returned.
            bool successFlag = false;
            if (SelectedLinkModelView is not null && MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.VID_Activation_UpdateSubnetMask_Message), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                try
                {
                    SelectedLinkModelView.SystemRFChannel = value;
                    foreach (var assignedDeviceNode in SelectedLinkModelView.AssignedDeviceNodes)
                    {
                        assignedDeviceNode.DeviceModelView.DeactivateDevice(null);
                        assignedDeviceNode.DeviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
                    }
                    RaisePropertyChangedEvent(nameof(this.SystemRFChannel));

                    successFlag = true;
                }
                catch (PreValidationException bre)
                {
                    MessageDialogService.ShowError(bre.Message);
                }
            }

            return successFlag;
        }

        /// <summary>
        /// Shows channel change prompt on wireless power node or ems.
        /// </summary>
        private void ShowChannelChangePopupOnResponseReceived(Belridor.Services.Core.LAPFramework.DeviceHeard deviceHeard)
        {
            // The serial is published under the details-view context, so a view there can show the
            // channel change prompt.
            var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, deviceHeard.SerialNumber);
            EventMessenger.PublishUICommunicationEvent(commArgs);
        }

        private void SendCommandToOtherViews(Belridor.Services.Core.LAPFramework.DeviceHeard deviceHeard)
        {
            // The whole DeviceHeard object is published, so other views receive its serial, class
            // and discovery mechanism.
            var commArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, deviceHeard);
            EventMessenger.PublishUICommunicationEvent(commArgs);
        }
    }
}
