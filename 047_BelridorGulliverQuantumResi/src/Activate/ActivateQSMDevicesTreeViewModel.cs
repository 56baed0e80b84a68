/*
 * Drives the screen for activating wireless sensors that are paired to sensor modules. It picks
 * the first suitable module in the area tree, publishes requests to enter or exit addressing mode,
 * and moves CurrentActivationSection between the start, exit and device-heard sections as replies
 * and heard-device events arrive from the details view. When a sensor is heard, the heard info is
 * stored and the instruction and error texts are rebuilt from it. Selection changes re-wire
 * property listeners on the selected link node, its module and its link, so deletions or changes
 * to those objects re-select a module or refresh the start command. A second path builds popup
 * texts for changing a module's radio channel.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// View model for the sensor-module activation tree; the selected node and the subscription
    /// helpers come from the ActivateTreeViewModel base class.
    /// </summary>
    public class ActivateQSMDevicesTreeViewModel : ActivateTreeViewModel
    {
        /// <summary>
        /// Which part of the activation flow the view shows; set by the command handlers and by the
        /// activation and device-heard event handlers.
        /// </summary>
        private ActivationSection currentActivationSection;

        /// <summary>
        /// Built on every read from deviceHeardInfo; OnDeviceHeard raises its change notice because
        /// it has no setter. An activated sensor always gets the activated message, whatever the
        /// device family. Otherwise a heard sensor of the right family gets the heard message and
        /// one of another family gets the different-list message. Returns an empty string when
        /// nothing has been heard.
        /// </summary>
        public string InstructionTextWhenDeviceHeard
        {
            get
            {
                string instructionText = string.Empty;
                if (deviceHeardInfo != null)
                {
                    if (deviceHeardInfo.IsCorrectDeviceFamilyHeard)
                    {
                        if (deviceHeardInfo.SensorModelView != null && deviceHeardInfo.SensorModelView.IsActivated)
                        {
                            instructionText = languageManager.GetString(QuantumI18NStringKey.QSMSensorActivatedMessage, BelridorEnum.GetValueString(deviceHeardInfo.SensorType));
                        }
                        else
                        {
                            instructionText = languageManager.GetString(QuantumI18NStringKey.QSMSensorHeardMessage, BelridorEnum.GetValueString(deviceHeardInfo.SensorType));
                        }
                    }
                    else
                    {
                        if (deviceHeardInfo.SensorModelView != null && deviceHeardInfo.SensorModelView.IsActivated)
                        {
                            instructionText = languageManager.GetString(QuantumI18NStringKey.QSMSensorActivatedMessage, BelridorEnum.GetValueString(deviceHeardInfo.SensorType));
                        }
                        else
                        {
                            instructionText = languageManager.GetString(QuantumI18NStringKey.QSMSensorWithDifferentListOfDevicesHeardMessage, BelridorEnum.GetValueString(deviceHeardInfo.SensorType));
                        }
                    }
                }
                return instructionText;
            }
        }

        /// <summary>
        /// Works like InstructionTextWhenDeviceHeard but only has text for problems. An activated
        /// sensor gives the activated error. A sensor of another family that is not activated gives
        /// the different-list error. A sensor of the right family that is not yet activated is not
        /// an error, so that case stays empty.
        /// </summary>
        public string ErrorTextWhenDeviceHeard
        {
            get
            {
                string errorText = string.Empty;

                if (deviceHeardInfo != null)
                {
                    if (deviceHeardInfo.IsCorrectDeviceFamilyHeard)
                    {
                        if (deviceHeardInfo.SensorModelView != null && deviceHeardInfo.SensorModelView.IsActivated)
                        {
                            errorText = languageManager.GetString(QuantumI18NStringKey.QSMSensorActivatedErrorMessage);
                        }
                    }
                    else
                    {
                        if (deviceHeardInfo.SensorModelView != null && deviceHeardInfo.SensorModelView.IsActivated)
                        {
                            errorText = languageManager.GetString(QuantumI18NStringKey.QSMSensorActivatedErrorMessage);
                        }
                        else
                        {
                            errorText = languageManager.GetString(QuantumI18NStringKey.QSMSensorWithDifferentListOfDevicesHeardErrorMessage, BelridorEnum.GetValueString(deviceHeardInfo.SensorType));
                        }
                    }
                }
                return errorText;
            }
        }

        /// <summary>
        /// Maps the selected node to the node that names its place in the tree. A link node under a
        /// processor gives that processor's parent. Any other link node gives the parent of its
        /// device. A processor gives its own parent. Any other node, including null, is returned as
        /// it stands.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                if (this.SelectedNode is LinkNodeModelView)
                {
                    if (this.SelectedNode.ParentModelView is ProcessorModelView)
                    {
                        return this.SelectedNode.ParentModelView.ParentModelView;
                    }
                    else
                    {
                        return (this.SelectedNode as LinkNodeModelView).DeviceModelView.ParentModelView;
                    }
                }
                else if (this.SelectedNode is ProcessorModelView)
                {
                    return this.SelectedNode.ParentModelView;
                }
                return this.SelectedNode;
            }
        }
        /// <summary>
        /// Raises a change notice only when the section really changes, so setting the same section
        /// twice does not refresh the view.
        /// </summary>
        public ActivationSection CurrentActivationSection
        {
            get
            {
                return currentActivationSection;
            }
            set
            {
                if (currentActivationSection != value)
                {
                    currentActivationSection = value;
                    RaisePropertyChangedEvent("CurrentActivationSection");
                }
            }
        }

        /// <summary>
        /// Recomputed on every read, because there is no cache. It walks every leaf area, its
        /// enclosures and their devices. It keeps modules of the two sensor-module enclosure types
        /// whose responsible link is assigned to a link that is not a ClearConnect port channel
        /// link, whose system type is not QuantumCommercial, and which have a wireless sensor list.
        /// Offline, the first such module is returned even if it is not activated. Online, only
        /// activated ones count. The result is null when none match.
        /// </summary>
        public DeviceModelViewBase FirstActivatedQSM
        {
            get
            {
                IEnumerable<EnclosureDeviceModelView> activatedQSMs = RootAreaModelView.GetAllLeafAreas(false)
                    .SelectMany(p => p.EnclosureModelViewCollection)
                    .SelectMany(q => q.DeviceModelViewCollection)
                    .OfType<EnclosureDeviceModelView>()
                    .Where(device => (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Quantum_Sensor_Module_HybridRepeater ||
                    device.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.CCOSensorModule) &&
                        device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != null &&
                           device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.LinkType != LinkType.ClearConnectPortChannelLink
                           && device.ModelInfo.SystemTypes != SystemTypes.QuantumCommercial &&
                           device.WirelessSensorsList != null)
                    .ToList();
                return IsCommunicationModeOffline ? activatedQSMs.FirstOrDefault() : activatedQSMs.Where(device => device.IsActivated).FirstOrDefault();
            }
        }

        /// <summary>
        /// Offline the screen is always shown. Online it is shown only when FirstActivatedQSM finds
        /// an activated module.
        /// </summary>
        public bool ShouldActivateSensorsScreenBeVisible
        {
            get
            {
                bool visible = false;
                if (IsCommunicationModeOffline)
                {
                    visible = true;
                }
                else if (this.FirstActivatedQSM != null)
                {
                    visible = true;
                }
                return visible;
            }
        }

        #region selected node

        /// <summary>
        /// Cached module that owns the selected link node. SelectedItemChanged sets it, and the
        /// getter fills it from SelectedNode only while it is still null.
        /// </summary>
        private EnclosureDeviceModelView selectedEnclosureDeviceModelView;
        public EnclosureDeviceModelView SelectedEnclosureDeviceModelView
        {
            get
            {
                if (selectedEnclosureDeviceModelView == null)
                {
                    LinkNodeModelView linkNode = SelectedNode as LinkNodeModelView;
                    selectedEnclosureDeviceModelView = linkNode.ParentModelView as EnclosureDeviceModelView;
                }
                return selectedEnclosureDeviceModelView;
            }
            private set
            {
                selectedEnclosureDeviceModelView = value;
                RaisePropertyChangedEvent("SelectedEnclosureDeviceModelView");
            }
        }

        #endregion selected node

        /// <summary>
        /// Info about the last sensor heard, or null when none has been heard.
        /// </summary>
        private QsmSensorHeardInfo deviceHeardInfo;

        public QsmSensorHeardInfo DeviceHeardInfo
        {
            get
            {
                return deviceHeardInfo;
            }
            set
            {
                // Raises a change notice only for this property. The derived instruction and error
                // texts are refreshed separately in OnDeviceHeard.
                if (deviceHeardInfo != value)
                {
                    deviceHeardInfo = value;
                    this.RaisePropertyChangedEvent("DeviceHeardInfo");
                }
            }
        }

        /// <summary>
        /// Starts from the module's channel number in decimal. For Resi or RA3 products it is
        /// rewritten through the RA3/Resi format key with the number as two uppercase hex digits;
        /// for example, channel 26 gives "1A" inside that format. The result is then placed with
        /// the selected sensor's class type into the update-channel instruction. SelectedDevice and
        /// the selected module must both be set before this is read.
        /// </summary>
        public string InstructionsforSensorDevicesIfRFChannelisChanged
        {
            get
            {
                string currentChannelNumber = SelectedEnclosureDeviceModelView.RFController.RFChannelNumber.ToString();
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    currentChannelNumber = BelridorI18NReader.GetReader().GetInstance().GetString(
                        QuantumI18NStringKey.RA3ResiSetChannelFormat, SelectedEnclosureDeviceModelView.RFController.RFChannelNumber.ToString("X2"));
                }
                return BelridorI18NReader.GetReader().GetInstance().GetString(
                               QuantumI18NStringKey.QSMInstructionsToUpdateRFChannel, BelridorEnum.GetValueString(SelectedDevice.QSMAssignedDeviceClassType),
                               currentChannelNumber);
            }
        }

        /// <summary>
        /// Shows the instructions link only when the module's current channel differs from the
        /// default channel. For example, a default of 15 and a current channel of 15 hide the link.
        /// Because the default is 0 for non-QSM modules, the link shows for them unless their
        /// channel is also 0.
        /// </summary>
        public bool IsInstructionsLinkVisible
        {
            get
            {
                bool isVisible = false;
                if (GetDefaultRFChannelOfQSM() != SelectedEnclosureDeviceModelView.RFController.RFChannelNumber)
                {
                    isVisible = true;
                }
                return isVisible;
            }
        }

        /// <summary>
        /// Backs IsRFChannelInstructionsPopupOpen. ShowChangingRFChannelInstructionsPopup sets it
        /// to true, and CloseRFChannelChangingInstructions sets it to false.
        /// </summary>
        private bool isRFChannelInstructionsPopupOpen;

        public bool IsRFChannelInstructionsPopupOpen
        {
            get
            {
                return isRFChannelInstructionsPopupOpen;
            }
            set
            {
                if (isRFChannelInstructionsPopupOpen != value)
                {
                    isRFChannelInstructionsPopupOpen = value;
                    this.RaisePropertyChangedEvent("IsRFChannelInstructionsPopupOpen");
                }
            }
        }

        /// <summary>
        /// Header text of the channel-change popup, written by SetChangingRFChannelInstructions.
        /// </summary>
        private string instructionsPopUpHeader;

        public string InstructionsPopUpHeader
        {
            get
            {
                return instructionsPopUpHeader;
            }
            set
            {
                if (instructionsPopUpHeader != value)
                {
                    instructionsPopUpHeader = value;
                    this.RaisePropertyChangedEvent("InstructionsPopUpHeader");
                }
            }
        }

        /// <summary>
        /// Main instruction text of the channel-change popup, written by
        /// SetChangingRFChannelInstructions.
        /// </summary>
        private string changingRFChannelInstructions;

        public string RFChannelInstructions
        {
            get
            {
                return changingRFChannelInstructions;
            }
            set
            {
                if (changingRFChannelInstructions != value)
                {
                    changingRFChannelInstructions = value;
                    this.RaisePropertyChangedEvent("RFChannelInstructions");
                }
            }
        }

        /// <summary>
        /// Extra text telling the user to repeat the steps for each sensor. It is null unless the
        /// module has more than one sensor of the kind being shown.
        /// </summary>
        private string instructionsToBeRepeatedForAllDevicesOnQSM;

        public string InstructionsToBeRepeatedForAllDevicesOnQSM
        {
            get
            {
                return instructionsToBeRepeatedForAllDevicesOnQSM;
            }
            set
            {
                if (instructionsToBeRepeatedForAllDevicesOnQSM != value)
                {
                    instructionsToBeRepeatedForAllDevicesOnQSM = value;
                    this.RaisePropertyChangedEvent("InstructionsToBeRepeatedForAllDevicesOnQSM");
                }
            }
        }
        /// <summary>
        /// Sensor chosen in the details view. OnSelectedSensorChanged sets it, and it supplies both
        /// the class type and the mounting type for the channel instructions.
        /// </summary>
        private SensorModelView selectedDevice;

        public SensorModelView SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            set
            {
                if (selectedDevice != value)
                {
                    selectedDevice = value;
                    this.RaisePropertyChangedEvent("SelectedDevice");
                    // The channel instruction text is built from SelectedDevice, so it is
                    // refreshed together with it.
                    this.RaisePropertyChangedEvent("InstructionsforSensorDevicesIfRFChannelisChanged");
                }
            }
        }

        /// <summary>
        /// Only the start command has a CanExecute check. The property handlers cast it back to
        /// DelegateCommand&lt;object&gt;, which ConfigureCommands always creates.
        /// </summary>
        public ICommand StartActivationCommand { get; private set; }
        public ICommand ExitActivationCommand { get; private set; }
        public ICommand CancelDeviceHeardCommand { get; private set; }

        public ICommand ShowRFChannelInstructionsPopupCommand { get; private set; }

        public ICommand UpdateRFChannelInstructionCommand { get; private set; }

        public ICommand CloseRFChannelInstructionsCommand { get; private set; }

        /// <summary>
        /// Returns 0 unless the selected module is a QuantumSensorModule with an RF controller. In
        /// that case the default channel comes from the provider for the controller's frequency
        /// type.
        /// </summary>
        private byte GetDefaultRFChannelOfQSM()
        {
            byte qsmDefaultChannel = 0;
            if (this.SelectedEnclosureDeviceModelView.DeviceClassType == DeviceClass.QSM &&
                this.SelectedEnclosureDeviceModelView.RFController != null)
            {
                qsmDefaultChannel = RFChannelInfoDataProvider.GetProvider().GetDefaultRFChannelForFrequencyType(this.SelectedEnclosureDeviceModelView.RFController.RFFrequencyType);
            }
            return qsmDefaultChannel;
        }

        /// <summary>
        /// This method to shoe the changing default RF Channel instructions popup for the assigned sensor in QSM.
        /// </summary>
        /// <param name="parameter">Sensor device class type assigned to the QSM</param>
        private void ShowChangingRFChannelInstructionsPopup(object parameter)
        {
            // The popup is opened first and then filled. The command parameter is ignored, and the
            // selected sensor's class type is used.
            IsRFChannelInstructionsPopupOpen = true;
            SetChangingRFChannelInstructions(SelectedDevice.QSMAssignedDeviceClassType);
        }

        private void UpdateActivationInstructionsForChangingRFChannel(object parameter)
        {
            // Lets the view switch the popup text by passing either a sensor class type or a heard
            // sensor's mounting type.
            SetChangingRFChannelInstructions(parameter);
        }

        /// <summary>
        /// Sets the default rf channel instructions for the Sensor module.
        /// </summary>
        /// <param name="parameter">Sensor devices assigned or Sensor occupancy mounting type</param>
        private void SetChangingRFChannelInstructions(object parameter)
        {
            // A class-type parameter takes this branch. The repeated text is reset to null first,
            // so a value from an earlier call does not remain when only one sensor matches.
            if (parameter != null && parameter is QSMAssignedDeviceClassType qsmAssignedDeviceClassType)
            {
                this.InstructionsToBeRepeatedForAllDevicesOnQSM = null;
                // Occupancy sensors need a mounting-specific text, so the mounting type is derived
                // from the selected sensor. All other sensor kinds use the Generic texts.
                if (qsmAssignedDeviceClassType == QSMAssignedDeviceClassType.OCCUPANCY_SENSOR)
                {
                    SensorMountingType occupancySensorMountingType = GetSensorMountingType();
                    this.RFChannelInstructions = qsmAssignedDeviceClassType.GetSensorChannelInstruction(occupancySensorMountingType);
                    this.InstructionsPopUpHeader = qsmAssignedDeviceClassType.GetSensorChannelInstructionHeader(occupancySensorMountingType);
                    // More than one assigned sensor of the same kind and mounting adds the repeat
                    // text; for example, a count of 2 shows it and a count of 1 leaves it null.
                    // That text is built from the selected sensor's own mounting type, not the
                    // derived one.
                    if (SelectedEnclosureDeviceModelView.GetAssignedSensorCount(qsmAssignedDeviceClassType, occupancySensorMountingType) > 1)
                        this.InstructionsToBeRepeatedForAllDevicesOnQSM = qsmAssignedDeviceClassType.GetSensorChannelRepeatedInstruction(SelectedDevice.SensorInfo.SensorMountingType);
                }
                else
                {
                    this.RFChannelInstructions = qsmAssignedDeviceClassType.GetSensorChannelInstruction(SensorMountingType.Generic);
                    this.InstructionsPopUpHeader = qsmAssignedDeviceClassType.GetSensorChannelInstructionHeader(SensorMountingType.Generic);
                    if (SelectedEnclosureDeviceModelView.GetAssignedSensorCount(qsmAssignedDeviceClassType) > 1)
                        this.InstructionsToBeRepeatedForAllDevicesOnQSM = qsmAssignedDeviceClassType.GetSensorChannelRepeatedInstruction(SensorMountingType.Generic);
                }
            }
            else if (parameter is SensorMountingType deviceHeardSensorMounting)
            {
                this.InstructionsToBeRepeatedForAllDevicesOnQSM = null;
                QSMAssignedDeviceClassType sensorType = QSMAssignedDeviceClassType.OCCUPANCY_SENSOR;
                this.RFChannelInstructions = sensorType.GetSensorChannelInstruction(deviceHeardSensorMounting);
                this.InstructionsPopUpHeader = sensorType.GetSensorChannelInstructionHeader(deviceHeardSensorMounting);
                if (SelectedEnclosureDeviceModelView.GetAssignedSensorCount(sensorType, deviceHeardSensorMounting) > 1)
                    this.InstructionsToBeRepeatedForAllDevicesOnQSM = sensorType.GetSensorChannelRepeatedInstruction(deviceHeardSensorMounting);
            }
        }

        /// <summary>
        /// Get the mounting type (Celling or Wall) of the Sensor heard.
        /// </summary>
        /// <returns>SensorMountingType</returns>
        private SensorMountingType GetSensorMountingType()
        {
            // Reduces the selected sensor's mounting type to the three values the instruction
            // texts accept. Both long-range variants become CeilingLongRangeWallShortRange,
            // Ceiling and DualTechnology become Ceiling, and every other value becomes Generic.
            SensorMountingType occupancySensorMountingType = SensorMountingType.Generic;
            //If user selects the what they assigned a LRF dual type occupant then we need to set the sensorheard mounting type as  it is wall  
            if (SelectedDevice.SensorInfo.SensorMountingType == SensorMountingType.CeilingLongRangeWallShortRange || SelectedDevice.SensorInfo.SensorMountingType == SensorMountingType.CeilingLongRangeWindowAndWallShortRange)
            {
                occupancySensorMountingType = SensorMountingType.CeilingLongRangeWallShortRange;
            }
            //If user selects the what they assigned a celling type occpupant the we need to set the sensorheard mounting type as celling  
            else if (SelectedDevice.SensorInfo.SensorMountingType == SensorMountingType.Ceiling || SelectedDevice.SensorInfo.SensorMountingType == SensorMountingType.DualTechnology)
            {
                occupancySensorMountingType = SensorMountingType.Ceiling;
            }
            else
            {
                occupancySensorMountingType = SensorMountingType.Generic;
            }
            return occupancySensorMountingType;
        }

        /// <summary>
        /// Clear the changing default RF channel instructions 
        /// </summary>
        private void CloseRFChannelChangingInstructions(object parameter)
        {
            // Only closes the popup. The header and instruction texts keep their values until they
            // are next set.
            IsRFChannelInstructionsPopupOpen = false;
        }
        /// <summary>
        /// Watches the link the selected link node is assigned to. SelectedItemChanged attaches
        /// this handler.
        /// </summary>
        private void LinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "IsDeleted":
                    // When the link is deleted, this handler is detached from it and the selection
                    // is cleared.
                    LinkNodeModelView linkNodeModelView = this.SelectedNode as LinkNodeModelView;
                    if (linkNodeModelView != null && linkNodeModelView.LinkAssignedTo != null)
                    {
                        this.RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                    }
                    SelectedItemChanged(null);
                    break;
                // A change in how many devices are on the link can change which module qualifies,
                // so the first module is chosen again.
                case "NumberOfAssignedDevices":
                    SelectFirstQSM();
                    break;
            }
        }

        /// <summary>
        /// Attached only to hybrid-repeater modules. A change to the sensor list or the activation
        /// state changes CanStartActivation, so the start command is asked to re-check.
        /// </summary>
        private void SelectedQSM_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "WirelessSensorsList":
                case "IsActivated":
                    ((DelegateCommand<object>)this.StartActivationCommand).RaiseCanExecuteChanged();
                    break;
                // A deleted module can no longer stay selected, so the first remaining module is
                // picked instead.
                case "IsDeleted":
                    SelectFirstQSM();
                    break;
            }
        }

        private void SelectedNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "IsDeleted":
                    SelectFirstQSM();
                    break;
            }
        }

        /// <summary>
        /// Each time the sensor-module activation action is chosen, the flow restarts at the start
        /// section with the first module selected.
        /// </summary>
        private void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            this.CurrentActivationSection = ActivationSection.StartActivationSection;
            SelectFirstQSM();
        }

        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Only ActivationState data is handled here, and only the entered and exited states.
            // All other states and data types are ignored.
            if (args.Data is ActivationState activationState)
            {
                if (activationState == ActivationState.AddressingModeEntered)
                    OnActivationModeEntered(args);
                else if (activationState == ActivationState.AddressingModeExited)
                    OnActivationModeExitted(args);
            }
        }

        /// <summary>
        /// Reply to the request published by StartActivation. The section changes only when this
        /// reply arrives, not when the button is pressed.
        /// </summary>
        private void OnActivationModeEntered(UICommunicationEventArgs args)
        {
            this.CurrentActivationSection = ActivationSection.ExitActivationSection;
        }

        private void OnActivationModeExitted(UICommunicationEventArgs args)
        {
            // Since this keeps track of the bridge activation section, it needs to have this section shift
            // back to start.
            this.CurrentActivationSection = ActivationSection.StartActivationSection;
        }

        /// <summary>
        /// The cast throws if the event data is not a QsmSensorHeardInfo. Null data means nothing
        /// useful was heard, so the view goes back to the exit section and the texts are not
        /// refreshed.
        /// </summary>
        private void OnDeviceHeard(DeviceHeardEventArgs args)
        {
            this.DeviceHeardInfo = (QsmSensorHeardInfo)args.Data;
            if (this.DeviceHeardInfo == null)
            {
                this.CurrentActivationSection = ActivationSection.ExitActivationSection;
                return;
            }
            // The two text properties are computed from DeviceHeardInfo, so their change notices
            // are raised by hand after it is stored.
            this.CurrentActivationSection = ActivationSection.DeviceHeardSection;
            this.RaisePropertyChangedEvent("InstructionTextWhenDeviceHeard");
            this.RaisePropertyChangedEvent("ErrorTextWhenDeviceHeard");
        }

        private void OnSelectedSensorChanged(UIEventArgs args)
        {
            // Data that is not a SensorModelView sets SelectedDevice to null.
            this.SelectedDevice = args.Data as SensorModelView;
        }

        /// <summary>
        /// Selects the first link node of the chosen module, or clears the selection when none
        /// qualifies. FirstActivatedQSM is re-queried on each access. Afterwards both dependent
        /// properties are raised, because the set of modules or the communication mode may have
        /// changed.
        /// </summary>
        private void SelectFirstQSM()
        {
            if (this.FirstActivatedQSM != null)
            {
                SelectedItemChanged(FirstActivatedQSM.LinkNodeModelViewCollection[0]);
            }
            else
            {
                SelectedItemChanged(null);
            }

            this.RaisePropertyChangedEvent("FirstActivatedQSM");
            this.RaisePropertyChangedEvent("ShouldActivateSensorsScreenBeVisible");
        }

        /// <summary>
        /// Returns true only when a link node is selected and its device is a sensor-module class,
        /// is activated and has at least one wireless sensor. For example, an activated module with
        /// an empty sensor list keeps the button disabled.
        /// </summary>
        private bool CanStartActivation(object parameter)
        {
            bool canStartAddress = false;
            //To show Start Activation button only for clink modules
            if (this.SelectedNode is LinkNodeModelView)
            {
                EnclosureDeviceModelView enclosureDeviceMV = (EnclosureDeviceModelView)((LinkNodeModelView)SelectedNode).DeviceModelView;
                if (enclosureDeviceMV.DeviceClassType.IsDeviceClassForQSM()
                         && enclosureDeviceMV.IsActivated && enclosureDeviceMV.WirelessSensorsList.Count > 0)
                {
                    canStartAddress = true;
                }
            }
            return canStartAddress;
        }

        /// <summary>
        /// Only publishes the request. CurrentActivationSection moves to the exit section when the
        /// AddressingModeEntered reply reaches OnActivationEvents.
        /// </summary>
        private void StartActivation(object obj)
        {
            UICommunicationEventArgs eventArguments = new UICommunicationEventArgs(
                   QuantumResiUIContext.ActivateQSMDevices, QuantumResiUICommunicationType.ActivationEvents,
                   ActivationState.EnteringAddressingMode);
            EventMessenger.PublishUICommunicationEvent(eventArguments);
        }

        /// <summary>
        /// Asks for a normal exit. The section returns to start when the AddressingModeExited reply
        /// arrives.
        /// </summary>
        private void ExitActivation(object obj)
        {
            UICommunicationEventArgs eventArguments = new UICommunicationEventArgs(
                   QuantumResiUIContext.ActivateQSMDevices, QuantumResiUICommunicationType.ActivationEvents,
                   ActivationState.ExitingAddressingModeCorrectly);
            EventMessenger.PublishUICommunicationEvent(eventArguments);
        }

        /// <summary>
        /// Method to handle Cancel from the Device heard to start activation screen.
        /// </summary>
        /// <param name="parameter"></param>
        private void CancelDeviceHeard(object parameter)
        {
            // Move back to Exiting Active Session section.
            this.CurrentActivationSection = ActivationSection.ExitActivationSection;

            // Move to the StartActive, but keep the exit button highlighted.
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateQSMDevices,
                        QuantumResiUICommunicationType.ActivationEvents, this.currentActivationSection));
        }

        protected override void OnShowActivationRequiringLinksChanged()
        {
            //Do not call the base method. QSM Activation does not take care with managing the activation required links during
            //finalize sensors activation step. If we update the tree at that point we would possibly lose the selection of 
            //link so that we can stay in list view while we want to activate the next LED linked to the same QSM link.
        }

        /// <summary>
        /// Order matters here. The old node is deselected, and its listeners are detached, before
        /// the base call changes the selection. New listeners are then attached to whatever node is
        /// selected afterwards, so handlers never stay on a node that is no longer selected.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            UICommunicationEventArgs linkNodeTabsMessenger = new UICommunicationEventArgs(this.UIContext,
                QuantumResiUICommunicationType.LinkNodeChanged);

            // The old node is unmarked only when a different non-null node is being selected.
            // Passing null leaves its IsSelected flag as it was.
            if (this.SelectedNode != null && parameter != null && parameter != this.SelectedNode)
            {
                this.SelectedNode.IsSelected[QuantumResiUIContext.ActivateQSMDevices] = false;
            }

            // The link-node-changed message is published only when the selection really changes.
            if (parameter != this.SelectedNode)
            {
                this.EventMessenger.PublishUICommunicationEvent(linkNodeTabsMessenger);
            }
            if (this.SelectedNode != null && this.SelectedNode is LinkNodeModelView)
            {
                this.RemovePropertyChangeListener(this.SelectedNode, SelectedNode_PropertyChanged);
                LinkNodeModelView selectedLink = this.SelectedNode as LinkNodeModelView;
                EnclosureDeviceModelView qsmDeviceModelView = selectedLink.ParentModelView as EnclosureDeviceModelView;
                if (qsmDeviceModelView != null && qsmDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.Quantum_Sensor_Module_HybridRepeater)
                {
                    this.RemovePropertyChangeListener(qsmDeviceModelView, SelectedQSM_PropertyChanged);
                }
                if (selectedLink.LinkAssignedTo != null)
                    this.RemovePropertyChangeListener(selectedLink.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
            }

            base.SelectedItemChanged(parameter);

            if (this.SelectedNode != null && this.SelectedNode is LinkNodeModelView)
            {
                this.AddPropertyChangeListener(this.SelectedNode, SelectedNode_PropertyChanged);
                LinkNodeModelView selectedLink = this.SelectedNode as LinkNodeModelView;
                EnclosureDeviceModelView qsmDeviceModelView = selectedLink.ParentModelView as EnclosureDeviceModelView;
                // Refreshes the cached module that the RF channel properties read.
                SelectedEnclosureDeviceModelView = qsmDeviceModelView;
                if (qsmDeviceModelView != null && qsmDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.Quantum_Sensor_Module_HybridRepeater)
                {
                    this.AddPropertyChangeListener(qsmDeviceModelView, SelectedQSM_PropertyChanged);
                }
                if (selectedLink.LinkAssignedTo != null)
                {
                    // Removing before adding keeps exactly one registration when the same link is
                    // selected again.
                    this.RemovePropertyChangeListener(selectedLink.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                    this.AddPropertyChangeListener(selectedLink.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                }
            }

            if (this.SelectedNode != null)
            {
                this.SelectedNode.IsSelected[QuantumResiUIContext.ActivateQSMDevices] = true;
            }

            // SelectedNodePath and FirstActivatedQSM are computed properties, so they are raised
            // by hand, and the start command re-checks against the new node.
            this.RaisePropertyChangedEvent("SelectedNodePath");
            this.RaisePropertyChangedEvent("SelectedNode");
            this.RaisePropertyChangedEvent("FirstActivatedQSM");
            ((DelegateCommand<object>)this.StartActivationCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Keeps an area only when it has at least one processor that is not a ClearConnect
        /// gateway.
        /// </summary>
        protected override bool FilterAreas(AreaModelView areaModelView)
        {
            return areaModelView.Area.GetAllProcessors().Any(proc => !proc.EnclosureDeviceType.IsClearConnectGateway());
        }

        /// <summary>
        /// Method to handle Communication Mode change event
        /// </summary>
        /// <param name="args">UIEventArgs</param>
        protected override void OnCommunicationModeChange(UIEventArgs args)
        {
            // A null argument is ignored. Otherwise the offline flag has changed, and
            // FirstActivatedQSM depends on it, so the module is chosen again.
            if (args != null)
            {
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
                RaisePropertyChangedEvent("ShouldShouldActivateSensorsScreenBeVisible");
                SelectFirstQSM();
            }
        }

        /// <summary>
        ///  Configures commands that should be callable from the magazine's presentation layer.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are set up first, and then this screen's commands. Only the start
            // command has a CanExecute check; the others are always enabled.
            base.ConfigureCommands();
            this.StartActivationCommand = new DelegateCommand<object>(this.StartActivation, this.CanStartActivation);
            this.ExitActivationCommand = new DelegateCommand<object>(this.ExitActivation);
            this.CancelDeviceHeardCommand = new DelegateCommand<object>(this.CancelDeviceHeard);
            this.ShowRFChannelInstructionsPopupCommand = new DelegateCommand<object>(this.ShowChangingRFChannelInstructionsPopup);
            this.UpdateRFChannelInstructionCommand = new DelegateCommand<object>(this.UpdateActivationInstructionsForChangingRFChannel);
            this.CloseRFChannelInstructionsCommand = new DelegateCommand<object>(this.CloseRFChannelChangingInstructions);
        }

        /// <summary>
        /// The configure Event Subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Each subscription filters by context. The action change comes only from the Activate
            // context with the sensor-module action. The activation replies and heard-device
            // events come only from the sensor-module details view.
            base.ConfigureEventSubscriptions();

            ////When IWS devices are placed in Activation Sections this event will be published
            this.SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(this.OnActivateActionChanged,
                        args => args.UIContext == UIContext.Activate &&
                        args.Data.Equals(ActivateAction.ActivateQSMDevices), false);

            //Activation Events from device details views.
            this.SubscribeToUICommunicationEvent(this.OnActivationEvents,
                            QuantumResiUICommunicationType.ActivationEvents,
                            args => args.UIContext == QuantumResiUIContext.ActivateQSMDevicesDetailsView, false);
            this.SubscribeToEvent<DeviceHeardEvent, DeviceHeardEventArgs>(this.OnDeviceHeard,
                            args => args.UIContext == QuantumResiUIContext.ActivateQSMDevicesDetailsView, false);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // The base handling always runs. Only a sensor chosen in the details view also updates
            // SelectedDevice.
            base.OnObjectSelected(eventArguments);
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateQSMDevicesDetailsView &&
                eventArguments.Data is SensorModelView)
            {
                OnSelectedSensorChanged(eventArguments);
            }
        }
    }
}
