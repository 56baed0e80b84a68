/*
 * Wraps a sensor domain object for the designer's views. It exposes the sensor's serial number,
 * activation state, live connection status, assignments and accessories, and it produces the path
 * and report strings used for display. Most getters read straight through to the Sensor. The
 * assigned connection is resolved through ModelViewCache to a typed model view on every read.
 * Change events from the sensor, its parent, its area and the project are turned into property
 * notifications. Assignment, activation and deletion also push +1/-1 deltas to the sensor and link
 * counters kept by the area and the enclosure, so those counters stay correct only if every assign
 * is matched by an unassign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using RuntimeSensorStatus = Belridor.Gulliver.DomainObjects.Reports.RuntimeReports.SensorStatus;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view for one sensor. It also acts as a programmable group whose only member is itself,
    /// and it can sit under a SensorGroupModelView parent.
    /// </summary>
    [BelridorLogging]
    public class SensorModelView : SensorBaseModelView, IProgrammableGroup, IParentModelViewType<SensorGroupModelView, SensorGroup>
    {
        /// <summary>
        /// The logger is read from the shared BelridorLogging holder on each access; no logger is
        /// stored per instance.
        /// </summary>
        static ILogger<SensorModelView> Log { get { return BelridorLogging<SensorModelView>.Log; } }

        #region Fields

        /// <summary>
        /// Backing field for DeviceSensorAssociationModelViewCollection. The property getter calls
        /// InitializeDeviceSensorModelViewCollection before returning it, so read it through the
        /// property, not directly.
        /// </summary>
        private DeviceSensorAssociationModelViewCollection deviceSensorAssociationModelViewCollection;
        /// <summary>
        /// Created on first read of AssignedDaylightingRegionsModelViewCollection. It wraps the
        /// sensor's observable daylighting-region list and then lives as long as this model view.
        /// </summary>
        private DaylightingRegionModelViewCollection assignedDaylightingRegionsModelViewCollection;
        /// <summary>
        /// Created on first read of AssignedLightingLoadCollection. InitializeMyself reads that
        /// property, so the collection exists from initialisation onward.
        /// </summary>
        private AssignedToSensorSwitchLegModelViewCollection assignedLightingLoadCollection;
        /// <summary>
        /// Held only by the model view and never written back to the Sensor. It follows
        /// SerialNumberState changes and the activate and deactivate calls.
        /// </summary>
        private DeviceActivationStates deviceStatus;
        /// <summary>
        /// Starts as Unknown and changes only through the SensorStatus setter, which
        /// UpdateSensorStatus drives.
        /// </summary>
        private SensorStatusEnum sensorStatus = SensorStatusEnum.Unknown;
        /// <summary>
        /// Single-item collection holding this model view. It is built the first time
        /// ProgrammableDeviceModelViewCollection is read.
        /// </summary>
        private ObservableCollection<DomainObjectModelViewBase> programmableDevice;
        /// <summary>
        /// Flag for the view, raised through IsSensorFlashing. Nothing in this class sets it.
        /// </summary>
        private bool isSensorFlashing;
        #endregion

        #region Properties

        /// <summary>
        /// Typed view of DomainObject. It is null if the wrapped object is not a Sensor, and most
        /// members below dereference it without checking.
        /// </summary>
        internal Sensor Sensor
        {
            get
            {
                return DomainObject as Sensor;
            }
        }

        /// <summary>
        /// Re-queried from the domain object on every read. Change notifications for it come only
        /// through the ControlAreas notification.
        /// </summary>
        public IEnumerable<Area> RemoteAreasCollection
        {
            get
            {
                return Sensor.GetRemoteAreas();
            }
        }

        /// <summary>
        /// The setter writes to the domain object only when the value actually differs, so setting
        /// the same serial number again does nothing.
        /// </summary>
        public virtual uint SerialNumber
        {

            get
            {
                return Sensor.SerialNumber;
            }

            set
            {
                if (Sensor.SerialNumber != value)
                {
                    Sensor.SerialNumber = value;
                }
            }
        }

        /// <summary>
        /// The setter is protected and writes through SetPropertyInternal under the literal name
        /// "SerialNumberState". Callers outside the class go through UpdateSerialNumberState.
        /// </summary>
        public override SerialNumberState SerialNumberState
        {
            get
            {
                return Sensor.SerialNumberState;
            }

            protected set
            {
                if (Sensor.SerialNumberState != value)
                {
                    Sensor.SetPropertyInternal("SerialNumberState", value);
                }
            }
        }

        public QuickTestStatus QuickTestDeviceStatus
        {
            get
            {
                return Sensor.QuickTestDeviceStatus;
            }
            set
            {
                Sensor.QuickTestDeviceStatus = value;
            }
        }
        public QuickTestInputStringType InputReceived
        {
            get
            {
                return Sensor.InputReceived;
            }
            set
            {
                Sensor.InputReceived = value;
            }
        }

        /// <summary>
        /// Read-only here. Activation changes come from ActivateDevice, from DeactivateDevice and
        /// from SerialNumberState changes, which all raise the "IsActivated" notification
        /// themselves.
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                return Sensor.IsActivated;
            }
        }

        /// <summary>
        /// Raises "DeviceStatus" only when the value changes. ActivateDevice, DeactivateDevice,
        /// InitializeMyself and the SerialNumberState handler all write it.
        /// </summary>
        public DeviceActivationStates DeviceStatus
        {
            get
            {
                return deviceStatus;
            }
            set
            {
                if (value != deviceStatus)
                {
                    deviceStatus = value;
                    OnPropertyChanged("DeviceStatus");
                }
            }
        }

        /// <summary>
        /// Maps the sensor type to the device class used for this assignment. The switch matches
        /// exact enum values, so a SensorTypes value that combines several flags, or any type not
        /// listed, falls through to PROGRAMMING_DEVICE_TYPE_GLOBAL.
        /// </summary>
        public QSMAssignedDeviceClassType QSMAssignedDeviceClassType
        {
            get
            {
                QSMAssignedDeviceClassType assignedDeviceClassType = QSMAssignedDeviceClassType.PROGRAMMING_DEVICE_TYPE_GLOBAL;
                switch (SensorInfo.SensorTypes)
                {
                    case SensorTypes.Pico:
                        assignedDeviceClassType = QSMAssignedDeviceClassType.PICO_LITE;
                        break;
                    case SensorTypes.InfraRedOccupancySensor:
                    case SensorTypes.INFRARED_VACANCY_SENSOR:
                        assignedDeviceClassType = QSMAssignedDeviceClassType.OCCUPANCY_SENSOR;
                        break;
                    case SensorTypes.SHADOW_DAYLIGHT_SENSOR:
                        assignedDeviceClassType = QSMAssignedDeviceClassType.SHADOW_DAYLIGHT_SENSOR;
                        break;
                    case SensorTypes.DaylightSensor:
                        assignedDeviceClassType = QSMAssignedDeviceClassType.DAYLIGHT_SENSOR;
                        break;
                    case SensorTypes.MULLION_DAYLIGHT_SENSOR:
                        assignedDeviceClassType = QSMAssignedDeviceClassType.MULLION_SENSOR;
                        break;
                }
                return assignedDeviceClassType;
            }
        }

        public Area ParentArea
        {
            get
            {
                return Sensor.GetAncestorObject(ObjectType.Area) as Area;
            }
        }

        /// <summary>
        /// Wired sensors count as activated when the device that owns their assigned connection has
        /// an Assigned serial number. Wireless sensors count as activated when they are activated
        /// themselves. A sensor that is neither wired nor wireless, or that has no assignment at
        /// all, is always false.
        /// </summary>
        public bool IsAssignedAndActivated
        {
            get
            {
                var isAssignedAndActivated = false;
                if (IsSensorAssignedOnDevice)
                {
                    // For a wired sensor this reads SensorConnectionAssignedTo.DeviceModelView.
                    // The wired case therefore expects the assignment to be a connection, not only
                    // a device association; otherwise the connection is null.
                    if ((IsWiredSensor() && SensorConnectionAssignedTo.DeviceModelView.SerialNumberState == SerialNumberState.Verified)
                        || (IsWirelessSensor() && IsActivated))
                    {
                        isAssignedAndActivated = true;
                    }
                }
                return isAssignedAndActivated;
            }
        }

        public bool? IsFireAlarmInterface
        {
            get { return Sensor.IsFireAlarmInterface; }
            set { Sensor.IsFireAlarmInterface = value; }
        }

        public bool CanAssignMoreSensor
        {
            // The wall-station flag and the momentary-switch flag both allow more sensors without
            // asking the domain object. Only other types defer to Sensor.CanAssignMoreSensor.
            get { return ((SensorTypes & SensorTypes.WallStation) > 0) || IsMomentarySwitchSensor || Sensor.CanAssignMoreSensor(); }
        }

        public ModelInfo VoltageCompatiblePowerSupplyingDevice
        {
            get
            {
                return this.Sensor.VoltageCompatiblePowerSupplyingDevice;
            }
        }

        public bool IsRFOccVacSensor
        {
            get { return Sensor.IsRFOccVacSensor(); }
        }

        public bool IsPrimarySensor
        {
            get { return Sensor.IsPrimarySensor; }
        }
        public bool IsSensorAssignedOnDevice
        {
            get
            {
                // Returns true when the sensor either has at least one device association or has
                // an assigned sensor connection. Reading the association collection runs its
                // initializer first.
                return DeviceSensorAssociationModelViewCollection.Any() || SensorConnectionAssignedTo != null;
            }
        }


        public SensorRuntimeDomainObject SensorRuntimeDomainObject
        {
            get
            {
                // ActivateRuntime is called before the runtime object is read, so the cast below
                // is not attempted on an object that was never activated.
                ActivateRuntime();
                return Sensor.RuntimeDomainObject as SensorRuntimeDomainObject;
            }
        }

        public bool IsMomentarySwitchSensor
        {
            get
            {
                // Bitwise flag test, so a combined SensorTypes value that includes
                // MOMENTARY_SWITCH also counts.
                return (SensorTypes & SensorTypes.MomentarySwitch) > 0;
            }
        }

        public bool IsFlashable
        {
            get { return SensorTypes.IsFlashable(); }
        }

        public bool IsSensorFlashing
        {
            get
            {
                return isSensorFlashing;
            }
            set
            {
                if (this.isSensorFlashing != value)
                {
                    this.isSensorFlashing = value;
                    OnPropertyChanged(nameof(IsSensorFlashing));
                }
            }
        }

        public SensorStatusEnum SensorStatus
        {
            get { return sensorStatus; }
            set
            {
                if (sensorStatus != value)
                {
                    sensorStatus = value;
                    OnPropertyChanged("SensorStatus");
                }
            }
        }

        /// <summary>
        /// Builds the typed connection model view from the connection's ObjectType, taking it from
        /// ModelViewCache. RFShadowSensorConnection shares the RF daylighting model view. Any other
        /// object type throws, and so do all members that read this property, such as
        /// IsSensorAssignedOnDevice, UpdateSensorStatus and the landing-device properties.
        /// </summary>
        public SensorConnectionModelViewBase SensorConnectionAssignedTo
        {
            get
            {
                if (this.Sensor.SensorConnectionAssignedTo != null)
                {
                    var objType = this.Sensor.SensorConnectionAssignedTo.ObjectType;
                    switch (objType)
                    {
                        case ObjectType.ContactClosureInputSensorConnection:
                            return ModelViewCache.GetModelView<ContactClosureInputSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.DaylightingSensorConnection:
                            return ModelViewCache.GetModelView<DaylightingSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.InfraredSensorConnection:
                            return ModelViewCache.GetModelView<InfraredSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.RFTemperatureSensorConnection:
                            return ModelViewCache.GetModelView<RFTemperatureSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.HumiditySensorConnection:
                            return ModelViewCache.GetModelView<HumiditySensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.TemperatureSensorConnection:
                            return ModelViewCache.GetModelView<QSTemperatureSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.OccupancyVacancySensorConnection:
                            return ModelViewCache.GetModelView<OccVacSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.RFDaylightingSensorConnection:
                            return ModelViewCache.GetModelView<RFDaylightingSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.RFOccupancyVacancySensorConnection:
                            return ModelViewCache.GetModelView<RFOccupancyVacancySensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.PicoSensorConnection:
                            return ModelViewCache.GetModelView<PicoSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        case ObjectType.RFShadowSensorConnection:
                            return ModelViewCache.GetModelView<RFDaylightingSensorConnectionModelView>(this.Sensor.SensorConnectionAssignedTo);
                        default:
                            throw new Exception("Assigned Sensor Connection of  " + Sensor.SensorConnectionAssignedTo.ObjectType.ToString() + " does not exist");
                    }
                }
                return null;

            }
        }

        /// <summary>
        /// Resolved through ModelViewCache on each read. Returns null when the sensor has no
        /// power-supply output.
        /// </summary>
        public PowerSupplyOutputModelView PowerSupplyOutputAssignedTo
        {
            get
            {
                if (this.Sensor.PowerSupplyOutputAssignedTo != null)
                {
                    return ModelViewCache.GetModelView<PowerSupplyOutputModelView>(this.Sensor.PowerSupplyOutputAssignedTo);
                }
                return null;
            }
        }

        public CalibrationModelView Calibration
        {
            get
            {
                if (this.Sensor.Calibration != null)
                {
                    return ModelViewCache.GetModelView<CalibrationModelView>(this.Sensor.Calibration);
                }
                return null;
            }
        }

        public DoorModelView AssociatedDoor
        {
            get
            {
                if (this.Sensor.AssociatedDoor != null)
                {
                    return ModelViewCache.GetModelView<DoorModelView>(this.Sensor.AssociatedDoor);
                }
                return null;
            }
        }

        public Enum ModelAppearance
        {
            get
            {
                return (Enum)this.ModelInfo.ModelAppearance;
            }
        }

        public SensorInfo SensorInfo
        {
            get
            {
                return Sensor.SensorInfo;
            }
        }

        public bool IsSupplyAirTemperatureSensor
        {
            get
            {
                return this.Sensor.IsSupplyAirTemperatureSensor;
            }
        }

        /// <summary>
        /// Precedence for the model number: the parent sensor group's number comes first. Without a
        /// group, ColorInfo is used to build the full number. With neither, the base value is kept.
        /// The base value is read first in all three cases.
        /// </summary>
        public override string BelridorModelNumber
        {
            get
            {
                string modelNumber = string.Empty;

                var sensorGroup = ParentModelView as SensorGroupModelView;
                modelNumber = base.BelridorModelNumber;

                if (sensorGroup != null)
                {
                    modelNumber = sensorGroup.BelridorModelNumber;
                }
                else if (this.ColorInfo != null)
                {
                    modelNumber = this.ModelInfo.GetFullBelridorModelNumber(ColorInfo);
                }
                return modelNumber;
            }
        }

        public string ControlAreas
        {
            get
            {
                // A null Sensor gives an empty string here, but most other members would throw on
                // a null Sensor.
                if (Sensor == null)
                {
                    return string.Empty;
                }
                return DomainUtilityFunctions.GetControlAreas(Sensor);
            }
        }

        public override bool DoesSensorSupportAccessors()
        {
            // Accessories are supported only for sensors whose type includes every
            // SHADOW_DAYLIGHT_SENSOR bit, and never under the product type that the configuration
            // check excludes.
            return (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                ((SensorInfo.SensorTypes & SensorTypes.SHADOW_DAYLIGHT_SENSOR) ==
                    SensorTypes.SHADOW_DAYLIGHT_SENSOR));
        }

        public override bool IsSensorTypeSupported()
        {
            // True for shadow daylight sensors, tested the same way as in the accessor check but
            // with no product-type condition, and for outdoor photocell sensors.
            return ((SensorInfo.SensorTypes & SensorTypes.SHADOW_DAYLIGHT_SENSOR) ==
                    SensorTypes.SHADOW_DAYLIGHT_SENSOR) || IsOutdoorPhotoCellSensor;
        }

        public override IEnumerable<DeviceSensorAssociationModelView> DeviceSensorAssociationModelView
        {
            get
            {
                return DeviceSensorAssociationModelViewCollection.AsEnumerable<DeviceSensorAssociationModelView>();
            }
        }

        public override bool IsSensorConnectionAssigned
        {
            get
            {
                // Counts sensor-to-connection associations, which is a separate collection from
                // SensorConnectionAssignedTo. Both are used in the counting logic further down.
                return SensorSensorConnectionAssociationCollection.Count > 0;
            }
        }

        internal void InitializeDeviceSensorModelViewCollection()
        {
            if (deviceSensorAssociationModelViewCollection == null)
            {
                deviceSensorAssociationModelViewCollection = new DeviceSensorAssociationModelViewCollection(this.Sensor.ObservableAssignedDeviceSensorAssociation, this);
            }
        }

        public DeviceSensorAssociationModelViewCollection DeviceSensorAssociationModelViewCollection
        {
            get
            {
                // Initialisation runs on every read, so callers always get the prepared collection
                // and never the raw field.
                InitializeDeviceSensorModelViewCollection();
                return deviceSensorAssociationModelViewCollection;
            }
        }

        public bool IsSensorChildOfCeilingDevice
        {
            get
            {
                var sensorChildOfCeilingDevice = false;
                if (ParentModelView is SensorGroupModelView)
                {
                    // The sensor counts as part of a ceiling device when its group holds sensors
                    // of more than one distinct SensorTypes value. Example: an occupancy and a
                    // daylight sensor give two groups, so true; two occupancy sensors give one
                    // group, so false.
                    sensorChildOfCeilingDevice = ((ParentModelView as SensorGroupModelView).ChildSensors.GroupBy(a => a.SensorTypes).Count() > 1);
                }
                return sensorChildOfCeilingDevice;
            }
        }

        /// <summary>
        /// if true : add Recessed mounting Bracket in occupancy Sensor
        /// </summary>
        public bool UseRecessedMountingBracket
        {
            get { return Sensor.UseRecessedMountingBracket; }
            set { Sensor.UseRecessedMountingBracket = value; }
        }


        public string RecessedMountingBracketModelNumber
        {
            get
            {
                string recessedMountingBracketModelNumberBase = string.Empty;

                // SingleOrDefault gives null when the model lists no Recessed optional, so the
                // result is an empty string. It throws if the model lists more than one. The
                // number comes from the ModelInfo found by the optional's id.
                var availableItemForOptional = Sensor.ModelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.Recessed);
                if (availableItemForOptional != null)
                {
                    recessedMountingBracketModelNumberBase = ModelInfoController.GetController().GetModelInfo(availableItemForOptional.AvailableOptionalModelInfoId).GetModelInfoBelridorModelNumberBase();
                }

                return recessedMountingBracketModelNumberBase;
            }
        }

        /// <summary>
        /// if true : add Lens Masking Kit in occupancy Sensor
        /// </summary>
        public bool UseLensMaskingKit
        {
            get { return Sensor.UseLensMaskingKit; }
            set { Sensor.UseLensMaskingKit = value; }
        }

        public string LensMaskingKitModelNumber
        {
            get
            {
                string lensMaskingKitModelNumberBase = string.Empty;

                // Same lookup as for the bracket, but for the LensMaskingKit optional: an empty
                // string when there is none, and an exception on duplicates.
                var availableItemForOptional = Sensor.ModelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.LensMaskingKit);
                if (availableItemForOptional != null)
                {
                    lensMaskingKitModelNumberBase = ModelInfoController.GetController().GetModelInfo(availableItemForOptional.AvailableOptionalModelInfoId).GetModelInfoBelridorModelNumberBase();
                }

                return lensMaskingKitModelNumberBase;
            }
        }

        public string OneLineNote
        {
            get
            {
                return Sensor.OneLineNote;
            }
            // Unlike Notes, this setter always raises a change notification, even when the value
            // is unchanged.
            set
            {
                Sensor.OneLineNote = value;
                this.OnPropertyChanged("OneLineNote");
            }
        }

        public DaylightingRegionModelViewCollection AssignedDaylightingRegionsModelViewCollection
        {
            get
            {
                if (assignedDaylightingRegionsModelViewCollection == null)
                {
                    // Wraps the sensor's observable region list once. Later changes to that list
                    // are expected to reach views through this wrapper instead of through a
                    // rebuilt collection.
                    assignedDaylightingRegionsModelViewCollection = new DaylightingRegionModelViewCollection(Sensor.ObservableDaylightingRegionsAssignedTo, this);
                }
                return assignedDaylightingRegionsModelViewCollection;
            }
        }

        public AssignedToSensorSwitchLegModelViewCollection AssignedLightingLoadCollection
        {
            get
            {
                if (assignedLightingLoadCollection == null)
                {
                    assignedLightingLoadCollection = new AssignedToSensorSwitchLegModelViewCollection(this);
                }
                return assignedLightingLoadCollection;
            }
        }

        public InfraredSensorConnectionModelView InfraredSensorConnectionModelView
        {
            get
            {
                return SensorConnectionAssignedTo as InfraredSensorConnectionModelView;
            }
        }

        public bool IsIRSensorConnectionAssignedTo
        {
            get
            {
                return (InfraredSensorConnectionModelView != null);
            }
        }

        public bool IsIRSensorConnectedToDigitalBallastInterface
        {
            get
            {
                // Returns false when the assigned connection is missing or is not an infrared
                // connection, so the inner property is read only when there is something to read.
                if (!this.IsIRSensorConnectionAssignedTo)
                {
                    return false;
                }
                return this.InfraredSensorConnectionModelView.IsIRSensorConnectedToDigitalBallastInterface;
            }
        }

        public string Notes
        {
            get
            {
                return Sensor.Notes;
            }
            set
            {
                Sensor.Notes = value;
            }
        }

        public string LandingDeviceName
        {
            get
            {
                // Every landing-device property returns null for wireless or RF temperature
                // sensors and for sensors with no assigned connection, as decided by
                // IsLandingDevicePresent.
                string resultLandingDeviceName = null;

                if (IsLandingDevicePresent())
                {
                    resultLandingDeviceName = SensorConnectionAssignedTo.DeviceModelView.DeviceName;
                }

                return resultLandingDeviceName;
            }
        }

        public string LandingDeviceAreaForSensor
        {
            get
            {
                string resultLandingDeviceArea = null;

                if (IsLandingDevicePresent())
                {
                    // The area path is taken two parent levels above the device model view, so
                    // both levels must exist.
                    resultLandingDeviceArea = SensorConnectionAssignedTo.DeviceModelView.ParentModelView.ParentModelView.FullPathWithoutRootArea;
                }

                return resultLandingDeviceArea;
            }
        }

        public string LandingDeviceType
        {
            get
            {
                string resultLandingDeviceType = null;

                if (IsLandingDevicePresent())
                {
                    // The device class is turned into text with the Reports text flavour, so this
                    // value is meant for report output.
                    resultLandingDeviceType = BelridorEnum.GetValueString(SensorConnectionAssignedTo.DeviceModelView.DeviceClassType, TextFlavor.Reports);
                }
                return resultLandingDeviceType;
            }
        }

        public string LandingDeviceLinkAssignmentValue
        {
            get
            {
                string resultLandingDeviceLinkAssignmentValue = null;

                if (IsLandingDevicePresent())
                {
                    resultLandingDeviceLinkAssignmentValue = SensorConnectionAssignedTo.DeviceModelView.AssignedTo;
                }

                return resultLandingDeviceLinkAssignmentValue;
            }
        }

        public uint SensorNumber
        {
            get
            {
                // Wireless and RF temperature sensors always give 0. Any other sensor reads its
                // connection's display number without a null check, so it must have an assigned
                // connection.
                uint DeviceSensorNumber = 0;

                if (!SensorTypes.IsWirelessOrRFTemperatureSensor())
                {
                    DeviceSensorNumber = SensorConnectionAssignedTo.SensorConnectionDisplayNumber;
                }

                return DeviceSensorNumber;
            }
        }

        /// <summary>
        /// Shared guard for the landing-device properties: the sensor is not wireless or RF
        /// temperature, and it has a resolved connection.
        /// </summary>
        bool IsLandingDevicePresent()
        {
            return !SensorTypes.IsWirelessOrRFTemperatureSensor() && (SensorConnectionAssignedTo != null);
        }
        #endregion

        #region Methods



        /// <summary>
        /// Builds one line per connection the sensor is connected to and joins the lines with "\n".
        /// Example: a device association under "Floor 1\Room A" and a wireless connection under
        /// "Floor 2\Room B" give "Floor 1\Room A\nFloor 2\Room B". Switch legs show the parent
        /// path, a load label and the leg name. Wired connections go through
        /// GetAssignedPathForWiredSensor.
        /// </summary>
        public override string AssignedTo
        {
            get
            {
                string assignedTo = "";
                string assignment = null;

                foreach (var connection in Sensor.ConnectedTo())
                {
                    var connectionOwner = connection.ConnectionOwner as ProjectDomainObjectBase;
                    var connectionOwnerParentEnclosure = connectionOwner.BelridorParent as Enclosure;
                    var connectionOwnerParent = connectionOwner.BelridorParent as ProjectDomainObjectBase;

                    // When the owner sits in an enclosure that acts as a device container, the
                    // owner itself replaces the enclosure as the object whose path is shown.
                    if (connectionOwnerParentEnclosure != null && connectionOwnerParentEnclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
                    {
                        connectionOwnerParent = connectionOwner;
                    }

                    SensorConnection sensorConnection = connection as SensorConnection;
                    if (connectionOwner is SwitchLeg)
                    {
                        assignment = string.Format("{0}\\{1} {2}", connectionOwnerParent.Path.FullPathWithoutRootArea, VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetLoad), connectionOwner.Name);
                    }
                    else if (sensorConnection != null && sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWired())
                    {
                        assignment = GetAssignedPathForWiredSensor(sensorConnection);
                    }
                    else if (connection is DeviceSensorAssociation || (sensorConnection != null && sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()))
                    {
                        assignment = connectionOwnerParent.Path.FullPathWithoutRootArea;
                    }

                    // The first assignment starts the text and later ones are appended after a
                    // newline. An empty or null first assignment leaves the text empty, so the
                    // next one starts it instead.
                    if (string.IsNullOrEmpty(assignedTo))
                    {
                        assignedTo = assignment;
                    }
                    else
                    {
                        assignedTo = string.Format("{0}\n{1}", assignedTo, assignment);
                    }
                }
                return assignedTo;
            }
        }

        /// <summary>
        /// Chooses a label for a wired connection from the type of its communications master.
        /// Group-number enclosure types show a group label built from the sensor type and group
        /// number. Accessor enclosure types show the input number from the wired-input accessor.
        /// Everything else falls back to the owner path with the raw connection number.
        /// </summary>
        private string GetAssignedPathForWiredSensor(Belridor.Gulliver.DomainObjects.SensorConnection sensorConn)
        {
            string assignment = null;
            var connectionOwner = sensorConn.CommunicationsMasterDevice as IConnectionOwner as ProjectDomainObjectBase;
            var connOwnerParentEnclosure = connectionOwner.BelridorParent as ProjectDomainObjectBase;
            var enclosureDevice = connectionOwner as EnclosureDevice;
            if (enclosureDevice != null)
            {
                var templateObjectForDisplaySensorConnNumber = connOwnerParentEnclosure;
                // The cast requires the enclosure device's parent to be an Enclosure. When that
                // enclosure is a device container, the device's own path is used for the label
                // instead of the enclosure's.
                if (((Enclosure)connOwnerParentEnclosure).ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
                {
                    templateObjectForDisplaySensorConnNumber = connectionOwner;
                }

                if (ShouldShowSensorConnectionGroupNumber(enclosureDevice.EnclosureDeviceType))
                {
                    // Under the product type this configuration check selects, the label uses the
                    // index of the sensor's first link node within the enclosure device's link
                    // nodes. IndexOf is zero-based and gives -1 when the node is absent. No label
                    // is built if the sensor has no link or the link has no owner node.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        int sensorConnIndex = 0;
                        var sensorLink = this.Sensor.GetLinksAssignedTo().FirstOrDefault();
                        if (sensorLink != null)
                        {
                            var linkNode = sensorLink.GetOwnerLinkNode();
                            if (linkNode != null)
                            {
                                sensorConnIndex = enclosureDevice.ObservableLinkNodes.IndexOf(linkNode);
                                assignment = string.Format("{0}{1}{2}", (connectionOwner as DomainDeviceBase).DisplayPathWithoutRootArea, PathProvider.Separator, VisualIdManager.GetManager().GetString(I18NStringKey.SensorConnectionNumberDisplay, sensorConnIndex));
                            }
                        }
                    }
                    else
                    {
                        // Example with the group label "Group", an occupancy sensor label and
                        // group number 3: "<enclosure path>\Group <occupancy text> 3". For sensor
                        // types not matched by GetSensorInformation, the middle part is empty.
                        assignment = string.Format("{0}\\{1} {2} {3}", templateObjectForDisplaySensorConnNumber.Path.FullPathWithoutRootArea, VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetGroup), GetSensorInformation(), sensorConn.SensorConnectionDetailInfo.GroupNumber);
                    }
                }
                else if (ShouldShowInputNumberFromAccessor(enclosureDevice.EnclosureDeviceType))
                {
                    assignment = string.Format("{0}\\{1} {2}", templateObjectForDisplaySensorConnNumber.Path.FullPathWithoutRootArea, VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetGroup), GetInputNumberFromAccessor(enclosureDevice));
                }
            }
            // Catch-all: any case above that built no label, including a missing link node or a
            // missing accessor entry, ends up with the owner's path, the group label and the raw
            // SensorConnectionNumber.
            if (assignment == null)
            {
                assignment = string.Format("{0}\\{1} {2}", connectionOwner.Path.FullPathWithoutRootArea, VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetGroup), sensorConn.SensorConnectionNumber);
            }
            return assignment;
        }

        /// <summary>
        /// Only the three wired types, occupancy, vacancy and daylight, get a label. Matching is on
        /// exact values, so any other type returns null.
        /// </summary>
        private string GetSensorInformation()
        {
            string resultSensorInformation = null;
            switch (Sensor.SensorTypes)
            {
                case SensorTypes.WIRED_OCCUPANCY_SENSOR:
                    resultSensorInformation = VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetPassiveInfrared);
                    break;

                case SensorTypes.WIRED_VACANCY_SENSOR:
                    resultSensorInformation = VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetVacancy);
                    break;
                case SensorTypes.WIRED_DAYLIGHT_SENSOR:
                    resultSensorInformation = VisualIdManager.GetManager().GetString(I18NStringKey.AssignmentsWorksheetDaylight);
                    break;
            }
            return resultSensorInformation;
        }

        public bool IsAssignable
        {
            get
            {
                // Always true; this sensor type does not limit assignability.
                return true;
            }
        }

        /// <summary>
        /// Enclosure device types whose wired-sensor label shows a group number. Types not listed
        /// fall through to the accessor check or to the generic label.
        /// </summary>
        private static bool ShouldShowSensorConnectionGroupNumber(EnclosureDeviceType enclosureDeviceType)
        {
            var shouldShowSensorConnectionGroupNumber = false;
            if ((enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_ALLOY) || (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_PROTECTIVE) ||
                (enclosureDeviceType == EnclosureDeviceType.QSE_TESYE) || (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_QSPRC2SE_STEEL) ||
                (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_QSPRC2SE_DJB_RST) ||
                (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_STEEL) || (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_DJB_RST) ||
                (enclosureDeviceType == EnclosureDeviceType.QSE_TESYE_BLACK) || (enclosureDeviceType == EnclosureDeviceType.TELNERIA2L_QSPRC2SE_ALLOY))
            {
                shouldShowSensorConnectionGroupNumber = true;
            }
            return shouldShowSensorConnectionGroupNumber;
        }

        /// <summary>
        /// Enclosure device types whose wired-sensor label shows the input number taken from the
        /// enclosure's wired-input accessor instead of a group number.
        /// </summary>
        private static bool ShouldShowInputNumberFromAccessor(EnclosureDeviceType enclosureDeviceType)
        {
            var shouldShowInputNumberFromAccessor = false;
            if (enclosureDeviceType == EnclosureDeviceType.QSEIO ||
                (enclosureDeviceType == EnclosureDeviceType.HID_VISIONA_MODULE) || (enclosureDeviceType == EnclosureDeviceType.HID_VISIONA_MODULE_BLACK) ||
                (enclosureDeviceType == EnclosureDeviceType.HID_VISIONA_MODULE_SERIAL) || (enclosureDeviceType == EnclosureDeviceType.HID_VISIONA_MODULE_TL) ||
                (enclosureDeviceType == EnclosureDeviceType.NAMEPLATE_FASTEN_PROSC) ||
                (enclosureDeviceType == EnclosureDeviceType.MULTIPRO_SS) ||
                (enclosureDeviceType == EnclosureDeviceType.BELRIDOR_AVI))
            {
                shouldShowInputNumberFromAccessor = true;
            }
            return shouldShowInputNumberFromAccessor;
        }

        private string GetInputNumberFromAccessor(EnclosureDevice enclosureDevice)
        {
            string inputNumber = null;
            // Only the enclosure's first WiredInputSensorAccessor is searched, and the entry is
            // matched by reference to this model view. No accessor or no entry gives null, which
            // sends the caller to its generic label.
            var wiredInputSensorAccessor = ModelViewCache.GetModelView<EnclosureModelView>(enclosureDevice.BelridorParent).Accessors.OfType<WiredInputSensorAccessor>().FirstOrDefault();
            if (wiredInputSensorAccessor != null)
            {
                var wiredSensorDictionary = wiredInputSensorAccessor.WiredInputSensorConnectionCollection.FirstOrDefault(x => x.Key == this);
                if (wiredSensorDictionary != null)
                {
                    inputNumber = wiredSensorDictionary.Value.GroupNumber;
                }
            }
            return (inputNumber);
        }

        /// <summary>
        /// Sensors under a control station, or in a group without a secondary sensor, hang their
        /// display name directly off the area path. Supply-air temperature sensors do the same,
        /// joined with a literal backslash. All other sensors use the base path.
        /// </summary>
        public override string GetFullPathWithoutRootArea()
        {
            string path = string.Empty;

            if (ParentModelView is ControlStationDeviceModelView ||
                (ParentModelView is SensorGroupModelView && !(ParentModelView as SensorGroupModelView).HasSecondarySensor))
            {
                path = (GetAncestorObject(ObjectType.Area) as AreaModelView).FullPathWithoutRootArea + PathProvider.Separator + this.DisplayName;

            }
            else if (this.IsSupplyAirTemperatureSensor)
            {
                var area = GetAncestorObject(ObjectType.Area) as AreaModelView;
                path = string.Format("{0}\\{1}", area.FullPathWithoutRootArea, DisplayName);
            }
            else
            {
                path = base.GetFullPathWithoutRootArea();
            }

            return path;
        }

        /// <summary>
        /// Sensors in a group that has a secondary sensor show their full path so they can be told
        /// apart. Sensors under an auto-added enclosure device take that device's name. All others
        /// use the base name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var parentSensorGroupMV = ParentModelView as SensorGroupModelView;
                if (parentSensorGroupMV != null && parentSensorGroupMV.HasSecondarySensor)
                {
                    return FullPathWithoutRootArea;
                }

                var parentEDMV = ParentModelView as EnclosureDeviceModelView;
                if (parentEDMV != null && parentEDMV.IsAutoAdded)
                {
                    return parentEDMV.EnclosureDevice.DisplayName;
                }

                return base.DisplayName;
            }
        }


        /// <summary>
        /// Short name for groups with a secondary sensor. Example: group "Ceiling 1" and sensor
        /// "Occ" give "Ceiling 1", the separator, then "Occ". Otherwise it is the base display name
        /// without the full-path rule used by DisplayName.
        /// </summary>
        public string DisplayNameWithoutFullPath
        {
            get
            {
                string name = base.DisplayName;
                var parentSensorGroupMV = ParentModelView as SensorGroupModelView;
                if (parentSensorGroupMV != null && parentSensorGroupMV.HasSecondarySensor)
                {
                    name = parentSensorGroupMV.Name + PathProvider.Separator + Name;
                }
                return name;
            }
        }

        /// <summary>
        /// Marks the sensor as activated on the enclosure device it is assigned to. The device is
        /// taken from the first device association, or else from the first connection association
        /// whose connection is not under this sensor's own parent. First throws when neither
        /// exists. Then the enclosure's activated count goes up by one, the serial state becomes
        /// Verified, the status becomes Good, and the change is announced.
        /// </summary>
        public void ActivateDevice()
        {
            EnclosureDeviceModelView parentEnclosureDeviceMV;
            if (DeviceSensorAssociationModelViewCollection.Count != 0)
            {
                parentEnclosureDeviceMV = (EnclosureDeviceModelView)DeviceSensorAssociationModelViewCollection[0].ParentModelView;
            }
            else
            {
                parentEnclosureDeviceMV = (EnclosureDeviceModelView)SensorSensorConnectionAssociationCollection.First(sc=>!sc.AssociatedSensorConnection.ParentModelView.Equals(this.ParentModelView)).AssociatedSensorConnection.ParentModelView;
            }
            SensorModelView.UpdateActivatedSensorCountForEnclosure(parentEnclosureDeviceMV, 1);
            UpdateSerialNumberState(SerialNumberState.Verified);
            DeviceStatus = DeviceActivationStates.Good;
            OnPropertyChanged("IsActivated");
            parentEnclosureDeviceMV.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
        }

        /// <summary>
        /// Reverses ActivateDevice: the enclosure's activated count goes down by one, the serial
        /// state becomes Unknown, the serial number becomes 0 and the status becomes None. A passed
        /// device is used as is unless connection associations exist, in which case the device
        /// found through them is used. With no device found, only the sensor's own state is reset.
        /// </summary>
        public override void DeactivateDevice(EnclosureDeviceModelView enclosureDeviceMV)
        {
            EnclosureDeviceModelView parentEnclosureDeviceMV = enclosureDeviceMV;
            if (enclosureDeviceMV == null && DeviceSensorAssociationModelViewCollection.Count != 0)
            {
                parentEnclosureDeviceMV = (EnclosureDeviceModelView)
                                           DeviceSensorAssociationModelViewCollection[0].ParentModelView;
            }
            else if (SensorSensorConnectionAssociationCollection.Any())
            {
                parentEnclosureDeviceMV = (EnclosureDeviceModelView)SensorSensorConnectionAssociationCollection.First(sc => !sc.AssociatedSensorConnection.ParentModelView.Equals(this.ParentModelView)).AssociatedSensorConnection.ParentModelView;
            }
            if (parentEnclosureDeviceMV != null)
            {
                UpdateActivatedSensorCountForEnclosure(parentEnclosureDeviceMV, -1);
            }
            UpdateSerialNumberState(SerialNumberState.Unknown);
            SerialNumber = 0;
            DeviceStatus = DeviceActivationStates.None;
            OnPropertyChanged("IsActivated");
            if (parentEnclosureDeviceMV != null)
            {
                parentEnclosureDeviceMV.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
            }
        }

        /// <summary>
        /// A control station that has a link node on its controlling processor counts as linked.
        /// Otherwise the sensor needs an assigned connection on a device that is not its own
        /// parent.
        /// </summary>
        private bool IsWirelessSensorAssignedOrLinked()
        {
            if (!(ParentModelView is ControlStationDeviceModelView) || ((ControlStationDeviceModelView)ParentModelView).LinkNodeOnControllingProcessor == null)
            {
                return (SensorConnectionAssignedTo != null && Sensor.ParentAsIDomainObjectId != SensorConnectionAssignedTo.DeviceModelView.Id);
            }
            return true;
        }

        /// <summary>
        /// Decides the live status by checking in this order: not assigned; a control station
        /// parent on a LEAP-capable link node, which follows that station's activation and its
        /// processor's response; a still-unknown activated device on an ELI link; not activated.
        /// Only then is the runtime status of the connection mapped. Passing false skips the check
        /// of the parent device and processor response.
        /// </summary>
        public void UpdateSensorStatus(bool checkParentDeviceStatus = true)
        {
            if (SensorConnectionAssignedTo == null || (SensorTypes.IsWirelessOrRFTemperatureSensor() && !IsWirelessSensorAssignedOrLinked()))
            {
                SensorStatus = SensorStatusEnum.NotAssigned;
                return;
            }

            var controlStationDevice = ParentModelView as ControlStationDeviceModelView;
            // For this path the sensor status follows the control station and its controlling
            // processor. The connection's own runtime status is not consulted.
            if ((controlStationDevice != null) && (controlStationDevice.LinkNodeOnCommunicationsMasterDevice != null) && controlStationDevice.LinkNodeOnControllingProcessor.IsLinkNodeSupportsLEAP())
            {
                var controllingProcessorDevice = controlStationDevice.ControllingProcessor;
                if (controllingProcessorDevice != null)
                {
                    if (!controlStationDevice.IsActivated)
                    {
                        SensorStatus = SensorStatusEnum.NotActivated;
                        return;
                    }
                    SensorStatus = controllingProcessorDevice.ProcessorResponseState == DeviceResponseStateEnum.Good
                    ? SensorStatusEnum.Connected
                    : SensorStatusEnum.NotConnected;
                    return;
                }
            }

            // An activated device on an ELI link whose response state is still Unknown leaves the
            // sensor Unknown, not NotConnected, until the device has responded.
            if ((SensorConnectionAssignedTo.DeviceModelView.LinkNodeOnCommunicationsMasterDevice != null) &&
                (SensorConnectionAssignedTo.DeviceModelView.LinkNodeOnCommunicationsMasterDevice.LinkType == LinkType.BelridorELINetwork) &&
                (SensorConnectionAssignedTo.DeviceModelView.IsActivated) &&
                (SensorConnectionAssignedTo.DeviceModelView.DeviceResponseState == DeviceResponseStateEnum.Unknown))
            {
                SensorStatus = SensorStatusEnum.Unknown;
                return;
            }
            if (!IsAssignedAndActivated)
            {
                Log.LogInformation("SensorModelView | UpdateSensorStatus. Sensor status set to NotActivated in sensorId: {SensorId}", Id);
                SensorStatus = SensorStatusEnum.NotActivated;
                return;
            }

            if (!checkParentDeviceStatus ||
                ((SensorConnectionAssignedTo.DeviceModelView.DeviceResponseState == DeviceResponseStateEnum.Good) &&
                (SensorConnectionAssignedTo.DeviceModelView.ControllingProcessor != null) &&
                (SensorConnectionAssignedTo.DeviceModelView.ControllingProcessor.ResponseReceived == DeviceResponseStateEnum.Good)))
            {
                Log.LogInformation("SensorModelView | UpdateSensorStatus. SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Status: {SensorStatus}, sensorId: {SensorId}, SensorName: {SensorName}", SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Status, Id, Name);
                // Runtime Unknown is shown as NotConnected. Any runtime value not listed leaves
                // SensorStatus as it was.
                switch (SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Status)
                {
                    case RuntimeSensorStatus.Unknown:
                    case RuntimeSensorStatus.NotConnected:
                        SensorStatus = SensorStatusEnum.NotConnected;
                        break;
                    case RuntimeSensorStatus.Connected:
                        SensorStatus = SensorStatusEnum.Connected;
                        break;
                }
            }
            else
            {
                Log.LogInformation("SensorModelView | UpdateSensorStatus. Sensor status set to Not connected in else for sensorId: {SensorId}, SensorConnectionAssignedTo.DeviceModelView.DeviceResponseState: {DeviceResponseState}, checkParentDeviceStatus: {CheckParentDeviceStatus}, SensorName: {SensorName}",
                    Id, SensorConnectionAssignedTo.DeviceModelView.DeviceResponseState, checkParentDeviceStatus, Name);
                SensorStatus = SensorStatusEnum.NotConnected;
            }
        }

        /// <summary>
        /// Unassigns on the domain object, then refreshes the association list on the owning device
        /// model view. An TELNERIA2L_EPS parent also refreshes SelectedPowerSupply, since its power
        /// supply choice depends on the assigned sensors.
        /// </summary>
        public void UnassignDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociationModelView)
        {
            Sensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView.DeviceSensorAssociation);
            deviceSensorAssociationModelView.ParentModelView.OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
            if (ParentModelView is EnclosureDeviceModelView && ((EnclosureDeviceModelView)ParentModelView).EnclosureDeviceType == EnclosureDeviceType.TELNERIA2L_EPS)
            {
                ((EnclosureDeviceModelView)ParentModelView).OnPropertyChanged("SelectedPowerSupply");
            }
        }

        /// <summary>
        /// Unlike the overload with a sort order and the unassign method, this overload does not
        /// refresh SelectedPowerSupply on an TELNERIA2L_EPS parent.
        /// </summary>
        public void AssignDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociationModelView)
        {
            Sensor.AssignDeviceSensorAssociation(deviceSensorAssociationModelView.DeviceSensorAssociation);
            deviceSensorAssociationModelView.ParentModelView.OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
        }

        public void AssignDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociationModelView, int sensorSortOrder)
        {
            Sensor.AssignDeviceSensorAssociation(deviceSensorAssociationModelView.DeviceSensorAssociation, sensorSortOrder);
            deviceSensorAssociationModelView.ParentModelView.OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
            if (ParentModelView is EnclosureDeviceModelView && ((EnclosureDeviceModelView)ParentModelView).EnclosureDeviceType == EnclosureDeviceType.TELNERIA2L_EPS)
            {
                ((EnclosureDeviceModelView)ParentModelView).OnPropertyChanged("SelectedPowerSupply");
            }
        }

        public IList<ModelInfo> LocationCompatiblePowerSupply()
        {
            return Sensor.LocationCompatiblePowerSupply();
        }

        public bool IsWirelessSensor()
        {
            return Sensor.IsWirelessSensor();
        }

        public int DeviceCountAssignedToTelneriaELI
        {
            get
            {
                return Sensor.GetDeviceCountAssignedToTelneriaELI();
            }
        }

        public bool IsWiredSensor()
        {
            return Sensor.IsWiredSensor();
        }

        /// <summary>
        /// Keeps counters in step with the association list. The area count and the link-assignable
        /// count change only when the list goes from empty to one entry or from one entry to empty,
        /// and only when no connection associations already account for the sensor; temperature
        /// sensors always count. The enclosure count changes once per association added or removed.
        /// </summary>
        private void DeviceSensorAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
            RaiseAssignedToPropertyChange();
            EnclosureDeviceModelView enclosureDeviceModelView = null;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Example: a sensor with no connections gets its first association, so the
                    // count is 1, the area count goes up by one and the link-assignable count goes
                    // down by one. A second association leaves both unchanged and only raises the
                    // enclosure count.
                    if (DeviceSensorAssociationModelViewCollection.Count == 1)
                    {
                        if (SensorSensorConnectionAssociationCollection.Count == 0 || SensorInfo.SensorTypes.IsTemperatureSensor())
                        {
                            UpdateAssignedSensorCount(1);
                            if (!IsTelneriaELIDevice())
                            {
                                UpdateLinkAssignableItemsCount(-1);
                            }
                        }
                    }
                    var newDeviceSensorAssociationModelView = e.NewItems[0] as DeviceSensorAssociationModelView;
                    if (newDeviceSensorAssociationModelView != null)
                    {
                        enclosureDeviceModelView = newDeviceSensorAssociationModelView.ParentModelView as EnclosureDeviceModelView;
                        if (enclosureDeviceModelView != null)
                        {
                            SensorModelView.UpdateSensorAssignedCountForEnclosure(enclosureDeviceModelView, 1);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (DeviceSensorAssociationModelViewCollection.Count == 0)
                    {
                        if (SensorSensorConnectionAssociationCollection.Count == 0 || SensorInfo.SensorTypes.IsTemperatureSensor())
                        {
                            UpdateAssignedSensorCount(-1);
                            if (!IsTelneriaELIDevice())
                            {
                                UpdateLinkAssignableItemsCount(1);
                            }
                        }
                    }
                    // Only the first removed item is used, so each notification is expected to
                    // carry a single association. An activated sensor losing an association on an
                    // enclosure device is deactivated against that device.
                    var removedDeviceSensorAssociationModelView = (DeviceSensorAssociationModelView)e.OldItems[0];
                    enclosureDeviceModelView = removedDeviceSensorAssociationModelView.ParentModelView as EnclosureDeviceModelView;
                    if (enclosureDeviceModelView != null)
                    {
                        SensorModelView.UpdateSensorAssignedCountForEnclosure(enclosureDeviceModelView, -1);
                        if (IsActivated)
                        {
                            DeactivateDevice(enclosureDeviceModelView);
                            enclosureDeviceModelView.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
                        }
                    }
                    break;
            }

            // The notifications go only to the enclosure device of the last added or removed
            // association, and only when that parent was an enclosure device model view.
            if (enclosureDeviceModelView != null)
            {
                enclosureDeviceModelView.OnPropertyChanged("WirelessSensorsList");
                enclosureDeviceModelView.RaisePropertyChangeFiredWhenSensorCollectionAssignedOnQSMIsChanged();
            }
        }

        /// <summary>
        /// The base must run first because it sets DomainObject, which Sensor, IsActivated and the
        /// ancestor lookup depend on. ParentModelView must already be set, since its
        /// PropertyChanged event is hooked without a null check.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            this.PropertiesModelView = new DevicePropertiesHelper(this);
            // An activated sensor starts with Good status. An inactive one keeps the field's
            // default value until a later change sets it.
            if (IsActivated)
            {
                DeviceStatus = DeviceActivationStates.Good;
            }

            AssignedLightingLoadCollection.CollectionChanged += AssignedLightingLoadCollection_CollectionChanged;
            ProjectModelView.GetInstance.PropertyChanged += GetProject_PropertyChanged;

            ParentModelView.PropertyChanged += Device_PropertyChanged;
            if (Sensor != null)
            {
                // The remote-area and area hooks are removed again when the sensor is deleted.
                // Both lead to the ControlAreas notification so the control area text is
                // refreshed.
                Sensor.ObservableAssignedRemoteAreaAssociation.CollectionChanged += ObservableAssignedRemoteAreaAssociation_CollectionChanged;
            }
            var curArea = domainObject.GetAncestorObject(ObjectType.Area) as Area;
            if (curArea != null)
            {
                curArea.PropertyChanged += ParentArea_PropertyChanged;

            }
        }

        /// <summary>
        /// Leaves the sensor out of the where-programmed tree only when it sits under a control
        /// station and is either programmable in sensor mode or an occupancy sensor that belongs to
        /// an occupancy group.
        /// </summary>
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            bool isSupportWhereProgramMemberShip = true;
            var occupancySensor = this as OccupancySensorModelView;
            if (IsProgrammableForSensorMode || (occupancySensor != null && occupancySensor.OccupancyGroupModelView != null))
            {
                if (ParentModelView is ControlStationDeviceModelView)
                {
                    isSupportWhereProgramMemberShip = false;
                }
            }

            return isSupportWhereProgramMemberShip;
        }

        private void AssignedLightingLoadCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first old or new item is passed on, cast to IDaylightableModelView. An item
            // that is not daylightable is passed as null.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                DaylightableModelViewExtensionMethods.ResetSelectedRowIndexForAreaAndZone(e.OldItems[0] as IDaylightableModelView);
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                DaylightableModelViewExtensionMethods.ResetSelectedRowIndexForAreaAndZone(e.NewItems[0] as IDaylightableModelView);
            }
        }
        private void GetProject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change of temperature units can change the valid ID range for supply-air
            // temperature sensors, so the ID is checked again.
            if (e.PropertyName == "TemperatureUnits")
            {
                UpdateBACnetIDOfSupplyAirTemperatureSensor();
            }
        }

        private void ParentArea_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The control area text includes the area name, so a rename must refresh it.
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged("ControlAreas");
            }
        }

        private void ObservableAssignedRemoteAreaAssociation_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged("ControlAreas");
        }

        private void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A parent rename changes this sensor's display name. A change to the parent's
            // SensorSettings is passed on as IsDisabledInFixtureSensor.
            if (e.PropertyName == "Name")
                OnPropertyChanged("DisplayName");
            else if (e.PropertyName == "SensorSettings")
                OnPropertyChanged("IsDisabledInFixtureSensor");
        }

        private void UpdateBACnetIDOfSupplyAirTemperatureSensor()
        {
            uint minimum, maximum;
            minimum = maximum = 0;
            // Asks the manager for the current minimum and maximum supply-air sensor IDs, which
            // come back through the ref arguments.
            DomainObjects.BACNetIdManager.GetManager().GetMinMaxBacNetIdForSupplyAirTemperatureSensor(out minimum, out maximum);

            // Example: with a range of 100 to 199, an ID of 250 is outside it, so HasBACNetId is
            // cleared and set again, which runs its setter through both changes.
            if (IsSupplyAirTemperatureSensor && HasBACNetId && (BACNetId < minimum || BACNetId > maximum))
            {
                HasBACNetId = false;
                HasBACNetId = true;
            }
        }

        protected override void DomainObject_PropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "SensorConnectionAssignedTo":

                    // Sensors that belong to a mixed-type ceiling group are left out of the area
                    // counts.
                    if (!IsSensorChildOfCeilingDevice)
                    {
                        AreaModelView area = ParentModelView as AreaModelView;
                        if (ParentModelView is ControlStationDeviceModelView)
                        {
                            // Under a control station the area is taken three levels up. Any other
                            // parent that is not an area gives null and skips the counts.
                            area = ParentModelView.ParentModelView.ParentModelView as AreaModelView;
                        }

                        if (area != null)
                        {
                            if (SensorConnectionAssignedTo != null)
                            {
                                area.AssignedSensorObjectCount++;
                                // Extra counting happens only when the connection is on a
                                // different device from the one holding the sensor, when it is the
                                // only such connection association, and when there are no device
                                // associations. This mirrors the guard in the association handler
                                // so the sensor is counted once.
                                if (!Sensor.SensorConnectionAssignedTo.BelridorParent.Equals(Sensor.BelridorParent))
                                {
                                    if (SensorSensorConnectionAssociationCollection.Where(ssca => !ssca.IsSensorOfSameDeviceAsSensorConnection).Count() == 1
                                        && !DeviceSensorAssociationModelView.Any())
                                    {
                                        area.UpdateAssignedSensorObjectCount();
                                        UpdateLinkAssignableItemsCount(-1);
                                    }
                                }
                            }
                            else
                            {
                                // Clearing the connection lowers the area's count. Unlike
                                // assignment, it does not adjust the link-assignable count here.
                                area.AssignedSensorObjectCount--;
                            }
                        }
                    }
                    OnPropertyChanged("IsIRSensorConnectionAssignedTo");
                    OnPropertyChanged("IsIRSensorConnectedToDigitalBallastInterface");
                    OnPropertyChanged("AssociatedDoor");
                    RaiseAssignedToPropertyChange();
                    break;
                case "BelridorParent":
                    OnPropertyChanged("DisplayName");
                    break;
                case "IsDeleted":
                    // On deletion, the enclosure counts this sensor added through its first device
                    // association are taken back out: always the assigned count, and the activated
                    // count too when the sensor was activated.
                    if (DeviceSensorAssociationModelViewCollection.Count > 0 && DeviceSensorAssociationModelViewCollection[0].ParentModelView is EnclosureDeviceModelView)
                    {
                        var enclosureDeviceModelView = (EnclosureDeviceModelView)DeviceSensorAssociationModelViewCollection[0].ParentModelView;
                        SensorModelView.UpdateSensorAssignedCountForEnclosure(enclosureDeviceModelView, -1);
                        enclosureDeviceModelView.RaisePropertyChangeFiredWhenSensorCollectionAssignedOnQSMIsChanged();
                        if (IsActivated)
                        {
                            SensorModelView.UpdateActivatedSensorCountForEnclosure(enclosureDeviceModelView, -1);
                            enclosureDeviceModelView.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
                        }
                        enclosureDeviceModelView.OnPropertyChanged("WirelessSensorsList");
                    }
                    // Loads on regions where this sensor is Sensor1 are released, then the event
                    // hooks added in InitializeMyself are removed.
                    UnassignLoadsFromAssignedDaylightingRegions();
                    if (Sensor != null)
                    {
                        Sensor.ObservableAssignedRemoteAreaAssociation.CollectionChanged -= ObservableAssignedRemoteAreaAssociation_CollectionChanged;
                    }
                    Area curArea = DomainObject.GetAncestorObject(ObjectType.Area) as Area;
                    if (curArea != null)
                    {
                        curArea.PropertyChanged -= ParentArea_PropertyChanged;
                    }
                    break;
                case "Name":
                    OnPropertyChanged("DisplayName");
                    break;
                case "SerialNumberState":
                    // Only Unknown and Verified are mapped to a device status. Other serial states
                    // leave DeviceStatus unchanged but still raise the IsActivated notification.
                    if (Sensor.SerialNumberState == SerialNumberState.Unknown)
                    {
                        this.DeviceStatus = DeviceActivationStates.None;
                    }
                    else if (Sensor.SerialNumberState == SerialNumberState.Verified)
                    {
                        this.DeviceStatus = DeviceActivationStates.Good;
                    }
                    OnPropertyChanged("IsActivated");
                    break;
                case "ModelInfo":
                    OnPropertyChanged("ModelAppearance");
                    break;
                case "ColorInfo":
                    OnPropertyChanged("BelridorModelNumber");
                    break;
                case "IsFireAlarmInterface":
                    // The notification goes two levels up, so the sensor must have both a parent
                    // and a grandparent model view.
                    this.ParentModelView.ParentModelView.OnPropertyChanged("IsFireAlarmInterface");
                    break;
            }
        }

        /// <summary>
        /// True only when the sensor's own model describes an enclosure of type TELNERIA2L. A model with
        /// no enclosure data gives false.
        /// </summary>
        private bool IsTelneriaELIDevice()
        {
            bool isEli = false;
            if (this.ModelInfo.EnclosureInfo != null)
            {
                if (this.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.TELNERIA2L)
                {
                    isEli = true;
                }
            }
            return isEli;
        }

        private void UnassignLoadsFromAssignedDaylightingRegions()
        {
            // Works on a copy of the collection, since unassigning loads may change the region
            // list while it is being walked.
            foreach (DaylightingRegionModelView assignedDaylightingRegion in new List<DaylightingRegionModelView>(this.AssignedDaylightingRegionsModelViewCollection))
            {
                if (assignedDaylightingRegion.Sensor1.Equals(this))
                {
                    assignedDaylightingRegion.UnassignLoadsOnPrimarySensorUnassign();
                }
            }
        }

        /// <summary>
        /// Temperature sensors apply the passed delta to their own counter. Other sensors ignore
        /// the delta and make the area recount, so the sign passed in does not matter for them.
        /// </summary>
        protected override void UpdateAssignedSensorCount(int count)
        {
            AreaModelView parentAreaMV = GetAncestorObject(ObjectType.Area) as AreaModelView;
            if (SensorInfo.SensorTypes.IsTemperatureSensor())
            {
                parentAreaMV.UpdateAssignedTempSensorCount(count);
            }
            else
            {
                parentAreaMV.UpdateAssignedSensorObjectCount();
            }
        }

        /// <summary>
        /// Counts only enclosure devices that have a controlling processor. The parent must then be
        /// an EnclosureModelView, because the result of the cast is used without a null check.
        /// </summary>
        private static void UpdateSensorAssignedCountForEnclosure(EnclosureDeviceModelView enclosureDeviceMV, int count)
        {
            if (enclosureDeviceMV.ControllingProcessor != null)
            {
                (enclosureDeviceMV.ParentModelView as EnclosureModelView).UpdateTheNumberOfSensorsAssignedOnQSM(count);
            }
        }

        internal override void UpdateAssignedDeviceCount(EnclosureDeviceModelView enclosureDeviceMV, int count)
        {
            UpdateSensorAssignedCountForEnclosure(enclosureDeviceMV, count);
        }

        /// <summary>
        /// Adds to the enclosure's activated count at load time only when the sensor is already
        /// activated, so a reloaded project ends up with the same count that ActivateDevice would
        /// have built.
        /// </summary>
        internal override void UpdateActivatedDeviceCountOnInitialize(EnclosureDeviceModelView enclosureDeviceMV)
        {
            if (IsActivated)
            {
                UpdateActivatedSensorCountForEnclosure(enclosureDeviceMV, 1);
            }
        }

        private static void UpdateActivatedSensorCountForEnclosure(EnclosureDeviceModelView enclosureDeviceMV, int count)
        {
            if (enclosureDeviceMV.ControllingProcessor != null)
            {
                (enclosureDeviceMV.ParentModelView as EnclosureModelView).UpdateTheNumberOfSensorsActivatedOnQSM(count);
            }
        }

        /// <summary>
        /// Only three exact sensor types in the system type tested here change the QS
        /// link-assignable count, and SHADOW_SENSOR changes the power panel count. Any other sensor
        /// leaves both counts unchanged.
        /// </summary>
        protected override void UpdateLinkAssignableItemsCount(int count)
        {
            AreaModelView parentAreaMV = GetAncestorObject(ObjectType.Area) as AreaModelView;

            if (ModelInfo.SystemTypes == SystemTypes.QuantumControlSystem
                    && (SensorInfo.SensorTypes == SensorTypes.Pico ||
                    SensorInfo.SensorTypes == SensorTypes.InfraRedOccupancySensor ||
                    SensorInfo.SensorTypes == SensorTypes.INFRARED_VACANCY_SENSOR))
            {
                parentAreaMV.UpdateLinkAssignableQSObjectCount(count);
            }
            else if (SensorInfo.SensorTypes == SensorTypes.SHADOW_SENSOR)
            {
                parentAreaMV.UpdateLinkAssignablePowerPanelObjectCount(count);
            }

        }

        public override bool IsProgrammableDevice
        {
            // Exact match, so only wired daylight sensors are programmable. HasProgrammableDevices
            // below follows this value.
            get { return SensorInfo.SensorTypes == SensorTypes.WIRED_DAYLIGHT_SENSOR; }
        }

        public ObservableCollection<DomainObjectModelViewBase> ProgrammableDeviceModelViewCollection
        {
            get
            {
                if (programmableDevice == null)
                {
                    programmableDevice = new ObservableCollection<DomainObjectModelViewBase>();
                    // The collection is built once with this model view as its only member and is
                    // returned unchanged afterward.
                    programmableDevice.Add(this);
                }
                return programmableDevice;
            }
        }

        public bool HasProgrammableDevices
        {
            get { return IsProgrammableDevice; }
        }

        public override bool IsQSInfraredEyeSensor
        {
            get
            {
                var controlStationDeviceMV = ParentModelView as ControlStationDeviceModelView;
                // True only under a control station whose device class equals the infrared eye
                // class, compared after casting between the two enum types.
                return (controlStationDeviceMV != null) &&
                       (controlStationDeviceMV.DeviceClassType ==
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.QSIREye);
            }
        }

        public void UpdateSerialNumberState(SerialNumberState newSerialNumberState)
        {
            SerialNumberState = newSerialNumberState;
        }

        /// <summary>
        /// Humidity is checked before occupancy, and anything else gets the base model view, so a
        /// more specific sensor type must be tested before its more general one.
        /// </summary>
        public static SensorModelView GetSensorModelViewFromCache(Sensor sensor)
        {
            if (sensor is HumiditySensor)
            {
                return ModelViewCache.GetModelView<HumiditySensorModelView>(sensor);
            }
            else if (sensor is OccupancySensor)
            {
                return ModelViewCache.GetModelView<OccupancySensorModelView>(sensor);
            }
            return ModelViewCache.GetModelView<SensorModelView>(sensor);
        }
        public static IEnumerable<SensorModelView> FilterOutSensorsTypes(IEnumerable<SensorModelView> sensorList)
        {
            // The filter runs lazily when enumerated. It drops sensors whose ModelInfo has the
            // IsPico flag, partition sensors, and sensors whose type is exactly WALL_STATION.
            return sensorList.Where(
                                        sensorModelView =>
                                            !sensorModelView.ModelInfo.IsPico &&
                                            !sensorModelView.SensorTypes.IsPartitionSensor() &&
                                            (sensorModelView.SensorTypes != SensorTypes.WallStation)
                                    );
        }

        public void AssignRemoteAreaAssociation(Area area)
        {
            // Does nothing when Sensor is null. The resulting list change reaches the view through
            // the remote-area hook as a ControlAreas notification.
            Sensor?.AssignRemoteAreaAssociation(area);
        }

        public void UnassignRemoteAreaAssociation(Area area)
        {
            Sensor?.UnassignRemoteAreaAssociation(area);
        }

        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD()
        {
            // Occupancy sensors go through the occupancy group of their parent area. Every other
            // sensor needs an associated door, since it is used without a null check.
            if (Sensor.IsOccupancySensor)
            {
                return ParentArea.OccupancyGroupAssignedTo.GetRentableSpacesToDisableGPD();
            }
            return Sensor.AssociatedDoor.GetRentableSpacesToDisableGPD();
        }


        #endregion
    }
}
