/*
 * Holds the left panel's state for device activation: the current activation step, the selected
 * processor link and the device counts per link type. Selections and activation choices from the
 * CCA/CCX context update selectedLinkNodeMV and IsLinkByLinkActivation, and RefreshLeftScreen then
 * publishes whether a CCX link applies, plus the default step when nothing or a Pegasus node is
 * selected. Steps arriving on the ActivationEvents channel set CurrentBLEActivateTask. Device
 * lists on that channel are tallied into either the app-based or the link-by-link counts,
 * depending on the flag at that moment.
 */
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class ActivateOblaniaDevicesLeftViewModel : ViewModelBase
{
    #region public properties

    public ICommand SwitchToLinkByLinkActivationCommand { get; private set; }
    public ICommand GoBackToAppBasedActivationCommand { get; private set; }
    
    /// <summary>
    /// Set by Oblania-context selections of a Pegasus node and cleared on deselection; assigning the
    /// same node again raises no notification.
    /// </summary>
    public PegasusLinkNodeModelView SelectedProcessorLinkNode
    {
        get => selectedProcessorLinkNode;
        private set
        {
            if (selectedProcessorLinkNode == value)
            {
                return;
            }

            selectedProcessorLinkNode = value;
            RaisePropertyChangedEvent(nameof(SelectedProcessorLinkNode));
        }
    }

    /// <summary>
    /// The six app-based counts below are only rewritten by
    /// CalculateActivationSummaryForAppBasedActivationScreen, which zeroes them all before each
    /// tally.
    /// </summary>
    public int CcxDevicesCount
    {
        get => ccxDevicesCount;
        private set
        {
            if (ccxDevicesCount != value)
            {
                ccxDevicesCount = value;
                RaisePropertyChangedEvent(nameof(CcxDevicesCount));
            }
        }
    }

    public int ActivatedCcxDevicesCount
    {
        get => activatedCcxDevicesCount;
        private set
        {
            if (activatedCcxDevicesCount != value)
            {
                activatedCcxDevicesCount = value;
                RaisePropertyChangedEvent(nameof(ActivatedCcxDevicesCount));
            }
        }
    }

    public int CcaDevicesCount
    {
        get => ccaDevicesCount;
        private set
        {
            if (ccaDevicesCount != value)
            {
                ccaDevicesCount = value;
                RaisePropertyChangedEvent(nameof(CcaDevicesCount));
            }
        }
    }

    public int ActivatedCcaDevicesCount
    {
        get => activatedCcaDevicesCount;
        private set
        {
            if (activatedCcaDevicesCount != value)
            {
                activatedCcaDevicesCount = value;
                RaisePropertyChangedEvent(nameof(ActivatedCcaDevicesCount));
            }
        }
    }

    public int RepeatersCount
    {
        get => repeatersCount;
        private set
        {
            if (repeatersCount != value)
            {
                repeatersCount = value;
                RaisePropertyChangedEvent(nameof(RepeatersCount));
            }
        }
    }

    public int ActivatedRepeatersCount
    {
        get => activatedRepeatersCount;
        private set
        {
            if (activatedRepeatersCount != value)
            {
                activatedRepeatersCount = value;
                RaisePropertyChangedEvent(nameof(ActivatedRepeatersCount));
            }
        }
    }

    /// <summary>
    /// The link-by-link counts cover Pegasus devices only and are recomputed whenever a device list
    /// arrives while IsLinkByLinkActivation is true.
    /// </summary>
    public int CcxDevicesCountLinkByLinkActivation
    {
        get => ccxDevicesCountLinkByLinkActivation;
        private set
        {
            if (ccxDevicesCountLinkByLinkActivation != value)
            {
                ccxDevicesCountLinkByLinkActivation = value;
                RaisePropertyChangedEvent(nameof(CcxDevicesCountLinkByLinkActivation));
            }
        }
    }

    public int ActivatedCcxDevicesCountLinkByLinkActivation
    {
        get => activatedCcxDevicesCountLinkByLinkActivation;
        private set
        {
            if (activatedCcxDevicesCountLinkByLinkActivation != value)
            {
                activatedCcxDevicesCountLinkByLinkActivation = value;
                RaisePropertyChangedEvent(nameof(ActivatedCcxDevicesCountLinkByLinkActivation));
            }
        }
    }

    /// <summary>
    /// Updated only from ActivationEvents in the Oblania context that carry a BLEActivateTask.
    /// </summary>
    public BLEActivateTask CurrentBLEActivateTask
    {
        get => currentBLEActivateTask;
        private set
        {
            if (currentBLEActivateTask != value)
            {
                currentBLEActivateTask = value;
                RaisePropertyChangedEvent(nameof(CurrentBLEActivateTask));
            }
        }
    }
    
    /// <summary>
    /// Step chosen whenever the panel is reset. With the new-screen feature flag on, it is
    /// ClaimDataSync only when link-by-link mode is active and a Pegasus node is selected, and
    /// SyncWithProcessor otherwise. With the flag off it follows configuration:
    /// IsActivationSyncEnabled true gives SyncWithProcessor and false gives ClaimDataSync. It is
    /// worked out on each read, so changes to the flag or the selection take effect at the next
    /// publish.
    /// </summary>
    private BLEActivateTask DefaultActivateTask
    {
        get
        {
            if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                return IsLinkByLinkActivation && selectedLinkNodeMV is PegasusLinkNodeModelView
                    ? BLEActivateTask.ClaimDataSync
                    : BLEActivateTask.SyncWithProcessor;
            }

            return GulliverConfiguration.Instance.IsActivationSyncEnabled ? BLEActivateTask.SyncWithProcessor : BLEActivateTask.ClaimDataSync;
        }
    }

    /// <summary>
    /// The expression-bodied getter queries the flag on every read.
    /// </summary>
    public bool IsNewCcaCcxDeviceActivationScreenEnabled => FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled();

    /// <summary>
    /// Inside this class it is changed only through OnActivationChoiceChanged; it decides which
    /// tally a device list feeds and feeds into DefaultActivateTask.
    /// </summary>
    public bool IsLinkByLinkActivation
    {
        get => isLinkByLinkActivation;
        set
        {
            if (isLinkByLinkActivation == value)
            {
                return;
            }

            isLinkByLinkActivation = value;
            RaisePropertyChangedEvent(nameof(IsLinkByLinkActivation));
        }
    }

    #endregion

    #region private members

    private PegasusLinkNodeModelView selectedProcessorLinkNode;
    private int ccxDevicesCount;
    private int ccaDevicesCount;
    private int repeatersCount;
    private int activatedCcxDevicesCount;
    private int activatedCcaDevicesCount;
    private int activatedRepeatersCount;
    private int ccxDevicesCountLinkByLinkActivation;
    private int activatedCcxDevicesCountLinkByLinkActivation;
    private BLEActivateTask currentBLEActivateTask;
    /// <summary>
    /// Last link node selected in the CCA/CCX context, typed as object; null means none, and
    /// RefreshLeftScreen branches on its runtime type.
    /// </summary>
    private object selectedLinkNodeMV;
    private bool isLinkByLinkActivation;

    #endregion

    #region constructor, cmd and event subscriptions

    /// <summary>
    /// Subscribes to activation action changes filtered to the Oblania and CCA/CCX actions, all selections
    /// (filtered inside OnObjectSelected), Oblania deselections of a Pegasus node, every
    /// ActivationEvents message (sorted in OnActivationEvents) and tab-change requests from the
    /// application context.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged,
            args => args.Data.Equals(ActivateAction.ActivateOblaniaDevices) || args.Data.Equals(ActivateAction.ActivateCcaAndCcxDevices));
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
        SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnObjectDeSelected, args=>ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateOblaniaDevices) && args.Data is PegasusLinkNodeModelView);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(UIContextChanged, QuantumResiUICommunicationType.ApplicationTabChageRequested, args =>
            ReferenceEquals(args.UIContext, UIContext.Application));
    }

    /// <summary>
    /// Both commands ignore their parameter and only publish a screen-change request in the CCA/CCX
    /// context; IsLinkByLinkActivation is not touched here.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        SwitchToLinkByLinkActivationCommand = new DelegateCommand<object>(PublishSwitchToLinkByLinkActivation);
        GoBackToAppBasedActivationCommand = new DelegateCommand<object>(PublishGoBackToAppBasedActivation);
    }

    #endregion

    #region Commands

    private void PublishSwitchToLinkByLinkActivation(object parameter)
    {
        var args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, QuantumResiUICommunicationType.ChangeActivationScreenLinkByLink);
        EventMessenger.PublishUICommunicationEvent(args);
    }
    
    private void PublishGoBackToAppBasedActivation(object parameter)
    {
        var args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, QuantumResiUICommunicationType.ChangeActivationScreenAppBasedActivation);
        EventMessenger.PublishUICommunicationEvent(args);
    }

    #endregion

    #region Events

    /// <summary>
    /// Stores any LinkNodeModelView selected in the CCA/CCX context, Pegasus or not, and then
    /// redraws from it.
    /// </summary>
    private void OnSelectedLinkNodeChanged(UIEventArgs args)
    {
        selectedLinkNodeMV = args.Data;
        RefreshLeftScreen();
    }

    /// <summary>
    /// Null and Pegasus selections both report a CCX link and publish the default step. Any other
    /// LinkNodeModelView reports a non-CCX link and publishes no step, and selections of any other
    /// type change nothing. The Pegasus test has to stay ahead of the LinkNodeModelView test, or a
    /// Pegasus node that is also a LinkNodeModelView would land in the last branch.
    /// </summary>
    private void RefreshLeftScreen()
    {
        // When none of the CCA/CCX Devices Screen is active, show Activate Keta Page. This logic is applicable in case of the FF as well when the FF is off.
        if (selectedLinkNodeMV == null)
        {
            InvokeLeftViewUpdateEvent(true);
            RaiseActivationTaskEvent(DefaultActivateTask);
        }
        else if (selectedLinkNodeMV is PegasusLinkNodeModelView)
        {
            InvokeLeftViewUpdateEvent(true);
            RaiseActivationTaskEvent(DefaultActivateTask);
        }
        else if (selectedLinkNodeMV is LinkNodeModelView)
        {
            InvokeLeftViewUpdateEvent(false);
        }
    }

    /// <summary>
    /// Sent on the ActivationEvents channel with bool data, which OnActivationEvents here ignores
    /// because it only reacts to a BLEActivateTask or a device list.
    /// </summary>
    private void InvokeLeftViewUpdateEvent(bool isCcxLink)
    {
        var args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, QuantumResiUICommunicationType.ActivationEvents, isCcxLink);
        EventMessenger.PublishUICommunicationEvent(args);
    }
    
    /// <summary>
    /// Called with the bool carried by a CCA/CCX selection event. Clearing the selection before the
    /// refresh makes RefreshLeftScreen take its null branch, so leaving link-by-link mode always
    /// goes back to the CCX report and the default step.
    /// </summary>
    private void OnActivationChoiceChanged(bool linkByLinkActivation)
    {
        IsLinkByLinkActivation = linkByLinkActivation;
        if (!IsLinkByLinkActivation)
        {
            selectedLinkNodeMV = null; // Because the Cca/Ccx device is selected before we pressed the link-by-link button and this should be reset
        }
        RefreshLeftScreen();
    }
    
    /// <summary>
    /// The cast relies on OnActivationEvents having checked the data type. The mode flag at arrival
    /// time decides which of the two sets of counts this list updates.
    /// </summary>
    private void OnDevicesFilteredInNewCCACCXScreen(UIEventArgs args)
    {
        var totalDevicesList = (System.Collections.Generic.List<LinkNodeModelView>)args.Data;
        if (!IsLinkByLinkActivation)
        {
            CalculateActivationSummaryForAppBasedActivationScreen(totalDevicesList);
        }
        else
        {
            CalculateActivationSummaryForLinkByLinkActivationScreen(totalDevicesList);
        }
    }

    /// <summary>
    /// Counts Pegasus links only. For example, five devices of which three are Pegasus and one of
    /// those is activated give 3 and 1; Pegasus repeaters are included here.
    /// </summary>
    private void CalculateActivationSummaryForLinkByLinkActivationScreen(System.Collections.Generic.List<LinkNodeModelView> totalDevicesList)
    {
        CcxDevicesCountLinkByLinkActivation = 0;
        CcxDevicesCountLinkByLinkActivation = totalDevicesList.Count(x => x.LinkType.IsPegasus());

        ActivatedCcxDevicesCountLinkByLinkActivation = totalDevicesList.Count(x => x.LinkType.IsPegasus() && x.ActivatableParentModelView.IsActivated);
    }

    /// <summary>
    /// Each device falls into at most one bucket, tested in order: repeater, then CCA link, then
    /// Pegasus link; a device matching none is not counted. A repeater on a CCA link therefore adds
    /// only to RepeatersCount. Each increment goes through the property setter, so a change
    /// notification is raised for every counted device.
    /// </summary>
    private void CalculateActivationSummaryForAppBasedActivationScreen(System.Collections.Generic.List<LinkNodeModelView> totalDevicesList)
    {
        // Resets all six counts first so that repeated lists do not add up.
        CcaDevicesCount = ActivatedCcaDevicesCount = CcxDevicesCount = ActivatedCcxDevicesCount = RepeatersCount = ActivatedRepeatersCount = 0;
        foreach (var device in totalDevicesList)
        {
            var isDeviceActivated = IsDeviceActivated(device);
            // A device counts as a repeater when either its enclosure info or its control-station
            // info says so. The null-conditionals treat a missing info block as no match, and a
            // DeviceModelView that is not a DeviceModelViewBase skips this test.
            if (device.DeviceModelView is DeviceModelViewBase deviceMV
                && (deviceMV.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.RepeaterEnclosure
                    || deviceMV.ControlStationDeviceInfo?.DeviceFamilyType == DeviceFamily.Repeater))
            {
                RepeatersCount++;
                if (isDeviceActivated)
                {
                    ActivatedRepeatersCount++;
                }
            }
            else if (device.LinkType.IsCcaLinkConnection() )
            {
                CcaDevicesCount++;
                if (isDeviceActivated)
                {
                    ActivatedCcaDevicesCount++;
                }
            }
            else if (device.LinkType.IsPegasus())
            {
                CcxDevicesCount++;
                if (isDeviceActivated)
                {
                    ActivatedCcxDevicesCount++;
                }
            }
        }
    }

    /// <summary>
    /// Activation state is read from the device's activatable parent, not from the device itself.
    /// </summary>
    private bool IsDeviceActivated(LinkNodeModelView device)
    {
        return device.ActivatableParentModelView.IsActivated;
    }
    
    /// <summary>
    /// Switching to the Oblania action republishes the default step; the CCA/CCX action instead
    /// redraws from the current selection.
    /// </summary>
    private void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
    {
        if (args.Data.Equals(ActivateAction.ActivateOblaniaDevices))
        {
            RaiseActivationTaskEvent(DefaultActivateTask);
        }
        else if (args.Data.Equals(ActivateAction.ActivateCcaAndCcxDevices))
        {
            OnActivateActionChangedToCcaCcxScreen(args);
        }
    }

    private void OnActivateActionChangedToCcaCcxScreen(UIEventArgs<ActivateAction> args)
    {
        RefreshLeftScreen();
    }

    /// <summary>
    /// The subscription has no filter, so context and data type are checked here. The Oblania and
    /// CCA/CCX checks are independent ifs, and in the CCA/CCX context a bool carries the activation
    /// choice instead of a node.
    /// </summary>
    private void OnObjectSelected(UIEventArgs args)
    {
        if (ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateOblaniaDevices) && args.Data is PegasusLinkNodeModelView plnmv)
        {
            SelectedProcessorLinkNode = plnmv;
        }
        
        if (ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateCcaAndCcxDevices))
        {
            if (args.Data is LinkNodeModelView)
            {
                OnSelectedLinkNodeChanged(args);
            } 
            else if (args.Data is bool activationType)
            {
                OnActivationChoiceChanged(activationType);
            }
        }
    }

    /// <summary>
    /// The subscription only passes Pegasus nodes in the Oblania context, and the stored node is
    /// cleared no matter which node was deselected.
    /// </summary>
    private void OnObjectDeSelected(UIEventArgs args)
    {
        SelectedProcessorLinkNode = null;
    }
    
    /// <summary>
    /// Sorts the shared channel by context and data type; messages that match neither, such as the
    /// bool sent by InvokeLeftViewUpdateEvent, are dropped.
    /// </summary>
    private void OnActivationEvents(UICommunicationEventArgs args)
    {
        if (ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateOblaniaDevices) && args.Data is BLEActivateTask)
        {
            OnBLEActivateTaskChanged(args);
        }
        else if (ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateCcaAndCcxDevices) && args.Data is System.Collections.Generic.List<LinkNodeModelView>)
        {
            OnDevicesFilteredInNewCCACCXScreen(args);
        }
    }
    
    private void OnBLEActivateTaskChanged(UICommunicationEventArgs obj)
    {
        CurrentBLEActivateTask = (BLEActivateTask) obj.Data;
    }
    
    /// <summary>
    /// Expects the request data as an object array whose second entry is the target tab; cancelled
    /// requests, data that is not an array or is shorter, and other tabs are ignored. Entering the
    /// Activate tab republishes the default step.
    /// </summary>
    private void UIContextChanged(UICommunicationEventArgs args)
    {
        var param = args.Data as object[];
        if (!args.Cancel && param != null && param.Length > 1)
        {
            if (param[1] is ApplicationMainTab appTab && appTab == ApplicationMainTab.Activate)
            {
                RaiseActivationTaskEvent(DefaultActivateTask);
            }
        }
    }

    /// <summary>
    /// Published with the Oblania context and a BLEActivateTask, which is the shape that both the
    /// composer's filter and OnActivationEvents accept.
    /// </summary>
    private void RaiseActivationTaskEvent(BLEActivateTask newTask)
    {
        var args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, newTask);
        EventMessenger.PublishUICommunicationEvent(args);
    }

    #endregion
}
