/*
 * Turns a sensor, or a contact-closure input with no sensor assigned, into a one-line report
 * entry. The main constructor reads model, area, link type, sequence number, display name and a
 * localized description from the sensor's model and its ancestors. FillDetails then counts the
 * sensors on the same connection and decides whether a power supply is needed. The contact-closure
 * constructor fills fixed third-party values instead. SetDeviceConnectedTo is called afterwards
 * for each device the sensor feeds. It records the device, builds the load text for ballast-zone
 * sensors and, in the listed sensor and station cases, registers the control station once with its
 * root area parent and marks the station device active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// One line Sensor.
    /// </summary>
    public class OneLineSensor : OneLineItem, IOneLineSensor, IOneLineRoomTypicalItem
    {
        /// <summary>
        /// The pico filter info.
        /// </summary>
        private PicoFilterInfo picoFilterInfo;

        private string availablePowerSupplyVoltage = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineSensor"/> class.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="parent">The parent.</param>
        public OneLineSensor(SensorBase sensor, IOneLineItem parent) : base(OneLineItemType.Sensor, parent)
        {

            this.ID = sensor.Id;
            this.ModelNumber = sensor.ModelInfo.BelridorModelNumberBase;
            this.ModelAppearanceValue = sensor.ModelInfo.ModelAppearanceEnumerationValue;
            this.ModelAppearance = sensor.ModelInfo.ModelAppearance;
            InputNumber = OneLineSensorHelper.GetInputNumber((Sensor)sensor);
            this.SensorType = sensor.SensorTypes;
            this.IsThirdPartySensor = sensor.IsThirdPartyOccSensor;
            AreaName = AreaNameField(sensor);

            // The shown model number comes from the first branch that applies: the owning control
            // station device's number, then the sensor group's full number with its color, then
            // the sensor's own full number with its color, and finally the base model number when
            // the sensor has no color.
            if (sensor.BelridorParent is ControlStationDevice)
            {
                this.ModelNumberDisplay = (sensor.BelridorParent as ControlStationDevice).BelridorModelNumber;
            }
            else if (sensor.BelridorParent is SensorGroup)
            {
                var sensorGroup = sensor.BelridorParent as SensorGroup;
                this.ModelNumberDisplay = sensorGroup.ModelInfo.GetFullBelridorModelNumber(sensorGroup.ColorInfo);
            }
            else if (sensor.ColorInfo != null)
            {
                this.ModelNumberDisplay = (sensor.ModelInfo.GetFullBelridorModelNumber(sensor.ColorInfo));
            }
            else
            {
                this.ModelNumberDisplay = (this.ModelNumber);
            }


            // A sensor with no Area ancestor keeps AreaId and AreaMultiplier at 0 and AreaLabel at
            // null. The label is the full area path without the root area.
            Area ancestorArea = sensor.GetAncestorObject(ObjectType.Area) as Area;
            if (ancestorArea != null)
            {
                AreaId = ancestorArea.Id;
                AreaMultiplier = ancestorArea.MultiplierCount;
                AreaLabel = ancestorArea.Path.FullPathWithoutRootArea.ToString();
            }

            // Only the first sensor-connection association is used, and only the first link
            // assigned to that connection's owning device. So LinkTypes holds at most one entry.
            // It is empty when the association, the device or the link is missing.
            SensorSensorConnectionAssociation sensorSensorConnectionAssociation = sensor.GetSensorSensorConnectionAssociations().FirstOrDefault();
            var linkTypes = new List<LinkType>();
            if (sensorSensorConnectionAssociation != null)
            {
                if (sensorSensorConnectionAssociation.AssociatedSensorConnection.BelridorParent is DomainDeviceBase parent1) {
                    var link = parent1.GetLinksAssignedTo().FirstOrDefault();
                    if (link != null) {
                        linkTypes.Add(link.LinkInfo.LinkType);
                    }
                }
            }

            LinkTypes = new ReadOnlyCollection<LinkType>(linkTypes);
            // A sensor in a group that has a secondary sensor is shown under the group's name, so
            // every sensor in that group carries the same label on the report.
            var sensorGroup1 = sensor.BelridorParent as SensorGroup;
            if (sensorGroup1 != null && sensorGroup1.HasSecondarySensor)
            {
                //The group name is displayed here too, not the individual child sensor names
                this.DisplayName = sensorGroup1.Name;
            }
            else
            {
                //All other sensors use the sensor name
                this.DisplayName = sensor.DisplayName;
            }

            // A wired sensor takes its connection's number unchanged. Any other sensor takes the
            // number of its first device association plus one, so an association number of 2 gives
            // sequence 3. With neither, the sequence stays 0.
            if (sensor is Sensor sensorBase) {
                if (sensorBase.IsWiredSensor()) {
                    if (sensorBase.SensorConnectionAssignedTo != null) {
                        this.SensorSequenceNumber = sensorBase.SensorConnectionAssignedTo.SensorConnectionNumber;
                    }
                }
                else if (sensorBase.ObservableAssignedDeviceSensorAssociation.Count > 0) {
                    this.SensorSequenceNumber =
                        (uint)(sensorBase.ObservableAssignedDeviceSensorAssociation[0].DeviceSensorAssociationInfo.
                            SensorAssociationNumber + 1);
                }
            }

            // Only a control-station-device parent sets OneLineControlStationDevice. For any other
            // parent it stays null, and SetDeviceConnectedTo checks for that before running its
            // station logic.
            if (parent is OneLineControlStationDevice)
            {
                this.OneLineControlStationDevice = parent as OneLineControlStationDevice;
                if (OneLineControlStationDevice.ControlStationDeviceType == ControlStationDeviceType.WallControlIRSensor)
                {
                    //If the control zone only has a single device, which is a WallControlIRSensor the sensor will say Wall/Room IR Sensor.
                    this.IsEcoWallControlIRSensor = true;
                }
            }
            var controlStationDevice = sensor.BelridorParent as ControlStationDevice;
            // Pico filter data is fetched only for wireless motion sensors and for sensors on a
            // device whose class passes IsPICOKeypad. Whether it is present drives
            // HasPicoFilterInfo, PicoButtonKit, IsPicoWallMount and IsPedestalPico.
            if (sensor.SensorTypes == SensorTypes.WirelessMotionOccupancy ||
                (controlStationDevice != null && controlStationDevice.DeviceClassType.IsPICOKeypad()))
            {
                this.picoFilterInfo = PicoFilterInfo.Fetch(sensor.ModelInfo.Id);
            }

            // Created before FillDetails and SetDeviceConnectedTo, so
            // IsLastSiblingWithoutPowerSupply can always enumerate the list, even if no device has
            // been connected yet.
            DevicesConnectedTo = new List<IOneLineItem>();
            // Must be set before SetDescription, whose switch reads it. Only the model's first
            // family category is used.
            FamilyCategoryType = sensor.ModelInfo.FamilyCategoryInfoList.FirstOrDefault().FamilyCategoryType;
            SetDescription(SensorFilterInfo.Fetch(sensor.ModelInfo.Id));
            // Additional information if any
            if (sensor is SensorGroup) {
                FillDetails(((SensorGroup)sensor).GetChildSensors().First());
            }
            else {
                FillDetails((Sensor)sensor);
            }
            
            Voltage = OneLineUtils.GetSensorVoltage(sensor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineSensor"/> class.
        /// </summary>
        /// <param name="inputConnection">The contact closure assigned to the sensor</param>
        /// <param name="parent">The parent.</param>
        internal OneLineSensor(ContactClosureInputSensorConnection inputConnection, IOneLineItem parent)
            : base(OneLineItemType.Sensor, parent)
        {
            // An unassigned contact-closure input has no model, area or link, so the model fields
            // and AreaName are empty and LinkTypes stays null. It counts as the only sensor on its
            // input at sequence 0, which makes IsLastSensorOnThisInput true and
            // IsLastSiblingWithoutPowerSupply false.
            IsGenericInput = true;
            SensorType = SensorTypes.ThirdPartyDeviceObserver;
            SensorSequenceNumber = inputConnection.SensorConnectionNumber;
            SiblingSensorsCount = 1;
            OneLineNote = string.Empty;
            DevicesConnectedTo = new List<IOneLineItem>();
            this.ID = inputConnection.Id;
            this.Name = inputConnection.Name;
            this.DisplayName = inputConnection.Name;
            this.ModelNumber = string.Empty;
            this.ModelNumberDisplay = string.Empty;
            IsThirdPartySensor = true;
            AreaName = string.Empty;
            string nonAssignedInputString =
                VisualIdManager.GetManager().GetString(
                    BelridorModelNumberKey.NonAssignedInput,
                    Reports.ReportUtilities.ReportCultureInfo);

            // The label is the localized non-assigned text, a space, then the connection number;
            // connection 3 gives that text followed by " 3".
            InputNumber = String.Format("{0} {1}", nonAssignedInputString, inputConnection.SensorConnectionNumber);

        }
        /// <summary>
        /// Does nothing for a sensor with no assigned connection, leaving sequence 0, sibling count
        /// 0, no power-supply need and a null note. SiblingSensorsCount is set before
        /// RequiresPowerSupplyForSensor is called because that method reads it.
        /// </summary>
        private void FillDetails(Sensor sensor)
        {
            if (sensor.SensorConnectionAssignedTo != null)
            {
                // IndexOf gives a zero-based position, so the third of three sensors gets 2.
                // IsLastSensorOnThisInput compares this position plus one with the sibling count.
                this.SequenceOnSensorConnection = sensor.SensorConnectionAssignedTo.GetAssignedSensors().IndexOf(sensor);
                SiblingSensorsCount = sensor.SensorConnectionAssignedTo.GetAssignedSensors().Count;
                // This cast requires the connection's parent to be a DomainDeviceBase.
                RequiresPowerSupply = RequiresPowerSupplyForSensor((DomainDeviceBase)sensor.SensorConnectionAssignedTo.BelridorParent);
                OneLineNote = sensor.OneLineNote;
            }
        }

        /// <summary>
        /// Determines Whether the sensor requires a power supply
        /// </summary>
        /// <returns>True/False depending on whether the sensor requires power supply</returns>
        public bool RequiresPowerSupplyForSensor(DomainDeviceBase parentDevice)
        {
            bool isPowerSupplyRequired = false;
            // When more than one sensor shares the input, a power supply is always required,
            // whatever the parent device offers.
            if (SiblingSensorsCount > 1)
            {
                isPowerSupplyRequired = true;
            }
            else
            {
                // A single sensor needs a supply only when the parent has no power-supply output
                // and is not in the listed enclosure type. A device with one output gives false; a
                // device with no outputs in another enclosure gives true.
                isPowerSupplyRequired =  !(parentDevice.ObservablePowerSupplyOutputs.Count > 0 || (parentDevice.ModelInfo.EnclosureDeviceInfo != null && parentDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.MirandaCab));
            }
            return isPowerSupplyRequired;
        }
        /// <summary>
        /// Sets the Description property
        /// </summary>
        /// <param name="sensorFilterInfo"></param>
        private void SetDescription(SensorFilterInfo sensorFilterInfo)
        {
            // Each category picks a string localized to the report culture. For a category not
            // listed here, or a family with no matching inner case, Description keeps any value
            // set earlier in the same case and is otherwise null.
            switch (FamilyCategoryType)
            {
                case FamilyCategoryType.OccupancyPirSensor:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancySensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.PhotocellSensor:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PhotocellSensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.UsMotionSensor:
                case FamilyCategoryType.DualTechSensor:
                case FamilyCategoryType.Lrf2DualTechSensor:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightingControlSensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.CeilingMicrophone:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MicrophoneSensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.WirelessOccupancyPirSensor:
                case FamilyCategoryType.CcoModuleFamilyCategoryType:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightingControlSensor, Reports.ReportUtilities.ReportCultureInfo);
                    // The generic sensor text set just above stays in place when sensorFilterInfo
                    // is null or its family has no case below.
                    switch (sensorFilterInfo?.Family)
                    {
                        case FamilyType.PowPakSensorCeiling:
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorAALithium1435W, Reports.ReportUtilities.ReportCultureInfo);
                            break;

                        case FamilyType.CcoModuleFamily:
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancySensorActionModule, Reports.ReportUtilities.ReportCultureInfo);
                            break;

                        case FamilyType.OccupancySensorModuleLithiumInput:
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancySensorInterface, Reports.ReportUtilities.ReportCultureInfo);
                            break;
                        case FamilyType.MsiPir:
                        case FamilyType.MsiPirCeiling:
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BelridorMsiPirOccupancySensor, Reports.ReportUtilities.ReportCultureInfo);
                            break;
                        case FamilyType.PicoOccupancySensor_24V_Dc_Input:
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensor24VDcInput, Reports.ReportUtilities.ReportCultureInfo);
                            break;
                    }
                    break;
                case FamilyCategoryType.WirelessLightSensor:
                    {
                        // Only the two integrated families give a text. Any other family, or a
                        // null filter info, leaves Description unset.
                        if (sensorFilterInfo?.Family == FamilyType.PowPakSensor)
                        {
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorPowPakIntegrated, Reports.ReportUtilities.ReportCultureInfo);
                        }
                        else if (sensorFilterInfo?.Family == FamilyType.PowPakSensorCeiling)
                        {
                            Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorPowPakIntegratedCeiling, Reports.ReportUtilities.ReportCultureInfo);
                        }
                        break;
                    }
                case FamilyCategoryType.DeadFrontSensor:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QsWirelessOccupancySensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.DaylightingPirSensorGroup:
                    // As for light sensors, only the two integrated families set a description
                    // here.
                    if (sensorFilterInfo?.Family == FamilyType.PowPakSensor)
                    {
                        Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorDaylightingPowPakIntegrated, Reports.ReportUtilities.ReportCultureInfo);
                    }
                    else if (sensorFilterInfo?.Family == FamilyType.PowPakSensorCeiling)
                    {
                        Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorDaylightingCeilingPowPakIntegrated, Reports.ReportUtilities.ReportCultureInfo);
                    }

                    break;
                case FamilyCategoryType.DaylightingPhotoSensor:
                    if (sensorFilterInfo?.Family == FamilyType.PowPakSensor)
                    {
                        Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorPowPakIntegrated, Reports.ReportUtilities.ReportCultureInfo);
                    }
                    else if (sensorFilterInfo?.Family == FamilyType.PowPakSensorCeiling)
                    {
                        Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoOccupancySensorCeilingPowPakIntegrated, Reports.ReportUtilities.ReportCultureInfo);
                    }
                    break;
                case FamilyCategoryType.OccupancyBasic:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcoSystemMotionSensor, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.OccupancyBasicCeiling:
                    Description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcoSystemMotionSensorCeiling, Reports.ReportUtilities.ReportCultureInfo);
                    break;
                case FamilyCategoryType.PowPakEco:
                    // Here sensorFilterInfo is read without the null-conditional used in the other
                    // cases, so this category needs a fetched filter info.
                    Description = sensorFilterInfo.ModelInfo.Description;
                    break;
            }
        }

        #region Properties

        /// <summary>
        /// The sensor name.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the One Line Note
        /// </summary>
        public string OneLineNote { get; private set; }

        /// <summary>
        /// The Sensor Type.
        /// </summary>
        public SensorTypes SensorType { get; private set; }

        /// <summary>
        /// The Model number to be displayed on the 1 line report
        /// </summary>
        public string ModelNumberDisplay { get; protected set; }

        /// <summary>
        /// Name of the area.
        /// </summary>
        public string AreaName { get; protected set; }

        /// <summary>
        /// The Area Multiplier
        /// </summary>
        public int AreaMultiplier { get; protected set; }

        /// <summary>
        /// The Unique Area Id.
        /// </summary>
        public uint AreaId { get; protected set; }

        /// <summary>
        /// Label of the area.
        /// </summary>
        public string AreaLabel { get; protected set; }

        /// <summary>
        /// The Link Types.
        /// </summary>
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        /// <summary>
        /// The sensor number on this sensor connection.
        /// </summary>
        public uint SensorSequenceNumber { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is eco wall control IR sensor.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is eco wall control IR sensor; otherwise, <c>false</c>.
        /// </value>
        public bool IsEcoWallControlIRSensor { get; private set; }

        /// <summary>
        /// To store the status of the sensor whether it is alreay assigned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is alredy assigned; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlreadyAssigned { get; set; }

        /// <summary>
        /// Indicates whether the sensor is a 3rd party sensor
        /// </summary>
        public bool IsThirdPartySensor { get; set; }

        /// <summary>
        /// Indicates whether the sensor is a Third-Party Device observer
        /// </summary>
        public bool IsGenericInput { get; private set; }

        /// <summary>
        /// Indicates whether this sensor has PicoFilterInfo assigned to it. This is used for hiding PICO mount type
        /// </summary>
        public bool HasPicoFilterInfo => this.picoFilterInfo != null;

        /// <summary>
        /// If a model number has a PicoButtonKit attribute, the type of the button kit will be populated here.
        /// </summary>
        public PicoButtonKit? PicoButtonKit => this.picoFilterInfo?.PicoButtonKit;

        /// <summary>
        /// indicates the Sibling number of the sensors on this input
        /// </summary>
        public int SiblingSensorsCount { get; private set; }

        /// <summary>
        /// Indicates whether the sensor is the last sensor on the input.
        /// </summary>
        public bool IsLastSensorOnThisInput
        {
            get
            {
                // With three siblings, the sensor at sequence 2 gives true. An entry that
                // FillDetails skipped has sequence 0 and count 0, so it never counts as last.
                return this.SequenceOnSensorConnection + 1 == SiblingSensorsCount;
            }
        }

        /// <summary>
        /// Indicates whether the sensor is the last sensor on the input with more than one sibling and no PowerSupply
        /// </summary>
        public bool IsLastSiblingWithoutPowerSupply
        {
            get
            {
                // This needs a shared input, this sensor last on it and no assigned
                // PowerSupplyingDevice. With a single sibling it is always false. It then checks
                // that no connected device is a PowerPack.
                if (SiblingSensorsCount > 1 && IsLastSensorOnThisInput && PowerSupplyingDevice == null) {
                    // If there is not a power supply at all, "Power Supply Required,Check Floor Plan/Schedule for qty."
                    return DevicesConnectedTo.All(d => d.OneLineItemType != OneLineItemType.PowerPack);
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if the sensor is a pico. and the faceplate system is wall mount
        /// </summary>
        public bool IsPicoWallMount
        {
            // This is true for any faceplate system except the two pedestal systems and the
            // hand-held one. A null faceplate info gives false, and so does missing Pico filter
            // data.
            get
            {
                //If the mount method is PICO wallmount, we should not display the PICO type.
                return this.HasPicoFilterInfo && OneLineControlStationDevice.Parent.FaceplateSystemInfo != null &&
                    (OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.Pico4ButtonPedestalPicoRemote &&
                    OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.Pico4ButtonPedestalInsert &&
                    OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.PicoHandHeld);
            }
        }

        public bool IsPedestalPico
        {
            get
            {
                // Cord mount overrides the faceplate system, so a station using it is never
                // treated as pedestal. Otherwise this is true for exactly the three systems that
                // IsPicoWallMount excludes.
                if (HasPicoFilterInfo && OneLineControlStationDevice.Parent.FaceplateSystemInfo != null)
                {
                    if (OneLineControlStationDevice.Parent.UsePicoCordMount)
                    {
                        return false;
                    }

                    return OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Pico4ButtonPedestalPicoRemote ||
                        OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Pico4ButtonPedestalInsert ||
                        OneLineControlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PicoHandHeld;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the sensor number on the sensor connection.
        /// </summary>
        /// <returns>Sequence of the sensor</returns>
        public int SequenceOnSensorConnection { get; private set; }

        /// <summary>
        /// The power supply to which this sensor connection is connected.
        /// </summary>
        public IOneLineStandalonePowerPack PowerSupplyingDevice { get; set; }

        /// <summary>
        /// Determines if this sensor requires power supply
        /// </summary>
        public bool RequiresPowerSupply { get; private set; }

        /// <summary>
        /// gets / sets the device appearance of the powpak
        /// </summary>
        public object ModelAppearance { get; set; }

        /// <summary>
        /// Gets / sets the control station device to which this sensor is assigned
        /// </summary>
        public IOneLineControlStationDevice OneLineControlStationDevice { get; private set; }

        /// <summary>
        /// Gets/Sets the input number as a string.
        /// </summary>
        public string InputNumber { get; set; }

        public int ConnectionOwnerWireIndex { get; set; }

        /// <summary>
        /// Gets the AssociatedLoadText for BallastZoneSensor / ToplevelLightingSensor type modelsdd.
        /// </summary>
        public string AssociatedLoadText { get; private set; }

        public List<IOneLineItem> DevicesConnectedTo { get; private set; }

        /// <summary>
        /// Sets the device connected to and, depending on the sensor type, the link of the control station.
        /// </summary>
        /// <param name="deviceConnectedTo"></param>
        /// <param name="isBallastZoneSensor"></param>
        /// <param name="sensor"></param>
        public void SetDeviceConnectedTo(IOneLineItem deviceConnectedTo, bool isBallastZoneSensor, SensorBase sensor)
        {
            // Duplicates are ignored, so calling this repeatedly with the same device keeps a
            // single entry in DevicesConnectedTo.
            if (!DevicesConnectedTo.Contains(deviceConnectedTo))
            {
                DevicesConnectedTo.Add(deviceConnectedTo);
            }

            // Overwritten on every call, so the flag and the load text reflect the most recent
            // call.
            IsBallastZoneSensor = isBallastZoneSensor;
            if (IsBallastZoneSensor)
            {
                // Requires the sensor to be a Sensor with an assigned connection, and the parent
                // device to have at least one switch-leg controller. The first controller's switch
                // leg is used.
                DomainDeviceBase domainDeviceBase = ((Sensor)sensor).SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase;
                if (domainDeviceBase != null)
                {
                    SwitchLeg switchLeg = domainDeviceBase.ChildSwitchLegControllers[0].AssignedSwitchLeg;
                    Area area = switchLeg.GetAncestorObject(ObjectType.Area) as Area;
                    string text = Name;
                    if (switchLeg.AssociatedZone != null)
                    {
                        Zone zone = switchLeg.AssociatedZone;
                        // A zone with one switch leg is named alone, and a zone with several uses
                        // the combined zone-and-leg format. With no zone, the sensor's Name is
                        // kept.
                        text = zone.GetAssignedSwitchLegs().Count() == 1 ? zone.Name : VisualIdManager.GetManager().GetString(RoomTypicalReportKey.ZoneWithSwitchLegName, Reports.ReportUtilities.ReportCultureInfo, zone.Name, switchLeg.Name);
                    }

                    // The text is the area name, the localized switching phrase and then the zone
                    // text. A ballast interface wraps this in a second format that adds its base
                    // model number.
                    this.AssociatedLoadText = area.Name + VisualIdManager.GetManager().GetString(RoomTypicalReportKey.SensorSwitching, Reports.ReportUtilities.ReportCultureInfo) + text;
                    if (switchLeg.BallastInterface != null)
                    {
                        this.AssociatedLoadText = VisualIdManager.GetManager().GetString(RoomTypicalReportKey.ModelNumberWithTypeSensorSwitching, Reports.ReportUtilities.ReportCultureInfo, switchLeg.BallastInterface.BelridorModelNumberBase, this.AssociatedLoadText);
                    }
                }
            }

            if (this.OneLineControlStationDevice != null)
            {
                // Station logic runs for wireless motion sensors, for wall-mount sensors that are
                // not wireless, and for any sensor on an IR-sensor wall control.
                if (this.SensorType == SensorTypes.WirelessMotionOccupancy || (this.IsPicoWallMount && !this.IsWireLess) ||
                    this.OneLineControlStationDevice.ControlStationDeviceType == ControlStationDeviceType.WallControlIRSensor)
                {
                    //If sensor type is wireless Pir/ sensor linked to Wallconrol IR only with one device(ECO System) or wallmount picos, sensor sets the link and the devices connected.
                    IOneLineLink linkAssigned = null;
                    // The link is the device's own link or the link of the control station
                    // device's parent station. For any other target it stays null.
                    IOneLineDevice oneLineDevice = deviceConnectedTo as IOneLineDevice;
                    IOneLineControlStationDevice oneLineCSD = deviceConnectedTo as IOneLineControlStationDevice;

                    if (oneLineDevice != null)
                    {
                        linkAssigned = oneLineDevice.Link;
                    }
                    else if (oneLineCSD != null)
                    {
                        linkAssigned = oneLineCSD.Parent.Link;
                    }

                    // Dummy links skip the registration; a null link enters this block only for a processor target.
                    if ((linkAssigned == null && deviceConnectedTo is IOneLineProcessor) || (linkAssigned != null && !linkAssigned.IsDummyLink))
                    {
                        IOneLineControlStation oneLineControlStation;

                        // Find the ControlStation & restricting the control station display so that it shows it only once in the one line report 
                        OneLineRootAreaParent oneLineRootAreaParent;
                        // The root area parent is chosen in order: the processor system of a
                        // processor target, then the link's parent if it is a root area parent,
                        // then the processor system of the link's parent.
                        if (deviceConnectedTo is IOneLineProcessor) {
                            oneLineRootAreaParent = (deviceConnectedTo as IOneLineProcessor).ProcessorSystem;
                        }
                        else if(linkAssigned.Parent is OneLineRootAreaParent){
                            oneLineRootAreaParent = (OneLineRootAreaParent)linkAssigned.Parent;
                        }
                        else {
                            oneLineRootAreaParent = ((IOneLineProcessor)linkAssigned.Parent).ProcessorSystem;
                        }

                        // The match by station ID lets each station appear only once under a root
                        // area parent, even when several sensors share it. A station not yet
                        // listed gets its link set before it is added.
                        oneLineControlStation = oneLineRootAreaParent.OneLineControlStationList.Where(csd => csd.ID == ((OneLineControlStation)OneLineControlStationDevice.Parent).ID).FirstOrDefault() as OneLineControlStation;
                        //we should create a new one if it doesnt exist
                        if (oneLineControlStation == null && OneLineControlStationDevice.Parent is OneLineControlStation)
                        {
                            oneLineControlStation = OneLineControlStationDevice.Parent as OneLineControlStation;
                            (oneLineControlStation as OneLineControlStation).SetLink(linkAssigned);
                            oneLineRootAreaParent.OneLineControlStationList.Add(oneLineControlStation);
                        }
                        // Sets the same flag as the constructor, but not for wireless motion
                        // sensors.
                        if(this.SensorType != SensorTypes.WirelessMotionOccupancy && this.OneLineControlStationDevice.ControlStationDeviceType == ControlStationDeviceType.WallControlIRSensor)
                        {
                            this.IsEcoWallControlIRSensor = true;
                        }
                    }

                    // The station device is marked active whenever the condition above holds,
                    // including when the link is a dummy and no station was registered.
                    this.OneLineControlStationDevice.IsActive = true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is momentary switch.
        /// </summary>
        /// <value><c>true</c> if this instance is momentary switch; otherwise, <c>false</c>.</value>
        public bool IsMomentarySwitch
        {
            get { return this.SensorType == SensorTypes.MomentarySwitch; }
        }

        /// <summary>
        /// True if this sensor is a BallastZoneSensor
        /// </summary>
        public bool IsBallastZoneSensor
        {
            get;
            private set;
        }

        /// <summary>
        /// Lists the wireless sensor types. SetDeviceConnectedTo uses this to keep wireless
        /// wall-mount sensors out of the station logic unless another condition applies.
        /// </summary>
        public bool IsWireLess => this.SensorType == SensorTypes.RFOccupancy ||
            this.SensorType == SensorTypes.WirelessPhotocell ||
            this.SensorType == SensorTypes.RFDaylight ||
            this.SensorType == SensorTypes.WirelessMotionOccupancy ||
            this.SensorType == SensorTypes.RFTemperature ||
            this.SensorType == SensorTypes.RhythmicDeadFront ||
            this.SensorType == SensorTypes.MsiWireless;

        /// <summary>
        /// Indicates whether both Daylight IR are assigned.
        /// </summary>
        public bool AreBothDayLightIRAssigned { get; internal set; }

        /// <summary>
        /// Description of the sensor to be displayed under sensor entity.
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        /// FamilyCategory of the sensor
        /// </summary>
        public FamilyCategoryType FamilyCategoryType { get; private set; }
        #endregion
    }
}
