/*
 * Drives the next/previous identify step for shades on a wired link by publishing ActivationEvents
 * messages (wiggle next, wiggle previous, stop) tagged with currentContext and a zero-based
 * interface index, and reacting to the messages and heard-device events that come back. Tree
 * selection fixes the link and its interface addresses. Choosing an address stops any running
 * identify and, in addressing mode with next/previous chosen, starts the next one. Entering or
 * leaving addressing mode, mode changes and errors reset the heard dimmer and error text, and
 * commands are re-evaluated when the interface number or activation status changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventMessengerExtensionMethods;
using Belridor.Gulliver.DomainObjects;
using RuntimeDomainObjects = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class Q96IdentifyDevicesViewModel : TreeViewModel
{    
    private DomainObjectModelViewBase selectedModelView = null;
    ProcessorModelView processorModelView;    

    /// <summary>
    /// Context attached to every event this class publishes; starts as ActivateDevices and is
    /// replaced by the context of the last accepted selection in OnObjectSelected.
    /// </summary>
    UIContext currentContext = QuantumResiUIContext.ActivateDevices;
    /// <summary>
    /// Released and set to null by DisposeTimerAndStopWaitingForResponse, which mode changes and
    /// disposal call.
    /// </summary>
    private Timer TimerForCommandTimeout;
    /// <summary>
    /// Also used as the pause in OnActivationEntered before the first next request.
    /// </summary>
    private const int StopIdentifyShadeRequestTimeOutInMilliSeconds = 1000;
    private const int StartIdentifyShadeRequestTimeOutInMilliSeconds = 10000;
    private const int StartIdentifyForQSShadeRequestTimeOutInMilliSeconds = 2000;

    public override ICollection SourceCollection
    {
        get { return null; }
    }
    public ICommand IdentifyNextDeviceCommand { get; private set; }
    public ICommand IdentifyPreviousDeviceCommand { get; private set; }
    public ICommand StopIdentifyDeviceCommand { get; private set; }
    public ICommand RefreshDevicesOnLinkCommand { get; private set; }

    /// <summary>
    /// Each command may run only while SelectedInterfaceNumber is 1 to 4;
    /// RecalculateCommandsExecutionState relies on these being DelegateCommand&lt;object&gt;
    /// instances.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        IdentifyNextDeviceCommand = new DelegateCommand<object>(IdentifyNextDevice, CanIdentifyNextDevice);
        IdentifyPreviousDeviceCommand = new DelegateCommand<object>(IdentifyPreviousDevice, CanIdentifyPreviousDevice);
        StopIdentifyDeviceCommand = new DelegateCommand<object>(StopIdentifyDevice, CanStopIdentifyDevice);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // No filter here because OnActivationEvents checks the context itself and sends details
        // contexts and top-level activate contexts down different branches.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents, null, false);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEntered, QuantumResiUICommunicationType.ActivationModeEntered, (args) => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext), false);
        // Only events whose Data holds a device model view followed by a uint reach the handler,
        // which is what its casts rely on.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDeviceActivationStatusChanged, QuantumResiUICommunicationType.DeviceActivationStatusChanged, (args) => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext) && (args.Data as object[])[0] is DeviceModelViewBase && (args.Data as object[])[1] is uint, false);
        SubscribeToEvent<DeviceHeardEvent, DeviceHeardEventArgs>(OnDeviceHeard, (args) => QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext), false);
    }

    private WiredDimmerHeardInfo wiredDimmerHeardInfo;
    /// <summary>
    /// Holds a value only for a heard wired dimmer and is cleared whenever identifying stops or the
    /// mode or state changes; it also raises IsDeviceHeard because that property is computed from
    /// it.
    /// </summary>
    public WiredDimmerHeardInfo WiredDimmerHeardInfo
    {
        get { return wiredDimmerHeardInfo; }
        private set
        {
            if (wiredDimmerHeardInfo != value)
            {
                wiredDimmerHeardInfo = value;
                RaisePropertyChangedEvent("WiredDimmerHeardInfo");
                RaisePropertyChangedEvent("IsDeviceHeard");
            }
        }
    }

    private string displayErrorMessage = string.Empty;
    /// <summary>
    /// Cleared by every heard-device event and by mode changes; set from the description carried in
    /// a QEDShadeWiggleError event.
    /// </summary>
    public string DisplayErrorMessage
    {
        get { return displayErrorMessage; }
        set
        {
            displayErrorMessage = value;
            RaisePropertyChangedEvent("DisplayErrorMessage");
        }
    }

    private ActivationMode selectedActivationmode;
    public ActivationMode SelectedActivationMode
    {
        get { return selectedActivationmode; }
        set
        {
            if (selectedActivationmode != value)
            {
                selectedActivationmode = value;
                this.RaisePropertyChangedEvent("SelectedActivationMode");
            }
        }
    }

    private LinkNodeModelView selectedLinkModelView;
    private uint selectedInterfaceNumber;
    private bool isInAddressingMode;
    private bool isWaitIconShown;
    private int identifyNextRequestCount;
    private RepeatersStatus activatedRepeatersStatus;

    public uint SelectedInterfaceNumber
    {
        get => selectedInterfaceNumber;
        // There is no equality check, so assigning the same number again still stops, notifies and
        // may start a new next request.
        set
        {
            // The stop runs before the number changes because StopIdentifyDevice sends
            // SelectedInterfaceNumber - 1; stopping afterwards would address the newly chosen
            // interface instead of the one still moving.
            if (this.WiredDimmerHeardInfo != null)
            {
                StopIdentifyDevice(null);
            }
            selectedInterfaceNumber = value;
            RaisePropertyChangedEvent("SelectedInterfaceNumber");
            RecalculateCommandsExecutionState();
            // Starts identifying on the new interface at once, but only during addressing mode
            // with next/previous chosen.
            if (isInAddressingMode && SelectedActivationMode == ActivationMode.UsingNextPrevious)
            {
                IdentifyNextDevice(null);
            }
        }
    }

    private void OnActivateTabSelected(UIEventArgs args)
    {
        // Bound views reread the list, which reselects the lowest address.
        this.RaisePropertyChangedEvent("AvailableInterfaceNumbers");
    }

    public ICollection<uint> AvailableInterfaceNumbers
    {
        get
        {
            // Collects the addresses of the wired interfaces on the selected link's assigned link
            // and skips any without an address; the list stays empty unless a link node is
            // selected.
            List<uint> availableInterfaceNumbers = new List<uint>();
            LinkNodeModelView linkNodeModelView = this.SelectedModelView as LinkNodeModelView;
            if (linkNodeModelView != null)
            {
                foreach (var interfaceModelView in linkNodeModelView.LinkAssignedTo.AssignedQEDInterfaceNodesOnH48Q96Link)
                {
                    if (interfaceModelView.AddressOnLink.HasValue)
                    {
                        availableInterfaceNumbers.Add(interfaceModelView.AddressOnLink.Value);
                    }
                }
            }
            // Reading the list sorts it and selects the lowest address. For example, {3, 1, 2}
            // becomes [1, 2, 3] and sets SelectedInterfaceNumber = 1, which runs that setter's
            // stop/next logic. An empty list leaves the selection unchanged.
            if (availableInterfaceNumbers.Count > 0)
            {
                availableInterfaceNumbers.Sort();
                SelectedInterfaceNumber = availableInterfaceNumbers[0];
            }
            return availableInterfaceNumbers;
        }
    }

    public List<DeviceHeardInfo> DevicesOnLink { get; private set; }

    #region Identify Device

    public bool IsDeviceHeard
    {
        get { return WiredDimmerHeardInfo != null; }
    }

    public DomainObjectModelViewBase SelectedModelView
    {
        get { return selectedModelView; }
        private set
        {
            if (selectedModelView != value)
            {
                selectedModelView = value;
                this.RaisePropertyChangedEvent("SelectedModelView");
            }
        }
    }

    public bool IsWaitIconShown
    {
        get { return isWaitIconShown; }
        set
        {
            // Only a real change publishes: the new flag goes out as an ActivationEvents message
            // under currentContext before the property notification.
            if (isWaitIconShown != value)
            {
                isWaitIconShown = value;
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentContext, QuantumResiUICommunicationType.ActivationEvents, isWaitIconShown);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
                RaisePropertyChangedEvent("IsWaitIconShown");
            }
        }
    }

    private void OnDeviceHeard(DeviceHeardEventArgs args)
    {
        // this function is called when repeater/remote detect any device.
        if (args != null && args.Data != null && SelectedActivationMode == ActivationMode.UsingNextPrevious)
        {
            // check the device class, only act if it is wired dimmer.
            WiredDimmerHeardInfo deviceHeardInfo = args.Data as WiredDimmerHeardInfo;
            // A device that doesn't match leaves the previously heard dimmer in place.
            if (deviceHeardInfo != null && (int)deviceHeardInfo.DeviceClass == 51314945)
            {
                this.WiredDimmerHeardInfo = deviceHeardInfo;
            }
        }
        else
        {
            // Reached when args or its data is null or the mode isn't next/previous; each of these
            // clears the heard dimmer.
            this.WiredDimmerHeardInfo = null;
        }
        // Runs for every heard event, so a new device report wipes an earlier wiggle error.
        DisplayErrorMessage = string.Empty;
    }

    protected override void OnObjectSelected(UIEventArgs eventArguments)
    {
        // Accepts only link, area, processor or enclosure selections in the activate contexts;
        // anything else is ignored apart from the Activate tab check below.
        bool isApplicationContext = QuantumResiUIContext.IsUIContextForActivateOblaniaOrDevices(eventArguments.UIContext);
        if (isApplicationContext)
        {
            isApplicationContext = eventArguments.Data is LinkNodeModelView || eventArguments.Data is AreaModelView || eventArguments.Data is ProcessorModelView || eventArguments.Data is EnclosureModelView;
        }

        if (isApplicationContext)
        {
            // Remembered so that later wiggle and stop messages and the busy flag are published
            // under the context of this selection.
            currentContext = eventArguments.UIContext;
            SelectedModelView = eventArguments.Data as DomainObjectModelViewBase;
            if (SelectedModelView is LinkNodeModelView)
            {
                selectedLinkModelView = (LinkNodeModelView)SelectedModelView;
                this.processorModelView = selectedLinkModelView.ParentModelView as ProcessorModelView ;
                // Only QED_H48Q96_LINK links refresh the interface list, and the refresh also
                // selects its lowest address.
                if (selectedLinkModelView.LinkType == LinkType.QED_H48Q96_LINK)
                {
                    this.RaisePropertyChangedEvent("AvailableInterfaceNumbers");
                }
            }
            else
            {
                // Non-link selections drop the processor, while selectedLinkModelView keeps the
                // last link.
                this.processorModelView = null;
            }
        }
        else if (eventArguments.UIContext == UIContext.Application)
        {
            ApplicationMainTab tab = eventArguments.Data as ApplicationMainTab;
            if (tab != null && tab == ApplicationMainTab.Activate)
            {
                OnActivateTabSelected(eventArguments);
            }
        }
        // Base handling runs for every selection, whether or not it was accepted.
        base.OnObjectSelected(eventArguments);
    }

    public bool IsAnyInactivatedDeviceAvailable
    {
        get
        {
            return this.InactivatedDeviceAvailableCount != 0;
        }
    }

    private int inactivatedDeviceAvailableCount;
    public int InactivatedDeviceAvailableCount
    {
        get
        {
            return this.inactivatedDeviceAvailableCount;
        }
        // Notifies on every assignment; IsAnyInactivatedDeviceAvailable is computed from this
        // count, so the handlers raise both names together.
        private set
        {
            this.inactivatedDeviceAvailableCount = value;
            this.OnPropertyChanged("InactivatedDeviceAvailableCount");
        }
    }

    private void OnDeviceActivationStatusChanged(UICommunicationEventArgs args)
    {
        // Ignored unless next/previous is chosen. Otherwise it refreshes command state, may
        // advance to the next shade, and renotifies the inactivated-device properties.
        if (SelectedActivationMode == ActivationMode.UsingNextPrevious)
        {
            object[] eventData = args.Data as object[];
            DeviceModelViewBase activatedDeviceModelViewBase = eventData[0] as DeviceModelViewBase;
            uint activatedDeviceInterfaceNumber = (uint)eventData[1];
            if (activatedDeviceModelViewBase == null && SelectedActivationMode != ActivationMode.UsingNextPrevious)
            {
                return;
            }

            this.RecalculateCommandsExecutionState();

            this.OnDeviceActivatedDeactivated(activatedDeviceModelViewBase);

            this.OnPropertyChanged("IsAnyInactivatedDeviceAvailable");
            this.OnPropertyChanged("InactivatedDeviceAvailableCount");
        }
    }

    private void OnDeviceActivatedDeactivated(DeviceModelViewBase activatedDeviceModelViewBase)
    {
        // A device reporting NotInstalled clears the heard dimmer and immediately asks for the
        // next shade on the current interface.
        if (activatedDeviceModelViewBase.SerialNumberState == SerialNumberState.NotInstalled)
        {
            this.WiredDimmerHeardInfo = null;
            IdentifyNextDevice(null);
        }
    }

    private void OnActivatedRepeatersStatusChanged(UICommunicationEventArgs eventArgs)
    {
        // Unboxing cast; OnActivationEvents calls this only after checking that Data is a
        // RepeatersStatus.
        this.activatedRepeatersStatus = (RepeatersStatus)eventArgs.Data;
    }

    private bool canProceedToActivateDevices;
    private const  int SystemNotCommunicatingError = 3512;
    private const int ActivationTimeoutError = 15216;
    private const int HarwareReportedError = 20124;

    private void OnProceedToActivateDevicesOnLink(UIEventArgs args)
    {
        // Data is an object[] whose second item is the bool that OnActivationEvents checked before
        // calling here.
        canProceedToActivateDevices = (bool)((args.Data as object[])[1]);
    }

    private void OnActivationEntered(UICommunicationEventArgs args)
    {
        this.WiredDimmerHeardInfo = null;
        DisplayErrorMessage = string.Empty;
        // Set before the first request so the interface setter and the mode-change handler know
        // identify requests may now be sent.
        isInAddressingMode = true;
        this.OnPropertyChanged("IsAnyInactivatedDeviceAvailable");
        this.OnPropertyChanged("InactivatedDeviceAvailableCount");
        if (SelectedActivationMode == ActivationMode.UsingNextPrevious)
        {
            // Blocks the calling thread for StopIdentifyShadeRequestTimeOutInMilliSeconds (1000
            // ms) between showing and hiding the busy flag, then asks for the first shade; each
            // flag change is published as its own event.
            IsWaitIconShown = true;
            Thread.Sleep(StopIdentifyShadeRequestTimeOutInMilliSeconds);
            IsWaitIconShown = false;
            IdentifyNextDevice(null);
        }
    }

    private void OnActivationExited(UICommunicationEventArgs args)
    {
        // The stop is sent before clearing so it still targets the interface where a shade was
        // heard; isInAddressingMode is then cleared so later interface changes start nothing.
        if (this.WiredDimmerHeardInfo != null)
        {
            StopIdentifyDevice(null);
        }
        this.WiredDimmerHeardInfo = null;
        isInAddressingMode = false;
        IsWaitIconShown = false;
        this.OnPropertyChanged("IsAnyInactivatedDeviceAvailable");
        this.OnPropertyChanged("InactivatedDeviceAvailableCount");
    }

    private void OnActivationEvents(UICommunicationEventArgs args)
    {
        // Routing depends on both context and payload shape, and the first match returns. In
        // details contexts it checks a bare ActivationState, then an object[] starting with an
        // ActivationState, then a RepeatersStatus. In top-level activate contexts it checks an
        // ActivationMode or a wiggle error array.
        if(QuantumResiUIContext.IsUIContextForActivateDevicesDetailsOrOblaniaDevicesDetails(args.UIContext))
        {
            var eventData = args.Data;
            if (eventData is ActivationState)
            {
                var activationState = (ActivationState)eventData;
                // Only AddressingModeExited is handled as a bare state; other bare states fall
                // through and match nothing below.
                if (activationState == ActivationState.AddressingModeExited)
                {
                    OnActivationExited(args);
                    return;
                }
            }
            object[] eventDataArray = args.Data as object[];
            if (eventDataArray != null)
            {
                eventData = eventDataArray[0];
                if (eventData is ActivationState)
                {
                    var activationState = (ActivationState)eventData;
                    if (activationState == ActivationState.CanProceedWithoutActivatingAllRepeater
                        && eventDataArray[1] is bool)
                    {
                        OnProceedToActivateDevicesOnLink(args);
                        return;
                    }
                }
            }
            if (args.Data is RepeatersStatus)
            {
                OnActivatedRepeatersStatusChanged(args);
                return;
            }
        }
        else if (QuantumResiUIContext.IsUIContextForActivateOblaniaOrDevices(args.UIContext))
        {
            if (args.Data is ActivationMode)
            {
                OnSelectedActivationModeChanged(args);
                return;
            }
            object[] eventDataArray = args.Data as object[];
            if (eventDataArray != null)
            {
                var eventData = eventDataArray[0];
                if (eventData is ActivationState)
                {
                    var activationState = (ActivationState)eventData;
                    if (activationState == ActivationState.QEDShadeWiggleError)
                    {
                        OnActivationErrorOccured(args);
                    }
                }
            }
        }
    }

    private void OnSelectedActivationModeChanged(UICommunicationEventArgs args)
    {
        // Round-trips through the enum name, for example UsingNextPrevious becomes
        // "UsingNextPrevious" and parses back to the same value.
        ActivationMode mode = (ActivationMode)Enum.Parse(typeof(ActivationMode), args.Data.ToString());
        if (this.isInAddressingMode)
        {
            // The stop goes out while the old mode and interface are still in effect, before the
            // state is reset.
            if (this.WiredDimmerHeardInfo != null)
            {
                StopIdentifyDevice(null);
            }
        }
        this.WiredDimmerHeardInfo = null;
        DisplayErrorMessage = "";
        SelectedActivationMode = mode;

        if (this.isInAddressingMode)
        {
            if (mode == ActivationMode.UsingNextPrevious)
            {
                // Timer cleanup and the list refresh come before the next request. If the view
                // rereads the list, the lowest address is reselected, and with the mode already
                // set, that setter can publish a next request too.
                DisposeTimerAndStopWaitingForResponse();                
                int requestsBeforeRefresh = identifyNextRequestCount;
                this.RaisePropertyChangedEvent("AvailableInterfaceNumbers");                
                if (identifyNextRequestCount == requestsBeforeRefresh)
                {
                    IdentifyNextDevice(null);
                }
            }
        }
    }

    private void OnActivationErrorOccured(UICommunicationEventArgs args)
    {
        // Data[1] carries the error description; the heard dimmer is cleared before the text is
        // set.
        string errorDescription = ((object[])args.Data)[1].ToString();
        this.WiredDimmerHeardInfo = null;
        DisplayErrorMessage = errorDescription;
    }

    private void IdentifyNextDevice(object parameter)
    {
        // Pairs the request with a zero-based interface index, so SelectedInterfaceNumber 1 is
        // sent as 0 and 4 as 3.
        if (!CanIdentifyNextDevice(parameter))
        {
            return;
        }
        identifyNextRequestCount++;
        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentContext, QuantumResiUICommunicationType.ActivationEvents, new object[] { ActivationState.WiggleNextQEDShade, SelectedInterfaceNumber - 1});
        EventMessenger.PublishUICommunicationEvent(eventArgs);

    }

    private bool CanIdentifyNextDevice(object parameter)
    {
        // Limits the buttons to interface numbers 1 to 4, which map to indexes 0 to 3.
        return SelectedInterfaceNumber > 0 && SelectedInterfaceNumber < 5;
    }

    private void IdentifyPreviousDevice(object parameter)
    {
        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentContext, QuantumResiUICommunicationType.ActivationEvents, new object[] { ActivationState.WigglePreviousQEDShade, SelectedInterfaceNumber - 1 });
        EventMessenger.PublishUICommunicationEvent(eventArgs);
    }

    private bool CanIdentifyPreviousDevice(object parameter)
    {
        return SelectedInterfaceNumber > 0 && SelectedInterfaceNumber < 5;
    }

    private void StopIdentifyDevice(object parameter)
    {
        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentContext, QuantumResiUICommunicationType.ActivationEvents, new object[] { ActivationState.StopQEDShadeWiggling, SelectedInterfaceNumber - 1 });
        EventMessenger.PublishUICommunicationEvent(eventArgs);
        // Cleared locally right after publishing; no reply is awaited.
        this.WiredDimmerHeardInfo = null;
    }

    private bool CanStopIdentifyDevice(object parameter)
    {
        return SelectedInterfaceNumber > 0 && SelectedInterfaceNumber < 5;
    }

    private void RecalculateCommandsExecutionState()
    {
        ((DelegateCommand<object>)IdentifyPreviousDeviceCommand).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)IdentifyNextDeviceCommand).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)StopIdentifyDeviceCommand).RaiseCanExecuteChanged();
    }

    #endregion

    private bool IsAnyOtherCommandInProgress()
    {
        return RuntimeDomainObjects.QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress();
    }

    private void HandleCommandTimeout()
    {
    }

    protected void DisposeTimerAndStopWaitingForResponse()
    {
        // The null check makes repeated calls harmless, and clearing the field prevents a second
        // Dispose.
        if (TimerForCommandTimeout != null)
        {
            TimerForCommandTimeout.Dispose();
            TimerForCommandTimeout = null;
        }
    }

    private DeviceModelViewBase GetActivatedDeviceWithHeardSerialNumber(uint serialNumber)
    {
        DeviceModelViewBase activatedDevice = null;
        // Returns the first activated device on the selected link whose serial number matches, or
        // null when nothing matches or the selection isn't a link node.
        if (this.SelectedModelView != null && this.SelectedModelView is LinkNodeModelView)
        {
            // check if the serial number of newly heard device is same as any of the activated devices on Link.
            List<LinkNodeModelView> activatedLinkNodes = ((this.SelectedModelView as LinkNodeModelView).DeviceNodesOnAssignedLink.Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated)).ToList();
            if (activatedLinkNodes.Count > 0)
            {
                DeviceModelViewBase device = activatedLinkNodes[0].DeviceModelView as DeviceModelViewBase;
                if (device != null)
                {
                    activatedDevice = device;
                }
            }
        }

        return activatedDevice;
    }

    protected override void OnDispose()
    {
        // The timer is released before base disposal.
        DisposeTimerAndStopWaitingForResponse();
        base.OnDispose();
    }
}
