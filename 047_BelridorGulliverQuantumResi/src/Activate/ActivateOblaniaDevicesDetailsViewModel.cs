/*
 * Drives an activation screen for wireless devices and lamps: it holds the current top view state,
 * activation mode, selected area, link and device, and tells bindings and other views when these
 * change. Changes to TopViewState and IsCurrentlyInActivationCycle also publish UI communication
 * events, so other parts of the UI follow the screen's state. The unassigned-device message is
 * worked out when it is read, from either the whole project or the selected area's model views,
 * depending on TopViewState. Commands are created in ConfigureCommands after base setup, and
 * Initialize resolves the CCX activation manager and starts listening to the countdown timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;
using Belridor.Services.Core.LAPFramework;
using System.Windows.Threading;
using Belridor.Gulliver.FloorPlan;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase, ILeapCommandReceiver, ICommandReceiver, ISynchronizeInvoke
    {

        #region UI States

        /// <summary>
        /// Backing field for TopViewState; only the private setter changes it, so every change goes
        /// through the notifications below.
        /// </summary>
        private ActivateOblaniaDevicesTopViewState topViewState;
        public ActivateOblaniaDevicesTopViewState TopViewState
        {
            get
            {
                return topViewState;
            }
            private set
            {
                if (topViewState != value)
                {
                    // Several computed properties read TopViewState, so each is raised here;
                    // without these, the column visibility and unassigned-device message bindings
                    // would keep stale values after a view switch.
                    topViewState = value;
                    RaisePropertyChangedEvent("TopViewState");
                    RaisePropertyChangedEvent("ActionColumnVisibility");
                    RaisePropertyChangedEvent("ShowUnassignedDevicesMessage");
                    RaisePropertyChangedEvent(nameof(UnassignedDevicesMessage));
                    RaisePropertyChangedEvent(nameof(AssignedLinkColumnVisibility));
                    // Publishes the new state as the event payload, so listeners outside this view
                    // model learn of the switch in the same step as the bindings.
                    UICommunicationEventArgs topViewStateArgs
                        = new(this.UIContext, QuantumResiUICommunicationType.ActivationEvents, this.topViewState);
                    EventMessenger.PublishUICommunicationEvent(topViewStateArgs);
                }
            }
        }

        public bool IsRadioRa3Product
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsRadioRa3Product();
            }
        }

        public bool ActionColumnVisibility
        {
            // Always the opposite of AssignedLinkColumnVisibility: app-based activation shows the
            // assigned-link column and hides the action column, and every other state does the
            // reverse.
            get { return TopViewState != ActivateOblaniaDevicesTopViewState.AppBasedActivation; }
        }

        public bool AssignedLinkColumnVisibility
        {
            get { return TopViewState == ActivateOblaniaDevicesTopViewState.AppBasedActivation; }
        }


        public bool HideActionColumn
        {
            get
            {
                // The column is shown (false) only in addressing mode with one of three activation
                // modes. For example, addressing mode with UsingPC gives false, while addressing
                // mode with any other mode, or any mode outside addressing mode, gives true.
                if ((IsInAddressingMode))
                {
                    if (IsInButtonPressActivationMode() ||
                        selectedActivationMode == ActivationMode.UsingPC ||
                        selectedActivationMode == ActivationMode.UsingNextPrevious)
                        return false;
                }

                return true;
            }
        }

        private bool IsInButtonPressActivationMode()
        {
            return SelectedActivationMode == ActivationMode.PressingDeviceButtons;
        }

        private ActivationMode selectedActivationMode;
        public ActivationMode SelectedActivationMode
        {
            get
            {
                return selectedActivationMode;
            }

            private set
            {
                if (selectedActivationMode != value)
                {
                    selectedActivationMode = value;
                    // HideActionColumn depends on the activation mode, so it is raised together
                    // with the mode.
                    RaisePropertyChangedEvent("SelectedActivationMode");
                    RaisePropertyChangedEvent("HideActionColumn");
                }
            }
        }

        private PegasusLinkNodeModelView selectedPegasusLinkNodeModelView;
        public PegasusLinkNodeModelView SelectedProcPegasusLinkNodeModelView
        {
            get { return selectedPegasusLinkNodeModelView; }
            set
            {
                if (selectedPegasusLinkNodeModelView != value)
                {
                    selectedPegasusLinkNodeModelView = value;
                    RaisePropertyChangedEvent("SelectedProcPegasusLinkNodeModelView");
                }
            }
        }
        public LinkNodeModelView SelectedProcLinkNodeModelView
        {
            get { return selectedLinkNodeModelView; }
            set
            {
                if (selectedLinkNodeModelView != value)
                {
                    selectedLinkNodeModelView = value;
                    RaisePropertyChangedEvent("SelectedProcLinkNodeModelView");
                }
            }
        }
        private AreaModelView selectedArea;

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            private set
            {
                if (selectedArea != value)
                {
                    selectedArea = value;
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        /// <summary>
        /// Sends a fixed-context event whose payload is a two-element array: the
        /// CanProceedWithoutActivatingAllRepeater state first, then the current canProceedAnyway
        /// value.
        /// </summary>
        protected override void PublishEventToProceedWithoutActivatingAllRepeater()
        {
            var topViewStateArgs =
                          new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevicesDetailsView,QuantumResiUICommunicationType.ActivationEvents,
                              new object[] { ActivationState.CanProceedWithoutActivatingAllRepeater, this.canProceedAnyway });
            EventMessenger.PublishUICommunicationEvent(topViewStateArgs);
        }
        

        public void OnAreaSelected(AreaModelView area)
        {
            SelectedArea = area;

            // Preselects a link node: first the first link node of the first non-processor device,
            // otherwise the first smart lamp's link node. If the area has neither, SelectedDevice
            // keeps its previous value.
            if (selectedArea.AllDevices.Any(device => !device.IsProcessor))
            {
                DeviceModelViewBase device = selectedArea.AllDevices.FirstOrDefault(device => !device.IsProcessor);
                SelectedDevice = device?.LinkNodeModelViewCollection?.FirstOrDefault();
            }
            else if (selectedArea.SmartLampModelViewCollection.Count > 0)
            {
                SelectedDevice = selectedArea.SmartLampModelViewCollection.FirstOrDefault()?.LinkNodeModelView;
            }


            // The SelectedArea setter raises only on a real change, so this explicit raise still
            // refreshes bindings when the same area is selected again. The message properties
            // depend on the area's devices and are refreshed with it.
            RaisePropertyChangedEvent("SelectedArea");
            RaisePropertyChangedEvent(nameof(ShowUnassignedDevicesMessage));
            RaisePropertyChangedEvent(nameof(UnassignedDevicesMessage));
        }

        public void OnAreaDeSelected(UIEventArgs args)
        {
            // Clears both selections, so the selected-area counts below fall back to 0 through
            // their null checks.
            SelectedArea = null;
            SelectedDevice = null;
            RaisePropertyChangedEvent(nameof(ShowUnassignedDevicesMessage));
            RaisePropertyChangedEvent(nameof(UnassignedDevicesMessage));
        }

        public bool IsNewCcaCcxDeviceActivationScreenEnabled
        {
            // Read from the feature flag each time it is accessed; nothing is cached.
            get => FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NewCcaCcxDeviceActivationScreen);
        }

        private PegasusLinkNodeModelView selectedPegasusDevice;
        public PegasusLinkNodeModelView SelectedPegasusDevice
        {
            get { return selectedPegasusDevice; }
            set
            {
                if (selectedPegasusDevice != value)
                {
                    selectedPegasusDevice = value;
                    RaisePropertyChangedEvent("SelectedPegasusDevice");
                }
            }
        }

        public bool IsAnyUnassignedPegasusDevicePresent
        {
            get
            {
                // Project-wide, unlike the counts below: every leaf area is walked on each read,
                // so the cost grows with the project size.
                List<Area> leafAreasWithinProject = Project.Fetch().GetRootArea().GetAllLeafAreas();

                // Smart lamps are checked before devices, and either check returns as soon as one
                // match is found. Only objects implementing IBleapActivatableObject with a
                // non-null BleapLinkNode are looked at, and each such node is cast to LinkNode to
                // read LinkAssignedTo.
                if (leafAreasWithinProject.SelectMany(area => area.GetSmartLamps().OfType<IBleapActivatableObject>()).Any(
                        lamp =>
                            lamp.BleapLinkNode != null &&
                            ((LinkNode)lamp.BleapLinkNode).LinkAssignedTo == null))
                    return true;

                if (leafAreasWithinProject.SelectMany(area => area.GetAllDevices().OfType<IBleapActivatableObject>()).Any(
                    device =>
                        device.BleapLinkNode != null &&
                        ((LinkNode)device.BleapLinkNode).LinkAssignedTo == null))
                    return true;

                return false;
            }
        }

        bool IsAnyUnassignedDevicePresentInSelectedArea => IsAnyUnassignedCCADevicePresentInSelectedArea || IsAnyUnassignedCCXDevicePresentInSelectedArea;
        bool IsAnyUnassignedCCADevicePresentInSelectedArea => UnassignedCcaDevicesCountInSelectedArea > 0;
        /// <summary>
        /// Counts devices, not link nodes: a non-processor device with two unassigned CCA link
        /// nodes adds 1. With no selected area, or null device collections, the result is 0.
        /// </summary>
        int UnassignedCcaDevicesCountInSelectedArea => selectedArea?.AllDevices?.Where(device => !device.IsProcessor)?.Where(device =>device.LinkNodeModelViewCollection.Where(linkNode=>linkNode.LinkAssignedTo == null && linkNode.LinkType.IsCcaLinkConnection()).Count()>0)?.Count() ?? 0;
        bool IsAnyUnassignedCCXDevicePresentInSelectedArea => UnassignedCcxDevicesCountInSelectedArea > 0;
        /// <summary>
        /// Sum of two parts. The first counts non-processor devices with at least one unassigned
        /// link node whose type passes IsPegasus. The second counts smart lamps whose
        /// LinkNodeModelView has no assigned link. For example, 2 such devices and 3 such lamps
        /// give 5.
        /// </summary>
        int UnassignedCcxDevicesCountInSelectedArea => (selectedArea?.AllDevices?.Where(device => !device.IsProcessor)?.Where(linkNode => linkNode.LinkNodeModelViewCollection.Where(linkNodeModelView => linkNodeModelView.LinkAssignedTo == null && linkNodeModelView.LinkType.IsPegasus()).Count() > 0)?.Count() ?? 0)+ (selectedArea?.SmartLampModelViews?.Select(modelViewCollection=>modelViewCollection.LinkNodeModelView)?.ToList()?.Where(linkNodeModelView => linkNodeModelView.LinkAssignedTo == null)?.ToList()?.Count() ?? 0);

        public bool ShowUnassignedDevicesMessage {
            get
            {
                bool showUnassignedDevicesMessage = false;
                // Device-by-device mode uses the project-wide check, and app-based mode uses both
                // selected-area kinds. Link-by-link mode picks CCX or CCA from the type of the
                // selected link node. Any other state gives false.
                if (TopViewState == ActivateOblaniaDevicesTopViewState.DeviceByDeviceActivation)
                    showUnassignedDevicesMessage = IsAnyUnassignedPegasusDevicePresent;
                else if (TopViewState == ActivateOblaniaDevicesTopViewState.AppBasedActivation)
                    showUnassignedDevicesMessage = IsAnyUnassignedDevicePresentInSelectedArea;
                else if (TopViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                    showUnassignedDevicesMessage = SelectedProcLinkNodeModelView is PegasusLinkNodeModelView ? IsAnyUnassignedCCXDevicePresentInSelectedArea : IsAnyUnassignedCCADevicePresentInSelectedArea;
                return showUnassignedDevicesMessage;
            }
        }

        public string UnassignedDevicesMessage
        {
            get
            {
                string message=string.Empty;
                // Outside app-based and link-by-link modes the message is empty, even where
                // ShowUnassignedDevicesMessage is true in device-by-device mode.
                if (TopViewState == ActivateOblaniaDevicesTopViewState.AppBasedActivation || TopViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                {
                    message = IsRadioRa3Product ? GetUnAssignedDevicesMesssage(I18NStringKey.QuantumResi_ActivateOblaniaDevicesDetailsView_RA3_Devices) : GetUnAssignedDevicesMesssage(I18NStringKey.QuantumResi_ActivateOblaniaDevicesDetailsView_CCA_CCX_Devices);
                }
                return message;
            }
        }

        private string GetUnAssignedDevicesMesssage(I18NStringKey stringKey)
        {
            // The localized text is used as a composite format string, with the count as argument
            // {0}.
            return string.Format(languageManager.GetString(stringKey),UnAssignedDevicesCount);
        }

        int UnAssignedDevicesCount
        {
            get
            {
                int unassignedDevicesCount = 0;
                // App-based mode adds both selected-area counts, so a device with unassigned nodes
                // of both kinds adds 1 to each. Link-by-link mode uses one count, chosen in the
                // same way as in ShowUnassignedDevicesMessage. Other states give 0.
                if (TopViewState == ActivateOblaniaDevicesTopViewState.AppBasedActivation)
                    unassignedDevicesCount = UnassignedCcxDevicesCountInSelectedArea + UnassignedCcaDevicesCountInSelectedArea;
                else if (TopViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                    unassignedDevicesCount = SelectedProcLinkNodeModelView is PegasusLinkNodeModelView ? UnassignedCcxDevicesCountInSelectedArea : UnassignedCcaDevicesCountInSelectedArea;
                return unassignedDevicesCount;
            }
        }

        #endregion UI States

        #region App Based Activation Properties

        private LinkModelView selectedLink;
        public LinkModelView SelectedLinkModelView
        {
            get { return selectedLink; }
            set
            {
                // Removes the handler from the old link before switching, so only the current
                // link's changes reach SelectedLinkModelView_PropertyChanged. There is no equality
                // check, and the setter raises no change notification itself.
                if (selectedLink != null)
                {
                    RemovePropertyChangeListener(selectedLink, SelectedLinkModelView_PropertyChanged);
                }

                selectedLink = value;

                if (selectedLink != null)
                {
                    AddPropertyChangeListener(selectedLink, SelectedLinkModelView_PropertyChanged);
                }
            }
        }
        public byte? SystemRFChannel
        {
            get
            {
                if (SelectedLinkModelView != null)
                {
                    return SelectedLinkModelView.SystemRFChannel;
                }
                return null;
            }
            set
            {
                // A null value from the binding is ignored. When the update fails, the
                // notification makes the binding read the getter again, so the control shows the
                // link's current channel instead of the rejected entry.
                if (value != null)
                {
                    if (!TryUpdatingSystemRFChannel(value))
                    {
                        RaisePropertyChangedEventAsync("SystemRFChannel");
                    }
                }
            }
        }

        public ushort? SubnetAddress
        {
            get
            {
                if (SelectedLinkModelView != null)
                {
                    return SelectedLinkModelView.SubnetAddress;
                }
                return null;
            }
            set
            {
                // Both values are lifted to int? so that null and a number count as different.
                // Clearing the field with an old value still calls TryUpdatingSubnetMask with
                // null. Unlike SystemRFChannel, the notification is raised only when the update
                // succeeds.
                int? oldValue = SubnetAddress;
                int? newValue = value;

                if (oldValue != newValue)
                {
                    if (TryUpdatingSubnetMask(value))
                    {
                        RaisePropertyChangedEventAsync("SubnetAddress");
                    }
                }
            }
        }

        #endregion App Base Activation Properties

        #region Overridden Properties

        public override DomainObjectModelViewBase SelectedModelView
        {
            get { return selectedModelView; }
            protected set
            {
                if (selectedModelView != value)
                {
                    selectedModelView = value;
                    // IsCcaLink is raised here because bindings to it must read it again whenever
                    // the selected model view changes.
                    RaisePropertyChangedEvent("SelectedModelView");
                    RaisePropertyChangedEvent("IsCcaLink");
                }
            }
        }
        private DomainObjectModelViewBase selectedModelView;

        /// <summary>
        /// Holds DeviceIdentify until StartStopIdentifyDevice records the mode of an accepted
        /// request.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.CurrentAddressingCommandMode currentAddressingCommandMode = CurrentAddressingCommandMode.DeviceIdentify;

        private bool isCurrentlyInActivationCycle;
        public bool IsCurrentlyInActivationCycle
        {
            get { return isCurrentlyInActivationCycle; }
            set
            {
                if (isCurrentlyInActivationCycle != value)
                {
                    // Publishes the new boolean to the details view's activation channel, and only
                    // on an actual change.
                    isCurrentlyInActivationCycle = value;
                    UICommunicationEventArgs commandArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, isCurrentlyInActivationCycle);
                    EventMessenger.PublishUICommunicationEvent(commandArgs);
                }
            }
        }
        #endregion Overridden Properties

        #region Command Data 
        const ParameterTypeInIncomingCommandParametersDictionary incomingCommandData = ParameterTypeInIncomingCommandParametersDictionary.IdentifyCommandData;
        #endregion Command Data

        private System.Threading.Timer linkActivationTimer;

        #region Commands

        public System.Windows.Input.ICommand DeactivateDeviceCommand { get;  private set; }

        public System.Windows.Input.ICommand SendTo100PercentCommand { get; private set; }

        public System.Windows.Input.ICommand SendTo0PercentCommand { get; private set; }  

        public System.Windows.Input.ICommand UnassignDeviceCommand { get; private set; }

       
        #endregion Commands

        public override void Initialize()
        {
            // Runs after base initialization; it marks the next activation as the first and
            // resolves the CCX manager from the service locator before the countdown timer
            // listener is attached.
            base.Initialize();

            //Initialize model properties here
            isEnteringActivationForTheFirstTime = true;

            ccxDeviceActivationManager = ServiceLocator.Instance.Get<ICCXDeviceActivationManager>();

            AddPropertyChangeListener(CountDownTimer, CountDownTimer_PropertyChanged);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Each command is typed to the parameter its handler expects. The level commands share
            // CanChangeDeviceLevel, so full and off are enabled or disabled together.
            DeactivateDeviceCommand = new DelegateCommand<IActivatableObjectModelView>(DeactivateDevice);
            SendTo100PercentCommand = new DelegateCommand<PegasusLinkNodeModelView>(SetDeviceLevel100Percent, CanChangeDeviceLevel);
            SendTo0PercentCommand = new DelegateCommand<PegasusLinkNodeModelView>(SetDeviceLevel0Percent, CanChangeDeviceLevel);
            UnassignDeviceCommand = new DelegateCommand<object>(UnassignDevice, CanUnassignDevice);
        }

        private ProcessorSystemModelView SelectedProcessorSystemModelView { get; set; }

        protected override bool StartStopIdentifyDevice(DeviceModelViewBase deviceModelViewBase, CurrentAddressingCommandMode commandMode)
        {
            bool returnValue = false;

            // Returns true whenever no response is pending, even when identify is not started
            // because the device has no LinkNodeResponsibleForLinkAssignment. In that case the
            // mode is still recorded.
            if (!IsWaitingForResponse)
            {
                returnValue = true;

                currentAddressingCommandMode = commandMode;
                if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment != null)
                {
                    StartDeviceIdentify(deviceModelViewBase, commandMode);
                }
            }

            return returnValue;
        }

        protected override void RecalculateCommandsExecutionState()
        {
            // The casts go through object to reach the concrete DelegateCommand types. They throw
            // InvalidCastException if these commands were created with any other type.
            base.RecalculateCommandsExecutionState();
            ((DelegateCommand<DeviceModelViewBase>)(object)RetryActivatingDevicesCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)(object)ProceedAnywayCommand).RaiseCanExecuteChanged();
        }

        #region Activation For CCA/CCX

        private Belridor.Gulliver.ModelViews.IActivatableObjectModelView deviceCommandSentFor;
        private ICCXDeviceActivationManager ccxDeviceActivationManager;
        private Belridor.Gulliver.ModelViews.DeviceModelViewBase deviceCommandSentForCca;

        #endregion Activation For CCA/CCX

        #region Activation Using Button Pressing for RF and RA3 Devices

        /// <summary>
        /// Equals 5 seconds.
        /// </summary>
        private const int rfDeviceButtonPressTimeOutInMilliSeconds = 5000;

        #endregion Activation Using Button Pressing for RF and RA3 Devices
    }
}
