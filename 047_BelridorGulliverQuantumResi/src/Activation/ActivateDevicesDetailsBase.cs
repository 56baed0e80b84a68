/*
 * Drives the activation grid for one selected link. It turns typed serial numbers, devices heard
 * on the link, identify (flash) requests and proceed-anyway choices into activate or deactivate
 * commands, through abstract members that a subclass supplies. A per-device dictionary of the last
 * recorded serial number decides whether an edit changes anything, and ActivateDevice with
 * UpdateStatus undoes any old activation before a new one is sent. On CCA links, the
 * dimmers-and-switches family is tracked by ActivatedRepeaterCount, and only that family is queued
 * until all of it is activated or the user proceeds anyway. WORD devices behind one enclosure type
 * wait for a countdown and a wait handle before being sent as a batch. Processor error codes
 * become localized messages shown on the UI thread.
 */
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevicePresentCommand;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.ResponseForInterfaceCommand;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using ControlStationDeviceModelType = Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType;
using DeviceDefinition = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevicePresentCommand.DeviceDefinition;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCA;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    /// <summary>
    /// Shared activation view model base. The concrete screen supplies the processor-specific
    /// steps: sending the next queued device, asking whether a device is present, starting or
    /// stopping identify, and finding devices by serial number. This base keeps selection, serial
    /// bookkeeping, repeater counting and error display consistent across those steps.
    /// </summary>
    [BelridorLoggingAttribute]
    public abstract class ActivateDevicesDetailsBase : ActivationViewModelBase
    {
        /// <summary>
        /// How long a device-present request may wait, in milliseconds: 15000 ms is 15 seconds.
        /// </summary>
        protected const int DevicePresentRequestTimeOutInMilliSeconds = 15000;
        protected ILinkAssignableModelView selectedDeviceInDeviceHeardMode;
        protected IdentifyRequestHandler identifyRequestHandler;
        protected DeviceClass heardDeviceClassType;
        protected ICCADeviceActivationManager ccaDeviceActivationManager;
        protected bool isWaitingForDeviceHeardEvent;
        protected System.Threading.Timer devicePresentRequestTimer;
        protected DeviceModelViewBase heardAndAlreadyActivatedDevice;
        protected DeviceHeardInfo deviceHeardInfo;
        protected WiredDimmerHeardInfo wiredDimmerHeardInfo;
        protected bool doesUserWishToProceedAnyway;
        /// <summary>
        /// The device last heard on the link, with its class already converted for the processor.
        /// ActivateDeactivateDevice activates the selected row with this serial, and does nothing
        /// for an inactive row while this is null.
        /// </summary>
        protected DeviceDefinition deviceIdentified;
        protected int activatedRepeaterCount;
        protected RepeatersStatus repeatersStatus;
        protected bool isSendingAllDevicesForActivation;
        protected LinkNodeModelView selectedDevice;
        protected ActivationSection currentActivationSection;
        /// <summary>
        /// Ordered queue that SendNextDeviceForActivation works through. ActivateAllDevices walks
        /// it to mark devices as waiting, and ActivateAllWORDDevices replaces it with only the WORD
        /// devices.
        /// </summary>
        protected List<DeviceModelViewBase> sortedListOnDeviceFamilyType;
        /// <summary>
        /// Last serial number recorded for each device row. ActivateDevices reads the previous
        /// value from here before IsEntryInDevicesDictionary overwrites it, and that previous value
        /// is what UpdateStatus uses to deactivate or restore the old assignment.
        /// </summary>
        protected internal Dictionary<ILinkAssignableModelView, uint> devicesDictionary;
        /// <summary>
        /// Devices that have a nonzero serial but are counted as not yet activated. Its Count is
        /// copied into activationProgressData.TotalNumberOfInactiveDevices whenever membership
        /// changes.
        /// </summary>
        protected List<ILinkAssignableModelView> listOfInactiveDevices;
        protected LinkNodeModelView selectedLinkNodeModelView;
        protected ProcessorModelView processorModelView;
        private static ILogger<ActivateDevicesDetailsBase> Log => BelridorLogging<ActivateDevicesDetailsBase>.Log;
        /// <summary>
        /// Serial from the last accepted button-press command. It is cleared when
        /// rfDeviceButtonPressCommandWaitTimer elapses, so the same serial is only suppressed
        /// within one timer interval.
        /// </summary>
        private uint? activatedDeviceSerialNumber;
        protected internal IdentifyAddressedDevicesStrategy identifyStrategy;
        protected const ParameterTypeInIncomingCommandParametersDictionary incomingCommandDeviceDefinitions = ParameterTypeInIncomingCommandParametersDictionary.DeviceDefintions;
        protected System.Timers.Timer rfDeviceButtonPressCommandWaitTimer;
        /// <summary>
        /// Starts true and is cleared only when the user ticks the show-again box in
        /// CanProceedForCcaLinkActivation, so the fan warning is suppressed for the rest of this
        /// view model's life.
        /// </summary>
        private bool showFanSpinningWarning = true;
        private Dictionary<ErrorResponseType, List<int>> errorCodeToInterfaceMap;
        private EventHandler<IdentifyResponseRecievedEventArgs> deviceStartIdentifyResponseHandler;
        protected bool canProceedAnyway;
        protected DeviceModelViewBase lastIdentifiedDevice;
        /// <summary>
        /// Number of repeaters expected on the link, compared with ActivatedRepeaterCount in
        /// CalculateRepeaterStatus and ActivateAllDevices. When it is zero, CalculateRepeaterStatus
        /// always reports NoRepeaterActivated.
        /// </summary>
        protected int totalRepeatersCount = -1;
        public ICommand IdentifyDeviceCommand { get; protected set; }
        public ICommand ProceedAnywayCommand { get; protected set; }
        public ICommand ActivateDevicesCommand { get; protected set; }
        public ICommand ActivateDeactivateDeviceCommand { get; protected set; }
        public ICommand StopIdentifyDeviceCommand { get; protected set; }
        public ICommand EscapeKeyPressCommand { get; protected set; }
        public ICommand RetryActivatingDevicesCommand { get; protected set; }
        protected abstract void PublishEventToProceedWithoutActivatingAllRepeater();
        /// <summary>
        /// Used by SelectNextUnactivatedDeviceInOrder as a fallback when no later row qualifies; a
        /// null result leaves the selection unchanged.
        /// </summary>
        protected abstract LinkNodeModelView GetFirstUnactivatedDevice();
        public abstract DomainObjectModelViewBase SelectedModelView { get; protected set; }
        /// <summary>
        /// Sends the next entry of sortedListOnDeviceFamilyType. Callers set
        /// IsSendingAllDevicesForActivation to true first, so responseWaitHandler stays reset while
        /// the batch runs.
        /// </summary>
        protected abstract void SendNextDeviceForActivation();
        /// <summary>
        /// Returns whether the presence request could be issued; HandleSerialNumberActivation
        /// passes this result straight back.
        /// </summary>
        protected abstract bool RequestDevicePresentCommand(DeviceModelViewBase deviceModelViewBase);
        protected abstract bool StartStopIdentifyDevice(DeviceModelViewBase deviceModelViewBase, CurrentAddressingCommandMode commandMode);
        /// <summary>
        /// Returns the other row already activated with the heard serial, or null.
        /// ActivateDeactivateDevice clears that row before reusing the serial.
        /// </summary>
        protected abstract ILinkAssignableModelView CheckIfSerialNumberAlreadyActivatedForOtherDevice();
        /// <summary>
        /// H48 lookup of the nodes that share a serial, used instead of the plain serial comparison
        /// because wired-dimmer serials are kept in a separate string form.
        /// </summary>
        protected abstract List<LinkNodeModelView> GetDevicesNodesOnH48Link(uint serialNumber);
        /// <summary>
        /// Builds the grid commands. Only identify, stop-identify, proceed-anyway and retry have
        /// CanExecute predicates; SelectedDevice and LastIdentifiedDevice cast these properties
        /// back to DelegateCommand to refresh them, so the generic argument types here must match
        /// those casts.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ActivateDevicesCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<DataGridCellArgs>(ActivateDevices);
            IdentifyDeviceCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<LinkNodeModelView>(IdentifyDevice, CanIdentifyDevice);
            StopIdentifyDeviceCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>(StopIdentifyDevice, CanStopIdentifyDevice);
            EscapeKeyPressCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<LinkNodeModelView>(EscapeKeyPress);
            ProceedAnywayCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>(ProceedAnyway, ShouldProceedAnyway);
            RetryActivatingDevicesCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<DeviceModelViewBase>(RetryActivateDevices, CanRetryActivateDevices);
            ActivateDeactivateDeviceCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<DeviceModelViewBase>(ActivateDeactivateDevice);
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Listens only for DeviceHeardEvents raised in the ActivateDevices context whose
            // payload is a DeviceHeardInfo, so heard events meant for other screens never reach
            // OnDeviceHeardInfoRecived.
            SubscribeToUICommunicationEvent<Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEvent>(OnDeviceHeardInfoRecived, (Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType)QuantumResiUICommunicationType.DeviceHeardEvents, (Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs args) => { return ((Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs<object>)args).UIContext == QuantumResiUIContext.ActivateDevices && ((Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs<object>)args).Data is DeviceHeardInfo; }, false);
        }
        public ActivationSection CurrentActivationSection
        {
            get
            {
                return currentActivationSection;
            }
            set
            {
                // Notifies only on a real change, so assigning the current section again does not
                // re-raise the heard-mode selection.
                if (currentActivationSection != value)
                {
                    currentActivationSection = value;
                    RaisePropertyChangedEvent("CurrentActivationSection");
                    // On entering the heard section, the view is told to re-read
                    // SelectedDeviceInDeviceHeardMode. The SelectedDevice setter stops mirroring
                    // into that property while this section is current, so the view needs this
                    // refresh to pick up the last mirrored row.
                    if (value == ActivationSection.DeviceHeardSection)
                    {
                        RaisePropertyChangedEvent("SelectedDeviceInDeviceHeardMode");
                    }
                }
            }
        }
        public bool IsH48Link
        {
            get
            {
                // True only when a selected model view exists and is an H48 link node; many paths
                // below switch between numeric serials and the wired-dimmer serial string on this.
                return SelectedModelView != null && (SelectedModelView as LinkNodeModelView).LinkType == LinkType.H48Link;
            }
        }
        public bool IsCcaLink
        {
            get
            {
                var linkNode = SelectedModelView as LinkNodeModelView;
                if (linkNode != null)
                    return linkNode.IsCcaLink;
                return false;
            }
        }
        public RepeatersStatus RepeatersStatus
        {
            get
            {
                return this.repeatersStatus;
            }
            set
            {
                // The setter publishes an ActivationEvents message carrying the status on every
                // assignment, even when the value is unchanged, so other views hear each
                // recalculation.
                this.repeatersStatus = value;
                RaisePropertyChangedEvent("RepeatersStatus");
                var uIEventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, (Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, this.repeatersStatus);
                EventMessenger.PublishUICommunicationEvent(uIEventArgs);
            }
        }
        protected List<LinkNodeModelView> DeviceNodesOnAssignedLinkFiltered
        {
            get
            {
                return GetDeviceNodesOnAssignedLinkFiltered();
            }
        }
        protected List<LinkNodeModelView> GetDeviceNodesOnAssignedLinkFiltered()
        {
            // Two passes: a sort by full path, then a stable descending sort on whether the device
            // is a dimmer or switch. Dimmers and switches come first, each group in path order.
            // Example: keypad "Area/A", dimmer "Area/C" and dimmer "Area/B" come out as Area/B,
            // Area/C, Area/A. Each call rebuilds the list.
            return ((LinkNodeModelView)SelectedModelView).DeviceNodesOnAssignedLinkFiltered.OrderBy(
                p => ((DomainObjectModelViewBase)p.DeviceModelView).GetFullPath()).OrderByDescending(
                p => p.DeviceModelView is DeviceModelViewBase && ((DeviceModelViewBase)p.DeviceModelView).DeviceFamilyType == DeviceFamily.DimmersAndSwitches).ToList();
        }
        protected bool IsSendingAllDevicesForActivation
        {
            get
            {
                return isSendingAllDevicesForActivation;
            }
            set
            {
                // Changing the flag re-evaluates responseWaitHandler: true resets it, which holds
                // WaitAndActivateAllWORDDevices until the batch and any pending response are
                // finished.
                isSendingAllDevicesForActivation = value;
                UpdateResponseWaitHandler();
            }
        }
        protected internal int ActivatedRepeaterCount
        {
            get
            {
                return this.activatedRepeaterCount;
            }
            set
            {
                // Only a real change recomputes the repeater status. A drop from 1 to 0 turns
                // CanProceedAnyway off and moves the selection back to the first filtered row.
                if (activatedRepeaterCount != value)
                {
                    activatedRepeaterCount = value;
                    CalculateRepeaterStatus();
                    RaisePropertyChangedEvent("ActivatedRepeaterCount");
                }
            }
        }
        public LinkNodeModelView SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            set
            {
                // Under the CCS_ReleaseGate flag, link types for which IsPegasusOrOblania is true
                // only store the row and notify. The heard-mode mirroring, the ObjectSelectedEvent
                // and the command refresh below are skipped for them.
                if (FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.CCS_ReleaseGate) &&
                    value != null && value.LinkType.IsPegasusOrOblania())
                {
                    selectedDevice = value;
                    RaisePropertyChangedEvent("SelectedDevice");
                    return;
                }
                // A null value is ignored outside the branch above, so this setter never clears
                // the selection.
                if (value != null && selectedDevice != value)
                {
                    selectedDevice = value;
                    // Outside the heard section the heard-mode selection follows the grid row.
                    // Inside it, the heard-mode selection stays fixed while the user moves around.
                    if (this.currentActivationSection != ActivationSection.DeviceHeardSection)
                    {
                        this.SelectedDeviceInDeviceHeardMode = value.DeviceModelView;
                    }
                    // In the button-press section, the selected device is also published as an
                    // ObjectSelectedEvent so that other views track it.
                    if (this.currentActivationSection == ActivationSection.ButtonPressSection)
                    {
                        var args = new Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs(this.UIContext, this.selectedDevice.DeviceModelView);
                        this.EventMessenger.PublishEvent<Belridor.Gulliver.UIFramework.WpfCore.Events.ObjectSelectedEvent, Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs>(args);
                    }
                    RaisePropertyChangedEvent("SelectedDevice");
                    // Identify and stop-identify both depend on which row is selected compared
                    // with LastIdentifiedDevice, so their enabled state is refreshed. The null
                    // checks cover selection that happens before ConfigureCommands has run.
                    if (StopIdentifyDeviceCommand != null)
                    {
                        ((Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>)StopIdentifyDeviceCommand).RaiseCanExecuteChanged();
                    }
                    if (IdentifyDeviceCommand != null)
                    {
                        ((Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<LinkNodeModelView>)IdentifyDeviceCommand).RaiseCanExecuteChanged();
                    }
                    RaisePropertyChangedEvent("SelectedDevice");
                }
            }
        }
        public ILinkAssignableModelView SelectedDeviceInDeviceHeardMode
        {
            get
            {
                return this.selectedDeviceInDeviceHeardMode;
            }
            set
            {
                // Reference comparison; assigning the same object does not notify.
                if (value != this.selectedDeviceInDeviceHeardMode)
                {
                    this.selectedDeviceInDeviceHeardMode = value;
                    RaisePropertyChangedEvent("SelectedDeviceInDeviceHeardMode");
                }
            }
        }
        public DeviceClass HeardDeviceClassType
        {
            get
            {
                return heardDeviceClassType;
            }
            set
            {
                // IdentifyDevice resets this to NoneOrAnyRoomControl, and OnDeviceHeardInfoRecived
                // sets it last, after the heard info is stored, so bindings that react to this
                // change read the new heard info.
                if (heardDeviceClassType != value)
                {
                    heardDeviceClassType = value;
                    RaisePropertyChangedEvent("HeardDeviceClassType");
                }
            }
        }
        public WiredDimmerHeardInfo WiredDimmerHeardInfo
        {
            get
            {
                return this.wiredDimmerHeardInfo;
            }
            set
            {
                if (this.wiredDimmerHeardInfo != value)
                {
                    this.wiredDimmerHeardInfo = value;
                    RaisePropertyChangedEvent("WiredDimmerHeardInfo");
                }
            }
        }
        public DeviceModelViewBase HeardAndAlreadyActivatedDevice
        {
            get
            {
                return this.heardAndAlreadyActivatedDevice;
            }
            set
            {
                // Clearing this to null is how OnHeardDeviceDeactivated marks that the heard
                // device no longer holds an activation.
                if (this.heardAndAlreadyActivatedDevice != value)
                {
                    this.heardAndAlreadyActivatedDevice = value;
                    RaisePropertyChangedEvent("HeardAndAlreadyActivatedDevice");
                }
            }
        }
        /// <summary>
        /// Read when identify starts: devices whose identify does not use load control flash on
        /// this flag.
        /// </summary>
        public bool FlashActivatedDeviceOnLeap =>
                    FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.FlashEnabled_ActivatedDeviceOnLeap);
        public bool FlashEnabledOnActivateDevice =>
            FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.FlashOnLeap_Device);
        protected ICCADeviceActivationManager CcaDeviceActivationManagerInstance
        {
            get
            {
                // Resolved from the service locator on first use and cached in the field, so later
                // calls reuse the same manager.
                if (ccaDeviceActivationManager == null)
                {
                    ccaDeviceActivationManager = Belridor.Gulliver.UIFramework.WpfCore.Utils.ServiceLocator.Instance.Get<ICCADeviceActivationManager>();
                }
                return ccaDeviceActivationManager;
            }
        }

        /// <summary>
        /// Read when identify starts for loads and shades: decides whether they flash and whether
        /// LastIdentifiedDevice waits for the identify response.
        /// </summary>
        public bool FlashActivatedLoadOnLeap =>
            FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.FlashEnabled_ActivatedLoadOnLeap);

        /// <summary>
        /// Resets each row to match its stored activation: activated rows become Done, all others
        /// None. This drops any waiting or error state left from an earlier pass.
        /// </summary>
        protected void UpdateStatusOfDevices(List<LinkNodeModelView> assignedLinkNodes)
        {
            foreach (var deviceNode in assignedLinkNodes)
            {
                var device = deviceNode.DeviceModelView;
                if (!device.IsActivated)
                    device.DeviceStatus = DeviceActivationStates.None;
                else
                    device.DeviceStatus = DeviceActivationStates.Done;
            }
        }

        /// <summary>
        /// Marks only rows that ShouldWaitForActivation accepts, so rows without a serial, rows
        /// already activated and rows that failed keep their status.
        /// </summary>
        private void SetDeviceStatusToWaiting(DeviceModelViewBase deviceModelView)
        {
            if (ShouldWaitForActivation(deviceModelView))
            {
                deviceModelView.DeviceStatus = DeviceActivationStates.WaitingForActivation;
            }
        }

        private void IdentifyWORDDevicesOnLink()
        {
            // Collects the WORD devices on the link that are not yet activated; the list only
            // matters through its Count below.
            var identifyWORDDevicesOnLink =
                DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView is DeviceModelViewBase &&
                    ((DeviceModelViewBase)p.DeviceModelView).IsWORD &&
                        !((DeviceModelViewBase)p.DeviceModelView).IsActivated)
                            .Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList();
            // The countdown starts only when the processor is of this particular
            // EnclosureDeviceType and at least one unactivated WORD device exists. While it runs,
            // ActivateDevice and CanRetryActivateDevices hold WORD devices back.
            if (processorModelView != null &&
                (EnclosureDeviceType)processorModelView.DeviceType == EnclosureDeviceType.Sivoia_QSM_DIN &&
                identifyWORDDevicesOnLink.Count > 0)
            {
                CountDownTimer.Start();
            }
        }
        public bool CanProceedAnyway
        {
            get
            {
                return canProceedAnyway;
            }
            set
            {
                if (value != canProceedAnyway)
                {
                    canProceedAnyway = value;
                    // Turning proceed-anyway off undoes the queueing done under it: dimmers and
                    // switches still waiting go back to None, and the WORD countdown stops.
                    if (!canProceedAnyway)
                    {
                        foreach (var device in
                               DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView is DeviceModelViewBase &&
                                    ((DeviceModelViewBase)p.DeviceModelView).DeviceFamilyType == DeviceFamily.DimmersAndSwitches &&
                                    ((DeviceModelViewBase)p.DeviceModelView).DeviceStatus == DeviceActivationStates.WaitingForActivation)
                                        .Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList())
                        {
                            device.DeviceStatus = DeviceActivationStates.None;
                        }
                        CountDownTimer.Stop();
                    }
                    // Runs on every real change in either direction, after the field is updated,
                    // so the subclass sees the new value.
                    PublishEventToProceedWithoutActivatingAllRepeater();
                    RaisePropertyChangedEvent("CanProceedAnyway");
                }
            }
        }
        /// <summary>
        /// Marks which rows will be sent, then starts the send loop. The CCA rules below depend on
        /// ActivatedRepeaterCount, totalRepeatersCount and CanProceedAnyway, so ProceedAnyway sets
        /// CanProceedAnyway before calling here.
        /// </summary>
        protected virtual void ActivateAllDevices()
        {
            IdentifyWORDDevicesOnLink();
            foreach (DeviceModelViewBase deviceModelView in sortedListOnDeviceFamilyType)
            {
                // Links that are not CCA have no repeater gating, so every row that qualifies is
                // marked as waiting.
                if (!IsCcaLink)
                {
                    SetDeviceStatusToWaiting(deviceModelView);
                }
                else if (ActivatedRepeaterCount == 0)
                {
                    // With no repeater activated yet on a CCA link, only the dimmers-and-switches
                    // family is queued.
                    if (deviceModelView.DeviceFamilyType == DeviceFamily.DimmersAndSwitches)
                    {
                        SetDeviceStatusToWaiting(deviceModelView);
                    }
                }
                else if (CanProceedAnyway || ActivatedRepeaterCount == totalRepeatersCount)
                {
                    // Once every repeater is activated, or the user chose to proceed anyway, all
                    // qualifying rows are queued.
                    SetDeviceStatusToWaiting(deviceModelView);
                }
                else if (deviceModelView.DeviceFamilyType == DeviceFamily.DimmersAndSwitches)
                {
                    // With some but not all repeaters activated, only the dimmers-and-switches
                    // family is queued. Example: total 2, activated 1, proceed-anyway off means a
                    // keypad stays unmarked while a dimmer with a serial is marked as waiting.
                    SetDeviceStatusToWaiting(deviceModelView);
                }
            }
            // Set before sending so that responseWaitHandler is reset while the queue runs.
            IsSendingAllDevicesForActivation = true;
            SendNextDeviceForActivation();
        }
        protected void ProceedAnyway(object obj)
        {
            // Setting CanProceedAnyway first makes ActivateAllDevices take the branch that queues
            // every qualifying row, not only repeaters.
            CanProceedAnyway = true;
            CountDownTimer.Start();
            doesUserWishToProceedAnyway = true;
            ActivateAllDevices();
        }
        protected void ActivateDeactivateDevice(DeviceModelViewBase deviceModelViewBase)
        {
            // An activated row toggles to deactivation; the remaining path activates using the
            // serial from the last heard device.
            if (deviceModelViewBase.IsActivated)
            {
                SendCommandToDeActivate(deviceModelViewBase);
                return;
            }
            if (null != deviceIdentified)
            {
                // A heard serial may already be held by another row. That row is cleared to serial
                // 0 and status None, and 0 is recorded for it in devicesDictionary, so later edits
                // compare against the cleared value.
                ILinkAssignableModelView existingDevice = CheckIfSerialNumberAlreadyActivatedForOtherDevice();
                if (existingDevice != null)
                {
                    existingDevice.SerialNumber = 0;
                    existingDevice.DeviceStatus = DeviceActivationStates.None;
                    IsEntryInDevicesDictionary(existingDevice, existingDevice.SerialNumber);
                }
                IsEntryInDevicesDictionary(deviceModelViewBase, deviceIdentified.SerialNumberOfDevice);
                // The false argument leaves this row's serial property untouched; only the command
                // is sent, with the heard serial.
                SendCommandToActivateDevice(deviceModelViewBase, deviceIdentified.SerialNumberOfDevice, false);
            }
        }

        protected bool CanProceedForCcaLinkActivation(ActivationMode activationMode)
        {
            bool canProceed = true;
            // The prompt appears only while not suppressed, only for UsingPC activation, and only
            // if the assigned link has a control station of this particular model type. The ==
            // true turns the null-propagated result into false when the link or its device list is
            // missing.
            if (showFanSpinningWarning && activationMode == ActivationMode.UsingPC
                && selectedLinkNodeModelView?.LinkAssignedTo?.DevicesOnLink.Any(device => device is ControlStationDeviceModelView controlStationDeviceModelView
                                                      && controlStationDeviceModelView.ControlStationDeviceInfo?.ControlStationDeviceType == ControlStationDeviceModelType.Sivoia_QS_Scene_Master_2_Button) == true)
            {
                // Results: ContinueDontShowAgain proceeds and stops future prompts; CancelShowAgain blocks;
                // CancelDontShowAgain blocks and stops future prompts. ContinueShowAgain matches no case,
                // so it proceeds and the prompt returns next time.
                switch (MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                    languageManager.GetString(I18NStringKey.FanSpinWarningContinue),
                    languageManager.GetString(I18NStringKey.FanSpinWarning),
                    languageManager.GetString(I18NStringKey.Warning),
                    languageManager.GetString(I18NStringKey.Continue),
                    UIFramework.WpfCore.Services.CustomDialogIcons.Warning,
                    UIFramework.WpfCore.Services.CustomDialogProminentButton.Cancel))
                {
                    case UIFramework.WpfCore.Services.ContinueCancelShowAgainResult.ContinueDontShowAgain:
                        this.showFanSpinningWarning = false;
                        break;
                    case UIFramework.WpfCore.Services.ContinueCancelShowAgainResult.CancelShowAgain:
                        canProceed = false;
                        break;
                    case UIFramework.WpfCore.Services.ContinueCancelShowAgainResult.CancelDontShowAgain:
                        this.showFanSpinningWarning = false;
                        canProceed = false;
                        break;
                }
            }

            return canProceed;
        }

        protected bool CanRetryActivateDevices(DeviceModelViewBase deviceModelView)
        {
            bool returnValue = true;

            // Retry is blocked while any response is pending, and for WORD devices also while the
            // countdown runs, because ActivateDevice would not send them during the countdown
            // anyway.
            if (IsWaitingForResponse || (deviceModelView.IsWORD && CountDownTimer.IsRunning))
            {
                returnValue = false;
            }

            return returnValue;
        }
        protected void RetryActivateDevices(DeviceModelViewBase deviceModelViewBase)
        {
            // The recorded serial is passed as the previous one. When it equals the current
            // serial, UpdateStatus deactivates and reapplies the same serial before ActivateDevice
            // sends again. A row with no entry is passed 0.
            uint serialNumberOfDevice = 0;
            if (devicesDictionary.ContainsKey(deviceModelViewBase))
            {
                serialNumberOfDevice = devicesDictionary[deviceModelViewBase];
            }
            ActivateDevice(deviceModelViewBase, serialNumberOfDevice);
        }
        protected bool ShouldProceedAnyway(object obj)
        {
            bool returnValue = true;
            if (IsWaitingForResponse)
            {
                returnValue = false;
            }
            return returnValue;
        }
        protected void EscapeKeyPress(LinkNodeModelView linkNodeModelView)
        {
            if (linkNodeModelView != null)
            {
                // Escape on a row runs the commit logic used after a serial cell edit, applied to
                // the row's current serial.
                ActivateDevices(linkNodeModelView.DeviceModelView);
            }
        }
        protected bool CanStopIdentifyDevice(object obj)
        {
            bool returnValue = false;
            // Stop is offered only when the selected row is the one currently identifying.
            if ((LastIdentifiedDevice != null)
                && (SelectedDevice != null)
                && (LastIdentifiedDevice == SelectedDevice.DeviceModelView))
            {
                returnValue = true;
            }
            return returnValue;
        }
        protected void StopIdentifyDevice(object parameters)
        {
            StartStopIdentifyDevice(LastIdentifiedDevice, CurrentAddressingCommandMode.StopDeviceIdentification);
        }
        protected bool CanIdentifyDevice(object parameter)
        {
            // Identify is offered for any selected row other than the one already identifying.
            return (SelectedDevice != null)
                && (SelectedDevice.DeviceModelView != LastIdentifiedDevice);
        }
        protected void IdentifyDevice(LinkNodeModelView linkNodeModelView)
        {
            // The previous identify is stopped first. The new one starts only when there was none,
            // or when the stop succeeded, so two devices never flash at once from this path.
            if ((LastIdentifiedDevice == null) ||
                StartStopIdentifyDevice(LastIdentifiedDevice, CurrentAddressingCommandMode.StopDeviceIdentification))
            {
                StartStopIdentifyDevice(linkNodeModelView.DeviceModelView as DeviceModelViewBase, CurrentAddressingCommandMode.StartDeviceIdentification);
                HeardDeviceClassType = DeviceClass.NoneOrAnyRoomControl;
            }
        }
        public DeviceModelViewBase LastIdentifiedDevice
        {
            get
            {
                return lastIdentifiedDevice;
            }
            set
            {
                // On change, both identify commands re-evaluate CanExecute, since both compare
                // against this device.
                if (lastIdentifiedDevice != value)
                {
                    lastIdentifiedDevice = value;
                    ((Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<LinkNodeModelView>)IdentifyDeviceCommand).RaiseCanExecuteChanged();
                    ((Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>)StopIdentifyDeviceCommand).RaiseCanExecuteChanged();
                }
            }
        }
        protected virtual void ActivateDevices(DataGridCellArgs parameter)
        {
            // Assumes the cell's DataContext is a LinkNodeModelView; edits to columns other than
            // SerialNumber are ignored.
            ILinkAssignableModelView deviceModelViewBase = (parameter.DataContext as LinkNodeModelView).DeviceModelView;
            if (parameter.ColumnIdentifier == "SerialNumber")
            {
                uint serialNumber = 0;
                string serialNumberForWiredDimmer = string.Empty;
                // H48 serials stay as the raw text for the wired-dimmer string and the numeric
                // serial stays 0; other links parse the text as hexadecimal.
                if (IsH48Link)
                {
                    serialNumberForWiredDimmer = parameter.NewValue.ToString();
                }
                else
                {
                    serialNumber = GetSerialNumberFromParameter(parameter);
                }
                try
                {
                    SetSerialNumber(parameter, serialNumber, serialNumberForWiredDimmer);
                    ActivateDevices(deviceModelViewBase);
                }
                catch (PreValidationException ex)
                {
                    // Only business-rule failures that point to another device holding the serial
                    // lead to a prompt; any other PreValidationException is rethrown.
                    var duplicatedSerialNumberDevice = CheckforDuplicateSerialNumber(deviceModelViewBase, serialNumber, serialNumberForWiredDimmer, ex) as Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase;
                    if (duplicatedSerialNumberDevice != null)
                    {
                        var moreInfo = VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QSActivateAlreadyActivatedDevice, duplicatedSerialNumberDevice.Path.FullPathWithoutRootArea);
                        var dialogResult = this.MessageDialogService.ShowDualStateMessageBox(moreInfo,
                                VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.QSActivateAlreadyActivatedPrompt),
                                VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.PromptYesCaption),
                                VisualIdManager.GetManager().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.PromptNoCaption),
                                UIFramework.WpfCore.Services.CustomDialogIcons.Warning);
                        // On Yes, the other device is deactivated, and then the serial is set and
                        // the row activated again. The failed first attempt is retried from the
                        // start, not resumed.
                        if (dialogResult == UIFramework.WpfCore.Services.DualStateDialogResult.Button1)
                        {
                            var existingDeviceView = (ILinkAssignableModelView)QuantumResi.Common.ApplicationViewModel.GetDeviceModelView(duplicatedSerialNumberDevice);
                            DeactivateCcaDevice(existingDeviceView);
                            SetSerialNumber(parameter, serialNumber, serialNumberForWiredDimmer);
                            ActivateDevices(deviceModelViewBase);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        void DeactivateCcaDevice(ILinkAssignableModelView deviceModelView)
        {
            // The processor is told to deactivate only in addressing mode. The local activation
            // and status are cleared either way, so the design stays consistent offline.
            if (IsInAddressingMode)
            {
                SendCommandToDeActivate(deviceModelView);
            }
            deviceModelView.DeactivateDevice();
            deviceModelView.DeviceStatus = DeviceActivationStates.None;
        }

        protected ILinkAssignable CheckforDuplicateSerialNumber(ILinkAssignableModelView deviceModelViewBase, uint newSerialNumber, string serialNumberForWiredDimmer, PreValidationException ex)
        {
            Belridor.Gulliver.DomainObjects.ILinkAssignable linkAssignableObject = null;
            // Two rule codes are resolved. A same-area conflict is searched by numeric serial. An
            // H48 link conflict on a domain device is searched by wired-dimmer serial on that
            // device's link. Any other code returns null, and the caller rethrows.
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberUniqueForDeviceIdenticalPropertiesException)
            {
                linkAssignableObject = DomainObjects.BusinessRules.SerialNumberHelper.CheckForDuplicateSerialNumber(deviceModelViewBase.GetLinkAssignableObject(), newSerialNumber);
            }
            else if (deviceModelViewBase.GetLinkAssignableObject() is Belridor.Gulliver.DomainObjects.DomainDeviceBase && IsH48Link && ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DevicesSerialNumberAlreadyAssigned)
                linkAssignableObject = DomainObjects.BusinessRules.SerialNumberHelper.CheckSerialNumberUniquenessForDevicesOnSameLink(((Belridor.Gulliver.DomainObjects.DomainDeviceBase)deviceModelViewBase.GetLinkAssignableObject()).LinkNodeToCommunicationsMasterDevice.LinkAssignedTo, deviceModelViewBase.GetLinkAssignableObject(), serialNumberForWiredDimmer);
            return linkAssignableObject;
        }

        protected void ActivateDevices(ILinkAssignableModelView deviceModelViewBase)
        {
            // Captures the previous recorded serial before IsEntryInDevicesDictionary overwrites
            // it with the current one. Example: the entry holds 0x100 and the user types 0x200;
            // the entry becomes 0x200 and ActivateDevice receives 0x100.
            uint serialNumberOfDevice = 0;
            if (devicesDictionary.ContainsKey(deviceModelViewBase))
            {
                serialNumberOfDevice = devicesDictionary[deviceModelViewBase];
            }
            // The call returns true when the recorded serial already equals the current one; the
            // edit is then a no-op and nothing is sent.
            if (!IsEntryInDevicesDictionary(deviceModelViewBase, deviceModelViewBase.SerialNumber))
            {
                ActivateDevice(deviceModelViewBase, serialNumberOfDevice);
            }
        }

        /// <summary>
        /// The serial parameter is the previously recorded serial, while oldSerialNumber is the
        /// row's current serial, captured before UpdateStatus. UpdateStatus can write the previous
        /// serial back during a deactivation. Testing the captured value means a cleared serial is
        /// never followed by a new activation.
        /// </summary>
        private void ActivateDevice(ILinkAssignableModelView deviceModelViewBase, uint serialNumber)
        {
            var oldSerialNumber = deviceModelViewBase.SerialNumber;
            DeviceModelViewBase deviceModelViewBaseAsDMVBase = deviceModelViewBase as DeviceModelViewBase;
            UpdateStatus(serialNumber, deviceModelViewBase);
            if (null != deviceModelViewBaseAsDMVBase)
            {
                // Activation is sent only in addressing mode with a nonzero serial, and not for a
                // WORD device while the countdown runs. Otherwise the row only updates progress
                // counts and returns to None.
                if (IsInAddressingMode && oldSerialNumber != 0
                    && (!((DeviceModelViewBase)deviceModelViewBase).IsWORD || !CountDownTimer.IsRunning))
                {
                    HandleSerialNumberActivation(deviceModelViewBaseAsDMVBase);
                }
                else
                {
                    UpdateDevicesCountInAddressingMode(deviceModelViewBaseAsDMVBase);
                    deviceModelViewBaseAsDMVBase.DeviceStatus = DeviceActivationStates.None;
                }
            }
        }

        private void UpdateDevicesCountInAddressingMode(DeviceModelViewBase deviceModelViewBase)
        {
            if (null != activationProgressData)
            {
                // A row that failed earlier and is edited again leaves the failed tally.
                if (deviceModelViewBase.DeviceStatus == DeviceActivationStates.Error)
                {
                    activationProgressData.NumberOfFailedDevices -= 1;
                }
                else if (deviceModelViewBase.DeviceStatus == DeviceActivationStates.Done
                    && listOfInactiveDevices.Contains(deviceModelViewBase))
                {
                    activationProgressData.NumberOfPassedDevices -= 1;
                }

                // Membership in listOfInactiveDevices follows whether the row has a serial:
                // clearing the serial removes it and entering one adds it, and each change
                // refreshes the total. Example: a Done row with a serial whose serial is cleared
                // lowers passed by one, is removed, and the total drops by one.
                if (listOfInactiveDevices.Contains(deviceModelViewBase) && deviceModelViewBase.SerialNumber == 0)
                {
                    listOfInactiveDevices.Remove(deviceModelViewBase);
                    activationProgressData.TotalNumberOfInactiveDevices = listOfInactiveDevices.Count;
                }
                else if (!listOfInactiveDevices.Contains(deviceModelViewBase) && deviceModelViewBase.SerialNumber != 0)
                {
                    listOfInactiveDevices.Add(deviceModelViewBase);
                    activationProgressData.TotalNumberOfInactiveDevices = listOfInactiveDevices.Count;
                }
                if (this.CurrentActivationSection == ActivationSection.DeviceHeardSection)
                {
                    // If the edited row is the device the heard panel showed as already activated,
                    // that panel is updated to show the device without an activation.
                    if (this.HeardAndAlreadyActivatedDevice != null && this.HeardAndAlreadyActivatedDevice == deviceModelViewBase)
                    {
                        OnHeardDeviceDeactivated();
                    }
                }
                // On CCA links a Done dimmer or switch counted toward ActivatedRepeaterCount. The
                // decrement goes through the setter, so CalculateRepeaterStatus runs again.
                if (IsCcaLink && deviceModelViewBase.DeviceFamilyType == DeviceFamily.DimmersAndSwitches
                    && deviceModelViewBase.DeviceStatus == DeviceActivationStates.Done)
                {
                    ActivatedRepeaterCount--;
                }
            }
        }
        protected void OnHeardDeviceDeactivated()
        {
            if (null != HeardAndAlreadyActivatedDevice)
            {
                HeardAndAlreadyActivatedDevice = null;
                DeviceHeardEventArgs retInfoR;
                // The heard-info object for the link type is republished with its device cleared,
                // so the heard panel stops showing an activated match. H48 links use
                // WiredDimmerHeardInfo and other links use deviceHeardInfo.
                if (selectedLinkNodeModelView.IsH48Link)
                {
                    WiredDimmerHeardInfo.DeviceModelViewBase = null;
                    retInfoR = new DeviceHeardEventArgs(UIContext, WiredDimmerHeardInfo);
                    EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(retInfoR);
                }
                else
                {
                    deviceHeardInfo.DeviceModelViewBase = null;
                    var retInfo = new DeviceHeardEventArgs(UIContext, deviceHeardInfo);
                    EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(retInfo);
                }
            }
        }

        protected bool HandleSerialNumberActivation(DeviceModelViewBase deviceModelViewBase)
        {
            bool returnValue;
            // One-way transmitters and rows on H48 links are sent for activation right away. Other
            // devices first go through a device-present request, and that request's result is
            // returned.
            if (deviceModelViewBase.IsOneWayTransmitter || selectedLinkNodeModelView.IsH48Link)
            {
                SendCommandToActivateDevice(deviceModelViewBase, deviceModelViewBase.SerialNumber, true);
                returnValue = true;
            }
            else
            {
                returnValue = RequestDevicePresentCommand(deviceModelViewBase);
            }
            return returnValue;
        }

        protected void SendCommandToActivateDevice(DeviceModelViewBase deviceModelViewBase, uint serialNumber, bool isActivateRequestFromSerialNumberEditing)
        {
            // Nothing is sent for serial 0 or while another response is pending; the call then
            // returns silently.
            if (serialNumber != 0 && !IsWaitingForResponse)
            {
                if (isActivateRequestFromSerialNumberEditing)
                {
                    if (selectedLinkNodeModelView.IsH48Link)
                    {
                        // When the activation comes from a serial edit, the serial is written to
                        // the row first; on H48 the full wired-dimmer string is built from the
                        // serial and the device class.
                        deviceModelViewBase.SerialNumberForWiredDimmer = DeviceModelViewBase.GetFullSerialNumberForWiredDimmer(serialNumber, deviceModelViewBase.DeviceClassType);
                    }
                    else
                    {
                        deviceModelViewBase.SerialNumber = serialNumber;
                    }
                }
                SendCommandToActivate(deviceModelViewBase, serialNumber);
            }
        }

        private void UpdateStatus(uint oldserialNumber, ILinkAssignableModelView deviceModelViewBase)
        {
            // Deactivate case: the row was activated and its serial is now 0. In addressing mode
            // the previous serial is put back so that the deactivate command names the right
            // device. Offline, the row is just cleared.
            if (deviceModelViewBase.IsActivated && deviceModelViewBase.SerialNumber == 0) //Deactivate
            {
                if (IsInAddressingMode)
                {
                    if (selectedLinkNodeModelView.IsH48Link)
                    {
                        ((DeviceModelViewBase)deviceModelViewBase).SerialNumberForWiredDimmer = DeviceModelViewBase.GetFullSerialNumberForWiredDimmer(oldserialNumber, deviceModelViewBase.DeviceClassType);
                    }
                    else
                    {
                        deviceModelViewBase.SerialNumber = oldserialNumber;
                    }
                    SendCommandToDeActivate(deviceModelViewBase);
                }
                else
                {
                    deviceModelViewBase.DeactivateDevice();
                    deviceModelViewBase.DeviceStatus = DeviceActivationStates.None;
                }
            }
            else if (oldserialNumber != 0)
            {
                // Re-assignment case: a nonzero previous serial. The current serial, or the
                // wired-dimmer string on H48, is saved before DeactivateDevice and written back
                // after, so whatever that call does to the serial, the newly typed value is what
                // remains.
                uint tempSerialNumber = deviceModelViewBase.SerialNumber;
                string tempSerialNumberForWiredDimmer = string.Empty;
                if (selectedLinkNodeModelView.IsH48Link)
                {
                    var deviceModelView = deviceModelViewBase as DeviceModelViewBase;
                    if (null != deviceModelView)
                    {
                        tempSerialNumberForWiredDimmer = deviceModelView.SerialNumberForWiredDimmer;
                    }
                }
                deviceModelViewBase.DeactivateDevice();
                // Tested before the status is reset to None, so a Done dimmer or switch reduces
                // the repeater count exactly once. The None status also keeps
                // UpdateDevicesCountInAddressingMode from decrementing it again.
                if (deviceModelViewBase is DeviceModelViewBase deviceModelView1 && deviceModelView1.DeviceFamilyType == DeviceFamily.DimmersAndSwitches
                    && deviceModelView1.DeviceStatus == DeviceActivationStates.Done)
                {
                    ActivatedRepeaterCount--;
                }
                deviceModelViewBase.DeviceStatus = DeviceActivationStates.None;
                if (selectedLinkNodeModelView.IsH48Link && deviceModelViewBase is DeviceModelViewBase wiredDimmerModelView)
                {
                    wiredDimmerModelView.SerialNumberForWiredDimmer = tempSerialNumberForWiredDimmer;
                }
                else
                {
                    deviceModelViewBase.SerialNumber = tempSerialNumber;
                }
            }
        }

        /// <summary>
        /// Returns true only when the row is already recorded with this exact serial. Otherwise it
        /// records or overwrites the serial and returns false. With a null dictionary nothing is
        /// recorded and it returns false.
        /// </summary>
        protected bool IsEntryInDevicesDictionary(ILinkAssignableModelView deviceModelViewBase, uint serialNumber)
        {
            bool isEntryAvilable = false;
            if (devicesDictionary != null)
            {
                if (devicesDictionary.ContainsKey(deviceModelViewBase))
                {
                    if (devicesDictionary[deviceModelViewBase] == serialNumber)
                    {
                        isEntryAvilable = true;
                    }
                    else
                    {
                        devicesDictionary[deviceModelViewBase] = serialNumber;
                    }
                }
                else
                {
                    devicesDictionary.Add(deviceModelViewBase, serialNumber);
                }
            }
            return isEntryAvilable;
        }
        private void SetSerialNumber(DataGridCellArgs parameter, uint serialNumber, string serialNumberForWiredDimmer)
        {
            var linkNodeModelView = (LinkNodeModelView)parameter.DataContext;
            if (IsH48Link)
            {
                var deviceModelView = linkNodeModelView.DeviceModelView as DeviceModelViewBase;
                // Assigns only on a real change, so an unchanged value does not trigger the row's
                // own change handling.
                if ((null != deviceModelView) && deviceModelView.SerialNumberForWiredDimmer != serialNumberForWiredDimmer)
                {
                    deviceModelView.SerialNumberForWiredDimmer = serialNumberForWiredDimmer;
                }
            }
            else
            {
                if (linkNodeModelView.DeviceModelView.SerialNumber != serialNumber)
                {
                    linkNodeModelView.DeviceModelView.SerialNumber = serialNumber;
                }
            }
        }
        protected uint GetSerialNumberFromParameter(DataGridCellArgs parameter)
        {
            uint serialNumber;
            // Empty or null input means no serial, which is 0. The text is parsed as hexadecimal
            // with the current culture: "1A2B" gives 6699. Text that does not parse, including
            // more than eight hex digits, gives UInt32.MaxValue.
            if (parameter.NewValue == null || string.IsNullOrEmpty(parameter.NewValue.ToString()))
            {
                serialNumber = 0;
            }
            else if (!uint.TryParse(parameter.NewValue.ToString(), System.Globalization.NumberStyles.HexNumber, I18NManager.CurrentCulture, out serialNumber))
            {
                serialNumber = UInt32.MaxValue;
            }
            return serialNumber;
        }
        protected void CountDownTimer_PropertyChanged(Belridor.Gulliver.UIFramework.WpfCore.PropertyChangeEventArgs e)
        {
            // Only changes to IsCompleted matter. Command states are re-evaluated on every such
            // change, because retry depends on whether the countdown is running.
            if (e.Value.PropertyName == "IsCompleted")
            {
                RecalculateCommandsExecutionState();
                if (((CountDownTimer)e.Sender).IsCompleted)
                {
                    // On completion the view is told that the WORD timer finished. Every WORD
                    // device that qualifies is marked as waiting, and the batch is started without
                    // awaiting it.
                    var retInfo = new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, (Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType)QuantumResiUICommunicationType.WORDDevicesTimerCompleted);
                    EventMessenger.PublishUICommunicationEvent(retInfo);

                    foreach (DeviceModelViewBase deviceModelView in DeviceNodesOnAssignedLinkFiltered.Where(p =>
                                    p.DeviceModelView is DeviceModelViewBase && ((DeviceModelViewBase)p.DeviceModelView).IsWORD).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList()
                        .Where(deviceModelView => ShouldWaitForActivation(deviceModelView)))
                    {
                        deviceModelView.DeviceStatus = DeviceActivationStates.WaitingForActivation;
                    }
                    _ = WaitAndActivateAllWORDDevices();
                }
            }
        }
        protected bool ShouldWaitForActivation(DeviceModelViewBase deviceModelView)
        {
            // A row qualifies when it has a serial, is not activated, and did not end in
            // Error.
            return deviceModelView.SerialNumber != 0 && !deviceModelView.IsActivated && deviceModelView.DeviceStatus != DeviceActivationStates.Error;
        }
        protected async Task WaitAndActivateAllWORDDevices()
        {
            // Blocks a thread-pool thread, not the UI thread, until responseWaitHandler is set.
            // That happens once no batch send is running and no response is pending.
            await System.Threading.Tasks.Task.Run(() =>
            {
                responseWaitHandler.WaitOne();
            });
            ActivateAllWORDDevices(CanProceedAnyway);
        }
        private void ActivateAllWORDDevices(bool doesUserWishToProceedAnyway)
        {
            // Replaces the send queue with the WORD devices only, so SendNextDeviceForActivation
            // now works through them; non-WORD rows left in the old queue are dropped.
            sortedListOnDeviceFamilyType = DeviceNodesOnAssignedLinkFiltered.Where(p =>
                        p.DeviceModelView is DeviceModelViewBase && ((DeviceModelViewBase)p.DeviceModelView).IsWORD).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList();
            IsSendingAllDevicesForActivation = true;
            SendNextDeviceForActivation();
        }

        protected Dictionary<ErrorResponseType, List<int>> ErrorCodeToInterfaceMap
        {
            get
            {
                // Created on first access and cached, so callers always get the same non-null
                // instance.
                if (errorCodeToInterfaceMap == null)
                {
                    errorCodeToInterfaceMap = new Dictionary<ErrorResponseType, List<int>>();
                }
                return errorCodeToInterfaceMap;
            }
        }
        protected void CalculateRepeaterStatus()
        {
            // A link with no repeaters cannot be gated by them: the status reads
            // NoRepeaterActivated and proceed-anyway is turned off.
            if (totalRepeatersCount == 0)
            {
                RepeatersStatus = RepeatersStatus.NoRepeaterActivated;
                CanProceedAnyway = false;
                return;
            }
            // All repeaters activated, or not in addressing mode, counts as complete, and
            // proceed-anyway is switched on.
            if ((totalRepeatersCount == ActivatedRepeaterCount) || !IsInAddressingMode)
            {
                RepeatersStatus = RepeatersStatus.AllRepeatersActivated;
                CanProceedAnyway = true;
                return;
            }
            // None of several repeaters activated: the status resets, proceed-anyway turns off,
            // and the first filtered row (a dimmer or switch, by the sort order) is selected.
            if (ActivatedRepeaterCount == 0)
            {
                RepeatersStatus = RepeatersStatus.NoRepeaterActivated;
                CanProceedAnyway = false;
                SelectNextUnactivatedDeviceInOrder(null, false, DeviceNodesOnAssignedLinkFiltered);
                return;
            }
            // Partial progress, for example 1 of 3: proceed-anyway keeps its value, but its change
            // notice is raised so bindings re-check it.
            RepeatersStatus = RepeatersStatus.AtLeastOneRepeaterActivated;
            this.RaisePropertyChangedEvent("CanProceedAnyway");
        }
        protected void SelectNextUnactivatedDeviceInOrder(ILinkAssignableModelView deviceModelView, bool selectDeviceWithSerialNumber, List<LinkNodeModelView> devicesNodes)
        {
            if (null == deviceModelView)
            {
                if (devicesNodes.Count > 0)
                {
                    // Selection is posted at Background priority, so it is applied after
                    // higher-priority dispatcher work queued before it.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate (object param)
                    {
                        SelectedDevice = devicesNodes[0];
                        return null;
                    }), new object());
                }
            }
            else
            {
                int currentDeviceIndex = devicesNodes.IndexOf(deviceModelView.LinkNodeResponsibleForLinkAssignment);
                LinkNodeModelView nextDevice = null;
                // Considers only rows after the current one that are not activated. When
                // selectDeviceWithSerialNumber is set, it also skips rows without a serial and
                // rows that failed. Example: rows A(activated), B(current), C(no serial), D → D;
                // with none left it falls back to GetFirstUnactivatedDevice.
                var remainingDevices = from p in devicesNodes where !p.DeviceModelView.IsActivated && (selectDeviceWithSerialNumber == false || (p.DeviceModelView.DeviceStatus != DeviceActivationStates.Error && p.DeviceModelView.SerialNumber > 0)) && devicesNodes.IndexOf(p) > currentDeviceIndex select p;
                if (remainingDevices.Count() > 0)
                {
                    nextDevice = remainingDevices.ToList()[0];
                }
                else
                {
                    nextDevice = GetFirstUnactivatedDevice();
                }

                if (null != nextDevice)
                {
                    currentDeviceIndex = devicesNodes.IndexOf(nextDevice);
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate (object param)
                    {
                        SelectedDevice = devicesNodes[currentDeviceIndex];
                        return null;
                    }), new object());
                }
            }
        }
        protected bool ProcessReadyToIdentifyRFAndQSDevicesFromSpaceMode(IncomingCommandValue incomingCommand)
        {
            uint? serialNumber = null;
            try
            {
                // The serial is taken from the first device definition, if any. An exception while
                // reading the parameter leaves the serial null, and the command is then treated as
                // a new press.
                var deviceDefinitions = incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceDefintions) as List<DeviceDefinition>;
                if (deviceDefinitions != null && deviceDefinitions.Count > 0)
                {
                    serialNumber = deviceDefinitions[0].SerialNumberOfDevice;
                }
            }
            catch { }

            // While the wait timer runs, a repeat of the last accepted serial is rejected (false)
            // if a row is selected. Example: X accepted at t0; X again before the timer elapses
            // returns false; Y restarts the timer and becomes the remembered serial.
            if (rfDeviceButtonPressCommandWaitTimer.Enabled &&
                serialNumber != null && SelectedDevice != null && serialNumber == activatedDeviceSerialNumber)
            {
                return false;
            }

            // Stopping and then starting restarts the full interval from this command.
            if (rfDeviceButtonPressCommandWaitTimer.Enabled)
            {
                rfDeviceButtonPressCommandWaitTimer.Stop();
            }

            rfDeviceButtonPressCommandWaitTimer.Start();
            if (serialNumber != null)
            {
                activatedDeviceSerialNumber = serialNumber;
            }
            return true;
        }
        protected void rfDeviceButtonPressCommandWaitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            activatedDeviceSerialNumber = null;
            rfDeviceButtonPressCommandWaitTimer.Stop();
        }
        protected void ShowCommErrorMessageBox(string deviceName, DeviceActivationStatusCode? statusCode = null)
        {
            // Pending waits are torn down before the dialog, so the screen is no longer in a
            // waiting state while the message shows.
            DisposeTimerAndStopWaitingForResponse();

            // A null status code compares as the enum's default value. Only NotFound picks the
            // could-not-be-sent text; every other code gets the generic activation-failure header.
            // The device name prefixes both.
            var headerMessage = statusCode.GetValueOrDefault() == DeviceActivationStatusCode.NotFound
                ? string.Format("{0}:\n{1}", deviceName, languageManager.GetString(I18NStringKey.DevicePresentRequestCouldNotBeSent))
                : string.Format("{0}:\n{1}", deviceName, languageManager.GetString(I18NStringKey.QSDeviceActivationNotSuccvesfulHeader));

            this.RunOnUIThread(() =>
            {
                MessageDialogService.ShowInformation(headerMessage);
            });
        }
        private void SubscribeForDeviceStartIdentifyResponse(DeviceModelViewBase deviceModelViewBase)
        {
            // The lambda captures the device, so the response handler knows which row the identify
            // response belongs to.
            EventHandler<IdentifyResponseRecievedEventArgs> deviceStartIdentify_ResponseReceived = (sender, e) => DeviceStartIdentify_ResponseReceived(e, deviceModelViewBase);
            deviceStartIdentifyResponseHandler = deviceStartIdentify_ResponseReceived;
            identifyRequestHandler.DeviceStartIdentifyResponseRecieved -= deviceStartIdentify_ResponseReceived;
            identifyRequestHandler.DeviceStartIdentifyResponseRecieved += deviceStartIdentify_ResponseReceived;
        }
        private void UnsubscribeForDeviceStartIdentifyResponse(DeviceModelViewBase deviceModelViewBase)
        {
            EventHandler<IdentifyResponseRecievedEventArgs> deviceStartIdentify_ResponseReceived = deviceStartIdentifyResponseHandler;
            identifyRequestHandler.DeviceStartIdentifyResponseRecieved -= deviceStartIdentify_ResponseReceived;
        }
        private void DeviceStartIdentify_ResponseReceived(IdentifyResponseRecievedEventArgs identifyResponseRecievedEventArgs, DeviceModelViewBase deviceModelViewBase)
        {
            this.RunOnUIThread(() =>
            {
                // While the device is still flashing, it is recorded as the one identifying, which
                // enables Stop for it. Any final response clears that, detaches the handler, and
                // shows the response's message if it has one.
                if (identifyResponseRecievedEventArgs.CommandInProgress)
                {
                    LastIdentifiedDevice = deviceModelViewBase;
                    return;
                }
                LastIdentifiedDevice = null;
                UnsubscribeForDeviceStartIdentifyResponse(deviceModelViewBase);
                Log.LogInformation("ActivateDevicesDetailsViewModel | DeviceStartIdentify_ResponseReceived delegate Unsubscribed");

                if (!string.IsNullOrEmpty(identifyResponseRecievedEventArgs.Message))
                {
                    MessageDialogService.ShowError(identifyResponseRecievedEventArgs.Message, false);
                }
            });
        }
        protected async void StartDeviceIdentify(DeviceModelViewBase deviceModelViewBase, CurrentAddressingCommandMode commandMode)
        {
            // Runs on a thread-pool thread so that the identify request does not block the UI;
            // error dialogs are sent back to the UI thread.
            await System.Threading.Tasks.Task.Run(() =>
            {
                bool isSuccessful = true;
                // Loads and shades use load identify. Which feature flag decides flashing follows
                // from that choice, and a new strategy is built on every call.
                bool shouldUseLoadIdentify = deviceModelViewBase.ControlType.IsControlTypeSupportedforLoadControllerCommand() || deviceModelViewBase.IsShade;
                bool shouldFlashActivatedElement = shouldUseLoadIdentify ? FlashActivatedLoadOnLeap : FlashActivatedDeviceOnLeap;
                this.identifyStrategy = new IdentifyAddressedDevicesStrategy(shouldFlashActivatedElement, shouldUseLoadIdentify);

                if (commandMode == CurrentAddressingCommandMode.StartDeviceIdentification)
                {
                    // A new request handler is created per start, and the response handler is
                    // attached before the request is sent, so an early response is not lost.
                    this.identifyRequestHandler = new IdentifyRequestHandler();
                    SubscribeForDeviceStartIdentifyResponse(deviceModelViewBase);

                    isSuccessful = this.identifyStrategy.StartDeviceIdentify(identifyRequestHandler, deviceModelViewBase, this);
                    // Without flashing there is no in-progress response to wait for, so the device
                    // is recorded as identifying right away.
                    if (!shouldFlashActivatedElement)
                    {
                        LastIdentifiedDevice = deviceModelViewBase;
                    }
                }
                else if (commandMode == CurrentAddressingCommandMode.StopDeviceIdentification)
                {
                    isSuccessful = this.identifyStrategy.StopDeviceIdentify(deviceModelViewBase, this);
                    LastIdentifiedDevice = null;
                }

                // The error box is shown only on the non-flashing path; with flashing, failures
                // arrive through the identify response message.
                if (!isSuccessful && shouldFlashActivatedElement == false)
                {
                    this.RunOnUIThread(() =>
                    {
                        this.ShowCommErrorMessageBox(deviceModelViewBase.Name);
                    });
                }

                // Reset expectancy states if needed.
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
            });
        }

        protected void OnDeviceHeardInfoRecived(Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs obj)
        {
            var deviceHeardInfo = obj.Data as DeviceHeardInfo;
            if (null != deviceHeardInfo)
            {
                var deviceClassType = deviceHeardInfo.DeviceClass;
                // The heard class is converted together with the hardware revision into the class
                // value the processor expects, and deviceIdentified keeps that converted value.
                uint deviceClassForProcessor = DomainUtilityFunctions.GetDeviceClassForProcessor((uint)deviceClassType, deviceHeardInfo.HardwareRevision);
                deviceIdentified = new DeviceDefinition(deviceHeardInfo.SerialNumber, deviceClassForProcessor);
                // The stored heard info carries the activated row that already owns this serial,
                // if any, and whether the heard class matches the heard-mode selection.
                this.deviceHeardInfo = new DeviceHeardInfo(deviceHeardInfo.SerialNumber, deviceIdentified.DeviceClass,
                                                        GetActivatedDeviceWithHeardSerialNumber(deviceHeardInfo.SerialNumber),
                                                        CheckIfCorrectDeviceTypeHeard(deviceClassType));
                HeardDeviceClassType = deviceClassType;
            }
        }

        protected bool CheckIfCorrectDeviceTypeHeard(DeviceClass deviceClassType)
        {
            bool retValue = false;
            // False when no heard-mode row is selected; otherwise the heard class must equal the
            // row's class exactly.
            if (SelectedDeviceInDeviceHeardMode != null && SelectedDeviceInDeviceHeardMode.DeviceClassType == deviceClassType)
            {
                retValue = true;
            }
            return retValue;
        }
        protected DeviceModelViewBase GetActivatedDeviceWithHeardSerialNumber(uint serialNumber)
        {
            DeviceModelViewBase retVal = null;
            if (SelectedModelView is LinkNodeModelView)
            {
                var linkNode = (SelectedModelView as LinkNodeModelView);
                List<LinkNodeModelView> deviceNodesWithSameSerialNumber;
                if (linkNode.IsH48Link)
                {
                    deviceNodesWithSameSerialNumber = GetDevicesNodesOnH48Link(serialNumber);
                }
                else
                {
                    // Outside H48, a row matches only if it is activated with exactly this serial;
                    // only the first match is returned, and only if it is a DeviceModelViewBase.
                    deviceNodesWithSameSerialNumber = linkNode.DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated).ToList();
                }
                if (deviceNodesWithSameSerialNumber.Count > 0)
                {
                    var deviceModelView = deviceNodesWithSameSerialNumber[0].DeviceModelView as DeviceModelViewBase;
                    if (deviceModelView != null)
                        retVal = deviceModelView;
                }
            }
            return retVal;
        }
        protected override void UpdateResponseWaitHandler()
        {
            // The handle is reset while a batch is being sent or a response is awaited, and set
            // otherwise. WaitAndActivateAllWORDDevices waits on it.
            if (IsSendingAllDevicesForActivation || IsWaitingForResponse)
            {
                responseWaitHandler.Reset();
                return;
            }
            responseWaitHandler.Set();
        }
        protected void UpdateDisplayOnAddressingModeError(string data)
        {
            // Both the dialog and the display reset run on the UI thread, in that order, so the
            // reset happens after the dialog closes.
            this.RunOnUIThread(() =>
            {
                MessageDialogService.ShowInformation(data);
                UpdateDisplayOnAddressingModeError();
            });
        }
        protected void UpdateDisplayOnAddressingModeWarning(string data)
        {
            this.RunOnUIThread(() =>
            {
                MessageDialogService.ShowWarning(data);
                UpdateDisplayOnAddressingModeError();
            });
        }

        protected void UpdateDeviceHardwareRevision(ILinkAssignableModelView deviceModelView)
        {
            var deviceModelViewInner = deviceModelView as DeviceModelViewBase;
            // Only DeviceModelViewBase rows carry a hardware revision; other row types are logged
            // and left unchanged.
            if (deviceModelViewInner == null)
            {
                Log.LogInformation("[Activation] Skipped setting HardwareRevision — deviceModelView is not DeviceModelViewBase. Actual type: {DeviceModelViewType}", deviceModelView?.GetType().Name);
                return;
            }

            // No heard info means there is no revision to copy; the row keeps its current value.
            if (deviceHeardInfo == null)
            {
                Log.LogInformation("[Activation] Skipped setting HardwareRevision — deviceHeardInfo is null. Possible one-way device activation? DeviceClassType={DeviceClassType}", deviceModelViewInner.DeviceClassType);
                return;
            }

            deviceModelViewInner.HardwareRevision = deviceHeardInfo.HardwareRevision;
            Log.LogInformation("[Activation] Set HardwareRevision={HardwareRevision} from DeviceHeardInfo for device DeviceClassType={DeviceClassType}. HeardInfo: SerialHex={SerialHex}, DeviceClass={DeviceClass}",
                deviceHeardInfo.HardwareRevision, deviceModelViewInner.DeviceClassType, deviceHeardInfo.SerialNumberInHex, deviceHeardInfo.DeviceClass);
        }

        protected void OnProcessorReconnection()
        {
            // The dialog and display reset are posted to the dispatcher. The unsubscribe below
            // runs immediately, so this handler fires once per subscription.
            Dispatcher.BeginInvoke(() =>
            {
                DisposeTimerAndStopWaitingForResponse();
                MessageDialogService.ShowError(processorModelView.Name + ":\n" + languageManager.GetString(I18NStringKey.QSAutoExitAddressingModeHeader), true);
                UpdateDisplayOnAddressingModeError();
            });
            CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= OnProcessorReconnection;
            CcaDeviceActivationManagerInstance.DisposeSubscribeDeviceHeardHandler();
        }

        protected void UpdateDisplayOnAddressDeviceError(string data, string deviceName = null)
        {
            // With a device name the message becomes "name:\n" followed by the text; without one,
            // the text alone is shown.
            string message = string.IsNullOrEmpty(deviceName) ? data : string.Format("{0}:\n{1}", deviceName, data);
            this.RunOnUIThread(() =>
            {
                MessageDialogService.ShowError(message);
            });
        }

        protected void HandleAddressingModeCommandException(ExceptionResponse exceptionResponse)
        {
            if (exceptionResponse?.Body != null)
            {
                // Any addressing-mode error with a body first stops listening for heard devices on
                // this processor. Only then is the code mapped to a message. A null response or
                // body does nothing.
                CcaDeviceActivationManagerInstance.UnSubscribeDeviceHeard(processorModelView);
                var exceptionResponseCode = (AddressingModeCommandStatus)exceptionResponse.Body.ErrorCode;
                // Sleeping shows an error and a started repeater request shows a warning; every
                // other code falls back to the not-in-addressing-mode message.
                switch (exceptionResponseCode)
                {
                    case AddressingModeCommandStatus.ProcessorIsSleeping:
                        {
                            UpdateDisplayOnAddressingModeError(languageManager.GetString(I18NStringKey.ProcessorIsSleeping));
                            break;
                        }
                    case AddressingModeCommandStatus.CcaRepeaterRequestStarted:
                        {
                            UpdateDisplayOnAddressingModeWarning(languageManager.GetString(I18NStringKey.CcaRepeaterRequestStarted));
                            break;
                        }
                    default:
                        {
                            UpdateDisplayOnAddressingModeError(languageManager.GetString(I18NStringKey.NotInAddressingModeWarning));
                            break;
                        }
                }
            }
        }

        protected void HandleAddressDeviceCommandException(ExceptionResponse exceptionResponse, string deviceName = null)
        {
            if (exceptionResponse?.Body != null)
            {
                // The processor's numeric error code is read as an AddressDeviceCommandStatus;
                // each known status maps to its own localized message under the device name.
                var exceptionResponseCode = (AddressDeviceCommandStatus)exceptionResponse.Body.ErrorCode;

                switch (exceptionResponseCode)
                {
                    case AddressDeviceCommandStatus.DeviceAlreadyActivated:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.DeviceAlreadyActivated), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.CommunicationWithTheDeviceFailed:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.CommunicationWithTheDeviceFailed), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceAlreadyActivatedInDifferentLink:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.DeviceAlreadyActivatedInDifferentLink), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceAlreadyActivatedInDifferentDevice:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.DeviceAlreadyActivatedInDifferentDevice), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.UnableToActivateMultipleRfDevicesInSameDeviceGroup:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.UnableToActivateMultipleRfDevicesInSameDeviceGroup), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceIsBlocking:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.DeviceIsBlocking), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.SerialNumberInvalid:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.SerialNumberInvalid), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.UpgradePackageIsActive:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.UpgradePackageIsActive), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.PartitionSynchronizationState:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.PartitionSynchronizationState), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.EnclosureSynchronizationState:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.EnclosureSynchronizationState), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.MacroInProgress:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.MacroInProgress), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.ProcessorSleeping:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.ProcessorSleeping), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.SynchronizationInProgress:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.SynchronizationInProgress), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceLockedWaitingForUpgrade:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.DeviceLockedWaitingForUpgrade), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.RFInterferenceDetected:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.RFInterferenceDetected), deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.RepeaterActivationFailed:
                        {
                            UpdateDisplayOnAddressDeviceError(languageManager.GetString(I18NStringKey.RepeaterActivationFailed), deviceName);
                            break;
                        }
                    default:
                        {
                            // Log unhandled error codes and show a generic message
                            Log.LogWarning("[Activation] Unhandled activation error code {ErrorCode} for device {DeviceName}",
                                (int)exceptionResponseCode, deviceName);
                            // An unknown code is logged and shown as the generic failure text with
                            // the number appended. Example: code 99 shows that text followed by "
                            // (Error: 99)".
                            UpdateDisplayOnAddressDeviceError(
                                languageManager.GetString(I18NStringKey.QSDeviceActivationNotSuccvesfulSimpleFailure)
                                    + $" (Error: {(int)exceptionResponseCode})",
                                deviceName);
                            break;
                        }
                }
            }
        }

        protected void HandleUnaddressDeviceCommandException(ExceptionResponse exceptionResponse, string deviceName = null)
        {
            if (exceptionResponse?.Body != null)
            {
                // Deactivation failures reuse the activation status enum but, where one exists,
                // pick the OnDeactivation variant of the message.
                var exceptionResponseCode = (AddressDeviceCommandStatus)exceptionResponse.Body.ErrorCode;
                // Each message is wrapped as prefix + specific text + suffix, so every
                // deactivation error reads as one sentence under the device name.
                var prefix = languageManager.GetString(I18NStringKey.QSDeviceDeactivationNotSuccvesfulSimpleFailure);
                var suffix = languageManager.GetString(I18NStringKey.QSDeviceDeactivationNotSuccvesfulSimpleFailureSuffix);

                switch (exceptionResponseCode)
                {
                    case AddressDeviceCommandStatus.DeviceAlreadyActivated:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.DeviceAlreadyActivated) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.CommunicationWithTheDeviceFailed:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.CommunicationWithTheDeviceFailedOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceAlreadyActivatedInDifferentLink:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.DeviceAlreadyActivatedInDifferentLinkOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceAlreadyActivatedInDifferentDevice:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.DeviceAlreadyActivatedInDifferentDeviceOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.UnableToActivateMultipleRfDevicesInSameDeviceGroup:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.UnableToActivateMultipleRfDevicesInSameDeviceGroupOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceIsBlocking:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.DeviceIsBlocking) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.RFInterferenceDetected:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.RFInterferenceDetectedOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.SerialNumberInvalid:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.SerialNumberInvalid) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.UpgradePackageIsActive:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.UpgradePackageIsActiveOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.PartitionSynchronizationState:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.PartitionSynchronizationStateOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.EnclosureSynchronizationState:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.EnclosureSynchronizationStateOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.MacroInProgress:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.MacroInProgress) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.ProcessorSleeping:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.ProcessorSleepingOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.SynchronizationInProgress:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.SynchronizationInProgress) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.DeviceLockedWaitingForUpgrade:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.DeviceLockedWaitingForUpgradeOnDeactivation) + suffix, deviceName);
                            break;
                        }
                    case AddressDeviceCommandStatus.RepeaterActivationFailed:
                        {
                            UpdateDisplayOnAddressDeviceError(prefix + languageManager.GetString(I18NStringKey.RepeaterActivationFailed) + suffix, deviceName);
                            break;
                        }
                    default:
                        {
                            // Log unhandled error codes and show a generic message
                            Log.LogWarning("[Deactivation] Unhandled deactivation error code {ErrorCode} for device {DeviceName}",
                                (int)exceptionResponseCode, deviceName);
                            // For unknown codes the numeric value sits between the prefix and
                            // suffix. Example: code 42 gives prefix + " (Error: 42)" + suffix.
                            UpdateDisplayOnAddressDeviceError(
                                prefix + $" (Error: {(int)exceptionResponseCode})" + suffix,
                                deviceName);
                            break;
                        }
                }
            }
        }
    }
}
