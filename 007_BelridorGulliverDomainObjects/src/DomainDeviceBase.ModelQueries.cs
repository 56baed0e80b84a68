/*
 * Gives every installable device its shared model queries, link topology, power accounting, serial
 * numbers and display naming. Most answers are read from the device's ModelInfo, so the
 * device-kind checks, product type, integrability and power draw all depend on which sub-info
 * (control station, ceiling, enclosure, power supply) the model carries. Link topology is found by
 * walking link nodes: the device's own addressed node leads to its link, the link's owner node to
 * the master device, and repeating that reaches the controlling processor. The processor-facing
 * helpers combine these results to build the link number, the link-position serial and the serial
 * pushed to the processor. Scene controller, integration port controllers and timeclock
 * associations are child collections that are created and fetched on first access.
 */
using System;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Base class for objects that represent devices that can be put into an Enclosure or Control Station
    /// </summary>
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
        #region public Properties

        #region public bool IsMFECompatibleKeypad
        /// <summary>
        /// Determine if the device's class supports engraving
        /// </summary>
        public bool IsMFECompatibleKeypad
        {
            get
            {
                // Each model-based check follows the same pattern: a device with no ModelInfo yet
                // answers false instead of throwing, and otherwise the answer comes entirely from
                // the model's own classification.
                return ModelInfo != null && ModelInfo.GetDeviceClass().IsPStoreEngravingSupported();
            }
        }
        #endregion

        #region public bool IsGrafikKeypad
        public bool IsGrafikKeypad
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsGrafikKeypad();
            }
        }
        #endregion

        #region public bool IsGrafikKeypadWireless
        public bool IsGrafikKeypadWireless
        {
            get
            {
                // Unlike its neighbours this check has no null guard; it goes through
                // DeviceClassType, which calls ModelInfo.GetDeviceClass directly, so ModelInfo
                // must already be set.
                return DeviceClassType == DeviceClass.GrafikKeypadWireless;
            }
        }
        #endregion

        #region public bool IsSignatureSeriesKeypad
        public bool IsSignatureSeriesKeypad
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsSignatureSeriesKeypad();
            }
        }
        #endregion

        #region public bool IsTableTopKeypad
        public bool IsTableTopKeypad
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsTableTopKeypad();
            }
        }
        #endregion

        #region public bool IsOblaniaKeypad
        public bool IsOblaniaKeypad
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsOblaniaKeypad();
            }
        }
        #endregion

        #region public bool IsThirdPartyAccessory
        public bool IsThirdPartyAccessory
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsThirdPartyAccessory();
            }
        }
        #endregion

        #region public bool IsGrafikTHybridKeypad
        public bool IsGrafikTHybridKeypad
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsGrafikTHybridKeypad();
            }
        }
        #endregion

        #region public bool Is4ButtonPico
        public bool Is4ButtonPico
        {
            get
            {
                return ModelInfo != null && ModelInfo.Is4ButtonPico;
            }
        }
        #endregion

        #region public bool IsArchitecturalReceptacle
        public bool IsArchitecturalReceptacle
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsArchitecturalReceptacle();
            }
        }
        #endregion

        #region public bool IsPowPakFixtureControllerDevice
        public bool IsPowPakFixtureControllerDevice
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsPowPakFixtureControllerDevice();
            }
        }
        #endregion

        #region public bool IsFixtureControllerDevice
        public bool IsFixtureControllerDevice
        {
            get
            {
                // True for either of two model kinds, so it is a superset of
                // IsPowPakFixtureControllerDevice.
                return ModelInfo != null && (ModelInfo.IsPowPakFixtureControllerDevice() || ModelInfo.IsHerculesController());
            }
        }
        #endregion

        #region public bool IsPowPakSingleZoneControllerDevice
        public bool IsPowPakSingleZoneControllerDevice
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsPowPakSingleZoneControllerDevice();
            }
        }
        #endregion

        #region public bool IsPowPakControllerDevice
        public bool IsPowPakControllerDevice
        {
            get
            {
                return ModelInfo != null && ModelInfo.IsPowPakControllerDevice();
            }
        }
        #endregion

        #region public LinkNode LinkNodeOnCommunicationsMasterDevice
        /// <summary>
        /// Get the link node that represents when a device is the master on a link.
        /// For a processor, this is likely the DIN RAIL data link.
        /// For some controls, this can be the modular link or a QS Interface.
        /// </summary>
        public LinkNode LinkNodeOnCommunicationsMasterDevice
        {
            get
            {
                // Stays null when the device has no addressed node on a link. It also stays null
                // when that link has no owner node.
                LinkNode ret = null;
                Link communicationLink = LinkToCommunicationsMasterDevice;
                if (communicationLink != null)
                {
                    // The owner node belongs to the device that masters the link, so this node
                    // sits on the master, not on this device.
                    ret = communicationLink.GetOwnerLinkNode();
                }
                return ret;
            }
        }
        #endregion

        #region public LinkNode LinkNodeOnControllingProcessor
        /// <summary>
        /// Get property for the link node that connects to the controlling processor's LinkNode.
        /// A processor will find the link that that it owns.  The processor will not have a link
        /// node on a Link that it owns.
        /// </summary>
        public LinkNode LinkNodeOnControllingProcessor
        {
            get
            {
                // Starts at the master of this device's own link and climbs one link per step
                // until a processor owns the node.
                LinkNode parentLinkNode = LinkNodeOnCommunicationsMasterDevice;
                //Traverse the hierarchy to find the processor
                while (parentLinkNode != null)
                {
                    // Each step asks the owning device for its own master node, so a chain such as
                    // device, then interface, then processor resolves in two steps. The loop stops
                    // when a node's parent is not a device or when a device has no master link;
                    // both cases return null.
                    if (parentLinkNode.BelridorParent is DomainDeviceBase)
                    {
                        DomainDeviceBase parentDevice = (DomainDeviceBase)parentLinkNode.BelridorParent;
                        if (parentDevice.IsProcessor)
                        {
                            return parentLinkNode;
                        }
                        else
                        {
                            parentLinkNode = parentDevice.LinkNodeOnCommunicationsMasterDevice;
                        }
                    }
                    else
                    {
                        // Ending the walk here makes the loop exit and the property return null
                        // rather than a non-processor node.
                        parentLinkNode = null;
                    }
                }
                return null;
            }
        }
        #endregion

        #region public LinkNode LinkNodeToCommunicationsMasterDevice
        /// <summary>
        /// ALlow the device to know what LinkNode it is on.
        /// </summary>
        public LinkNode LinkNodeToCommunicationsMasterDevice
        {
            get
            {
                LinkNode ret = null;
                foreach (LinkNode node in GetLinkNodes())
                {
                    // Only a node that is not a link owner and takes an address counts, so a
                    // processor's own owner nodes are skipped and the first qualifying node in
                    // GetLinkNodes order wins.
                    if (!node.LinkNodeInfo.IsLinkOwner && node.LinkNodeInfo.TakesUpAddressOnLink)
                    {
                        ret = node;
                        break;
                    }
                }
                return ret;
            }
        }
        #endregion

        #region public Link LinkToCommunicationsMasterDevice
        /// <summary>
        /// Determine the Link that connects this device to the master device on that link.
        /// </summary>
        public Link LinkToCommunicationsMasterDevice
        {
            get
            {
                LinkNode node = LinkNodeToCommunicationsMasterDevice;
                Link ret = null;
                if (node != null)
                {
                    // LinkAssignedTo may itself be null when the node exists but is not yet placed
                    // on a link.
                    ret = node.LinkAssignedTo;
                }
                return ret;
            }
        }
        #endregion

        #region public ModelInfo ModelInfo
        public virtual ModelInfo ModelInfo
        {
            get
            {
                return modelInfo;
            }
            protected set
            {
                // Only a real change raises notification and marks the object dirty, so
                // reassigning the same model does not dirty the project.
                if (ModelInfo != value)
                {
                    modelInfo = value;
                    RaisePropertyChangeAndMarkDirty("ModelInfo");
                }
            }
        }
        #endregion

        #region public object ModelAppearance

        /// <summary>
        /// Retrieve the model appearance for this device
        /// </summary>
        /// <returns></returns>
        public object ModelAppearance
        {
            get
            {
                // A device that controls a shade switch leg takes its appearance from the first
                // controller's shade type. Any other device, or a first controller without a shade
                // leg, falls back to the model's appearance.
                if (GetSwitchLegControllers().Count > 0)
                {
                    ShadeSwitchLeg assignedShade = GetSwitchLegControllers()[0].AssignedSwitchLeg as ShadeSwitchLeg;
                    if (assignedShade != null)
                    {
                        return ShadeTypeInfo.Fetch((uint)assignedShade.ShadeType).GetModelAppearanceEnum();
                    }
                }
                // ModelInfo is read without a null check here, so this property requires a model.
                return ModelInfo.ModelAppearance;
            }
        }

        #endregion

        #region public string Description
        /// <summary>
        /// The description of this device as specified by the model information.
        /// </summary>
        public string Description
        {
            get
            {
                // Passing null uses the default behaviour of GetDeviceDescription.
                return GetDeviceDescription(null);
            }
        }
        #endregion

        #region public DeviceProduct DeviceProductType

        /// <summary>
        /// Retrieve the DeviceProductType of the device
        /// </summary>
        public DeviceProduct DeviceProductType
        {
            get
            {
                // Control station info takes precedence, then ceiling info. A model with neither
                // is assumed to carry enclosure info, and the last line is read without a null
                // check.
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    return ModelInfo.ControlStationDeviceInfo.DeviceProductType;
                }
                else if (ModelInfo.CeilingDeviceInfo != null)
                {
                    return (ModelInfo.CeilingDeviceInfo.DeviceProductType);
                }
                return ModelInfo.EnclosureDeviceInfo.DeviceProductType;
            }
        }

        #endregion

        #region DeviceFamilyType
        public DeviceFamily DeviceFamilyType
        {
            get
            {
                return ModelInfo.DeviceFamilyType;
            }
        }
        #endregion

        #region public bool IsGrafikT
        /// <summary>
        /// Determine whether the device is a GrafikT control station, either dimmer, switch, or FCU
        /// </summary>
        /// <returns></returns>
        public bool IsGrafikT
        {
            get
            {
                // False for any model without control station info. Otherwise the control station
                // device type decides.
                return ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT();
            }
        }
        #endregion

        #region public bool IsGrafikTDimmerAndSwitch
        /// <summary>
        /// Check if the DomainDeviceBase is a GrafikT Dimmer And Switch
        /// </summary>
        /// <returns></returns>
        public bool IsGrafikTDimmerAndSwitch
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikTDimmerAndSwitch();
            }
        }
        #endregion

        #region public bool IsDaylightingSensor
        public bool IsDaylightingSensor
        {
            get
            {
                // Only the first sensor info entry is examined, so a model listing several sensors
                // is judged by that first one. A model with no sensor info answers false.
                return ModelInfo.SensorInfoList.Any() && ModelInfo.SensorInfoList.First().SensorTypes.IsDayLightSensor();
            }
        }
        #endregion

        public virtual string RemoteAreaControllableName
        {
            // Uses the parent component's name, so every device in the same control station or
            // enclosure reports the same name.
            get { return BelridorParent.Name; }
        }

        #region IsIntegrableDevice

        /// <summary>
        /// Decides whether the given supply may power this device. Shade enclosure devices are
        /// judged by shade power types. Devices in a DIN-rail panel fed from outside the panel must
        /// match the supply the panel already uses. Every other case is accepted.
        /// </summary>
        public bool IsDeviceCompatibleWithPowerSupply(ILinkAssignable powerSupplyDevice)
        {
            //Check if the Power Supply can make up for the Shade devices being supplied
            bool ret = false;

            // A shade device whose candidate supply is not a DomainDeviceBase skips this block and
            // is judged by the panel rules below.
            if (IsShadeEnclosureDevice())
            {
                if (powerSupplyDevice is DomainDeviceBase powerSupply)
                {
                    // The supply must carry shade power supply info, and at least one of its power
                    // types must be supported by every assigned shade switch leg. For example, a
                    // supply with types A and B and legs supporting {A} and {A, C} passes through
                    // A. With no shade legs assigned, All is true, so any listed type passes.
                    ret = powerSupply.CanSupplyPowerToShades() && powerSupplyDevice.ModelInfo.ShadePowerSupplyInfo.PowerTypes.Any(pt => GetAssignedSwitchLegs()
                                    .OfType<ShadeSwitchLeg>()
                                    .All(shade => shade.GetPowerTypes().Contains(pt)));
                    return ret;
                }
            }

            // Applies only when this device sits in a DIN-rail panel enclosure and the supply has
            // a different parent, which means power comes from outside the panel.
            if (this.BelridorParent is Enclosure && (this.BelridorParent as Enclosure).IsQSDinRailPanel &&
                    !powerSupplyDevice.BelridorParent.Equals(this.BelridorParent))
            {
                Enclosure panel = this.BelridorParent as Enclosure;

                // A shade power supply outside the panel is always rejected for such a device.
                if (powerSupplyDevice.IsQSShadePowerSupply)
                {
                    ret = false;
                }
                else
                {
                    // If the panel has its own DIN-rail power supply that is already on a link,
                    // only that supply is acceptable.
                    var powerSupply = panel.ObservableEnclosureDevices.FirstOrDefault(ed => ed.EnclosureDeviceType.IsDinRailPowerSupply());
                    if (powerSupply != null && powerSupply.GetLinksAssignedTo().Count() > 0)
                    {
                        ret = powerSupply.Equals(powerSupplyDevice);
                    }
                    else
                    {
                        // Otherwise the first panel device already wired to a supply output fixes
                        // the choice. The candidate must own that output, and a panel with no
                        // wired device accepts any supply.
                        EnclosureDevice ed = panel.ObservableEnclosureDevices.FirstOrDefault(en => en.PowerSupplyOutputAssignedTo != null);
                        ret = ed == null || ed.PowerSupplyOutputAssignedTo.BelridorParent.Equals(powerSupplyDevice);
                    }
                }
                return ret;
            }
            return true;
        }

        public bool CanSupplyPowerToShades()
        {
            bool ret = false;
            // Shade power capability is defined only by the presence of shade power supply info on
            // the model.
            if (ModelInfo.ShadePowerSupplyInfo != null)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Supported keypad models for an integrated controller.
        /// EnclosureDeviceType.CCI581 Enclosure Device: Removed processors
        /// Note: When adding new systems, and the keypads are integrable, it would also have to be added here.
        /// </summary>
        public bool IsIntegrableDevice
        {
            get
            {
                bool ret = false;

                // Control station info is checked before enclosure info. A model with neither is
                // never integrable.
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    ret = IsIntegrableControlStationDevice();
                }
                else if (ModelInfo.EnclosureDeviceInfo != null)
                {
                    ret = IsEnclosureDeviceIntegrable(ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType);
                }
                return ret;
            }
        }

        /// <summary>
        /// Finds incompatible link type for a (1) power supply device and (2) sensor with link node info list.
        /// What: While a device with a power supply info or a sensor can find the link type from the device info, processors cannot. Converting a device to a processor will leave a device with an incompatible linked device which
        /// will crash the dump. 
        /// How: This method checks if any link node info on the device has a link info with a link type that is the same to the projected link type. If this does not happen
        /// the item is considered incompatible with the device.
        /// </summary>
        /// <param name="linkType">Link type that would be assigned to the device on conversion to processor</param>
        /// <returns></returns>
        internal bool IncompatibleLinkTypeForDevice(LinkType linkType)
        {
            // Returns true when the device cannot keep a link of the given type. This is used
            // before converting a device to a processor.
            bool ret = false;
            if (ModelInfo.PowerSupplyInfo != null)
            {
                // A power supply with a non-empty link type list must list this type. An empty
                // list puts no restriction here and falls through to the checks below.
                if (!ModelInfo.PowerSupplyInfo.LinkTypeList.Count.Equals(0) &&
                    !ModelInfo.PowerSupplyInfo.LinkTypeList.Contains(linkType))
                {
                    ret = true;
                    return ret;
                }
            }
            // A processor needs a link node info on its model whose link info list offers this
            // link type.
            if (IsProcessor &&
                !ModelInfo.LinkNodeInfoList.Any(lnInfo => lnInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType == linkType)))
            {
                ret = true;
            }
            else if (ModelInfo.PowerSupplyInfo == null &&
                !ModelInfo.LinkNodeInfoList.Any())
            {
                // A non-processor with no power supply info and no link node infos has no way to
                // join any link, so it is reported as incompatible.
                ret = true;
            }
            return ret;
        }


        public bool IsEnclosureDeviceIntegrable(EnclosureDeviceType enclosureDeviceType)
        {
            bool isIntegrable = false;
            switch (enclosureDeviceType)
            {
                case EnclosureDeviceType.QSNetworkBridge:
                    // This case casts the device to Processor, so it is only reached correctly
                    // when the device is a Processor. Integrability then follows that processor's
                    // programming-support flag.
                    if (((Processor)this).IsVingCardProgrammingSupported)
                    {
                        isIntegrable = true;
                    }
                    break;
                case EnclosureDeviceType.IQNetworkBridgeRS232:
                case EnclosureDeviceType.OccupancySensorInterface:
                case EnclosureDeviceType.Ethernet:
                case EnclosureDeviceType.IQEthernetBridge232:
                case EnclosureDeviceType.IQWirelessBridgeRS232:
                case EnclosureDeviceType.TelephoneInterface:
                case EnclosureDeviceType.SoundSenseInterface:
                    // These enclosure device types are integrable in every product configuration.
                    isIntegrable = true;
                    break;
                case EnclosureDeviceType.EthernetInterfaceForLumina:
                case EnclosureDeviceType.QSIO6CModule:
                case EnclosureDeviceType.QSIO4FModule:
                case EnclosureDeviceType.QSIOLowVoltageWired:
                case EnclosureDeviceType.QSBACnetInterfaceModule:
                case EnclosureDeviceType.QSWiFiInterface:
                case EnclosureDeviceType.Repeater:
                case EnclosureDeviceType.VCIO6C:
                case EnclosureDeviceType.MagnetForceModule:
                case EnclosureDeviceType.GreenMode:
                case EnclosureDeviceType.QSDMXInterface:
                case EnclosureDeviceType.QSDALIInterface:
                case EnclosureDeviceType.QSContactClosureModule:
                case EnclosureDeviceType.QSRS232Interface:
                case EnclosureDeviceType.QSSensorModule:
                    // This group is integrable only when the configured product type passes
                    // IsQuantumOrMyRoomProduct; in other products it stays false.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        isIntegrable = true;
                    }
                    break;
                default: break;
            }
            return isIntegrable;
        }

        #endregion

        #region public DeviceClass DeviceClassType
        /// <summary>
        /// Determine the device class for this device.
        /// </summary>
        public DeviceClass DeviceClassType
        {
            get { return ModelInfo.GetDeviceClass(); }
        }
        #endregion

        #region public bool ModelIsLocked
        public bool ModelIsLocked
        {
            get
            {
                return modelIsLocked;
            }
            protected set
            {
                // Same change guard as the other setters, so dirty marking happens only on a real
                // change.
                if (modelIsLocked != value)
                {
                    modelIsLocked = value;
                    RaisePropertyChangeAndMarkDirty("ModelIsLocked");
                }
            }
        }
        #endregion

        #region public int ProgrammingId
        /// <summary>
        /// Get the programming ID for desktop specific functionality.
        /// This has nothing to do with programming ID in the product database.
        /// </summary>
        public uint ProgrammingId
        {
            get { return programmingId; }
            protected set
            {
                if (programmingId != value)
                {
                    programmingId = value;
                    RaisePropertyChangeAndMarkDirty("ProgrammingId");
                }
            }
        }
        #endregion

        #region public QuickTestStatus QuickTestDeviceStatus
        /// <summary>
        /// Get or set property for clients to identify whether the device is linked into project (QuickTestStatus.Linked), not linked into project (QuickTestStatus.NotLinked) for non QS devices.
        /// Linked and not Linked are used for QS devices.
        /// </summary>
        public QuickTestStatus QuickTestDeviceStatus
        {
            get { return quickTestDeviceStatus; }
            set
            {
                // Setting this marks the device dirty, so a change of test status counts as a
                // project change.
                if (quickTestDeviceStatus != value)
                {
                    quickTestDeviceStatus = value;
                    RaisePropertyChangeAndMarkDirty("QuickTestDeviceStatus");
                }
            }
        }
        #endregion

        #region public QuickTestInputStringType InputReceived
        /// <summary>
        /// Gets or sets the notification of the data received from the keypad during Quick Test
        /// </summary>
        public QuickTestInputStringType InputReceived
        {
            get { return inputReceived; }
            set
            {
                // A new value raises notification for listeners waiting on keypad input, and also
                // marks the device dirty.
                if (inputReceived != value)
                {
                    inputReceived = value;
                    RaisePropertyChangeAndMarkDirty("InputReceived");
                }
            }
        }
        #endregion

        #region public int RFDeviceSlot
        /// <summary>
        /// Get property to determine which RF link device time slot this device utilizes.
        /// </summary>
        public byte RFDeviceSlot
        {
            get { return rfDeviceSlot; }
            protected set
            {
                if (rfDeviceSlot != value)
                {
                    rfDeviceSlot = value;
                    RaisePropertyChangeAndMarkDirty("RFDeviceSlot");
                }
            }
        }
        #endregion

        #region public int SerialNumber
        /// <summary>
        /// Gets or sets the device's RF link address
        /// </summary>
        public virtual uint SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {

                // Unlike most setters here, there is no equality check before SetPropertyInternal.
                SetPropertyInternal("SerialNumber", value);
            }
        }
        #endregion

        #region public string SerialNumberForWiredDimmer
        /// <summary>
        /// Gets or sets the serial number of wired dimmers to be printed on the label for correct identification.
        /// </summary>
        public string SerialNumberForWiredDimmer
        {
            get
            {
                // We preprocess this only once, to avoid processing it multiple places.
                if (serialNumberForWiredDimmer == null)
                {
                    serialNumberForWiredDimmer = GetFullSerialNumberForWiredDimmer(SerialNumber, DeviceClassType);
                }

                return serialNumberForWiredDimmer;
            }
            set
            {
                // Compares against the cached field, so assigning the value that is already cached
                // does nothing.
                if (serialNumberForWiredDimmer != value)
                {
                    SetPropertyInternal("SerialNumberForWiredDimmer", value);
                }
            }
        }
        #endregion

        #region SerialNumberState
        /// <summary>
        /// Gets or sets the serial number state
        /// </summary>
        public SerialNumberState SerialNumberState
        {
            get
            {
                return serialNumberState;
            }
            set
            {
                if (serialNumberState != value)
                {
                    SetProperty("SerialNumberState", value);
                }
            }
        }
        #endregion

        #region public int HardwareRevision
        /// <summary>
        /// Gets or sets the hardware revision number for this device.
        /// </summary>
        public byte HardwareRevision
        {
            get
            {
                return hardwareRevision;
            }
            set
            {
                if (hardwareRevision != value)
                {
                    SetPropertyInternal("HardwareRevision", value);
                }
            }
        }
        #endregion

        #region public bool HasEcoOrDaliLink
        /// <summary>
        /// Gets whether the device is connected to ECO or Dali links or not
        /// </summary>
        public bool HasEcoOrDaliLink
        {
            get
            {
                // True when GetDigitalLinks yields at least one link.
                return GetDigitalLinks().Any();
            }
        }
        #endregion

        /// <summary>
        /// Name of the object used for display purposes.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return GetDomainDeviceDisplayName();
            }
        }

        protected string GetDomainDeviceDisplayName()
        {
            string componentName = BelridorParent.Name;

            // Integrated controllers and shade enclosure devices always use their own prepared
            // name, whatever their parent holds.
            if (IsIntegratedControllerDevice || IsShadeEnclosureDevice())
            {
                return PrepareDeviceNameForTransfer();
            }
            else
            {
                ControlStation cs = BelridorParent as ControlStation;
                // Several devices in one control station are told apart by a one-based suffix. A
                // parent named Lobby with SortOrder 2 gives "Lobby-(3)".
                if (cs != null && cs.GetControlStationDevices().Count > 1)
                {
                    componentName = $"{BelridorParent.Name}-({SortOrder + 1})";
                }
                else
                {
                    Enclosure en = BelridorParent as Enclosure;
                    // Several devices in one enclosure give "EnclosureName\DeviceName". A single
                    // device in a control station or enclosure just uses the parent's name.
                    if (en != null && en.ObservableEnclosureDevices.Count > 1)
                    {
                        componentName = BelridorParent.Name + "\\" + PrepareDeviceNameForTransfer();
                    }
                }
            }
            return componentName;
        }

        #region  DisplayPath
        public string DisplayPath
        {
            get
            {
                // The device's grandparent must be a ProjectDomainObjectBase, because its Path is
                // the base. Processor-system-based hierarchies leave the processor system name out
                // of that path. The separator and DisplayName are then appended.
                return GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutProcessorSystemName + PathProvider.Separator + DisplayName : ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPath + PathProvider.Separator + DisplayName;
            }
        }

        public string DisplayPathWithoutRootArea
        {
            get
            {
                // Same construction as DisplayPath, but the base path also leaves out the root
                // area.
                return GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutRootAreaAndProcessorSystemName + PathProvider.Separator + DisplayName : ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutRootArea + PathProvider.Separator + DisplayName;
            }
        }

        public string DisplayPathWithoutDeviceName
        {
            get
            {
                // Same base path as DisplayPath but ending in the separator. A caller can append
                // its own device text.
                return GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutProcessorSystemName + PathProvider.Separator : ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPath + PathProvider.Separator;
            }
        }
        public string DisplayPathWithoutDeviceNameWithAreaNumber
        {
            get
            {
                // The base path variant with area numbers, ending in the separator with no device
                // name.
                return GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutProcessorSystemNameWithAreaNumber + PathProvider.Separator : ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithAreaNumber + PathProvider.Separator;
            }
        }

        public string DisplayPathWithAreaNumber
        {
            get
            {
                // DisplayPath built from the base path that includes area numbers.
                return GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithoutProcessorSystemNameWithAreaNumber + PathProvider.Separator + DisplayName : ((ProjectDomainObjectBase)BelridorParent.BelridorParent).Path.FullPathWithAreaNumber + PathProvider.Separator + DisplayName;
            }
        }
        #endregion

        #region IntegrationPortControllerList
        private IntegrationPortControllerList ChildIntegrationPortControllers
        {
            get
            {
                // Created and fetched only on first access, so the collection is loaded lazily and
                // reused afterwards.
                if (childIntegrationPortControllers == null)
                {
                    childIntegrationPortControllers = new IntegrationPortControllerList(this, "ChildIntegrationPortControllers");
                    childIntegrationPortControllers.Fetch();
                }

                return childIntegrationPortControllers;
            }
        }

        #endregion

        #region public double PowerDrawFromLink
        /// <summary>
        /// Gets the PowerDrawFromLink provided by any mounting device templates that provide power to this device.
        /// </summary>
        public double PowerDrawFromLink
        {
            get
            {
                double ret = 0;

                // Only control station and enclosure models draw link power. Any other model
                // returns 0 before sensors are counted.
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    // Fixture-type control station devices contribute no model link draw of their
                    // own.
                    if (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Fixture) // Increasing Link PDU bug: IsFixture attribute is true for remotely attached ACF device, So corrections are added here
                    {
                        ret += ModelInfo.ControlStationDeviceInfo.PowerDrawFromLink;
                    }

                    // The extra FCU amount applies only to a ControlStationDevice that has FCU
                    // control and has opted in through IncludeFCUPowerInLinkPDUCount. For example,
                    // a model draw of 10 becomes 15.
                    if (this is ControlStationDevice && ((ControlStationDevice)this).IsCommercialPalladiomThermostatWithFCUControl && ((ControlStationDevice)this).IncludeFCUPowerInLinkPDUCount)
                    {
                        ret += 5; // to count FCU power 5mA
                    }
                }
                else if (ModelInfo.EnclosureDeviceInfo != null)
                {
                    ret += ModelInfo.EnclosureDeviceInfo.PowerDrawFromLink;
                }
                else
                {
                    return 0;
                }

                // Sensors add to the link draw only when the device is not itself a power supply.
                if (ModelInfo.PowerSupplyInfo == null)
                {
                    foreach (SensorConnection powerSupplyOutput in ChildSensorConnections)
                    {
                        foreach (Sensor assignedSensor in powerSupplyOutput.GetAssignedSensors().Where(assignedSensor => assignedSensor.IsDeleted == false))
                        {
                            // Deleted sensors are skipped. A sensor fed from a power supply output
                            // does not draw from the link, and a QSIO device never adds sensor
                            // draw. For example, base 10 plus two link-fed sensors of 2 each gives
                            // 14.
                            if (assignedSensor.PowerSupplyOutputAssignedTo == null && !ModelInfo.IsQSIODevice())
                            {
                                ret += assignedSensor.SensorInfo.PowerDrawFromLink;
                            }
                        }
                    }
                }
                return ret;
            }
        }
        #endregion

        #region Entity Framework Integration
        //Methods required to push data to the Link node for Entity Framework
        #region GetAddressOfSystemInDomainZeroBased
        /// <summary>
        /// Get the Zero based Address of the system from the contolling processor
        /// </summary>
        /// <returns></returns>
        internal byte GetAddressOfSystemInDomainZeroBased()
        {
            // Defaults to 0 when there is no controlling processor or it has no processor system.
            // The cast to byte keeps only the low eight bits of the system address.
            byte addressOfSystemInDomainZeroBased = 0;

            if (ControllingProcessor != null)
            {
                if (ControllingProcessor.ProcessorSystemAssignedTo != null)
                {
                    addressOfSystemInDomainZeroBased = (byte)ControllingProcessor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased;
                }
            }
            return addressOfSystemInDomainZeroBased;
        }
        #endregion


        #region GetBacNetId
        /// <summary>
        /// Gets the BacNetId
        /// </summary>
        /// <returns></returns>
        internal uint? GetBacNetId()
        {
            // A device without a BACnet id reports 0 rather than null.
            uint? bacnetId = new uint?(0);
            if (HasBACNetId)
            {
                bacnetId = BACNetId;
            }
            return bacnetId;
        }
        #endregion

        #region GetLinkNumber
        /// <summary>
        /// Given the devices link node, get the link number for 
        /// </summary>
        /// <returns></returns>
        internal byte GetLinkNumber()
        {
            //This is the link number
            byte linkNumber = 0;

            LinkNode localLinkNode = LinkNodeOnControllingProcessor;

            if (LinkNodeOnControllingProcessor != null)
            {
                // Converts the one-based link node info number to zero-based, so node info number
                // 1 becomes link 0. A device with no path to a processor gets InvalidLinkNumber.
                linkNumber = (byte)(LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber - 1);
            }
            else
            {
                linkNumber = InvalidLinkNumber;
            }
            return linkNumber;
        }
        #endregion

        #region GetSerialNumberForProcessor

        /// <summary>
        /// Returns the proper device (RF) serial number when pushing to the Designer database.
        /// </summary>
        /// <returns></returns>
        internal uint GetSerialNumberForProcessor()
        {
            uint serialNumberValue = SerialNumber;

            // Accounting for remote control stations that aren't directly assigned to the project
            if (!SerialNumberState.Equals(SerialNumberState.Verified))
            {
                // A control station device may report a verified serial through its own
                // GetSerialNumberState and GetSerialNumber, and that value is sent instead.
                if (this is ControlStationDevice && ((ControlStationDevice)this).GetSerialNumberState() == SerialNumberState.Verified)
                {
                    serialNumberValue = ((ControlStationDevice)this).GetSerialNumber();
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && LinkNodeOnControllingProcessor != null &&
                         LinkNodeOnControllingProcessor.LinkAssignedTo.IsQSLink)
                {
                    // In those product types, an unverified device on a link flagged IsQSLink
                    // sends 0 instead of its stored serial.
                    serialNumberValue = 0;
                }
            }

            return serialNumberValue;
        }

        #endregion

        #region PowerDrawFromLink
        /// <summary>
        /// Gets the PowerDrawFromLink.  Going through a power supply provides the ability to monitor the draw on the power supply (not necessarily the link).
        /// This method also provides the ability to override the value for remote dimmers and power boosters on shaded devices.
        /// </summary>
        /// <param name="powerSupplyOutput"></param>
        /// <returns></returns>
        internal double GetPowerDrawFromLink(PowerSupplyOutput powerSupplyOutput)
        {
            double returnValue;
            // Only a shade enclosure device drawing from a shade power supply output is
            // overridden. For example, an output with TotalPowerSupply 20 gives 20 - 1 = 19. Every
            // other case, including a null output, uses PowerDrawFromLink.
            if (powerSupplyOutput != null && powerSupplyOutput.IsShadePowerSupplyOutput && IsShadeEnclosureDevice()) // power boosters (Note: RemoteDimmer is taken care of in SwitchLegControllerBase
            {
                returnValue = powerSupplyOutput.TotalPowerSupply - GetKeypadPowerDraw(); // change in power draw based on keypads
            }
            else
            {
                returnValue = PowerDrawFromLink;
            }
            return returnValue;
        }

        private double GetKeypadPowerDraw()
        {
            // The keypad allowance is a fixed 1 regardless of how many keypads are present.
            double POWER_DRAW_PER_KEYPAD = 1;
            return POWER_DRAW_PER_KEYPAD; // for 1 keypad always
        }
        #endregion

        protected uint CalculateLinkPositionSerialNumber()
        {
            Processor processor = ControllingProcessor;
            LinkNode localLinkNode = LinkNodeOnControllingProcessor;

            // Needs a controlling processor with a processor system, plus a processor-facing node
            // that is on a link; otherwise the serial is 0.
            if (processor != null && processor.ProcessorSystemAssignedTo != null && localLinkNode != null && localLinkNode.LinkAssignedTo != null)
            {
                // Together with the next line, this sets the top twelve bits, giving 0xFFF00000
                // before the remaining fields are ORed in.
                uint serial = 0xF0u << 24;

                //Bit set for Device is Link Device
                serial |= (0xFFu << 20);

                //Adress of Processor in System
                serial |= (processor.AddressOfProcessorInSystemZeroBased & 0xFF) << 12;

                //Link Node Position on Processor
                serial |= ((localLinkNode.LinkNodeInfo.LinkNodeInfoNumber - 1) & 0x7) << 9;

                foreach (LinkNode thisNode in GetLinkNodes())
                {
                    // Only this device's nodes on the same link as the processor-facing node
                    // supply the address field. A node without an address adds nothing.
                    if (thisNode.LinkAssignedTo != null && thisNode.LinkAssignedTo == localLinkNode.LinkAssignedTo)
                    {
                        if (thisNode.AddressOnLink != null)
                        {
                            serial |= ((thisNode.AddressOnLink.Value - 1) & 0x01ff);
                        }
                    }
                }
                return serial;
            }
            return 0;
        }
        #endregion
        #region public string Notes
        /// <summary>
        /// Gets or sets extraneous notes for this device.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                // Same change guard as the other setters, so identical notes do not mark the
                // device dirty.
                if (notes != value)
                {
                    SetPropertyInternal("Notes", value);
                }
            }
        }
        #endregion
        #region public SceneController SceneController
        private SceneControllerSingleChild SceneControllerSingleChild
        {
            get
            {
                // The single-child holder is created and fetched on first use. Its label comes
                // from the localized scene controller string.
                if (sceneControllerSingleChild == null)
                {
                    sceneControllerSingleChild = new SceneControllerSingleChild(this, stringManager.GetString(I18NStringKey.Scene_Controller));
                    sceneControllerSingleChild.Fetch();
                }
                return sceneControllerSingleChild;
            }
        }

        public SceneController SceneController
        {
            get { return SceneControllerSingleChild.Value; }
            set
            {
                // Assigning the current scene controller again is ignored, so no change
                // notification or dirty marking happens.
                if (SceneControllerSingleChild.Value != value)
                {
                    SceneControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("SceneController");
                }
            }
        }

        #endregion

        #region public Timeclock Assignable Object Association Management
        //1.8.0 T18.II Support
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                // The associations are fetched for this device on first access. The fetch is
                // expected to fill the field that is returned next.
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisDevice();
                }
                return timeclockAssignableObjectAssociations;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            // Returns a read-only snapshot of the associations, while the observable property
            // below exposes contents that callers can watch.
            return TimeclockAssignableObjectAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations { get { return TimeclockAssignableObjectAssociations.GetObservableContents(); } }

        #endregion
    }
    #endregion
}
