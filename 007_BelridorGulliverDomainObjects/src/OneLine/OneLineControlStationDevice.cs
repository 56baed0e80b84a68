/*
 * Turns one control station device from the domain model into an item for the one-line wiring
 * diagram. The constructor does all the work up front: it copies model, gang and voltage data,
 * maps Palladiom HVAC controllers, builds the button function text, sensors and zones (registering
 * remotely assigned zones with the link), picks associated line items, and fetches one kind of
 * filter info by device type. Companions are built last, because they need the zones and parent
 * already set. Most keypad properties read the fetched filter info directly. PositionOnLink stays
 * -1 until the owner calls UpdateLinkInfo.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Diagram item for a single device inside a control station; it implements
    /// IOneLineControlStationDevice, and the base type is told its item type and whether a power
    /// supply output is assigned.
    /// </summary>
    public class OneLineControlStationDevice : OneLineItem, IOneLineControlStationDevice
    {
        /// <summary>
        /// At most one of these three filter records is set by the constructor, chosen by
        /// ControlStationDeviceType: key switch info for KeySwitch, Palladiom info for Palladiom,
        /// keypad info for every other type.
        /// </summary>
        private KeypadFilterInfo keypadFilterInfo = null;
        private KeySwitchFilterInfo keyswitchFilterInfo = null;
        private PalladiomFilterInfo palladiomFilterInfo = null;

        /// <summary>
        /// Backing store.
        /// </summary>
        private ControlStationDeviceType controlStationDeviceType = default;

        /// <summary>
        /// Backing store.
        /// </summary>
        private IOneLineSensor oneLineSensor = null;

        /// <summary>
        /// The third base argument is true only when the device has a power supply output assigned;
        /// the other data is read from the device at once, so later changes to the device are not
        /// reflected here.
        /// </summary>
        public OneLineControlStationDevice(ControlStationDevice controlStationDevice, IOneLineControlStation parent, IOneLineLink link) : base(OneLineItemType.ControlStationDevice, false, controlStationDevice.PowerSupplyOutputAssignedTo != null)
        {
            ID = controlStationDevice.Id;
            // -1 marks a device that has not been placed on its link yet; UpdateLinkInfo replaces
            // it.
            this.PositionOnLink = -1;
            // Device model number, description, custom button type, and gang position.
            ModelNumber = controlStationDevice.BelridorModelNumber;
            ModelAppearanceValue = controlStationDevice.ModelInfo.ModelAppearanceEnumerationValue;
            Description = controlStationDevice.GetDeviceDescription(ReportUtilities.ReportCultureInfo);
            CustomButtonKitModelNumber = controlStationDevice.CustomButtonKitModelNumber;
            GangPosition = controlStationDevice.GangPosition;
            // This must be assigned before IsDimmerOrSwitch and the zone and filter branches
            // below, which all read ControlStationDeviceType.
            ControlStationDeviceType = controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            Parent = parent;
            DeviceClassType = controlStationDevice.DeviceClassType;
            Voltage = OneLineUtils.GetDeviceVoltageString(controlStationDevice);
            Is4ButtonPico = controlStationDevice.ModelInfo.Is4ButtonPico;
            IsGangable = controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsGangable;
            // HVAC controllers are only collected for a Palladiom thermostat device class that
            // also reports a controller for that class; for any other device HVACControllers stays
            // null.
            DoesHVACControllerExists = controlStationDevice.DeviceClassType.IsDeviceClassForPalladiomThermostat() && controlStationDevice.DoesHVACControllerExistsForThermostat(controlStationDevice.DeviceClassType);
            if (DoesHVACControllerExists)
            {
                HVACControllers = new Dictionary<ThirdPartyDevice, bool>();
                // This assumes a PalladiomHVACControllerAssignLink node exists whenever the flag
                // above is true; only ThirdPartyDevice entries on that link are kept.
                var linkThirdPartyDevices = controlStationDevice.ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == LinkType.PalladiomHVACControllerAssignLink).LinkAssignedTo.DevicesOnLink.Where(device => device is ThirdPartyDevice);
                foreach (ThirdPartyDevice device in linkThirdPartyDevices)
                {
                    // The dictionary value records whether the controller's manufacturer supports
                    // assignment on a residential thermostat in its communication mode.
                    var supportsAssignmentOnDXFanCoilThermostat = device.ManufacturerType.DoesSupportAssignmentOnResiThermostat(device.CommunicationMode);
                    HVACControllers.Add(device, supportsAssignmentOnDXFanCoilThermostat);
                }
            }
            // Only the first family category of the model is used, and First() expects the list to
            // hold at least one entry.
            FamilyGroupType = controlStationDevice.ModelInfo.FamilyCategoryInfoList.First().FamilyGroupType;
            // A low-voltage model counts as low voltage unless it is a sensor whose type is
            // ClimateClassK; for example, a low-voltage keypad gives true, while a low-voltage
            // ClimateClassK sensor gives false.
            IsLowVoltageDevice = controlStationDevice.ModelInfo.VoltageTypes == VoltageTypes.LowVoltage && (controlStationDevice.DeviceClassType != DeviceClass.Sensor || controlStationDevice.Sensor?.SensorTypes != SensorTypes.ClimateClassK);
            // Function is built from the standalone template descriptions of the first two button
            // groups only; any further groups are ignored.
            var buttonGroups = controlStationDevice.GetChildButtonGroups();
            if (buttonGroups.Count > 0 && buttonGroups[0].StandAloneQSTemplateButtonGroupInfo != null)
            {
                Function = buttonGroups[0].StandAloneQSTemplateButtonGroupInfo.GetDescription(ReportUtilities.ReportCultureInfo);
            }

            // A second described group is appended after a comma, for example "Scenes" and
            // "Shades" give "Scenes, Shades"; if only the second group has a template, Function is
            // null when formatted and the result starts with ", ".
            if (buttonGroups.Count > 1 && buttonGroups[1].StandAloneQSTemplateButtonGroupInfo != null)
            {
                Function = string.Format("{0}, {1}", Function, buttonGroups[1].StandAloneQSTemplateButtonGroupInfo.GetDescription(ReportUtilities.ReportCultureInfo));
            }

            ReadOnlyCollection<SensorBase> sensors = OneLineSensorHelper.GetSensorConnectedToDevice(controlStationDevice);
            // Sensors are matched to a gang position; dimmers and switches use their own
            // GangPosition plus one, for example gang position 2 gives 3, and every other type
            // uses 1.
            int sensorBelongsToGangPos = 1;
            if (IsDimmerOrSwitch())
            {
                sensorBelongsToGangPos = controlStationDevice.GangPosition + 1;
            }

            // The last argument is passed as false; the result groups sensors into lists, one list
            // per entry.
            this.Sensors = OneLineSensorHelper.GetDistinctSensorList(sensors, this, controlStationDevice, sensorBelongsToGangPos, false);

            // Logic to assign zones
            IEnumerable<Zone> zones = controlStationDevice.GetAssignedZones();
            // Stays empty for the Maestro dimmer types excluded below, so Zones is then an empty
            // collection rather than null.
            var oneLineZonesList = new List<IOneLineZone>();

            // HVAC wall stations drop phantom HVAC zones, so only real zones reach the diagram.
            if (this.ControlStationDeviceType == ControlStationDeviceType.WallStationHVAC)
            {
                zones = zones.Where(z => z as PhantomHVACZone == null);
            }

            // Zones are built for every type except Maestro dimmer/switch and Maestro eco
            // dimmer/switch; those two types get zones only when one of their switch legs feeds a
            // downstream receptacle.
            if ((this.ControlStationDeviceType != ControlStationDeviceType.MaestroDimmerAndSwitch && this.ControlStationDeviceType != ControlStationDeviceType.MaestroEcoDimmerAndSwitch)
                || controlStationDevice.GetAssignedSwitchLegs().Any(swlg => swlg.GetAllAssociatedReceptacleDevices().Any(d => d.IsDownstreamReceptacle)))
            {
                // All eco loads with ELCD are gathered into a single diagram zone, using the
                // ballast link of the first such load.
                var ecoLoadsWithELCD = OneLineUtils.GetEcoLoadsWithELCD(controlStationDevice);
                if (ecoLoadsWithELCD.Any())
                {
                    IOneLineZone oneLineZone = OneLineZoneBase.CreateOneLineZone(ecoLoadsWithELCD, ecoLoadsWithELCD.First().AssociatedBallastLink, this, null, false);
                    oneLineZonesList.Add(oneLineZone);
                }

                // check if this device has any remote zoning switchleg, because for remote zoning switchleg, rZone is displayed along with switchleg, if not do any normal assignment
                foreach (Zone zone in zones.Where(zone => OneLineUtils.GetNonEcoOrNonELCDLoads(zone).Any()))
                {
                    // The diagram zone list is built from the zone's first remaining load only.
                    IEnumerable<IOneLineZone> oneLineZonesForThisZone = OneLineZoneBase.CreateOneLineZoneList(OneLineUtils.GetNonEcoOrNonELCDLoads(zone).First(), this).AsEnumerable();
                    // Only the first remotely assigned zone in the list is registered with the
                    // link; all of the list is still added to Zones below.
                    var remoteOneLineZone = oneLineZonesForThisZone.FirstOrDefault(rZone => rZone.IsZoneRemotelyAssigned);
                    if (remoteOneLineZone != null)
                    {
                        // The lead ID stays 0 when the zone's first switch leg has no zonable
                        // controller or that controller's parent has no communications master
                        // device.
                        uint associatedLeadID = 0;

                        if (zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                        {
                            var vecto = zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase; 
                            vecto = vecto.CommunicationsMasterDevice;
                            if (vecto != null)
                            {
                                associatedLeadID = vecto.Id;
                            }
                        }

                        // A null link is allowed; the remote zone is then kept in Zones but not
                        // registered in the link's association list.
                        if (link != null)
                        {
                            link.AddRemoteZoneToAssociationList(remoteOneLineZone, associatedLeadID);
                        }
                    }

                    oneLineZonesList.AddRange(oneLineZonesForThisZone);
                }
            }

            // Zones must be set before GetAssignedCompanionsToDevice runs at the end, since that
            // method reads Zones[0].
            this.Zones = oneLineZonesList.AsReadOnly();

            // When a fan coil unit controller is selected and a DX thermostat controller exists,
            // the list holds the controller's own ID first, then its associated items; otherwise
            // the model's associated items are used as they stand.
            if (controlStationDevice.SelectedFanCoilUnitController != null && controlStationDevice.DoesHVACControllerExistsForThermostat(DeviceClass.OmniOrUniversalDXThermostat))
            {
                List<uint> associatedLineItems = new List<uint>();
                var thirdPartyDevice = controlStationDevice.SelectedFanCoilUnitController;
                associatedLineItems.Add(thirdPartyDevice.Id);
                associatedLineItems.AddRange(thirdPartyDevice.AssociatedLineItems);
                AssociatedLineItems = associatedLineItems.AsReadOnly();
            }
            else
            {
                AssociatedLineItems = controlStationDevice.ModelInfo.AssociatedLineItems;
            }

            // OneLineSensor stays null for devices without a sensor; CanPlaceOverDevice depends on
            // whether it is set.
            if (controlStationDevice.Sensor != null)
            {
                OneLineSensor = new OneLineSensor(controlStationDevice.Sensor, this);
            }

            // Exactly one filter record is fetched by model ID; the last branch catches every type
            // that is neither KeySwitch nor Palladiom.
            if (controlStationDeviceType == ControlStationDeviceType.KeySwitch)
            {
                keyswitchFilterInfo = KeySwitchFilterInfo.Fetch(controlStationDevice.ModelInfo.Id);
            }
            else if (controlStationDeviceType == ControlStationDeviceType.Palladiom)
            {
                palladiomFilterInfo = PalladiomFilterInfo.Fetch(controlStationDevice.ModelInfo.Id);
            }
            else if (controlStationDeviceType != ControlStationDeviceType.Palladiom)
            {
                keypadFilterInfo = KeypadFilterInfo.Fetch(controlStationDevice.ModelInfo.Id);
            }

            // Runs last because the companion lookup needs ControlStationDeviceType, Zones and
            // Parent, which are all assigned above.
            Companions = this.GetAssignedCompanionsToDevice(controlStationDevice);
        }

        /// <summary>
        /// Updates the link information.
        /// </summary>
        /// <param name="positionOnLink">The position on link.</param>
        public void UpdateLinkInfo(int positionOnLink, DevicePositionOnLink devicePositionOnLink)
        {
            // Sets both the numeric index and the placement descriptor on the link; until this
            // runs, PositionOnLink is -1 and DevicePositionOnLink holds its default value.
            this.PositionOnLink = positionOnLink;
            this.DevicePositionOnLink = devicePositionOnLink;
        }

        #region IOneLineControlStationDevice Members

        /// <summary>
        /// Gets the companions.
        /// </summary>
        /// <value>The companions.</value>
        public ReadOnlyCollection<IOneLineCompanion> Companions { get; set; }

        /// <summary>
        /// Gets the type of the device class.
        /// </summary>
        /// <value>
        /// The type of the device class.
        /// </value>
        public DeviceClass DeviceClassType { get; private set; }

        /// <summary>
        /// Gets the zones.
        /// </summary>
        /// <value>The zones.</value>
        public ReadOnlyCollection<IOneLineZone> Zones { get; private set; }

        /// <summary>
        /// Gets the sensors.
        /// </summary>
        /// <value>The sensors.</value>
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Gets the number of buttons.
        /// </summary>
        /// <value>The number of buttons.</value>
        public int NumberOfButtons
        {
            // Reads keypad filter info, which is fetched only for types other than KeySwitch and
            // Palladiom; check HasKeyPadFilterInfo first.
            get { return keypadFilterInfo.NumberOfButtons; }
        }

        /// <summary>
        /// Gets the keypad filter info.
        /// </summary>
        /// <value>The keypad filter info.</value>
        public KeypadFilterInfo KeyPadFilterInfo { get { return keypadFilterInfo; } }

        /// <summary>
        /// Gets the button kit style.
        /// </summary>
        /// <value>The button kit style.</value>
        public OpeningType ButtonKitStyle
        {
            get
            {
                // Key switches take their style from key switch info; every other type reads
                // keypad info, which is null for Palladiom devices.
                if (controlStationDeviceType == ControlStationDeviceType.KeySwitch)
                {
                    return keyswitchFilterInfo.ButtonKitStyle;
                }

                return keypadFilterInfo.ButtonKitStyle;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has key pad filter info.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has key pad filter info; otherwise, <c>false</c>.
        /// </value>
        public bool HasKeyPadFilterInfo { get { return keypadFilterInfo != null; } }

        /// <summary>
        /// Gets a value indicating whether this instance has raise lower.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has raise lower; otherwise, <c>false</c>.
        /// </value>
        public bool HasRaiseLower
        {
            // Like the other keypad properties below, this needs keypad filter info to be present.
            get { return keypadFilterInfo.HasRaiseLower; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dual.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dual; otherwise, <c>false</c>.
        /// </value>
        public bool IsDual
        {
            get { return keypadFilterInfo.IsDual; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has ir.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has ir; otherwise, <c>false</c>.
        /// </value>
        public bool HasIR
        {
            get { return keypadFilterInfo.HasIRButton; }
        }

        /// <summary>
        /// Reads keypad filter info directly, so it needs HasKeyPadFilterInfo to be true.
        /// </summary>
        public bool HasTopRaiseLower
        {
            get { return keypadFilterInfo.HasTopRaiseLower; }
        }

        /// <summary>
        /// Reads keypad filter info directly, so it needs HasKeyPadFilterInfo to be true.
        /// </summary>
        public bool HasBottomRaiseLower
        {
            get { return keypadFilterInfo.HasBottomRaiseLower; }
        }

        public bool IsEuroSeetouch
        {
            get
            {
                // Pico family and the EuroseeTouch end group both count here; without keypad
                // filter info the result is false.
                var flag = false;

                if (keypadFilterInfo != null)
                {
                    if (keypadFilterInfo.Family == FamilyType.Pico ||
                        keypadFilterInfo.FamilyGroup == FamilyGroupType.EuroseeTouch_EndGroup)
                    {
                        flag = true;
                    }
                }
                return flag;
            }
        }

        public bool IsCustomQSKeypad
        {
            get
            {
                // Unlike the plain keypad properties, this returns false when keypad filter info
                // is absent.
                bool isCustomQSKeypad = false;

                if (keypadFilterInfo != null && keypadFilterInfo.Family == FamilyType.CustomQS)
                {
                    isCustomQSKeypad = true;
                }

                return isCustomQSKeypad;
            }
        }

        /// <summary>
        /// Copied from the model info in the constructor.
        /// </summary>
        public bool Is4ButtonPico { get; private set; }

        /// <summary>
        /// Copied from the model info's control station device info in the constructor.
        /// </summary>
        public bool IsGangable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has HVAC controller assigned.
        /// </summary>
        public bool DoesHVACControllerExists { get; private set; }

        /// <summary>
        /// Gets the HVAC controllers and a flag to indicate if the controller is assignable on device.
        /// </summary>
        public IDictionary<ThirdPartyDevice, bool> HVACControllers { get; private set; }      

        /// <summary>
        /// True only for KeySwitch devices, the only type for which key switch info is fetched.
        /// </summary>
        public bool HasKeyswitchFilterInfo { get { return keyswitchFilterInfo != null; } }

        /// <summary>
        /// Gets the Palladiom filter info.
        /// </summary>
        public PalladiomFilterInfo PalladiomFilterInfo { get { return palladiomFilterInfo; } }

        /// <summary>
        /// Gets a value indicating whether this instance is dual column Palladiom keypad.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dual column Palladiom keypad; otherwise, <c>false</c>.
        /// </value>
        public bool IsDualColumnPalladiomKeyPad
        {
            get
            {
                // A Palladiom keypad counts as dual column when its model has exactly two button
                // groups; this needs Palladiom filter info, which is fetched only for the
                // Palladiom type.
                return this.palladiomFilterInfo.ModelInfo.ButtonGroupInfoList.Count == 2;
            }
        }

        /// <summary>
        /// Gets or sets ControlStationDeviceType
        /// </summary>
        public ControlStationDeviceType ControlStationDeviceType
        {
            get
            {
                return controlStationDeviceType;
            }

            private set
            {
                controlStationDeviceType = value;
            }
        }

        /// <summary>
        /// Gets or sets OneLineSensor
        /// </summary>
        public IOneLineSensor OneLineSensor
        {
            get
            {
                return oneLineSensor;
            }

            private set
            {
                oneLineSensor = value;
            }
        }

        /// <summary>
        /// Gets the gang position.
        /// </summary>
        /// <value>The gang position.</value>
        public byte GangPosition { get; private set; }

        /// <summary>
        /// Associated Line Items
        /// </summary>
        public ReadOnlyCollection<uint> AssociatedLineItems { get; set; }

        /// <summary>
        /// Gets the parent station.
        /// </summary>
        public IOneLineControlStation Parent { get; set; }

        /// <summary>
        /// Set to -1 in the constructor and changed only through UpdateLinkInfo or derived types.
        /// </summary>
        public int PositionOnLink { get; protected set; } 

        public DevicePositionOnLink DevicePositionOnLink { get; private set; }

        /// <summary>
        /// Set by the owner after construction; CanPlaceOverDevice returns false while it is false.
        /// </summary>
        public bool IsIndirectlyPlacedOnLink { get; set; } 

        public bool CanPlaceOverDevice
        {
            get
            {                
                // Only devices placed on the link indirectly can ever be drawn over another
                // device.
                if (this.IsIndirectlyPlacedOnLink)
                {
                    // Placement is restricted when there is no power supply output, or when any
                    // non-shade item it powers is not a control station, is a single T-tap
                    // station, holds more than one device, or has a first device with sensors.
                    if (this.PowerSupplyOutputAssignedTo == null || this.PowerSupplyOutputAssignedTo.OneLinePowerDrawingItems
                        .Where(item => item.OneLineItemType != OneLineItemType.Shade)
                        .Any(item => !(item is IOneLineControlStation) || (item as IOneLineControlStation)?.IsSingleTTapDevice == true || (item as IOneLineControlStation)?.ControlStationDevices.Count > 1 || (item as IOneLineControlStation)?.ControlStationDevices[0].Sensors.Count > 0))
                    {
                        // In the restricted case, only a device with a sensor whose parent station
                        // is a Pico can still be placed over.
                        return this.OneLineSensor != null && this.Parent != null && this.Parent.IsPico;
                    }

                    // Every item on the output is a plain single-device control station without
                    // sensors, so placement is allowed.
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Index In active-device list of parent.
        /// </summary>
        public int IndexInActiveDeviceListOfParent
        {
            // Returns -1 when this device is not in its parent's active device list; a Parent must
            // be set.
            get { return this.Parent.ActiveControlStationDevices.IndexOf(this); }
        }

        /// <summary>
        /// Function description
        /// </summary>
        public string Function { get; private set; }

        /// <summary>
        /// Flag to indicate if the device is been considered as active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Wire Id where this device is placed
        /// </summary>
        public int ConnectionOwnerWireIndex { get; set; }

        /// <summary>
        /// Gets the family group type.
        /// </summary>
        public FamilyGroupType FamilyGroupType { get; }


        /// <summary>
        /// Gets a value indicating whether this instance is a low voltage device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is low voltage device; otherwise, <c>false</c>.
        /// </value>
        public bool IsLowVoltageDevice { get; }
        #endregion // IOneLineControlStationDevice Members

        /// <summary>
        /// Gets the assigned companions to device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>List of assigned companions.</returns>
        private ReadOnlyCollection<IOneLineCompanion> GetAssignedCompanionsToDevice(DomainDeviceBase device)
        {
            // Companions exist only for dimmer or switch types that have at least one zone control
            // UI; otherwise the list is empty.
            List<IOneLineCompanion> companionList = new List<IOneLineCompanion>();
            if (device.ObservableZoneControlUIs.Count > 0 && this.IsDimmerOrSwitch())
            {
                // Only the zone of the first zone control UI is used; every device controlling
                // that zone is then checked as a possible companion.
                Zone zone = device.ObservableZoneControlUIs[0].AssignedZone;
                if (zone != null && this.Zones.Count > 0)
                {
                    IEnumerable<ZoneControlUI> zoneControlUIList = zone.GetAllAssignedZoneControlUIs();

                    foreach (ZoneControlUI zoneControlUIElem in zoneControlUIList)
                    {
                        var controlStationDeviceBase = zoneControlUIElem.BelridorParent as ControlStationDevice;
                        // The device itself is skipped, and only remote dimmer or switch types are
                        // considered as companions.
                        if (controlStationDeviceBase != null && controlStationDeviceBase != device && controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch())
                        {
                            if (controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaestroWirelessCompanionDimmer)
                            {
                                // Each companion is tied to the parent's link and to Zones[0], so
                                // at least one diagram zone must exist by now.
                                companionList.Add(new OneLineCompanion(controlStationDeviceBase, OneLineItemType.StandaloneCompanionDimmer, this.Parent.Link, this.Zones[0], this));
                            }
                            else if (controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaestroWirelessCompanionSwitch)
                            {
                                companionList.Add(new OneLineCompanion(controlStationDeviceBase, OneLineItemType.StandaloneCompanionSwitch, this.Parent.Link, this.Zones[0], this));
                            }
                            else if (controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTDimmer)
                            {
                                companionList.Add(new OneLineCompanion(controlStationDeviceBase, OneLineItemType.GrafikTRemoteDimmerSwitch, this.Parent.Link, this.Zones[0], this));
                            }
                            else if (controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DartAccessoryDimmerSensor)
                            {
                                companionList.Add(new OneLineCompanion(controlStationDeviceBase, OneLineItemType.DartAccessoryDimmer, this.Parent.Link, this.Zones[0], this));
                            }
                            else if (controlStationDeviceBase.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DartAccessorySwitchSensor)
                            {
                                companionList.Add(new OneLineCompanion(controlStationDeviceBase, OneLineItemType.DartAccessorySwitch, this.Parent.Link, this.Zones[0], this));
                            }
                        }
                    }
                }
            }

            return companionList.AsReadOnly();
        }

        /// <summary>
        /// Determines whether [is standalone wireless dimmer or switch].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is standalone wireless dimmer or switch]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsStandaloneWirelessDimmerOrSwitch()
        {
            // Maestro wireless dimmer or switch sensors, the Maestro wireless dimmer-switch-sensor
            // group and the ClearConnect RF dimmer sensor count as standalone wireless.
            var controlStationDeviceInfo = this.ControlStationDeviceType;

            return controlStationDeviceInfo == ControlStationDeviceType.MaestroWirelessDimmerSensor ||
                controlStationDeviceInfo == ControlStationDeviceType.MaestroWirelessSwitchSensor ||
                controlStationDeviceInfo.IsMaestroWirelessDimmerSwitchSensor() ||
                controlStationDeviceInfo == ControlStationDeviceType.ClearConnectRFDimmerSensor;
        }

        /// <summary>
        /// Determines whether DIVA/nova device type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if is DIVA/nova device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDivaNovaDimmerSwitch()
        {
            // Delegates the check to the device type's own helper.
            return this.ControlStationDeviceType.IsDivaNovaDimmerSwitch();
        }

        /// <summary>
        /// Determines whether [is dimmer or switch].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is dimmer or switch]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDimmerOrSwitch()
        {
            // Combines the standalone wireless, DIVA/nova and in-wall sensor checks with GRAFIK T,
            // Dart and a fixed set of sensing and receiver types; the constructor uses it for
            // sensor gang positions, and GetAssignedCompanionsToDevice uses it to decide whether
            // to look for companions.
            var controlStationDeviceInfo = this.ControlStationDeviceType;
            return this.IsStandaloneWirelessDimmerOrSwitch() ||
                   this.IsDivaNovaDimmerSwitch() ||
                   this.IsInWallSensor() ||
                   controlStationDeviceInfo.IsGrafikTDimmerAndSwitch() ||
                   controlStationDeviceInfo.IsDartDimmerOrSwitch() ||
                   controlStationDeviceInfo == ControlStationDeviceType.NonUltrasonicSingleTechOccupancySensing ||
                   controlStationDeviceInfo == ControlStationDeviceType.Ecosensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.ECOSYSTEMSensingUnit ||
                   controlStationDeviceInfo == ControlStationDeviceType.ECOSYSTEMSensingUnitAmbientLightSensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.MiniEcoSystem ||
                   controlStationDeviceInfo == ControlStationDeviceType.VCRX ||
                   controlStationDeviceInfo == ControlStationDeviceType.VRX;
        }

        /// <summary>
        /// Determines whether [is in wall sensor].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is in wall sensor]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInWallSensor()
        {
            // Only this fixed set of six device types counts as an in-wall sensor; any other type
            // returns false.
            var controlStationDeviceInfo = this.ControlStationDeviceType;
            return controlStationDeviceInfo == ControlStationDeviceType.RadiorA2Sensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.Rf2WayISeeSensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.WirelessWallMountedOccupancySensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.RadioPowrFlexWallBoxRA2Sensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.DarDualTechnologyDaylightingSensor ||
                   controlStationDeviceInfo == ControlStationDeviceType.RRSSensor;
        }
    }
}
