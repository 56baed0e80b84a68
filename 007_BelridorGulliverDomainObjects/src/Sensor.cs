/*
 * Models one sensor in a lighting-control project as a persistent domain object. It is loaded from
 * project database rows through a shared object cache and written back through an IWriter. It
 * holds lazily fetched links to its sensor connection, device sensor associations, link
 * associations, daylighting regions, IR control group, power supply output, time clock settings
 * and remote areas. Property changes go through SetPropertyInternal, which runs the business rules
 * registered in the static constructor before any field changes, then raises change events and
 * marks the object dirty. Assigning or unassigning the sensor on a connection drives the power
 * supply logic, which creates, reuses, repacks or deletes power-supplying enclosure devices from
 * sensor counts on the parent device. Copy and paste use the clipboard cache, which maps each
 * copied object to its pasted copy, to rebuild associations on the pasted sensor.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Globalization;
    using System.Linq;
    using FeatureFlagServiceProvider;
    using Infrastructure;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CachingFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.Configuration;
    using Infrastructure.DatabaseFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.DomainObjectFramework.Compiler;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.GuiFramework;
    using Infrastructure.I18N;
    using Infrastructure.ReferenceLazyLoad;
    using Infrastructure.RuntimeDomainObjectFramework;
    using InfoObjects.ModelInfo;
    using InfoObjects.ReferenceInfo.Enums;
    using BusinessRules;
    using CoreInfrastructure;
    using Commands;
    using InfoObjects.ReferenceInfo;
    using PCDesigner.DatabaseAccessServices;
    using Preferences;
    using RuntimeDomainObjects;
    using ModelInfo = InfoObjects.ModelInfo;

    /// <summary>
    /// This is the Sensor class representing the SENSORS table in the lutrondB
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1506:AvoidExcessiveClassCoupling", Justification = "Yes but managable")]
    public class Sensor : SensorBase, IAssociationObject<Sensor, IRControlGroup>, IAssociationObject<Sensor, PowerSupplyOutput>, IConnectable, IConnectableOwner, IObjectActivationState, IActivatableObject, IRemoteAreaControllable, IInstanceDataProvider<SensorInstanceData>
    {
        // Declarations
        private CalibrationSingleChild calibrationSingleChild;
        /// <summary>
        /// Stays null until DaylightingRegionsAssignedTo is first read.
        /// FetchDaylightingRegionsForThisSensor then fills it from the database, and
        /// AddAssignedDaylightingRegion and RemoveAssignedDaylightingRegion keep it in step after
        /// that.
        /// </summary>
        private List<DaylightingRegion> daylightingRegionsAssignedTo;
        /// <summary>
        /// Null while the sensor has no IR control group. A database row with IRControlGroupID
        /// creates it with IRControlGroup.Fetch as its loader. LazyLoadedIRControlGroupAssignedTo
        /// creates it around an instance on the first assignment.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, IRControlGroup> irControlGroupAssignedTo;
        /// <summary>
        /// Created and fetched on first use of ChildButtonGroups. SetModelInfo empties it and may
        /// refill it from the new model's button group infos.
        /// </summary>
        private ButtonGroupList childButtonGroups;
        /// <summary>
        /// Serial Number of the device
        /// </summary>
        protected uint serialNumber;
        /// <summary>
        /// State of the serialnumber
        /// </summary>
        protected SerialNumberState serialNumberState;
        /// <summary>
        /// Invalid value for serial number.
        /// </summary>
        public const uint InvalidSerialNumberValue = 0;

        /// <summary>
        /// Only the fallback value for UseRecessedMountingBracket and UseLensMaskingKit. When a
        /// sensor template is found, both getters read the template instead, and the setters swap
        /// templates rather than writing these fields.
        /// </summary>
        private bool useRecessedMountingBracket;
        private bool useLensMaskingKit;
        /// <summary>
        /// Created by CreateeDeviceSensorAssociationList with a fetch callback. That happens either
        /// on first use or straight after a database load.
        /// </summary>
        private AssociationList<DeviceSensorAssociation, Sensor> associatedDeviceSensorAssociations;
        private AssociationList<SensorLinkAssociation, Sensor> assignedSensorLinkAssociations;

        /// <summary>
        /// The one line note property name
        /// </summary>
        private const string OneLineNoteProperty = "OneLineNote";

        /// <summary>
        /// The object activation state name
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";

        /// <summary>
        /// Uses the same lazy pattern as the IR control group reference. A
        /// PowerSupplyOutputAssignedToID in the row fills it with PowerSupplyOutput.Fetch as the
        /// loader.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput> powerSupplyOutputAssignedTo;
        /// <summary>
        /// Cached colour. The ColorInfo getter fills it on first read from the template or from the
        /// model's default colour. After that the getter returns it as it is, and only the setter
        /// changes it.
        /// </summary>
        private ColorInfo colorInfo;
        /// <summary>
        /// Built once, on the first read of RuntimeDomainObject, and reused for the life of this
        /// instance.
        /// </summary>
        private SensorRuntimeDomainObject runtimeSensor;
        private ObjectActivationState objectActivationState;
        private QuickTestStatus quickTestDeviceStatus;
        private QuickTestInputStringType inputReceived;
        /// <summary>
        /// Three-state value. Null is loaded and written as it is, so a sensor with no answer stays
        /// distinct from an explicit false.
        /// </summary>
        private bool? isFireAlarmInterface;
        /// <summary>
        /// Holds the areas this sensor controls besides its own. When it is empty, GetControlAreas
        /// falls back to the sensor's own ancestor area.
        /// </summary>
        private RemoteAreaAssociationList childRemoteAreaAssociationList;

        // String key in Static Constructor
        static Sensor()
        {
            // Each rule is registered once for the type when the class is first used. Each call
            // pairs a rule with Sensor and with either a property name or a command type such as
            // AssignItemCommand, MoveChildCommand or DeleteCommand, plus an I18N string key.
            BusinessRules.SensorNameUniqueAtSameLevel.Create(typeof(Sensor), "Name", I18NStringKey.Cannot_Rename_Sensor_0_Name_Already_Exists_At_Same_Area_Level);
            BusinessRules.LUTELICompatibleDeviceRule.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.Assignment_not_Allowed_LUTELI_Sensors_Can_Be_Assigned_to_LuTELI_Enabled_Devices_Only);
            BusinessRules.LUTELICompatibleDeviceRule.Create(typeof(Sensor), "IsFireAlarmInterface", I18NStringKey.Cannot_Set_Fire_Alarm_Interface_LUTELI_Sensor_Not_Assigned_To_LUTELI_Enabled_Device);
            BusinessRules.IsSensorCompatibleToNonEcoDevice.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.AssignmentNotAllowed_Sensor_Swatches_or_Controllers_Cannot_Support_Series_Sensors_or_EyeSensors);
            BusinessRules.SerialNumberUniqueForSensorsRule.Create(typeof(Sensor), "SerialNumber", I18NStringKey.Cannot_RenamewarningParam1_warningParam2_SerialNumber_AlreadyExistsForSensorList);
            BusinessRules.CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(Sensor), "ModelInfo", I18NStringKey.Cannot_Change_Selected_Item_as_Different_SensorConnections_Getting_Assigned_to_Power_Supplying_Device);
            BusinessRules.PhotoCellCompatibleWithDevice.Create(typeof(Sensor), "ModelInfo", I18NStringKey.Cannot_Change_Selected_Item_as_Different_SensorConnections_Getting_Assigned_to_Power_Supplying_Device);
            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Sensor), "ModelInfo", I18NStringKey.Cannot_change_to_selected_item_as_occupanc_or_vacancy_Sensors_are_assigned_on_link_Please_select_different_item);
            BusinessRules.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(Sensor), "ModelInfo", I18NStringKey.Cannot_Change_Selected_Item_as_Different_SensorConnections_Getting_Assigned_to_Power_Supplying_Device);
            BusinessRules.WirelessSensorCanBeAssignedToDevice.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Assignment_Not_Allowed_Wireless_Only_Sensors_Can_Only_Be_Assigned_To_RadioRa2_Devices);
            BusinessRules.SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Assignment_Not_Allowed_Wireless_Only_Sensors_Can_Only_Be_Assigned_To_RadioRa2_Devices);
            BusinessRules.SensorAssignmentToHVACController.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Assignment_Not_Allowed_WiredOnly_WiredWireless_or_OR_Sensors_Cannot_Be_Assigned_To_Resident_HVAC_Controller);
            BusinessRules.MaxAllowedRFTempSensorOnOneLinkRule.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.RadioRA2_Maximum_of_5_RadioPowr_Savr_Thermostatss_with_Remote_Temp_Sensors_can_be_Assigned_to_same_RadioRa2_Device);
            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.OblaniaSensorMaximumExceededOnLink);
            BusinessRules.MaxDaylightSensorsOnDevice.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.MaximumAssignableDaylightSensorsExceeded);
            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.MaximumAssignableDaylightSensorsOnLinkExceeded);
            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.MaximumAssignableOccVacSensorsExceeded);
            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.SensorRS232_TypeCannotAssignOnLink);
            BusinessRules.NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.SensorRS232_TypeCannotAssignOnLink);
            BusinessRules.MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.MaximumAssignableTelneriaELISensorsExceeded);
            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.SensorNotSupportedOnLink);
            BusinessRules.TimeClockVerificationSettingsAssignedToCompatibleSensor.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.Cannot_Change_Selected_Item_Sensor_Should_Be_MyRoom_Door_Sensor);
            BusinessRules.SerialNumberUniqueForDevicesRule.Create(typeof(Sensor), "SerialNumber", I18NStringKey.Cannot_RenamewarningParam1_warningParam2_SerialNumber_AlreadyExistsForSensorList);
            // The pattern accepts zero to fifty characters. Because '.' does not match a line
            // break, a note containing one fails as well. The Notes rule below limits length
            // through NotesMaxLength instead of a pattern.
            BusinessRules.StringValidationRules.Create(typeof(Sensor), OneLineNoteProperty, I18NStringKey.Value_Is_Too_Long_No_More_Than_0_Characters_Permitted, "^.{0,50}$");
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Cannot_Assign_Device_As_Another_Device_Already_Belongs_To_Another_Single_Room_Link);

            BusinessRules.OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Sensor), typeof(AssignItemCommand), I18NStringKey.Cannot_Assign_SensorAsOutputAndInputsFCShouldBeInSameArea);
            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Assignment_not_Allowed_This_address_already_Taken);
            BusinessRules.ValidateObjectActivationState.Create(typeof(Sensor), ObjectActivationStatePropertyName, I18NStringKey.Setting_State_Is_Disabled_Due_To_Object_Being_Load_Shed);
            // Registered with the type alone, so it carries no property name, command type or
            // string key.
            BusinessRules.SensorShouldHaveShadeGroupAssigned.Create(typeof(Sensor));
            BusinessRules.SerialNumberUniqueForSensorsRule.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.Cannot_RenamewarningParam1_warningParam2_SerialNumber_AlreadyExistsForSensorList);
            BusinessRules.StringValidationRules.Create(typeof(Sensor), "Notes", I18NStringKey.Notes_Value_Is_Too_Long_No_More_Than_0_Characters_Permitted, NotesMaxLength);
            // Takes no arguments at all, unlike every other registration here.
            BusinessRules.SensorSpanningAcrossMultipleSystems.Create();
            BusinessRules.CanAssociateDeviceToArea.Create(typeof(MoveChildCommand), typeof(Sensor), I18NStringKey.Cannot_Associate_0_To_Area_Only_1_Supports_AGL_In_Classic);
            BusinessRules.CanAssociateDeviceToArea.Create(typeof(AddNewRemoteAreaDomainObjectAssociationCommand), typeof(Sensor), I18NStringKey.Cannot_Associate_0_To_Area_Only_1_Supports_AGL_In_Classic);
            BusinessRules.Evaluator.CannotAssignTelneriaELIOnViveAndESNSameTime.Create(typeof(AssignItemCommand), typeof(Sensor), I18NStringKey.MaximumAssignableTelneriaELISensorsExceeded);
            // Ties this rule to DeleteCommand, so deleting a sensor is checked against it.
            BusinessRules.VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(Sensor), I18NStringKey.Delete_Action_Will_Disable_Daylighting);
        }

        /// <summary>
        /// Initializes a new instance of the Sensor class.
        /// </summary>
        protected Sensor()
            : base()
        {
            // The parameterless constructor serves database loading and FetchSensor. It sets only
            // the object type and creates no calibration child. A loaded sensor gets its
            // calibration through LoadChildInternal or through the fetch inside
            // CalibrationSingleChild.
            this.ObjectType = ObjectType.Sensor;
        }

        /// <summary>
        /// Loading stores an empty string here whenever the column is null or empty.
        /// WriteProperties also writes an empty string in that case.
        /// </summary>
        private string oneLineNote = String.Empty;

        /// <summary>
        /// Initializes a new instance of the Sensor class.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="modelInfo">The modelnumber</param>
        /// <param name="sensorNumber">sensorNunber</param>
        /// <param name="belridorParent">id of the parent</param>
        private Sensor(string name, ModelInfo.ModelInfo modelInfo, uint sensorNumber, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Sensor, name, belridorParent, modelInfo, sensorNumber)
        {
            // New sensors get a calibration child at once, but only for temperature sensor types.
            // SetCalibrationObject reads SensorInfo, so it must run after the base constructor has
            // stored the model and the sensor number.
            this.SetCalibrationObject();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sensor"/> class.
        /// </summary>
        /// <param name="objectType">Object Type.</param>
        /// <param name="name">Name.</param>
        /// <param name="modelInfo">Model Info.</param>
        /// <param name="sensorNumber">Sensor Number.</param>
        /// <param name="belridorParent">Parent.</param>
        protected Sensor(ObjectType objectType, string name, ModelInfo.ModelInfo modelInfo, uint sensorNumber, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent, modelInfo, sensorNumber)
        {
            // Gives subclasses that pass their own object type the same calibration setup.
            this.SetCalibrationObject();
        }

        /// <summary>
        /// Gets or sets QuickTest device test result.
        /// </summary>
        /// <value>Quick test result</value>
        public QuickTestStatus QuickTestDeviceStatus
        {
            get
            {
                return this.quickTestDeviceStatus;
            }

            set
            {
                // Only a real change raises the event and marks the object dirty, so assigning the
                // same status does not cause a save.
                if (this.quickTestDeviceStatus != value)
                {
                    this.quickTestDeviceStatus = value;
                    RaisePropertyChangeAndMarkDirty("QuickTestDeviceStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets Quick test additional informatioin
        /// </summary>
        /// <value>Quick test additional information</value>
        public QuickTestInputStringType InputReceived
        {
            get
            {
                return this.inputReceived;
            }

            set
            {
                // Same change guard as QuickTestDeviceStatus: an unchanged value raises no event
                // and leaves the object clean.
                if (this.inputReceived != value)
                {
                    this.inputReceived = value;
                    RaisePropertyChangeAndMarkDirty("InputReceived");
                }
            }
        }

        private CalibrationSingleChild CalibrationSingleChild
        {
            get
            {
                // Created and fetched on the first access, so a stored calibration is loaded only
                // when something asks for it.
                if (this.calibrationSingleChild == null)
                {
                    this.calibrationSingleChild = new CalibrationSingleChild(this, "Calibration");
                    this.calibrationSingleChild.Fetch();
                }
                return this.calibrationSingleChild;
            }
        }

        /// <summary>
        /// Gets or sets calibration value
        /// </summary>
        public Calibration Calibration
        {
            get
            {
                return this.CalibrationSingleChild.Value;
            }
            // The setter is internal, so code outside the assembly can read the calibration but
            // not replace it. Only a different value marks the sensor dirty.
            internal set
            {
                if (this.CalibrationSingleChild.Value != value)
                {
                    this.CalibrationSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("Calibration");
                }
            }
        }

        /// <summary>
        /// Get or set Sensor Color for that sensor
        /// </summary>
        public override ColorInfo ColorInfo
        {
            get
            {
                // Resolution order is the cached value, then the template's ColorInfo parameter,
                // then the model's default colour. Example: with no template and available colours
                // with sort orders 3 and 1, the colour with sort order 1 is returned. The result
                // is cached, so the lookup runs once.
                if (this.colorInfo != null)
                {
                    return this.colorInfo;
                }
                if (this.AssociatedTemplate != null)
                {
                    this.colorInfo = this.AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo);
                }
                if (this.colorInfo == null)
                {
                    this.colorInfo = this.GetDefaultColor();
                }
                return this.colorInfo;
            }

            set
            {
                // Goes through SetProperty so that the ColorInfo case in SetPropertyInternal can
                // move the sensor to an updated template as well as set the cached field.
                this.SetProperty("ColorInfo", value);
            }
        }

        /// <summary>
        /// Gets if sensor calls for door object assigned to it
        /// </summary>
        public bool DoesSupportDoorObject
        {
            get
            {
                // True only when the configured product type is ProductType.MyRoom and the sensor
                // is a CCI sensor with the door mounting type.
                return GulliverConfiguration.Instance.ProductType == ProductType.MyRoom && this.IsMyRoomDoorSensor;
            }
        }

        /// <summary>
        /// Gets ion of the associated CCI sensor connection
        /// </summary>
        public Door AssociatedDoor
        {
            get
            {
                // Returns null unless the sensor supports a door object and is assigned to a
                // contact closure input connection. Doors of the parent area are searched first,
                // skipping deleted ones and taking the lowest Id when several match the
                // connection's Id. Only when none matches there does it ask
                // Door.GetDoorsForCciSensorConnection and take the first result.
                Door associatedDoor = null;
                if (this.DoesSupportDoorObject)
                {
                    var sensorConnection = this.SensorConnectionAssignedTo as ContactClosureInputSensorConnection;
                    if (sensorConnection != null)
                    {
                        uint cciId = sensorConnection.Id;
                        associatedDoor = (this.BelridorParent as Area)?.ObservableDoors?.Where(areaDoor => { return !areaDoor.IsDeleted && areaDoor.AssociatedCCISensorConnectionID == cciId; }).OrderBy(areaDoor => { return areaDoor.Id; }).FirstOrDefault();
                        if (associatedDoor == null)
                        {
                            associatedDoor = Door.GetDoorsForCciSensorConnection(cciId).FirstOrDefault();
                        }
                    }
                }
                return associatedDoor;
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly
        /// added RF shadow sensor.
        /// </summary>
        public override bool IsShadowSensor
        {
            get
            {
                // This is an equality test, not a flag test. A type value that combines
                // ShadowOccupancySensor with any other flag is therefore not treated as a shadow
                // sensor here.
                return (SensorTypes.ShadowOccupancySensor == SensorInfo.SensorTypes) ? true : false;
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is first sensor in the sensor group 
        /// </summary>
        public bool IsPrimarySensor
        {
            get
            {
                // A sensor outside a sensor group always counts as primary.
                bool primary = true;
                var sensorGroup = this.BelridorParent as SensorGroup;
                if (sensorGroup != null)
                {
                    // Looks up this sensor's own SensorInfo among the group model's member infos.
                    // First throws InvalidOperationException if no member matches, so a sensor
                    // parented by a group must match one of that group's members.
                    primary = sensorGroup.ModelInfo.SensorGroupInfo.SensorGroupMemberInfos.First(x => x.SensorInfo.Equals(this.SensorInfo)).IsPrimarySensor;
                }
                return primary;
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is one of two daylightSensors assigned to a device.
        /// </summary>
        public override bool IsDaylightSensor
        {
            get
            {
                // Tests the Daylight and OutdoorDaylight bits separately, so either one is enough.
                // Shadow sensors are ruled out first.
                return (!this.IsShadowSensor && ((this.SensorInfo.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel || (this.SensorInfo.SensorTypes & SensorTypes.OutdoorDaylight) == SensorTypes.OutdoorDaylight));
            }
        }

        /// <summary>
        /// When this property returns true represents newly added Room Temp Sensor or Supply Air Temperature sensor
        /// </summary>
        public override bool IsSupplyAirTemperatureSensor
        {
            get
            {
                // Two independent cases make this true. One is a remote temperature sensor wired
                // to a third-party device whose manufacturer type is LowVoltageSavrHVAC. The other
                // is a remote temperature sensor placed directly in an area. Any other sensor type
                // returns false.
                bool isSupplyAirTempSensor = false;

                if (this.SensorConnectionAssignedTo != null)
                {
                    ThirdPartyDevice thirdPartyDevice = this.SensorConnectionAssignedTo.BelridorParent as ThirdPartyDevice;

                    if (this.SensorTypes == SensorTypes.RemoteTemperature && thirdPartyDevice != null && thirdPartyDevice.ManufacturerType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.LowVoltageSavrHVAC)
                    {
                        isSupplyAirTempSensor = true;
                    }
                }
                if (this.SensorTypes == SensorTypes.RemoteTemperature && this.BelridorParent is Area)
                {
                    isSupplyAirTempSensor = true;
                }
                return isSupplyAirTempSensor;
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly added third party OCC sensor connected to THIRD-PARTY INTERFACE 3 or THIRD-PARTY INTERFACE 3 RJ12
        /// </summary>
        public override bool IsThirdPartyOccSensor
        {
            get
            {
                if (this.IsOccVacSensor)
                {
                    // Only occupancy or vacancy sensors are checked. Any one family category of
                    // ThirdPartyInterface3 on the model is enough.
                    return this.ModelInfo.FamilyCategoryInfoList.Any(familyCategoryInfo => { return familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.ThirdPartyInterface3; });
                }
                return false;
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly added Occ/Vac sensor.
        /// </summary>
        public override bool IsOccVacSensor
        {
            get
            {
                return this.SensorInfo.SensorTypes.IsOccVacSensor();
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly added occupancy sensor.
        /// </summary>
        public override bool IsOccupancySensor
        {
            get
            {
                return this.SensorInfo.SensorTypes.IsOccupancySensor();
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly added vacancy sensor.
        /// </summary>
        public override bool IsVacancySensor
        {
            get
            {
                return this.SensorInfo.SensorTypes.IsVacancySensor();
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is a newly added Outdoor Photo Cell CC-I Sensor
        /// </summary>
        public override bool IsOutdoorPhotoCellSensor
        {
            get
            {
                // Any CCI sensor type counts, so this is also true for the door sensors that
                // IsMyRoomDoorSensor picks out.
                return this.SensorInfo.SensorTypes.IsCCISensor();
            }
        }

        /// <summary>
        /// Gets a value indicating whether My Room Door Sensor
        /// </summary>
        public override bool IsMyRoomDoorSensor
        {
            get
            {
                return (this.SensorInfo.SensorTypes.IsCCISensor() && this.SensorInfo.SensorMountingType == SensorMountingType.MyRoomDoor);
            }
        }

        /// <summary>
        /// When this property returns true represents sensor is not participating in 
        /// daylighting, like daylight sensor which is assigned on device.
        /// </summary>
        public override bool IsDaylightSensorNotParticipatingInDaylighting
        {
            get
            {
                // True only for a daylight sensor whose own parent is not a control station device
                // of the front panel wallstation class, but whose assigned connection belongs to
                // one. A daylight sensor sitting directly on such a panel returns false.
                if (this.IsDaylightSensor)
                {
                    var ControlStationDevice = this.BelridorParent as ControlStationDevice;
                    if (ControlStationDevice == null || ControlStationDevice.DeviceClassType != DeviceClassType.HwqsFrontPanelLca3HwqsLcWallstationPanel)
                    {
                        ControlStationDevice = this.SensorConnectionAssignedTo?.BelridorParent as ControlStationDevice;
                        if (ControlStationDevice != null && ControlStationDevice.DeviceClassType == DeviceClassType.HwqsFrontPanelLca3HwqsLcWallstationPanel)
                        {
                            return true;
                        }

                    }
                }
                return false;
            }
        }

        private IRControlGroup LazyLoadedIRControlGroupAssignedTo
        {
            // Returns null while no lazy reference exists.
            get
            {
                if (this.irControlGroupAssignedTo != null)
                {
                    return this.irControlGroupAssignedTo.Value;
                }
                return null;
            }
            // Updates the existing lazy reference if there is one, or wraps the instance in a new
            // one. A loaded id-only reference is therefore kept and only its value changes.
            set
            {
                if (this.irControlGroupAssignedTo != null)
                {
                    this.irControlGroupAssignedTo.Value = value;
                }
                else
                {
                    this.irControlGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, IRControlGroup>(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the object activation state
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get
            {
                return this.objectActivationState;
            }
            set
            {
                // Routed through SetProperty so the rules registered under this property name are
                // checked before the state changes.
                this.SetProperty(ObjectActivationStatePropertyName, value);
            }
        }

        private PowerSupplyOutput LazyLoadedPowerSupplyOutputAssignedTo
        {
            // Same lazy read and write pattern as the IR control group reference, applied to the
            // power supply output.
            get
            {
                if (this.powerSupplyOutputAssignedTo != null)
                {
                    return this.powerSupplyOutputAssignedTo.Value;
                }
                return null;
            }
            set
            {
                if (this.powerSupplyOutputAssignedTo != null)
                {
                    this.powerSupplyOutputAssignedTo.Value = value;
                }
                else
                {
                    this.powerSupplyOutputAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput>(value);
                }
            }
        }

        /// <summary>
        /// Gets the PowerSupplyOutput assigned to sensor
        /// </summary>
        public PowerSupplyOutput PowerSupplyOutputAssignedTo
        {
            // Read-only here. The value changes only through the association callbacks handed out
            // by SetAssociationCallback.
            get { return this.LazyLoadedPowerSupplyOutputAssignedTo; }
        }

        /// <summary>
        /// Gets an displayString
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The label depends on placement. For a sensor on a control station device,
                // thermostat classes give the station name, the localized 'for' string and the
                // sensor name. Keypad and IO device classes give the station name, separator and
                // device name. A station with several devices gives its name with the device's
                // one-based position, for example 'Lobby(2)' for SortOrder 1. A single-device
                // station gives its name alone.
                if (this.BelridorParent is ControlStationDevice &&
                    this.BelridorParent.BelridorParent is ControlStation)
                {
                    ControlStationDevice childDevice = this.BelridorParent as ControlStationDevice;
                    ControlStation parentDevice = childDevice.BelridorParent as ControlStation;

                    if (childDevice.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                    {
                        return String.Format("{0} {1} {2}", parentDevice.Name, VisualIdManager.GetManager().GetString(I18NStringKey.for_String), this.Name);
                    }
                    else if (childDevice.DeviceClassType.IsPICOKeypad() || childDevice.DeviceClassType == DeviceClassType.HwqsIoDevice)
                    {
                        return parentDevice.Name + PathProvider.Separator + childDevice.Name;
                    }
                    else if (parentDevice.GetControlStationDevices().Count > 1)
                    {
                        return this.BelridorParent.BelridorParent.Name + "(" +
                        (this.BelridorParent.SortOrder + 1).ToString() + ")";
                    }
                    else
                    {
                        return this.BelridorParent.BelridorParent.Name;
                    }
                }
                else if (this.BelridorParent is ThirdPartyDevice)
                {
                    ThirdPartyDevice thirdPartyDevice = this.BelridorParent as ThirdPartyDevice;
                    if (thirdPartyDevice.IsResidentialHVAC)
                    {
                        return String.Format("{0} {1} {2}", thirdPartyDevice.BelridorParent.Name, VisualIdManager.GetManager().GetString(I18NStringKey.for_String), this.Name);
                    }
                }
                else if (this.BelridorParent is SensorGroup && !((SensorGroup)this.BelridorParent).HasSecondarySensor)
                {
                    return this.BelridorParent.Name + " - " + (SortOrder + 1).ToString(CultureInfo.CurrentCulture);
                }
                else if (this.IsSupplyAirTemperatureSensor && this.SensorConnectionAssignedTo != null)
                {
                    ThirdPartyDevice thirdPartyDevice = this.SensorConnectionAssignedTo.BelridorParent as ThirdPartyDevice;
                    if (thirdPartyDevice != null && thirdPartyDevice.LinkNodeOnCommunicationsMasterDevice.BelridorParent is ControlStationDevice)
                    {
                        var csDevice = thirdPartyDevice.LinkNodeOnCommunicationsMasterDevice.BelridorParent as ControlStationDevice;
                        return string.Format("{0} {1}", csDevice.BelridorParent.Name, this.name);
                    }
                    else
                    {
                        return this.name;
                    }
                }
                // Every other placement, including a third-party parent that is not residential
                // HVAC, uses the raw name field.
                return this.name;
            }
        }

        /// <summary>
        /// Gets the full path excluding the root area and processor system name
        /// Used in grafsys to check the conflicting files in both LW and LWF
        /// </summary>
        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                string tempfullpath = string.Empty;

                // Sensors inside a sensor group, control station device or enclosure device return
                // their parent's path unchanged. They therefore share the path of the device they
                // belong to rather than adding their own name.
                if (this.BelridorParent.ObjectType == ObjectType.SensorGroup || this.BelridorParent.ObjectType == ObjectType.ControlStationDevice || this.BelridorParent.ObjectType == ObjectType.EnclosureDevice)
                {
                    tempfullpath = ((ProjectDomainObjectBase)this.BelridorParent).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
                }
                else
                {
                    tempfullpath = base.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
                }
                return tempfullpath;
            }
        }

        /// <summary>
        /// Returns a list of child button groups
        /// </summary>
        /// <returns>Child button group ReadOnlyCollection.</returns>
        public ReadOnlyCollection<ButtonGroup> GetChildButtonGroups()
        {
            // ChildButtonGroups is fetched on first use, so this may query the database.
            return this.ChildButtonGroups.GetContents();
        }

        /// <summary>
        /// Gets associated DeviceSensorAssociation
        /// </summary>
        /// <returns>Returns associated deviceSensorAssociation</returns>
        public ReadOnlyCollection<DeviceSensorAssociation> GetAssignedDeviceSensorAssociation()
        {
            // The association list is created lazily and fills itself through its fetch callback,
            // so this may query the database.
            return this.AssociatedDeviceSensorAssociations.GetContents();
        }

        /// <summary>
        /// Gets associated DeviceSensorAssociation
        /// </summary>
        /// <returns>Returns associated deviceSensorAssociation</returns>
        public BelridorObservableReadOnlyCollection<DeviceSensorAssociation> ObservableAssignedDeviceSensorAssociation
        {
            get
            {
                return this.AssociatedDeviceSensorAssociations.GetObservableContents();
            }
        }

        private ButtonGroupList ChildButtonGroups
        {
            get
            {
                // Built and fetched once, on the first access.
                if (this.childButtonGroups == null)
                {
                    this.childButtonGroups = new ButtonGroupList(this, "ChildButtonGroups");
                    this.childButtonGroups.Fetch();
                }
                return this.childButtonGroups;
            }
        }

        /// <summary>
        /// Gets or ModelInfo of underlying Sensor
        /// </summary>
        public SensorInfo SensorInfo
        {
            get
            {
                // SensorInfo is chosen from the model by sensorNumber, so it is null when no model
                // is set. Members such as SensorTypes, IsRelay and the Is...Sensor checks read it
                // without a null test, so they expect a model.
                if (this.ModelInfo != null)
                {
                    return this.ModelInfo.GetSensorInfo(this.sensorNumber);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets SensorType associated with this sensor.
        /// </summary>
        public override SensorTypes SensorTypes
        {
            get
            {
                return this.SensorInfo.SensorTypes;
            }
        }

        /// <summary>
        /// Gets value to check whether or not the sensor is relay or non relay
        /// </summary>
        public override bool IsRelay
        {
            get
            {
                return this.SensorInfo.IsRelay;
            }
        }

        /// <summary>
        /// Gets the Sensor Number
        /// </summary>
        public uint SensorNumber
        {
            get
            {
                return this.sensorNumber;
            }
        }

        /// <summary>
        /// Gets assigned the Connection
        /// </summary>
        public SensorConnection SensorConnectionAssignedTo
        {
            get
            {
                // Only the first connection association is used, even when there are several. The
                // result is null when there are none.
                return (this.ChildSensorSensorConnectionAssociations.Count != 0) ? this.ChildSensorSensorConnectionAssociations.FirstOrDefault().AssociatedSensorConnection : null;
            }
        }

        /// <summary>
        /// Gets a list of assigned daylightingRegions
        /// </summary>
        public override ReadOnlyCollection<DaylightingRegion> DaylightingRegionsAssignedTo
        {
            get
            {
                // Loaded from the database on the first read.
                if (this.daylightingRegionsAssignedTo == null)
                {
                    this.FetchDaylightingRegionsForThisSensor();
                }

                return this.daylightingRegionsAssignedTo.AsReadOnly();
            }
        }

        private BelridorObservableReadOnlyCollection<DaylightingRegion> observableDaylightingRegionsAssignedTo;

        /// <summary>
        /// Gets a list of assigned daylightingRegions
        /// </summary>
        public BelridorObservableReadOnlyCollection<DaylightingRegion> ObservableDaylightingRegionsAssignedTo
        {
            get
            {
                if (this.observableDaylightingRegionsAssignedTo == null)
                {
                    // Built once, on the first read, from a ToList copy of
                    // DaylightingRegionsAssignedTo. That read also runs the database fetch if it
                    // has not run yet.
                    this.observableDaylightingRegionsAssignedTo = new BelridorObservableReadOnlyCollection<DaylightingRegion>(this.DaylightingRegionsAssignedTo.ToList(), this, "DaylightingRegionsAssignedTo");
                }
                return this.observableDaylightingRegionsAssignedTo;
            }
        }

        /// <summary>
        /// Gets sensor associated with the IR Control Group
        /// </summary>
        public IRControlGroup IRControlGroupAssignedTo
        {
            get { return this.LazyLoadedIRControlGroupAssignedTo; }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>Returns the serial number. (32 bit unsigned integer)</value>
        public virtual uint SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                // Routed through SetPropertyInternal so the serial number uniqueness rules run. A
                // sensor on a PicoSensorConnection also copies the number to its parent control
                // station device there.
                this.SetPropertyInternal("SerialNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the state of the serialNumber
        /// </summary>
        public SerialNumberState SerialNumberState
        {
            get
            {
                return this.serialNumberState;
            }
            set
            {
                // Unlike SerialNumber, this setter writes the field directly and runs no business
                // rule. The SerialNumberState case in SetPropertyInternal calls this setter after
                // its validation.
                if (this.serialNumberState != value)
                {
                    this.serialNumberState = value;
                    RaisePropertyChangeAndMarkDirty("SerialNumberState");
                }
            }
        }

        /// <summary>
        /// Overriden property which returns the runtime object for Sensor.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created once and reused, so every caller gets the same runtime object.
                if (this.runtimeSensor == null)
                {
                    this.runtimeSensor = new SensorRuntimeDomainObject(this);
                }

                return this.runtimeSensor;
            }
        }

        /// <summary>
        /// Gets associated sensorConnection runtime object
        /// </summary>
        public IRuntimeDomainObject SensorConnectionRuntimeDomainObject
        {
            get
            {
                // Null when the sensor has no connection; otherwise the connection's own runtime
                // object.
                return (this.SensorConnectionAssignedTo != null) ? this.SensorConnectionAssignedTo.RuntimeDomainObject : null;
            }
        }

        private AssociationList<DeviceSensorAssociation, Sensor> AssociatedDeviceSensorAssociations
        {
            get
            {
                // Created on demand when no database load has created it already.
                if (this.associatedDeviceSensorAssociations == null)
                {
                    this.CreateeDeviceSensorAssociationList();
                }

                return this.associatedDeviceSensorAssociations;
            }
        }

        #region Recessed Mounting Bracket

        /// <summary>
        /// Gets or sets UseRecessedMountingBracket.
        /// </summary>
        public override bool UseRecessedMountingBracket
        {
            get
            {
                // The template value wins over the stored field whenever a sensor template is
                // found, so the field matters only for sensors without a template.
                bool hasRecessedMountingBracket = this.useRecessedMountingBracket;

                if (this.AssociatedSensorDeviceTemplate != null)
                {
                    hasRecessedMountingBracket = this.AssociatedSensorDeviceTemplate.GetProperty<bool>(Parameter.UseRecessedMountingBracket);
                }

                return hasRecessedMountingBracket;
            }

            set
            {
                this.SetProperty("UseRecessedMountingBracket", value);
            }
        }

        #endregion

        #region lensmasking kit 
        /// <summary>
        /// Gets or sets UseLensMaskingKit.
        /// </summary>
        public override bool UseLensMaskingKit
        {
            get
            {
                // Same template-first rule as UseRecessedMountingBracket.
                bool hasUseLensMaskingKit = this.useLensMaskingKit;

                if (this.AssociatedSensorDeviceTemplate != null)
                {
                    hasUseLensMaskingKit = this.AssociatedSensorDeviceTemplate.GetProperty<bool>(Parameter.UseLensMaskingKit);
                }

                return hasUseLensMaskingKit;
            }

            set
            {
                this.SetProperty("UseLensMaskingKit", value);
            }
        }

        /// <summary>
        /// OneLineStatement
        /// </summary>
        public string OneLineNote
        {
            get
            {
                return this.oneLineNote;
            }

            set
            {
                this.SetProperty(OneLineNoteProperty, value);
            }
        }

        private IList<ModelInfo.ModelInfo> sensorSpecificPowerSupplies;

        /// <summary>
        /// SensorSpecificPowerSupplies
        /// </summary>
        public IList<ModelInfo.ModelInfo> SensorSpecificPowerSupplies
        {
            get
            {
                // Computed from the model on the first read and reused by the power supply
                // selection below.
                if (this.sensorSpecificPowerSupplies == null)
                {
                    this.sensorSpecificPowerSupplies = this.ModelInfo.GetSensorSpecificPlugInPowerSupplies();
                }

                return this.sensorSpecificPowerSupplies;
            }
        }

        /// <summary>
        /// Capacity of one power supply output for partition sensors. The partition repacking below
        /// counts free slots against this number.
        /// </summary>
        const int maxPartitionSensorsCountOnPowerSupply = 5;
        #endregion

        /// <summary>
        /// Get timeclock settings for sensor
        /// </summary>
        /// <returns>timeclock settings</returns>
        public TimeClockVerificationSettings GetAssignedTimeClockVerificationSettings()
        {
            // The association is created, and for a saved sensor read from the database, on the
            // first access. The result is null when no settings are assigned.
            return AssignedTimeClockVerificationRef.AssociationItem;
        }

        /// <summary>
        /// True if the Sensor is shadow ot not
        /// </summary>
        public override bool IsShadowSensorAssignedOnQSLink
        {
            get
            {
                if (this.IsShadowSensor)
                {
                    // For a shadow sensor this is true if any device sensor association's
                    // communications master device has a controlling processor. Otherwise it is
                    // true if any assigned connection's parent enclosure device has one. Any other
                    // sensor returns false.
                    return (this.ObservableAssignedDeviceSensorAssociation.Count > 0 && this.ObservableAssignedDeviceSensorAssociation.Any(sensorAssociation => sensorAssociation.CommunicationsMasterDevice.ControllingProcessor != null)) ?
                              true : (this.ObservableChildSensorSensorConnectionAssociation.Count > 0
                              && this.ObservableChildSensorSensorConnectionAssociation.Any(association => association.AssociatedSensorConnection != null && (association.AssociatedSensorConnection.BelridorParent as EnclosureDevice).CommunicationsMasterDevice.ControllingProcessor != null));
                }
                return false;
            }
        }

        /// <summary>
        /// True if sensor is in-frared eye sensor
        /// </summary>
        public override bool IsQSInfraredEyeSensor
        {
            get
            {
                return this.IsSensorAnIREye();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is activated.This is to determine whether the serial number is verified.
        /// Hence if true, we can send the serial number to the Engraver
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Only the Verified state counts as activated.
                if (this.SerialNumberState == SerialNumberState.Verified)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets available colorgroups list of this sensor
        /// </summary>
        public override ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
        {
            get
            {
                return this.SensorInfo.AvailableColorGroups;
            }
        }

        /// <summary>
        /// Gets available colors list of this sensor
        /// </summary>
        public override ReadOnlyCollection<ColorInfo> AvailableColors
        {
            get
            {
                return this.SensorInfo.AvailableColors;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Or not sensor is Assigned on the SensorConnection Parent.
        /// </summary>
        public bool IsAssignedOnParentConnection
        {
            get
            {
                // True for a sensor that is not an RF occupancy/vacancy or RF daylight type and
                // whose assigned connection belongs to the sensor's own parent. CanConnectOnCanvas
                // uses this to keep such sensors off canvas connections.
                return (this.SensorConnectionAssignedTo != null && !this.SensorInfo.SensorTypes.IsRFOccVacSensorType() && !this.SensorInfo.SensorTypes.IsRFDayLightSensor() && this.SensorConnectionAssignedTo.BelridorParent.Equals(this.BelridorParent));
            }
        }

        /// <summary>
        /// Gets a value indicating whether Or not sensor is disabled on EvoFIT enclosure.
        /// </summary>
        public bool IsDisabledInFixtureSensor
        {
            get
            {
                // Only sensors inside an enclosure device can be disabled this way. Missing
                // current sensor settings count as not disabled.
                var EnclosureDevice = this.BelridorParent as EnclosureDevice;
                if (EnclosureDevice != null && (EnclosureDevice.GetCurrentSensorSettings()?.SensorModeType == SensorModeType.Disabled))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets if sensor can be assigned with other multiple sensors on same sensor Connection
        /// For now allowing only IR EYES and None in Sensors type
        /// </summary>
        public bool CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton
        {
            get
            {
                // First needs an IR eye or time clock override flag, or room for a power supply
                // according to CanAssignMoreSensor. Then SensorInfo must allow sharing, and the
                // model's first family category must not be ThirdPartyInterface3. That index means
                // FamilyCategoryInfoList must not be empty.
                if ((this.SensorTypes & SensorTypes.IREye) > 0 || (this.SensorTypes & SensorTypes.TimeClockOverride) > 0 || this.CanAssignMoreSensor())
                {
                    return this.SensorInfo.CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton && !(this.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.ThirdPartyInterface3) ? true : false;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets whether the sensor is a fire alarm interface
        /// </summary>
        public bool? IsFireAlarmInterface
        {
            get
            {
                return this.isFireAlarmInterface;
            }
            set
            {
                // The equality check runs before SetPropertyInternal, so assigning the current
                // value skips validation entirely.
                if (this.isFireAlarmInterface != value)
                {
                    this.SetPropertyInternal("IsFireAlarmInterface", value);
                }
            }
        }

        private DeviceTemplateReadOnly AssociatedSensorDeviceTemplate
        {
            get
            {
                // Prefers the parent control station device's template when it is a
                // SensorDeviceTemplate, and otherwise uses the sensor's own template. The lens
                // masking and mounting bracket members read and swap templates through this
                // choice.
                DeviceTemplateReadOnly associateSensorTemplate = this.AssociatedTemplate;
                if (this.BelridorParent.ObjectType == ObjectType.ControlStationDevice)
                {
                    DeviceTemplateReadOnly belridorParentTemplate = ((ControlStationDevice)this.BelridorParent).AssociatedTemplate;
                    if (belridorParentTemplate is SensorDeviceTemplate)
                    {
                        associateSensorTemplate = belridorParentTemplate;
                    }
                }
                return associateSensorTemplate;
            }
        }

        /// <summary>
        /// Built on the first read of AvailableSensorObjectTypes and reused afterwards.
        /// </summary>
        private static List<ObjectType> sensorObjectTypes;

        /// <summary>
        /// Gets available sensor object type list.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableSensorObjectTypes
        {
            get
            {
                // These are the three object types stored as sensors. FetchInternal checks the
                // delete manager and the cache under all three, so an instance of a subclass is
                // found whichever type it is stored under.
                if (sensorObjectTypes == null)
                {
                    sensorObjectTypes = new List<ObjectType>();
                    sensorObjectTypes.Add(ObjectType.Sensor);
                    sensorObjectTypes.Add(ObjectType.HumiditySensor);
                    sensorObjectTypes.Add(ObjectType.OccupancySensor);
                }

                return sensorObjectTypes.AsReadOnly();
            }
        }

        #region Static Members

        /// <summary>
        /// Fetches or Reads the Sensor data from the database and creates an instance of the Sensor class from the data
        /// This function checks if the reader is null. This reader if not null contains the information that we need to
        /// read from the database. If null we need to fetch the needed information from the database
        /// </summary>
        /// <param name="id">Unique id into table</param>
        /// <param name="reader">
        /// Reader to be used, if null fetches data from db
        /// </param>
        /// <returns>
        /// A fully loaded Sensor class or null if not in db 
        /// </returns>
        private static Sensor FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Returns null for an id the delete manager holds under any sensor type, so a deleted
            // sensor is not brought back from the cache or the database.
            var deletedSensorObjectTypes = AvailableSensorObjectTypes.ToArray();
            if (DeleteManager.IsContained(deletedSensorObjectTypes, id))
            {
                return null;
            }

            // A cache hit returns the existing instance without reading anything. Otherwise the
            // sensor comes from the given reader, or, when there is no reader, from a fresh
            // sel_Sensor query, which gives null when no row exists.
            Sensor sensor = Cache.GetCache().Get(deletedSensorObjectTypes, id) as Sensor;

            if (sensor == null)
            {
                sensor = new Sensor();
                if (reader == null)
                {
                    sensor = DBFetch(id);
                }
                else
                {
                    sensor = FetchSensor(reader);
                }
            }

            // Initialize and return 
            return ValidateAndReturn(sensor);
        }

        /// <summary>
        /// Gets sensor type from the DB
        /// </summary>
        /// <param name="reader">Data reader</param>
        /// <returns>Sensor object</returns>
        private static Sensor FetchSensor(IBelridorDataReader reader)
        {
            // The ObjectType column picks the class, so humidity and occupancy rows become
            // HumiditySensor and OccupancySensor instances. Any other value gives a plain Sensor.
            var objectType = (ObjectType)(int)reader.GetUInt32("ObjectType");
            Sensor sensor = null;
            switch (objectType)
            {
                case ObjectType.HumiditySensor:
                    sensor = new HumiditySensor();
                    break;
                case ObjectType.OccupancySensor:
                    sensor = new OccupancySensor();
                    break;
                default:
                    sensor = new Sensor();
                    break;
            }

            sensor.InitializeFromDatabase(reader);
            return sensor;
        }

        /// <summary>
        /// Creates a new Sensor object.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="modelInfo">ModelInfo</param>
        /// <param name="sensorNumber">SensorNumber</param>
        /// <param name="belridorParent">BelridorParent</param>
        /// <returns>New Sensor object.</returns>
        internal static Sensor Create(string name, ModelInfo.ModelInfo modelInfo, uint sensorNumber, ProjectDomainObjectBase belridorParent)
        {
            // Goes through the private constructor, which also creates a calibration child for
            // temperature sensors.
            return new Sensor(name, modelInfo, sensorNumber, belridorParent);
        }

        /// <summary>
        /// Gets a new instance of the class from the reader
        /// </summary>
        /// <param name="reader">Instance of the reader containing the data</param>
        /// <returns>New instance of the class</returns>
        internal static Sensor CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads only the SensorID column here, so the delete and cache checks in FetchInternal
            // can run before the rest of the row is used.
            return FetchInternal(GetSensorIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the class instance from the database given unique db id
        /// </summary>
        /// <param name="id">Unique db id into table</param>
        /// <returns>A fully loaded class</returns>
        public static Sensor Fetch(uint id)
        {
            return FetchInternal(id, null);
        }


        /// <summary>
        /// This function reads the unique db id from reader
        /// </summary>
        /// <param name="reader">Reads the id from this reader</param>
        /// <returns>The unique db id</returns>
        public static uint GetSensorIdFromReader(IBelridorDataReader reader)
        {
            // .Value throws InvalidOperationException when SensorID is null, so every reader
            // passed here must carry a SensorID.
            return reader.GetUInt32("SensorID").Value;
        }
        #endregion

        #region CompositePattern Method Overrides

        /// <summary>
        /// Loads the child in our instance
        /// </summary>
        /// <param name="child">Child to be loaded</param>
        internal override void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Routes loaded children into their own collections through LoadItem rather than
            // AssignItem, so loading is not treated as a new assignment. Child types not handled
            // here go to the base class.
            switch (child.ObjectType)
            {
                case ObjectType.DeviceSensorAssociation:
                    AssociatedDeviceSensorAssociations.LoadItem((DeviceSensorAssociation)child);
                    break;
                case ObjectType.TimeClockVerificationSettings:
                    AssignedTimeClockVerificationRef.LoadItem((TimeClockVerificationSettings)child);
                    break;
                case ObjectType.SensorLinkAssociation:
                    AssignedSensorLinkAssociations.LoadItem((SensorLinkAssociation)child);
                    break;
                default:
                    base.LoadItemInternal(child);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Create the member of the DeviceSensorAssociation
        /// </summary>
        private void CreateeDeviceSensorAssociationList()
        {
            // The list gets FetchDeviceSensorAssociationForThisSensor as its fetch callback, so it
            // can read stored associations from the database when it needs them.
            this.associatedDeviceSensorAssociations = new AssociationList<DeviceSensorAssociation, Sensor>(this, "DeviceSensorAssociation", this.FetchDeviceSensorAssociationForThisSensor);
        }

        /// <summary>
        /// Get the DeviceSensorAssociation for this sensor
        /// </summary>
        private void FetchDeviceSensorAssociationForThisSensor()
        {
            // Loading must not look like an edit. Events are suppressed, and if the sensor was
            // clean before, it is marked clean again afterwards. The earlier suppress value is
            // restored rather than reset to false. New sensors skip the query because nothing is
            // stored for them yet.
            bool wasDirty = false;
            bool initalSuppressValue = this.SuppressEvent;
            wasDirty = IsDirty;
            this.SuppressEvent = true;
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceSensorAssnsInSensor"))
                {
                    provider.Add("@InpSensorID", this.id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        DeviceSensorAssociation dsa = DeviceSensorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        // A null result from the cache lookup is skipped.
                        if (dsa != null)
                        {
                            this.LoadItemInternal(dsa);
                        }
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }
            SuppressEvent = initalSuppressValue;
        }

        /// <summary>
        /// Fetches the data from the DB given a unique dbId.
        /// </summary>
        /// <param name="id">The unique dbId</param>
        /// <returns>A new Sensor from the db or null</returns>
        private static Sensor DBFetch(uint id)
        {
            Sensor sensor = null;
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Sensor"))
            {
                provider.Add("@InpSensorID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    sensor = FetchSensor(reader);
                }

            }
            return sensor;
        }

        /// <summary>
        /// Reads the data from the IBelridorDataReader and initializes the class object data
        /// </summary>
        /// <param name="reader">To read the data from</param>
        protected override void InitializeSpecificPropertiesFromDatabase(IBelridorDataReader reader)
        {
            // Reads the row into fields directly, bypassing the setters, so no business rule runs
            // and no change event is raised during the load.
            this.id = GetSensorIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            // SensorNumber keeps its current value when the column is null.
            if (null != reader.GetUInt32("SensorNumber"))
            {
                this.sensorNumber = reader.GetNotNullUInt32("SensorNumber");
            }
            this.serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");
            // The serial number is stored as a string and converted with Convert.ToUInt32. It is
            // read only when the state is not Unknown; an Unknown state gives
            // InvalidSerialNumberValue.
            if (this.serialNumberState != SerialNumberState.Unknown)
            {
                this.serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"));
            }
            else
            {
                this.serialNumber = Sensor.InvalidSerialNumberValue;
            }
            isFireAlarmInterface = reader.GetNullableBool("IsFireAlarmInterface");
            this.useLensMaskingKit = reader.GetBool("UseLensMaskingKit");
            this.useRecessedMountingBracket = reader.GetBool("UseRecessedMountingBracket");
            // Referenced objects are not fetched now. A lazy reference stores the id with a fetch
            // method and loads the object on first use. ColorInfo, by contrast, is fetched at
            // once.
            if (reader.GetInt32("IRControlGroupID") != null)
            {
                this.irControlGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, IRControlGroup>(reader.GetNotNullUInt32("IRControlGroupID"), IRControlGroup.Fetch);
            }
            if (reader.GetUInt32("PowerSupplyOutputAssignedToID") != null)
            {
                this.powerSupplyOutputAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput>(reader.GetNotNullUInt32("PowerSupplyOutputAssignedToID"), PowerSupplyOutput.Fetch);
            }
            if (reader.GetUInt32("ColorInfoId") != null)
            {
                this.colorInfo = ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoId"));
            }
            if (!String.IsNullOrEmpty(reader.GetString(OneLineNoteProperty)))
            {
                this.oneLineNote = reader.GetNotNullString(OneLineNoteProperty);
            }
            else
            {
                this.oneLineNote = String.Empty;
            }
            this.notes = reader.GetString("Notes");
            if (this.notes == null)
            {
                this.notes = string.Empty;
            }
            this.objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            this.quickTestDeviceStatus = (QuickTestStatus)reader.GetInt16("QuickTestStatus");
            this.inputReceived = (QuickTestInputStringType)reader.GetByte("InputReceived");
            // MarkOld and the cache add run after every field is set, so later FetchInternal calls
            // for this id get this fully loaded instance. The device sensor association list is
            // created last.
            MarkOld();
            Cache.GetCache().Add(this);
            this.CreateeDeviceSensorAssociationList();
        }

        /// <summary>
        /// Deletes itself from the persistence layer
        /// </summary>
        protected override void DeleteInternal()
        {
            // A snapshot is taken so the loop does not walk the live collection while deleting
            // from it.
            List<ShadeGroupSensorAssociation> assignedSensorAssociations = new List<ShadeGroupSensorAssociation>();
            assignedSensorAssociations.AddRange(this.ShadeGroupSensorAssociations.GetContents());

            foreach (ShadeGroupSensorAssociation shadeGroupSensorAssociation in assignedSensorAssociations)
            {
                shadeGroupSensorAssociation.Delete();
            }

            if (this.GetAssignedTimeClockVerificationSettings() != null)
            {
                this.GetAssignedTimeClockVerificationSettings().Delete();
            }

            // The connection is captured up front so it is still at hand for
            // UpdateSensorConnection after the base delete.
            var sensorConnection = this.SensorConnectionAssignedTo;
            // Releasing the supply may delete the power-supplying enclosure device or repack
            // partition sensors, as UnassignAndRemovePowerSupplyAssociatedWithSensor decides.
            if (this.PowerSupplyOutputAssignedTo != null)
                UnassignAndRemovePowerSupplyAssociatedWithSensor(sensorConnection);

            // If this is the last occupancy or vacancy sensor in its area and the product type
            // supports the occupancy programming update, the area's occupancy programming is
            // deleted too. The count of 1 includes this sensor itself.
            var area = this.GetAncestor() as Area;
            if (this.SensorInfo != null && this.IsOccVacSensor
                && area.GetAllOccVaccSensors().Count == 1
                && GulliverConfiguration.Instance.ProductType.SupportsOccupancyProgrammingUpdate())
            {
                area.OccupancyGroupAssignedTo.DeleteOccupancyProgramming();
            }

            // The template stops listing this sensor as one of its users before the sensor is
            // removed.
            if (this.AssociatedTemplate != null)
            {
                this.AssociatedTemplate.UnassignTemplateUser(this);
            }

            base.DeleteInternal();
            if (sensorConnection != null)
            {
                sensorConnection.UpdateSensorConnection();
            }
        }

        /// <summary>
        /// Make sure the children get deleted
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Button groups, calibration and remote area associations are owned by the sensor.
            // They are removed before the base class deletes its own descendants.
            this.ChildButtonGroups.DeleteAll();
            CalibrationSingleChild.Clear();
            this.ChildRemoteAreaAssociationList.DeleteAll();
            base.DeleteDescendants();
        }

        /// <summary>
        /// Clone Associations
        /// </summary>
        internal override void CloneAssociations()
        {
            // Remote area associations are cloned only for outdoor photocell sensors, and only
            // while a canvas or classic area paste is running.
            if (PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress() && this.IsOutdoorPhotoCellSensor)
            {
                this.ChildRemoteAreaAssociationList.CloneAssociations();
            }

            base.CloneAssociations();
            // The clipboard cache maps each copied object to its pasted copy. When this sensor has
            // a copy, its device sensor and shade group associations are rebuilt on that copy.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                Sensor pastedSensor = (Sensor)ClipboardContext.Instance.Cache[this];
                this.CloneDeviceSensorAssociationsForNewSensor(pastedSensor);
                this.CloneShadeGroupSensorAssociation(pastedSensor);
            }
        }

        /// <summary>
        /// Method that returns a bool if the underlying sensor is a
        /// clone of the one passed in the parameters.
        /// </summary>
        /// <param name="cloneDomainObject">The sensor to be checked with.</param>
        /// <returns>True if it is a clone; False otherwise.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            Sensor sensor = (Sensor)cloneDomainObject;
            // Only the serial number state and, when this sensor has one, the calibration are
            // compared here.
            if (this.SerialNumberState != sensor.SerialNumberState) { return false; }
            if (this.Calibration != null && !this.Calibration.IsCloneOf(sensor.Calibration)) { return false; }

            return true;
        }

        /// <summary>
        /// Method that copies the properties that belongs to SingleChild  
        /// of this class, into target passed.
        /// </summary>
        /// <param name="target">Object into which to copy properties into.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Most values go through the public setters, so rules and template updates run on the
            // target. isFireAlarmInterface is written straight to the field, so on the target it
            // skips its rules and raises no change event.
            base.CopySingleChildPropertyInternal(target);
            Sensor sensor = (Sensor)target;
            sensor.SortOrder = this.SortOrder;
            sensor.UseRecessedMountingBracket = this.UseRecessedMountingBracket;
            sensor.UseLensMaskingKit = this.UseLensMaskingKit;
            sensor.ColorInfo = this.ColorInfo;
            sensor.OneLineNote = this.OneLineNote;
            sensor.isFireAlarmInterface = this.isFireAlarmInterface;
            sensor.Notes = this.Notes;

            if (this.Calibration != null)
            {
                // When this sensor has a calibration, the target must already have one; it
                // receives the values rather than being replaced.
                this.Calibration.CopySingleChildProperty(sensor.Calibration);
            }
        }

        /// <summary>
        /// ValidateModelInfo method. 
        /// </summary>
        /// <param name="modelInfo">ModelInfo to be validated</param>
        protected override void ValidateModelInfo(ModelInfo.ModelInfo modelInfo)
        {
            // A null model is accepted. A model with no sensor info is rejected, because
            // SensorInfo and SetModelInfo need at least one entry.
            if (modelInfo != null && modelInfo.SensorInfoList.Count == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Model_Number_0_Has_No_Sensor_Info, modelInfo.BelridorModelNumberBase);
            }
        }

        /// <summary>
        /// modifies the sensor connection during copy paste
        /// </summary>
        /// <param name="sensorConn">sensorConn</param>
        internal void CloneWiredInputsAssociation(SensorConnection sensorConn)
        {
            // Only wired sensors clone the connection's associations. Wireless sensors do nothing
            // here and go through CloneWirelessInputsAssociation instead.
            if (this.IsWiredSensor())
            {
                sensorConn.CloneAssociations();
            }
        }

        /// <summary>
        /// Rebuilds the WirelessInputsAssociation.
        /// </summary>
        internal void CloneWirelessInputsAssociation()
        {
            if (this.IsWirelessSensor())
            {
                CloneAssociations();
            }
        }

        /// <summary>
        /// clones device sensor associations during macoro copy and paste.
        /// </summary>
        /// <param name="newPastedSensor">new pasted sensor.</param>
        internal void CloneDeviceSensorAssociationsForNewSensor(Sensor newPastedSensor)
        {
            // Iterates a copy of the assigned associations. Each association that was copied is
            // assigned to the pasted sensor with the sensor sort order taken from the copied
            // association, unless the pasted sensor already has it.
            foreach (DeviceSensorAssociation dsa in this.GetAssignedDeviceSensorAssociation().ToList())
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(dsa))
                {
                    DeviceSensorAssociation clonedDeviceSsensorAssociation = (DeviceSensorAssociation)ClipboardContext.Instance.Cache[dsa];
                    if (!newPastedSensor.GetAssignedDeviceSensorAssociation().Contains(clonedDeviceSsensorAssociation))
                    {
                        try
                        {
                            newPastedSensor.AssignDeviceSensorAssociation(clonedDeviceSsensorAssociation, dsa.SensorSortOrder);
                        }
                        catch (PreValidationException pve)
                        {
                            // A rejected assignment is reported against the pasted sensor's
                            // graphical object, and the loop moves on to the next association.
                            HandleCopyPasteException(pve, newPastedSensor.GetAssignedGraphicalObject());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// paste wireless Inputs for macro association.
        /// </summary>
        /// <param name="parent">new parent.</param>
        /// <returns>DomainObjectBase.</returns>
        internal DomainObjectBase PasteWirelessInputsIn(DomainObjectBase parent)
        {
            // Returns null for a sensor that is not wireless, so wired and wireless inputs can be
            // pasted in separate passes.
            if (this.IsWirelessSensor())
            {
                return this.PasteIn(parent);
            }

            return null;
        }

        /// <summary>
        /// Paste Wirec input in macro.
        /// </summary>
        /// <param name="parent">new parent.</param>
        /// <returns>DomainObjectBase.</returns>
        internal DomainObjectBase PasteWiredInputsIn(DomainObjectBase parent)
        {
            if (this.IsWiredSensor())
            {
                return this.PasteIn(parent);
            }
            return null;
        }

        /// <summary>
        /// Sets the value of the property and returns the old value of the property
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Proposed Value of the property</param>
        /// <returns>Old value of the proeprty</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules run first, for every property name, before any field is touched.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "SerialNumber":
                    oldValue = this.SerialNumber;
                    // Values are compared after conversion to uint, so any numeric type is
                    // accepted. On a PicoSensorConnection with a control station device parent,
                    // the parent's serial number is set to the same value.
                    if (this.serialNumber != Convert.ToUInt32(propertyValue))
                    {
                        this.serialNumber = Convert.ToUInt32(propertyValue);
                        if (this.SensorConnectionAssignedTo is PicoSensorConnection)
                        {
                            var ControlStationDevice = this.BelridorParent as ControlStationDevice;
                            if (ControlStationDevice != null)
                            {
                                ControlStationDevice.SerialNumber = Convert.ToUInt32(propertyValue);
                            }
                        }

                        RaisePropertyChangeAndMarkDirty("SerialNumber");
                    }
                    break;

                case "SerialNumberState":
                    oldValue = this.SerialNumberState;
                    // Delegates to the property setter, which raises its own change event only
                    // when the state differs.
                    this.SerialNumberState = (SerialNumberState)propertyValue;
                    break;

                case "UseLensMaskingKit":
                    oldValue = this.UseLensMaskingKit;
                    bool useLensMaskingKit = (bool)(propertyValue);
                    if (this.UseLensMaskingKit != useLensMaskingKit)
                    {
                        // With a sensor template, the change is made by fetching the template that
                        // has this parameter changed and assigning it, because the getter reads
                        // the template. Without a template, the plain field is set.
                        if (this.AssociatedSensorDeviceTemplate != null)
                        {
                            DeviceTemplateReadOnly newTemplateReadOnly = DeviceTemplateFactory.Instance.GetTemplate(this.AssociatedSensorDeviceTemplate.GetParameters(Parameter.UseLensMaskingKit, propertyValue));
                            AssignTemplate(newTemplateReadOnly);
                        }
                        else
                        {
                            this.useLensMaskingKit = useLensMaskingKit;
                        }
                        RaisePropertyChangeAndMarkDirty("UseLensMaskingKit");
                    }
                    break;

                case "UseRecessedMountingBracket":

                    oldValue = this.UseRecessedMountingBracket;
                    bool useRecessedMountingBracket = (bool)(propertyValue);
                    if (this.UseRecessedMountingBracket != useRecessedMountingBracket)
                    {
                        // Same template-or-field choice as the lens masking kit case.
                        if (this.AssociatedSensorDeviceTemplate != null)
                        {
                            DeviceTemplateReadOnly newTemplateReadOnly = DeviceTemplateFactory.Instance.GetTemplate(this.AssociatedSensorDeviceTemplate.GetParameters(Parameter.UseRecessedMountingBracket, propertyValue));
                            AssignTemplate(newTemplateReadOnly);
                        }
                        else
                        {
                            this.useRecessedMountingBracket = useRecessedMountingBracket;
                        }
                        RaisePropertyChangeAndMarkDirty("UseRecessedMountingBracket");
                    }
                    break;
                case "ColorInfo":
                    oldValue = this.ColorInfo;
                    // #77731 2014/Jul/31
                    if (this.AssociatedTemplate != null && this.AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) != propertyValue)
                    {
                        this.AssignUpdatedTemplate(this, Parameter.ColorInfo, propertyValue);
                    }
                    if (oldValue != propertyValue)
                    {
                        this.colorInfo = (ColorInfo)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ColorInfo");
                    }
                    break;
                case OneLineNoteProperty:
                    oldValue = this.oneLineNote;
                    // A real change raises the event; the 50-character rule was already checked by
                    // PreValidate above.
                    if (this.oneLineNote != (string)propertyValue)
                    {
                        this.oneLineNote = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty(OneLineNoteProperty);
                    }
                    break;
                case ObjectActivationStatePropertyName:
                    oldValue = this.ObjectActivationState;
                    ObjectActivationState objectActivationState = (ObjectActivationState)propertyValue;
                    // Only a changed state raises the event and marks the object dirty.
                    if (this.ObjectActivationState != objectActivationState)
                    {
                        this.objectActivationState = objectActivationState;
                        RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                    }
                    break;
                case "IsFireAlarmInterface":
                    oldValue = this.IsFireAlarmInterface;
                    bool? value = (bool?)propertyValue;
                    // The equality check on bool? treats null as its own value, so switching
                    // between null and false counts as a change.
                    if (this.isFireAlarmInterface != value)
                    {
                        this.isFireAlarmInterface = (bool?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IsFireAlarmInterface");
                    }
                    break;
                default:
                    // Any other name is handled by the base class, which supplies the old value
                    // returned.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// SetModelInfo method
        /// </summary>
        /// <param name="modelInfo">ModelInfo to be set for this sensor</param>
        protected override void SetModelInfo(ModelInfo.ModelInfo modelInfo)
        {
            // Order matters. The new model is checked first, then the old model's button groups
            // are deleted while that model is still set, then the base swaps the model. The sensor
            // number becomes the first SensorInfo of the new model. New button groups are created
            // only when the sensor sits directly in an area.
            this.ValidateModelInfo(modelInfo);
            if (this.ModelInfo != null)
            {
                this.ChildButtonGroups.DeleteAll();
            }
            base.SetModelInfo(modelInfo);
            if (this.ModelInfo != null)
            {
                this.sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
                if (this.BelridorParent.ObjectType == ObjectType.Area)
                {
                    foreach (ButtonGroupInfo buttonInfo in this.ModelInfo.ButtonGroupInfoList)
                    {
                        this.ChildButtonGroups.AddNew(buttonInfo);
                    }
                }
            }
            // Both value-added options return to false on every model change, even when the new
            // model is null.
            this.ResetValueAddedProperties();
        }

        /// <summary>
        /// Compiles the processors.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // The sensor is mapped to the same processors as its connection, with the first one as
            // primary. A sensor with no connection, or whose connection has no processors, is
            // added by id alone.
            SensorConnection sensorConnection = this.SensorConnectionAssignedTo;
            if (sensorConnection != null)
            {
                var processorIds = sensorConnection.ProcessorsToTransferToIds;
                if (processorIds.Count > 0)
                {
                    ObjectToProcessorMap.Add(this, processorIds, processorIds[0]);
                }
                else
                {
                    ObjectToProcessorMap.Add(id);
                }
            }
            else
            {
                ObjectToProcessorMap.Add(id);
            }
        }

        /// <summary>
        /// Method to setup up the callbacks for derived classes
        /// </summary>
        /// <param name="callbackMethods">Call back methods</param>
        public void SetAssociationCallback(AssociationCallbackMethods<Sensor, PowerSupplyOutput> callbackMethods)
        {
            // The unassign delegate is bound when this runs: to the output assigned at that
            // moment, or to the null delegate when there is none.
            callbackMethods.SetCallbackMethods(
            this.GetPowerSupplyOutputAssignedTo,
            this.SetPowerSupplyOutputAssignedTo,
            (this.LazyLoadedPowerSupplyOutputAssignedTo == null) ? callbackMethods.NullUnassignDelegate : this.LazyLoadedPowerSupplyOutputAssignedTo.UnassignPowerDrawnSensor,
            this.LoadPowerSupplyOutputAssignedTo);
        }

        /// <summary>
        /// Method to assign BACNet Id
        /// </summary>
        internal override void AssignBACNetidToSensorBase()
        {
            // Sensors that cannot get a BACnet id are left alone. Sensors in a sensor group let
            // the group assign the id; others use the base behaviour.
            if (this.CanAssignBACNetID)
            {
                if (this.BelridorParent is SensorGroup)
                {
                    SensorGroup sensorGroup = (SensorGroup)this.BelridorParent;
                    sensorGroup.AssignBACNetidToSensorBase();
                }
                else
                {
                    base.AssignBACNetidToSensorBase();
                }
            }
        }

        /// <summary>
        /// Method to unassign BACNet Id
        /// </summary>
        internal override void UnassignBACNetidFromSensorBase()
        {
            // Unlike assigning, unassigning has no CanAssignBACNetID check.
            if (this.BelridorParent is SensorGroup)
            {
                SensorGroup sensorGroup = (SensorGroup)this.BelridorParent;
                sensorGroup.UnassignBACNetidFromSensorBase();
            }
            else
            {
                base.UnassignBACNetidFromSensorBase();
            }
        }

        /// <summary>
        /// Create new power supply
        /// </summary>
        /// <param name="sensor">Sensor to be powered</param>
        /// <param name="powerSupplyModelInfo">Model of the power supply</param>
        private static void CreateAndAssignSensorToPowerSupply(Sensor sensor, ModelInfo.ModelInfo powerSupplyModelInfo)
        {
            // The supply is created and assigned by running CreateAndAssignPowerSupplyCommand.
            CreateAndAssignPowerSupplyCommand command = new CreateAndAssignPowerSupplyCommand(sensor, powerSupplyModelInfo);
            command.Execute();
        }

        /// <summary>
        /// Create new power supply
        /// </summary>
        /// <param name="sensorConnection">Sensor connection the sensor is assigned to</param>
        private void CreateAndAssignSensorToPowerSupply(SensorConnection sensorConnection)
        {
            // Picks the supply model. A sensor whose type is exactly Occupancy reuses the model
            // already powering an occupancy sensor on the same control station or enclosure.
            // Otherwise, or when none is found, the voltage-compatible model is used. A
            // third-party occupancy sensor under a QS IO enclosure gets none. The connection's
            // grandparent is the station or enclosure searched.
            ModelInfo.ModelInfo powerSupply = null;
            var parentDevice = sensorConnection.BelridorParent.BelridorParent as ProjectDomainObjectBase;
            if (this.SensorInfo.SensorTypes == SensorTypes.Occupancy)
            {
                powerSupply = this.FindAssignedPowerSupply(parentDevice);
            }
            if (powerSupply == null)
            {
                powerSupply = this.VoltageCompatiblePowerSupplyingDevice;
            }
            if (parentDevice is Enclosure && ((Enclosure)parentDevice).ModelInfo.IsQSIODevice() && this.IsThirdPartyOccSensor)
            {
                powerSupply = null;
            }
            if (powerSupply != null)
            {
                CreateAndAssignSensorToPowerSupply(this, powerSupply);
            }
        }

        /// <summary>
        /// Method to find out assigned power supply
        /// </summary>
        /// <param name="device">ControlStation or Enclosure device</param>
        /// <returns>Model info object if exists</returns>
        private ModelInfo.ModelInfo FindAssignedPowerSupply(ProjectDomainObjectBase device)
        {
            ModelInfo.ModelInfo modelInfo = null;
            if (device is ControlStation)
            {
                foreach (ControlStationDevice csDevice in ((ControlStation)device).ObservableControlStationDevices)
                {
                    // Across the station's devices, takes the first occupancy-flagged sensor that
                    // already has a power supply output. It returns the model of the enclosure
                    // device owning that output and stops at the first device that yields one.
                    modelInfo = csDevice.ObservableSensorConnections.SelectMany(sc => sc.ObservableAssignedSensors).Where(sensor => (sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) != 0 && sensor.PowerSupplyOutputAssignedTo != null).Select(sensor => ((EnclosureDevice)sensor.PowerSupplyOutputAssignedTo.BelridorParent).ModelInfo).FirstOrDefault();

                    if (modelInfo != null)
                    {
                        break;
                    }
                }
            }
            else if (device is Enclosure)
            {
                foreach (EnclosureDevice enclDevice in ((Enclosure)device).ObservableEnclosureDevices)
                {
                    modelInfo = enclDevice.ObservableSensorConnections.SelectMany(sc => sc.ObservableAssignedSensors).Where(sensor => (sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) != 0 && sensor.PowerSupplyOutputAssignedTo != null).Select(sensor => ((EnclosureDevice)sensor.PowerSupplyOutputAssignedTo.BelridorParent).ModelInfo).FirstOrDefault();

                    if (modelInfo != null)
                    {
                        break;
                    }
                }
            }
            return modelInfo;
        }

        /// <summary>
        /// Determines whether more sensor can be assigned to the device or not
        /// </summary>
        /// <returns>Boolean result</returns>
        public bool CanAssignMoreSensor()
        {
            // True when any voltage-compatible supply model exists. Otherwise, with the
            // DIMCAD276QS feature flag on and a LOS2 CDT or CIR family model, an unassigned sensor
            // may be added. An assigned one may be added only while its parent device does not mix
            // sensor families. All other cases give false.
            if (this.VoltageCompatiblePowerSupplyingDevice != null)
            {
                return true;
            }
            else if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DIMCAD276QS)
                && (this.ModelInfo.IsLos2CdtFamily() || this.ModelInfo.IsLos2CirFamily()))
            {
                if (this.SensorConnectionAssignedTo == null)
                {
                    return true;
                }
                return ((DomainDeviceBase)this.SensorConnectionAssignedTo.BelridorParent).HasMixedSensorFamilies(null) ? false : true;
            }
            return false;
        }

        /// <summary>
        /// Select voltage compatible power supply device.
        /// </summary>
        public ModelInfo.ModelInfo VoltageCompatiblePowerSupplyingDevice
        {
            get
            {
                // Search order is the project's most common voltage, then its alternate voltage,
                // then OneHundredTwentyVolts, then, for demo projects only, the first model at all. For
                // example, a model listing MostCommonVoltage wins over one listing only
                // OneHundredTwentyVolts. Third-party occupancy sensors always get null, whatever was found.
                Project project = Project.Fetch();
                ModelInfo.ModelInfo powerSupplyingDevice = this.SensorSpecificPowerSupplies.FirstOrDefault(powerSupplyingDev =>
                                                                 powerSupplyingDev.VoltageTypeList.Contains(project.MostCommonVoltage));
                if (powerSupplyingDevice == null)
                {
                    powerSupplyingDevice = this.SensorSpecificPowerSupplies.FirstOrDefault(powerSupplyingDev =>
                                                          powerSupplyingDev.VoltageTypeList.Contains(project.AlternateVoltage));
                }
                if (powerSupplyingDevice == null)
                {
                    powerSupplyingDevice = this.SensorSpecificPowerSupplies.FirstOrDefault(powerSupplyingDev =>
                                                          powerSupplyingDev.VoltageTypeList.Contains(VoltageTypes.OneHundredTwentyVolts));
                }
                if (powerSupplyingDevice == null && project.IsDemoProject)
                {
                    powerSupplyingDevice = this.SensorSpecificPowerSupplies.FirstOrDefault();
                }

                if (this.IsThirdPartyOccSensor)
                {
                    powerSupplyingDevice = null;
                }

                return powerSupplyingDevice;
            }
        }

        /// <summary>
        /// Selects voltage and location compatible power supply device.
        /// </summary>
        public IList<ModelInfo.ModelInfo> LocationCompatiblePowerSupply()
        {
            // Demo projects accept every sensor-specific supply and get back that same cached
            // list. Other projects get a new list of the supplies that list the most common or the
            // alternate voltage.
            Project project = Project.Fetch();
            IList<ModelInfo.ModelInfo> powerSupplies = new List<ModelInfo.ModelInfo>();
            if (project.IsDemoProject)
            {
                powerSupplies = this.SensorSpecificPowerSupplies;
            }
            else
            {
                powerSupplies = this.SensorSpecificPowerSupplies.Where(powerSupplyingDevice =>
                powerSupplyingDevice.VoltageTypeList.Contains(project.MostCommonVoltage) || powerSupplyingDevice.VoltageTypeList.Contains(project.AlternateVoltage)).ToList();
            }
            return powerSupplies;
        }

        /// <summary>
        /// Method that adds a daylightingRegion to the assigned list
        /// </summary>
        /// <param name="daylightingRegion">DaylightingRegion to be added</param>
        /// <param name="calledExternally">Internal param</param>
        internal void AddAssignedDaylightingRegion(DaylightingRegion daylightingRegion, bool calledExternally)
        {
            // Reading DaylightingRegionsAssignedTo first makes sure the list is loaded, and a
            // duplicate region is ignored. The list change event is raised for every addition. The
            // property change and dirty mark happen only when calledExternally is true, so
            // database loading passes false and leaves the sensor clean.
            if (!this.DaylightingRegionsAssignedTo.Contains(daylightingRegion))
            {
                this.daylightingRegionsAssignedTo.Add(daylightingRegion);
                this.OnBelridorListChanged(
                    this.daylightingRegionsAssignedTo.AsReadOnly(),
                    "DaylightingRegionsAssignedTo",
                    BelridorListChangedType.ItemAdded,
                    this.daylightingRegionsAssignedTo.IndexOf(daylightingRegion),
                    daylightingRegion
                );
                if (calledExternally)
                {
                    RaisePropertyChangeAndMarkDirty("DaylightingRegionsAssignedTo");
                }
            }
        }

        private void UnassignAndRemovePowerSupplyAssociatedWithSensor(SensorConnection oldSensorConnection)
        {
            // Unassigns the sensor from its output, then asks IsPowerSupplyRequired using the
            // sensors left on that output. If the output is no longer needed, the enclosure device
            // holding it is deleted. If it is still needed and this is a partition sensor,
            // partition sensors are repacked across the supplies.
            if (this.PowerSupplyOutputAssignedTo != null)
            {
                var parentDevice = oldSensorConnection.BelridorParent as DomainDeviceBase;
                PowerSupplyOutput powerSupplyOutput = this.PowerSupplyOutputAssignedTo;
                this.PowerSupplyOutputAssignedTo.UnassignPowerDrawnSensor(this);
                if (!IsPowerSupplyRequired(parentDevice, powerSupplyOutput))
                {
                    var enclDevice = powerSupplyOutput.BelridorParent.BelridorParent as ProjectDomainObjectBase;
                    enclDevice.Delete();
                }
                else
                {
                    if ((this.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition)
                    {
                        OptimizePowerSupplyForPartitionSensors(parentDevice);
                    }
                }
            }
        }

        private static void OptimizePowerSupplyForPartitionSensors(DomainDeviceBase parentDevice)
        {
            // Finds the partition supply with the fewest sensors and sums the free slots of all
            // supplies, each holding up to five. Only when the free slots total exactly five does
            // it move every sensor off the least-used supply and delete it. Example: supplies with
            // 3 and 2 sensors have 2 + 3 = 5 free slots, so the two sensors move to the first
            // supply, which then holds five. First() needs at least one partition supply in the
            // list.
            var lstPowerSupplyDevices = GetAssignedPowerSupplyList(parentDevice);
            var powerSupplyWithHighestEmptySpace = lstPowerSupplyDevices.First();
            int remainingSpace = 0;
            foreach (var powerSupply in lstPowerSupplyDevices)
            {
                var count = powerSupply.ObservablePowerSupplyOutputs[0].GetAssignedPowerDrawnSensors().Count;
                remainingSpace = remainingSpace + (maxPartitionSensorsCountOnPowerSupply - count);
                if (powerSupplyWithHighestEmptySpace.ObservablePowerSupplyOutputs[0].GetAssignedPowerDrawnSensors().Count > count)
                    powerSupplyWithHighestEmptySpace = powerSupply;
            }

            if (remainingSpace == maxPartitionSensorsCountOnPowerSupply)
            {
                // Iterates a copy of the output's sensors. Each sensor moves to the first other
                // supply holding fewer than five.
                foreach (var sensor in new List<Sensor>(powerSupplyWithHighestEmptySpace.ObservablePowerSupplyOutputs[0].GetAssignedPowerDrawnSensors()))
                {
                    var powerSupply = sensor.PowerSupplyOutputAssignedTo;
                    var replacementPowerSupply = GetNextFreeSpaceOnPowerSupply(lstPowerSupplyDevices, powerSupplyWithHighestEmptySpace);
                    powerSupply.UnassignPowerDrawnSensor(sensor);
                    replacementPowerSupply.AssignPowerDrawnSensors(sensor);
                }
                var enclDevice = powerSupplyWithHighestEmptySpace.BelridorParent as ProjectDomainObjectBase;
                enclDevice.Delete();
            }
        }

        private static List<EnclosureDevice> GetAssignedPowerSupplyList(DomainDeviceBase parentDevice)
        {
            List<EnclosureDevice> lstPowerSupplyDevices = new List<EnclosureDevice>();
            // Collects, without duplicates, the enclosure devices powering partition sensors on
            // every device of the parent control station or enclosure. A parent device under
            // neither gives an empty list.
            if (parentDevice.BelridorParent is ControlStation)
            {
                foreach (ControlStationDevice csDevice in ((ControlStation)parentDevice.BelridorParent).ObservableControlStationDevices)
                {
                    lstPowerSupplyDevices.AddRange(csDevice.ObservableSensorConnections.SelectMany(sc => sc.ObservableAssignedSensors).Where(sensor => (sensor.SensorInfo.SensorTypes & SensorTypes.Partition) != 0 && sensor.PowerSupplyOutputAssignedTo != null).Select(sensor => (EnclosureDevice)sensor.PowerSupplyOutputAssignedTo.BelridorParent).Distinct());
                }
            }
            else if (parentDevice.BelridorParent is Enclosure)
            {
                foreach (EnclosureDevice encDevice in ((Enclosure)parentDevice.BelridorParent).ObservableEnclosureDevices)
                {
                    lstPowerSupplyDevices.AddRange(encDevice.ObservableSensorConnections.SelectMany(sc => sc.ObservableAssignedSensors).Where(sensor => (sensor.SensorInfo.SensorTypes & SensorTypes.Partition) != 0 && sensor.PowerSupplyOutputAssignedTo != null).Select(sensor => (EnclosureDevice)sensor.PowerSupplyOutputAssignedTo.BelridorParent).Distinct());
                }
            }
            return lstPowerSupplyDevices.Distinct().ToList();
        }

        private static PowerSupplyOutput GetNextFreeSpaceOnPowerSupply(List<EnclosureDevice> powerSupplyList, EnclosureDevice powerSupply)
        {
            // Returns the first output of the first other supply holding fewer than five sensors,
            // or null when all the others are full.
            PowerSupplyOutput powerSupplyOutput = null;
            foreach (var device in powerSupplyList)
            {
                if (device != powerSupply)
                {
                    if (device.ObservablePowerSupplyOutputs[0].GetAssignedPowerDrawnSensors().Count < maxPartitionSensorsCountOnPowerSupply)
                    {
                        powerSupplyOutput = device.ObservablePowerSupplyOutputs[0];
                        break;
                    }
                }
            }
            return powerSupplyOutput;
        }

        private bool IsPowerSupplyRequired(DomainDeviceBase parentDevice, PowerSupplyOutput powerSupplyOutput)
        {
            // For occupancy sensors, the answer depends on whether the parent device can power one
            // sensor itself. If it can, a supply is needed only while more than one sensor remains
            // on the output; if not, while any remain. Example: a device that can power one
            // sensor, with 1 sensor left on the output, gives false. With DIMCAD276QS on, this
            // applies only to mixed-family devices, LOS2 CDT models use their own rule, and other
            // models give false. Partition sensors need the supply while any remain.
            bool powerSupplyRequired = false;
            if ((this.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
            {
                var count = powerSupplyOutput.GetAssignedPowerDrawnSensors().Count;
                if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DIMCAD276QS))
                {
                    if (parentDevice.HasMixedSensorFamilies(null))
                    {
                        bool canSupplyPower = CanSupplyPowerToFirstSensor(parentDevice);
                        powerSupplyRequired = (canSupplyPower && count > 1) || (!canSupplyPower && count > 0);
                    }
                    else if (this.ModelInfo.IsLos2CdtFamily())
                    {
                        powerSupplyRequired = this.IsLOS2CDTFamilySensorRequirePowerSupply(parentDevice, count);
                    }
                }
                else
                {
                    bool canSupplyPower = CanSupplyPowerToFirstSensor(parentDevice);
                    powerSupplyRequired = (canSupplyPower && (count > 1)) || (!canSupplyPower && count > 0);
                }
            }
            else if ((this.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition)
            {
                powerSupplyRequired = powerSupplyOutput.GetAssignedPowerDrawnSensors().Count > 0;
            }
            return powerSupplyRequired;
        }

        /// <summary>
        /// Manage Power supply output for specified sensor connection
        /// </summary>
        /// <param name="newSensorConnection">New Sensor Connection</param>
        /// <param name="oldSensorConnection">Old Sensor Connection</param>
        internal void ManagePowerSupplyOutputAssignedTo(SensorConnection newSensorConnection, SensorConnection oldSensorConnection)
        {
            // A null new connection means the sensor is being unassigned. With the feature flag on
            // and no mixed families, every connection on the old device is re-evaluated first, and
            // then this sensor's supply is released. Otherwise a supply is created when the new
            // connection needs one, judged by the sensors already assigned there.
            if (newSensorConnection == null)
            {
                var parentDevice = oldSensorConnection.BelridorParent as DomainDeviceBase;
                if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DIMCAD276QS) && !parentDevice.HasMixedSensorFamilies(null))
                {
                    this.ReevaluatePowerSupplyRequirements(parentDevice, false);
                }

                UnassignAndRemovePowerSupplyAssociatedWithSensor(oldSensorConnection);
            }
            else if (this.IsPowerSupplyRequired(newSensorConnection, newSensorConnection.GetAssignedSensors().Count))
            {
                this.CreateAndAssignSensorToPowerSupply(newSensorConnection);
            }
        }
        internal bool IsPowerSupplyRequired(SensorConnection newSensorConnection, int assignedSensorCountOnConnection)
        {
            // With the feature flag on and mixed families, every connection of the device is
            // re-evaluated before the answer is given. This check can therefore create or remove
            // power supplies as a side effect. Without the flag, every device uses the mixed rule.
            var parentDevice = newSensorConnection.BelridorParent as DomainDeviceBase;

            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DIMCAD276QS))
            {
                if (parentDevice.HasMixedSensorFamilies(null))
                {
                    this.ReevaluatePowerSupplyRequirements(parentDevice, true);
                    return this.IsPowerSupplyRequiredMixedQSM(newSensorConnection, assignedSensorCountOnConnection);
                }
                return this.IsPowerSupplyRequiredUniformQSM(newSensorConnection, assignedSensorCountOnConnection);
            }
            return this.IsPowerSupplyRequiredMixedQSM(newSensorConnection, assignedSensorCountOnConnection);
        }

        internal bool IsPowerSupplyRequiredUniformQSM(SensorConnection newSensorConnection, int assignedSensorCountOnConnection)
        {
            var parentDevice = newSensorConnection.BelridorParent as DomainDeviceBase;

            // Devices that never need a supply give false, and LOS2 CIR models never need one.
            // LOS2 CDT models use their own count rule, and all other models fall back to the
            // mixed rule.
            if (!RequiresPowerSupply(parentDevice))
            {
                return false;
            }
            else if (this.ModelInfo.IsLos2CirFamily())
            {
                return false;
            }
            else if (this.ModelInfo.IsLos2CdtFamily())
            {
                return IsLOS2CDTFamilySensorRequirePowerSupply(parentDevice, assignedSensorCountOnConnection);
            }
            else
            {
                return this.IsPowerSupplyRequiredMixedQSM(newSensorConnection, assignedSensorCountOnConnection);
            }
        }
        private bool IsLOS2CDTFamilySensorRequirePowerSupply(DomainDeviceBase parentDevice, int assignedSensorCountOnConnection)
        {
            // A supply is needed when more than two sensors are on the connection or more than
            // seven LOS2 CDT sensors are on the whole device, and only while CanAssignMoreSensor
            // allows it. Example: 2 sensors on the connection and 8 CDT sensors on the device give
            // true if a supply model exists.
            bool requiresPowerSupply = assignedSensorCountOnConnection > 2;
            bool more_than_seven_CDT_sensors = parentDevice.ObservableSensorConnections.SelectMany(sc => sc.GetAssignedSensors()).Count(s => s.ModelInfo.IsLos2CdtFamily()) > 7;
            return (requiresPowerSupply || more_than_seven_CDT_sensors) && this.CanAssignMoreSensor();
        }
        internal bool IsPowerSupplyRequiredMixedQSM(SensorConnection newSensorConnection, int assignedSensorCountOnConnection)
        {
            var parentDevice = newSensorConnection.BelridorParent as DomainDeviceBase;
            // When the device can power the first sensor and the connection has more than one
            // sensor, a supply is needed. Otherwise, a device that can power a sensor (which
            // includes one that already has outputs) needs a supply only for partition sensors,
            // and a device that cannot needs one. Example: a single occupancy sensor on a
            // lightswatch device gives false; a second one gives true.
            if (RequiresPowerSupply(parentDevice))
            {
                if (!CanSupplyPowerToFirstSensor(parentDevice) ||
                    assignedSensorCountOnConnection <= 1)
                {
                    if (CanSupplyPowerToFirstSensor(parentDevice) || parentDevice.ObservablePowerSupplyOutputs.Any())
                    {
                        return (this.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition;
                    }
                }
                return true;
            }
            return false;
        }

        private void ReevaluatePowerSupplyRequirements(DomainDeviceBase parentDevice, bool isMixed)
        {
            // Each connection is judged by its first sensor and its own sensor count. Missing
            // supplies are created and unneeded ones released, so afterwards every connection
            // matches the chosen rule. Connections with no sensors are skipped.
            foreach (var sensorConnection in parentDevice.ObservableSensorConnections)
            {
                var assignedSensors = sensorConnection.GetAssignedSensors();
                var assignedSensorCountOnConnection = assignedSensors.Count;
                var sensor = assignedSensors.FirstOrDefault();
                if (sensor != null)
                {
                    bool powerSupplyIsRequred = isMixed ? sensor.IsPowerSupplyRequiredMixedQSM(sensorConnection, assignedSensorCountOnConnection) : sensor.IsPowerSupplyRequiredUniformQSM(sensorConnection, assignedSensorCountOnConnection);

                    bool powerSupplyisAssigned = sensor.PowerSupplyOutputAssignedTo != null;
                    if (powerSupplyIsRequred && !powerSupplyisAssigned)
                    {
                        sensor.CreateAndAssignSensorToPowerSupply(sensorConnection);
                    }
                    else if (!powerSupplyIsRequred && powerSupplyisAssigned)
                    {
                        sensor.UnassignAndRemovePowerSupplyAssociatedWithSensor(sensorConnection);
                    }
                }
            }
        }

        private static bool RequiresPowerSupply(DomainDeviceBase parentDevice)
        {
            // False for power pack control station devices and for devices in an enclosure of type
            // RadioRA32RelayCabinet. Every other device, including one with no control station
            // info, needs a supply.
            return ((parentDevice.ModelInfo.ControlStationDeviceInfo == null || !parentDevice.ModelInfo.ControlStationDeviceInfo.IsPowerPack)
                    && !(parentDevice.BelridorParent is Enclosure &&
                    ((Enclosure)parentDevice.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRA32RelayCabinet));
        }

        private static bool CanSupplyPowerToFirstSensor(DomainDeviceBase parentDevice)
        {
            // A device can power the first sensor if it already has power supply outputs, is an
            // enclosure device of either lightswatch type, or is a control station device of a
            // wireless transmitter type.
            return parentDevice.ObservablePowerSupplyOutputs.Any()
                    || CanEnclosureDeviceSupplyPowerToSensor(parentDevice)
                    || CanControlStationDeviceSupplyPowerToSensor(parentDevice);
        }

        private static bool CanEnclosureDeviceSupplyPowerToSensor(DomainDeviceBase parentDevice)
        {
            return parentDevice.ModelInfo.EnclosureDeviceInfo != null
                   && (parentDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HWQSLightswatch
                    || parentDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSIOLightswatch);
        }

        private static bool CanControlStationDeviceSupplyPowerToSensor(DomainDeviceBase parentDevice)
        {
            return parentDevice.ModelInfo.ControlStationDeviceInfo != null
                   && parentDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsWirelessTransmitter();
        }

        /// <summary>
        /// Method that removes a daylightingRegion from the assigned
        /// list
        /// </summary>
        /// <param name="daylightingRegion">DaylightingRegion to be removed.</param>
        internal void RemoveAssignedDaylightingRegion(DaylightingRegion daylightingRegion)
        {
            // Reading the property first makes sure the list is loaded. The index is taken before
            // removal so the list change event reports where the item was. Unlike adding, removing
            // always marks the sensor dirty.
            if (this.DaylightingRegionsAssignedTo.Contains(daylightingRegion))
            {
                int idx = this.daylightingRegionsAssignedTo.IndexOf(daylightingRegion);
                this.daylightingRegionsAssignedTo.Remove(daylightingRegion);
                this.OnBelridorListChanged(
                    this.daylightingRegionsAssignedTo.AsReadOnly(),
                    "DaylightingRegionsAssignedTo",
                    BelridorListChangedType.ItemRemoved,
                    idx,
                    daylightingRegion
                );
                RaisePropertyChangeAndMarkDirty("DaylightingRegionsAssignedTo");
            }
        }

        private Association<TimeClockVerificationSettings, Sensor> assignedTimeClockVerificationSettingsRef;

        private Association<TimeClockVerificationSettings, Sensor> AssignedTimeClockVerificationRef
        {
            get
            {
                // Created on the first access. For a saved sensor, sel_TimeClockVSForSensor
                // supplies at most one settings object, taken from the first row only when its
                // SensorID is not null. New sensors start with an empty association.
                if (this.assignedTimeClockVerificationSettingsRef == null)
                {
                    this.assignedTimeClockVerificationSettingsRef = new Association<TimeClockVerificationSettings, Sensor>(this, "AssignedTimeClockVerificationSettings");

                    if (!this.IsNew)
                    {
                        using (IDBProvider dbprovider = DataAccessManager.NewProjectProvider("sel_TimeClockVSForSensor"))
                        {
                            dbprovider.Add("@InpSensorID", this.Id);
                            IBelridorDataReader reader = dbprovider.ExecuteReader();
                            if (reader.Read())
                            {
                                if (reader.GetUInt32("SensorID") != null)
                                {
                                    this.assignedTimeClockVerificationSettingsRef.LoadItem(TimeClockVerificationSettings.Fetch(reader.GetNotNullUInt32("TimeClockVerificationSettingsID")));
                                }
                            }
                        }
                    }
                }
                return this.assignedTimeClockVerificationSettingsRef;
            }
        }

        /// <summary>
        /// Assign timeclock settings
        /// </summary>
        /// <param name="timeClockVerificationSettings">Settings to be assigned</param>
        public void AssignTimeClockVerificationSettings(TimeClockVerificationSettings timeClockVerificationSettings)
        {
            // Goes through AssignItemCommand, the command type that the time clock verification
            // rule is registered for in the static constructor.
            ICommand assignCommand = new AssignItemCommand(this, timeClockVerificationSettings);
            assignCommand.Execute();
        }

        /// <summary>
        /// Unassign timeclock settings
        /// </summary>
        /// <param name="timeClockVerificationSettings">Settings to be unassigned</param>
        public void UnassignTimeClockVerificationSettings(TimeClockVerificationSettings timeClockVerificationSettings)
        {
            ICommand unassignCommand = new UnassignItemCommand(this, timeClockVerificationSettings);
            unassignCommand.Execute();

            // Unassigning also deletes the settings object itself, so it is gone rather than left
            // unattached.
            timeClockVerificationSettings.Delete();
        }

        /// <summary>
        /// Function to raise DisplayName property changed.
        /// </summary>
        internal void RaiseDisplayNamePropertyChange()
        {
            OnPropertyChanged("DisplayName");
        }

        /// <summary>
        /// Method that returns number of devices assigned to the telneriaELI sensors
        /// </summary>
        /// <returns>Number of devices assigned to the sensor</returns>
        public int GetDeviceCountAssignedToTelneriaELI()
        {
            // Associations on the RadioRa2Dimmer100IncMultiZone enclosure type count as half,
            // rounded down by integer division, and all others count as one. For a sensor inside
            // an enclosure device, power-fail link nodes with an address are added. Example: 3
            // multi-zone associations and 2 others give 2 + 3 / 2 = 3, before link nodes.
            int telneriaEliAssignedDeviceCount = 0;
            int sensorAssignedDeviceCount = 0;

            foreach (DeviceSensorAssociation dsa in this.ObservableAssignedDeviceSensorAssociation)
            {
                Enclosure enclosure = dsa.BelridorParent.BelridorParent as Enclosure;
                if (enclosure != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRa2Dimmer100IncMultiZone)
                {
                    telneriaEliAssignedDeviceCount++;
                }
                else
                {
                    sensorAssignedDeviceCount++;
                }
            }

            sensorAssignedDeviceCount += (telneriaEliAssignedDeviceCount / 2);

            EnclosureDevice eclDevice = this.BelridorParent as EnclosureDevice;

            if (eclDevice != null)
            {
                Link powerFailLink = eclDevice.GetLinksAssignedTo().FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.Power);
                if (powerFailLink != null)
                {
                    sensorAssignedDeviceCount += powerFailLink.GetAssignedLinkNodes().Count(linkNode => linkNode.AddressOnLink != null);
                }
            }

            return sensorAssignedDeviceCount;
        }

        /// <summary>
        /// Returns the connection object type based on the sensor type
        /// </summary>
        /// <param name="sensorType">sensorType</param>
        /// <returns>Returns correct sensor connection object type</returns>
        public static ObjectType GetSensorConnectionObjectType(SensorTypes sensorType)
        {
            // Matches exact enum values only. A flag combination not listed here throws
            // BelridorInvalidArgumentException, as does TelneriaEli or any other unlisted type.
            // TimeClockOverride maps to the same connection type as the occupancy group.
            ObjectType objectName;
            switch (sensorType)
            {
                case SensorTypes.Infrared:
                    objectName = ObjectType.Connection;
                    break;
                case SensorTypes.LightLevel:
                    objectName = ObjectType.DaylightSensorSensorConnection;
                    break;
                case SensorTypes.Occupancy:
                case SensorTypes.Partition:
                case SensorTypes.IREye:
                case SensorTypes.Vacancy:
                case SensorTypes.OccupancyVacancy:
                case SensorTypes.DualLoad:
                case SensorTypes.WirelessDualLoad:
                case SensorTypes.OccupancyVacancyDualLoad:
                    objectName = ObjectType.SensorSensorConnection;
                    break;
                case SensorTypes.ShadowOccupancySensor:
                case SensorTypes.CCIWallmount:
                    objectName = ObjectType.ShadowSensorSensorConnection;
                    break;
                case SensorTypes.OutdoorDaylight:
                    objectName = ObjectType.CCISensorSensorConnection;
                    break;
                case SensorTypes.OccupancyLEC:
                case SensorTypes.VacancyLEC:
                case SensorTypes.OccupancyVacancyLEC:
                    objectName = ObjectType.IrSensorSensorConnection;
                    break;
                case SensorTypes.UltraSonic:
                    objectName = ObjectType.UltraSonicConnection;
                    break;
                case SensorTypes.LEDDriver:
                    objectName = ObjectType.LedDriverSensorSensorConnection;
                    break;
                case SensorTypes.RFTemperature:
                    objectName = ObjectType.WirelessTemperatureSensorConnection;
                    break;
                case SensorTypes.RemoteTemperature:
                case SensorTypes.Humidity:
                case SensorTypes.AirQuality:
                    objectName = ObjectType.OtherSensorsSensorConnection;
                    break;
                case SensorTypes.DALIParentDevice:
                    objectName = ObjectType.DALISensorSensorConnection;
                    break;
                case SensorTypes.TimeClockOverride:
                    objectName = ObjectType.SensorSensorConnection;
                    break;
                default:
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.Sensor_Type_Is_Not_Supported, sensorType);
            }
            return objectName;
        }

        /// <summary>
        /// Determines whether sensor is an IR eye or not
        /// </summary>
        /// <returns>true, if sensor is an IR eye</returns>
        public bool IsSensorAnIREye()
        {
            // True only when the parent is a control station device whose type is HwqsIrRepeater.
            if (this.BelridorParent is ControlStationDevice && ((ControlStationDevice)this.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HwqsIrRepeater)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether the sensor is an wired sensor or wired/wireless sensor
        /// </summary>
        /// <returns>true, the sensor is an wireless sensor</returns>
        public bool IsWirelessSensor()
        {
            return this.SensorInfo.IsWirelessSensor();
        }

        /// <summary>
        /// Checks whether the sensor is an wired sensor or wired/wireless sensor
        /// </summary>
        /// <returns>true, the sensor is an wired sensor</returns>
        public bool IsWiredSensor()
        {
            return this.SensorInfo.IsWiredSensor();
        }

        #region Power Supply Output

        private PowerSupplyOutput GetPowerSupplyOutputAssignedTo()
        {
            // This and the two methods below are the get, set and load callbacks handed out in
            // SetAssociationCallback.
            return this.LazyLoadedPowerSupplyOutputAssignedTo;
        }

        private void SetPowerSupplyOutputAssignedTo(PowerSupplyOutput powerSupplyOutputAssignedTo)
        {
            // Setting marks the sensor dirty and raises a change event, unlike loading below.
            if (this.LazyLoadedPowerSupplyOutputAssignedTo != powerSupplyOutputAssignedTo)
            {
                this.LazyLoadedPowerSupplyOutputAssignedTo = powerSupplyOutputAssignedTo;
                RaisePropertyChangeAndMarkDirty("PowerSupplyOutputAssignedTo");
            }
        }

        private void LoadPowerSupplyOutputAssignedTo(PowerSupplyOutput powerSupplyOutputAssignedTo)
        {
            // Loading only stores the reference, so data read from the database leaves the sensor
            // clean.
            if (this.LazyLoadedPowerSupplyOutputAssignedTo != powerSupplyOutputAssignedTo)
            {
                this.LazyLoadedPowerSupplyOutputAssignedTo = powerSupplyOutputAssignedTo;
            }
        }
        #endregion

        /// <summary>
        /// Returns all the links assigned to a sensor
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Links come from every device the sensor touches through connections or device sensor
            // associations, with duplicates removed.
            return GetConnectedDevices().SelectMany(d => d.GetLinksAssignedTo()).Distinct();
        }

        internal IEnumerable<DomainDeviceBase> GetConnectedDevices()
        {
            List<DomainDeviceBase> connectedDevices = new List<DomainDeviceBase>();
            // Connections on the sensor's own parent are left out, so a sensor built into a device
            // does not list that device. Devices reached through device sensor associations are
            // all added.
            connectedDevices.AddRange(this.ChildSensorSensorConnectionAssociations.Select(association => association.AssociatedSensorConnection).OfType<SensorConnection>().Where(sensorConnection => !sensorConnection.BelridorParent.Equals(this.BelridorParent)).Select(sc => sc.BelridorParent as DomainDeviceBase));
            connectedDevices.AddRange(this.GetAssignedDeviceSensorAssociation().Select(dsa => dsa.BelridorParent as DomainDeviceBase));
            return connectedDevices;
        }

        private void AssignTemplate(DeviceTemplateReadOnly deviceTemplate)
        {
            // A sensor on a control station device shares that device's template, so the device
            // becomes the template user; otherwise the sensor itself does. The cast requires the
            // chosen object to implement IDeviceTemplateUser.
            IDeviceTemplateUser templateUser;
            if (this.BelridorParent.ObjectType == ObjectType.ControlStationDevice)
            {
                templateUser = (IDeviceTemplateUser)this.BelridorParent;
            }
            else
            {
                templateUser = (IDeviceTemplateUser)this;
            }
            deviceTemplate.AssignTemplateUser(templateUser);
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // A parent other than an area sets its own template id first, before the base sets the
            // sensor's.
            if (this.BelridorParent.ObjectType != ObjectType.Area)
            {
                this.BelridorParent.SetTemplateIDBasedOnParent();
            }
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Writes the properties to the IWriter
        /// </summary>
        ///<param name="writer">We need to write into this object</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted sensor; everything else is written only when
            // the sensor is not deleted.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are refreshed from the parent just before they are written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ObjectTypeForProcessor", (ushort)this.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // DesignRevision is always 1 and ObjectTypeForProcessor repeats ObjectType. The
                // two communications master columns are always null for a sensor.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("CustomSortOrder", this.CustomSortOrder);
                writer.Write("ComponentNumberInCommunicationsMaster", (int?)null);
                writer.Write("CommunicationsMasterDeviceID", (int?)null);
                if (this.IRControlGroupAssignedTo != null)
                {
                    writer.Write("IRControlGroupID", this.IRControlGroupAssignedTo.Id);
                }
                else
                {
                    writer.Write("IRControlGroupID", (uint?)null);
                }
                if (this.ModelInfo != null)
                {
                    writer.Write("ModelInfoID", this.ModelInfo.Id);
                }
                else
                {
                    writer.Write("ModelInfoID", (int?)null);
                }
                if (this.SensorConnectionAssignedTo != null)
                {
                    writer.Write("SensorConnectionAssignedToID", this.SensorConnectionAssignedTo.Id);
                }
                else
                {
                    writer.Write("SensorConnectionAssignedToID", (int?)null);
                }
                if (string.IsNullOrEmpty(this.Notes))
                {
                    writer.Write("Notes", string.Empty);
                }
                else
                {
                    writer.Write("Notes", this.Notes);
                }
                writer.Write("SensorNumber", this.SensorNumber);
                writer.Write("Name", this.Name);
                // SerialNumberAsString keeps the stored value, while SerialNumber comes from
                // GetSerialNumber, which may give zero for an unverified sensor.
                writer.Write("SerialNumberAsString", this.SerialNumber.ToString(I18NManager.InvariantCulture));
                writer.Write("SerialNumber", GetSerialNumber());
                writer.Write("SerialNumberState", (byte)this.SerialNumberState);
                // GetAncestorObject(ObjectType.Area) must find an area, because its Id is read
                // directly.
                writer.Write("ParentAreaId", this.GetAncestorObject(ObjectType.Area).Id);
                // The raw fields are written, not the template-aware getters, so a templated
                // sensor stores its fallback values here.
                writer.Write("UseRecessedMountingBracket", this.useRecessedMountingBracket);
                writer.Write("UseLensMaskingKit", this.useLensMaskingKit);
                if (this.PowerSupplyOutputAssignedTo != null)
                {
                    writer.Write("PowerSupplyOutputAssignedToID", this.PowerSupplyOutputAssignedTo.Id);
                }
                else
                {
                    writer.Write("PowerSupplyOutputAssignedToID", (int?)null);
                }
                // A sensor without a BACnet id writes 0.
                if (this.HasBACNetId)
                {
                    writer.Write("BACNetId", this.BACNetId);
                }
                else
                {
                    writer.Write("BACNetId", 0u);
                }
                if (this.AssociatedTemplate != null)
                {
                    writer.Write("AssociatedTemplateId", this.AssociatedTemplate.Id);
                }
                else
                {
                    writer.Write("AssociatedTemplateId", (int?)null);
                }
                // Reading ColorInfo here may fill the cached colour from the template or the
                // default, so a sensor with no stored colour can still write one.
                if (this.ColorInfo != null)
                {
                    writer.Write("ColorInfo", this.ColorInfo.Id);
                }
                else
                {
                    writer.Write("ColorInfo", (uint?)null);
                }
                if (string.IsNullOrEmpty(this.oneLineNote))
                {
                    writer.Write(OneLineNoteProperty, String.Empty);
                }
                else
                {
                    writer.Write(OneLineNoteProperty, this.oneLineNote);
                }
                writer.Write(ObjectActivationStatePropertyName, (byte)this.ObjectActivationState);
                writer.Write("QuickTestStatus", (ushort)this.QuickTestDeviceStatus);
                writer.Write("InputReceived", (byte)this.InputReceived);
                // Subclasses write their own columns here; this class's version calls
                // OccupancySensor.WriteNullProperties.
                WriteSensorSpecificProperties(writer);
                writer.Write("IsFireAlarmInterface", this.isFireAlarmInterface);
                WriteCloudSyncableObjectDetailsToDatabase();
            }
        }

        /// <summary>
        /// Populates properties particular to a given sensor
        /// </summary>
        /// <param name="writer">IWriter to write to database</param>
        protected override void WriteSensorSpecificProperties(IWriter writer)
        {
            OccupancySensor.WriteNullProperties(writer);
        }

        /// <summary>
        /// Load all the objects in the collection from the DB
        /// </summary>
        /// <param name="reader">Reader object</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every result set of the reader, not only the first. Each row goes through the
            // cache, so rows already loaded are not built twice.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Cannot_Be_Null_0, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    Sensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Method to get the IRGroup assigned
        /// </summary>
        /// <returns>IR Control group</returns>
        private IRControlGroup GetAssociatedIRControlGroup()
        {
            return this.IRControlGroupAssignedTo;
        }

        /// <summary>
        /// Method to set the IRGroup assigned
        /// </summary>
        /// <param name="newIRControlGroup">New group</param>
        private void SetAssociatedIRControlGroup(IRControlGroup newIRControlGroup)
        {
            // Changing the group marks the sensor dirty; LoadAssociatedIRControlGroup below only
            // stores it.
            if (this.IRControlGroupAssignedTo != newIRControlGroup)
            {
                this.LazyLoadedIRControlGroupAssignedTo = newIRControlGroup;
                RaisePropertyChangeAndMarkDirty("IRControlGroupAssignedTo");
            }
        }

        /// <summary>
        /// Method to load the Irgroup assigned
        /// </summary>
        /// <param name="associatedIRControlGroup">Group</param>
        private void LoadAssociatedIRControlGroup(IRControlGroup associatedIRControlGroup)
        {
            this.LazyLoadedIRControlGroupAssignedTo = associatedIRControlGroup;
        }

        /// <summary>
        /// Method to setup up the callbacks for derived classes
        /// </summary>
        /// <param name="callbackMethods">Call back methods</param>
        void IAssociationObject<Sensor, IRControlGroup>.SetAssociationCallback(AssociationCallbackMethods<Sensor, IRControlGroup> callbackMethods)
        {
            // As with the power supply output, the unassign delegate is bound to the group
            // assigned when the callbacks are set.
            callbackMethods.SetCallbackMethods(
                this.GetAssociatedIRControlGroup,
                this.SetAssociatedIRControlGroup,
                (this.IRControlGroupAssignedTo == null) ? callbackMethods.NullUnassignDelegate : this.IRControlGroupAssignedTo.UnassignSensor,
                this.LoadAssociatedIRControlGroup);
        }

        private AssociationList<SensorLinkAssociation, Sensor> AssignedSensorLinkAssociations
        {
            get
            {
                // Created on the first access; its fetch callback reads the stored link
                // associations.
                if (assignedSensorLinkAssociations == null)
                {
                    CreateAssignedSensorLinkAssociationsList();
                }
                return assignedSensorLinkAssociations;
            }
        }

        private void CreateAssignedSensorLinkAssociationsList()
        {
            assignedSensorLinkAssociations = new AssociationList<SensorLinkAssociation, Sensor>(this, "AssignedSensorLinkAssociations", this.FetchAssignedSensorLinkAssociationsForThisSensor);
        }

        private void FetchAssignedSensorLinkAssociationsForThisSensor()
        {
            // Same loading guard as for device sensor associations. Events are suppressed, a clean
            // sensor stays clean, the old suppress value is restored, and new sensors skip the
            // query.
            bool wasDirty = false;
            bool suppressEventsValue = SuppressEvent;
            {
                this.SuppressEvent = true;
                wasDirty = IsDirty;
                if (!IsNew)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SensorLinkAssociationsInSensor"))
                    {
                        provider.Add("@InpSensorId", Id);
                        var reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            var sensorLinkAssociation = SensorLinkAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            if (sensorLinkAssociation != null)
                                LoadItemInternal(sensorLinkAssociation);
                        }
                    }
                }
                if (!wasDirty) MarkClean();
            }
            SuppressEvent = suppressEventsValue;
        }

        internal void AssignSensorLinkAssociation(SensorLinkAssociation sensorLinkAssociation)
        {
            // The assignment runs through AssignItemCommand, the command type several link rules
            // in the static constructor are registered for.
            AssignItemCommand command = new AssignItemCommand(this, sensorLinkAssociation);
            command.Execute();
        }

        /// <summary>
        /// Returns a list of sensor link associations assigned to the Sensor
        /// </summary>
        /// <returns>Sensor Link Association ReadOnlyCollection</returns>
        public ReadOnlyCollection<SensorLinkAssociation> GetAssignedSensorLinkAssociations()
        {
            return this.AssignedSensorLinkAssociations.GetContents();
        }

        /// <summary>
        /// Observable version of GetAssignedSensorLinkAssociations
        /// </summary>
        public BelridorObservableReadOnlyCollection<SensorLinkAssociation> ObservableAssignedSensorLinkAssociations
        {
            get
            {
                return this.AssignedSensorLinkAssociations.GetObservableContents();
            }
        }

        /// <summary>
        /// Get the links associated with the sensor
        /// </summary>
        /// <returns>Associated links</returns>
        public ReadOnlyCollection<Link> GetAssociatedLinks()
        {
            // Each association's parent must be a Link, because it is cast directly.
            return this.GetAssignedSensorLinkAssociations().Select(sensorLinkAssociation => (Link)sensorLinkAssociation.BelridorParent).ToList().AsReadOnly();
        }

        internal void UnassignSensorLinkAssociation(SensorLinkAssociation sensorLinkAssociation)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, sensorLinkAssociation);
            command.Execute();
        }

        /// <summary>
        /// Method to unassign sensor from all its assigned daylighting regions.
        /// </summary>
        internal void UnassignFromAllDaylightingRegions()
        {
            // Iterates a copy, so the assigned list can change while each region unassigns the
            // sensor.
            foreach (DaylightingRegion daylightingRggn in new List<DaylightingRegion>(DaylightingRegionsAssignedTo))
            {
                daylightingRggn.UnassignSensor(this);
            }
        }

        /// <summary>
        /// Gets Assigned Graphical Objects
        /// </summary>
        public override IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            // Sensors in a sensor group use the group's graphical objects, and sensors inside a
            // device use those of the device's parent. Only other sensors fall back to their own.
            IEnumerable<GraphicalDomainObjectBase> lstGraphicalObjects = new List<GraphicalDomainObjectBase>();
            if (this.BelridorParent is SensorGroup)
            {
                lstGraphicalObjects = ((ProjectDomainObjectBase)this.BelridorParent).AssignedGraphicalObjectReadOnlyCollection;
            }
            else if (this.BelridorParent is ControlStationDevice || this.BelridorParent is EnclosureDevice)
            {
                lstGraphicalObjects = ((ProjectDomainObjectBase)this.BelridorParent.BelridorParent).AssignedGraphicalObjectReadOnlyCollection;
            }
            else
            {
                lstGraphicalObjects = base.GetAssignedGraphicalObjects();
            }

            return lstGraphicalObjects;
        }

        #region Private Methods

        private void FetchDaylightingRegionsForThisSensor()
        {
            // The list is set to empty before the query, so the AddAssignedDaylightingRegion calls
            // below find a list and do not start the fetch again. Passing false keeps the loaded
            // sensor clean.
            this.daylightingRegionsAssignedTo = new List<DaylightingRegion>();
            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingRegionsForSensor"))
                {
                    provider.Add("@SensorID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        DaylightingRegion daylightingRegion = DaylightingRegion.Fetch(reader.GetNotNullUInt32("DaylightingRegionId"));
                        this.AddAssignedDaylightingRegion(daylightingRegion, false);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// GetSerialNumber return the serialnumber of sensor corresponding to the serialnumbername
        /// </summary>
        /// <returns>Serial number to be written</returns>
        internal uint GetSerialNumber()
        {
            // For the product types that IsQuantumResiOrRadioRa3 accepts, only a verified serial
            // number is written, and any other state gives InvalidSerialNumberValue. Other product
            // types get the number as stored.
            uint serialNumber = this.SerialNumber;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                if (!this.SerialNumberState.Equals(SerialNumberState.Verified))
                {
                    serialNumber = Sensor.InvalidSerialNumberValue;
                }
            }
            return serialNumber;
        }

        /// <summary>
        /// Gets the default color for this sensor
        /// </summary>
        /// <returns>Default color</returns>
        private ColorInfo GetDefaultColor()
        {
            //Pick the first color in the available color list
            if (this.SensorInfo != null && this.SensorInfo.AvailableColors.Count > 0)
            {
                // The lowest SortOrder wins. The result is null when there is no SensorInfo or no
                // available colour.
                return this.SensorInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Reset value added property to default value
        /// </summary>
        private void ResetValueAddedProperties()
        {
            // Only the fields are cleared; no change event is raised and nothing is marked dirty
            // here.
            this.useRecessedMountingBracket = false;
            this.useLensMaskingKit = false;
        }

        #region ICollection, IEnumerable methods

        /// <summary>
        /// Assigns DeviceSensorAssociation
        /// </summary>
        /// <param name="deviceSensorAssociation">Device Sensor Association to be assigned</param>
        public void AssignDeviceSensorAssociation(DeviceSensorAssociation deviceSensorAssociation)
        {
            ICommand assignCommand = new AssignItemCommand(this, deviceSensorAssociation);
            assignCommand.Execute();
        }

        /// <summary>
        /// Assigns 3rd Party HVAC Device
        /// </summary>
        /// <param name="thirdPartyDevice">Third party device to be assigned</param>
        public void AssignToHVACControllerForAveraging(ThirdPartyDevice thirdPartyDevice)
        {
            ICommand assignCommand = new AssignItemCommand(this, thirdPartyDevice);
            assignCommand.Execute();
        }

        /// <summary>
        /// Assigns Device Sensor Association
        /// </summary>
        /// <param name="deviceSensorAssociation">Device Sensor Association to be assigned</param>
        /// <param name="sensorSortOrder">Sort order of the sensor on the association</param>
        public void AssignDeviceSensorAssociation(DeviceSensorAssociation deviceSensorAssociation, int sensorSortOrder)
        {
            // A sort order of 0 leaves the association's own sensor sort order in place.
            if (sensorSortOrder != 0)
            {
                deviceSensorAssociation.SensorSortOrder = sensorSortOrder;
            }
            this.AssignDeviceSensorAssociation(deviceSensorAssociation);
        }

        internal void DeactivateSensor()
        {
            // Sets the state to Unknown and the number to 0 on the sensor. When the parent is a
            // device, the same is done on the parent. The SerialNumber setter runs its usual
            // validation.
            this.SerialNumberState = SerialNumberState.Unknown;
            this.SerialNumber = 0;
            var parentDevice = this.BelridorParent as DomainDeviceBase;
            if (parentDevice != null)
            {
                parentDevice.SerialNumberState = SerialNumberState.Unknown;
                parentDevice.SerialNumber = 0;
            }
        }


        /// <summary>
        /// UnAssigns DeviceSensorAssociation
        /// </summary>
        /// <param name="deviceSensorAssociation">Device Sensor Association to be unassigned</param>
        public void UnassignDeviceSensorAssociation(DeviceSensorAssociation deviceSensorAssociation)
        {
            var unassignCommand = new UnassignItemCommand(this, deviceSensorAssociation);
            unassignCommand.Execute();
        }

        #endregion

        #region CompositePattern Method Overrides

        /// <summary>
        /// Assigns the child in our instance
        /// </summary>
        /// <param name="child">Child to be assigned</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Device sensor associations also refresh the sensor's graphical object after
            // assignment. HvacController children are not stored directly; they lead to a free
            // association on that device.
            switch (child.ObjectType)
            {
                case ObjectType.DeviceSensorAssociation:
                    AssignDeviceSensorAssociationInternal((DeviceSensorAssociation)child);
                    UpdateAssociatedGraphicalObject();
                    break;
                case ObjectType.TimeClockVerificationSettings:
                    AssignedTimeClockVerificationRef.AssignItem((TimeClockVerificationSettings)child);
                    break;
                case ObjectType.HvacController:
                    AssignToHVACControllerForAveragingInternal((ThirdPartyDevice)child);
                    break;
                case ObjectType.SensorLinkAssociation:
                    AssignedSensorLinkAssociations.AddItem((SensorLinkAssociation)child);
                    break;
                default:
                    base.AssignItemInternal(child);
                    break;
            }
        }

        private void AssignDeviceSensorAssociationInternal(DeviceSensorAssociation deviceSensorAssociation)
        {

            // A TelneriaEli sensor on an enclosure type accepted by ShouldTelneriaEliAssignToWholeUnit is
            // assigned to every association in the enclosure that still has an unassigned TelneriaEli
            // sensor, not just the one passed. Any other sensor gets only the one passed.
            Enclosure enclosure = deviceSensorAssociation.BelridorParent.BelridorParent as Enclosure;

            if ((this.SensorTypes == SensorTypes.TELNERIA_ELI) && enclosure != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.ShouldTelneriaEliAssignToWholeUnit())
            {
                foreach (DeviceSensorAssociation dsa in enclosure.GetDeviceSensorAssociationCollectionHavingUnassignedSensors(SensorTypes.TELNERIA_ELI))
                {
                    dsa.UpdateSensorSortOrder(false);
                    this.AssociatedDeviceSensorAssociations.AddItem(dsa);
                }
            }
            else
            {
                deviceSensorAssociation.UpdateSensorSortOrder(false);
                this.AssociatedDeviceSensorAssociations.AddItem(deviceSensorAssociation);
            }

            // After a TelneriaEli assignment to a device that is not an emergency controller and not in
            // a Low2FCExtensionDriver enclosure, the sensor becomes a fire alarm interface. This
            // goes through the property setter, so the fire alarm rules run.
            if (SensorTypes == SensorTypes.TELNERIA_ELI)
            {
                var assignedDevice = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
                if (assignedDevice != null && !assignedDevice.IsEmergencyController)
                {
                    if ((assignedDevice.ModelInfo.EnclosureInfo == null || assignedDevice.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.Low2FCExtensionDriver))
                    {
                        IsFireAlarmInterface = true;
                    }
                }
            }
        }

        private void AssignToHVACControllerForAveragingInternal(ThirdPartyDevice thirdPartyDevice)
        {
            // Takes the first association on the device that has no sensor. If all are taken,
            // nothing is assigned and no error is raised.
            var dsa = thirdPartyDevice.ChildDeviceSensorAssociations.FirstOrDefault(d => d.AssociatedSensor == null);
            if (dsa != null)
            {
                AssignDeviceSensorAssociationInternal(dsa);
            }
        }

        /// <summary>
        /// Unassigns the child in our instance
        /// </summary>
        /// <param name="child">Child to be assigned</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.DeviceSensorAssociation:
                    // Mirrors assignment: after a device sensor association is removed, the
                    // graphical object is refreshed.
                    UnassignDeviceSensorAssociationInternal((DeviceSensorAssociation)child);
                    UpdateAssociatedGraphicalObject();
                    break;
                case ObjectType.TimeClockVerificationSettings:
                    AssignedTimeClockVerificationRef.UnassignItem((TimeClockVerificationSettings)child);
                    break;
                case ObjectType.SensorLinkAssociation:
                    AssignedSensorLinkAssociations.RemoveItem((SensorLinkAssociation)child);
                    break;
                default:
                    base.UnassignItemInternal(child);
                    break;
            }
        }

        private void UpdateAssociatedGraphicalObject()
        {
            // No graphical object means nothing to refresh.
            GraphicalDomainObjectBase graphicalObject = this.GetAssignedGraphicalObject();
            if (graphicalObject != null)
            {
                graphicalObject.UpdateGraphicalData(true);
            }
        }

        private void UnassignDeviceSensorAssociationInternal(DeviceSensorAssociation deviceSensorAssociation)
        {
            // Whole-unit TelneriaEli sensors drop every TelneriaEli association across the enclosure's
            // devices. For any other sensor, daylight assignments are cleared while the
            // association is still in place, then the association is removed and its sort order
            // updated.
            Enclosure enclosure = deviceSensorAssociation.BelridorParent.BelridorParent as Enclosure;
            if ((this.SensorTypes == SensorTypes.TELNERIA_ELI) && enclosure != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.ShouldTelneriaEliAssignToWholeUnit())
            {
                //unassign all associated Association.
                foreach (var dsa in enclosure.GetEnclosureDevices().SelectMany(device => device.GetDeviceSensorAssociations()).Where(sensorAssociation => sensorAssociation.DeviceSensorAssociationInfo.SensorTypes == SensorTypes.TELNERIA_ELI))
                {
                    this.AssociatedDeviceSensorAssociations.RemoveItem(dsa);
                    dsa.UpdateSensorSortOrder(true);
                }
            }
            else
            {
                RemoveDaylightAssinmentIfNotNeeded(deviceSensorAssociation);
                this.AssociatedDeviceSensorAssociations.RemoveItem(deviceSensorAssociation);
                deviceSensorAssociation.UpdateSensorSortOrder(true);
            }
        }

        private void RemoveDaylightAssinmentIfNotNeeded(DeviceSensorAssociation deviceSensorAssociation)
        {

            var assignedDevice = deviceSensorAssociation.BelridorParent as DomainDeviceBase;

            // For photo sensors on models that IsETPOrViveModel accepts, each switch leg whose
            // gain group is owned by this sensor is disconnected through its first fixture
            // assignment. First requires every such leg to have one.
            if (this.SensorTypes.IsPhotoSensor() && assignedDevice.ModelInfo.IsETPOrViveModel())
            {
                assignedDevice.GetAssignedSwitchLegs().Where(switchleg => switchleg.GainGroupAssignedTo != null
                                    && switchleg.GainGroupAssignedTo.ConnectionOwner == this)
                                    .ForEach(swl => swl.GainGroupAssignedTo.Disconnect(swl.GetFixtureAssignments().First()));
            }
        }

        /// <summary>
        /// Sets the parent
        /// </summary>
        /// <param name="parentObjectType">Object type of the parent</param>
        /// <param name="parentID">Unique bd if of the parent</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Each parent is loaded lazily from its id. ControlStation, ThirdPartyDevices and
            // FanControlDevices parents are all fetched through ControlStationDevice.Fetch. A
            // parent type not listed leaves the parent unset.
            switch (parentObjectType)
            {
                case ObjectType.Area:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;
                case ObjectType.ControlStation:
                case ObjectType.ControlStationDevice:
                case ObjectType.ThirdPartyDevices:
                case ObjectType.FanControlDevices:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.HvacController:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
                    break;
                case ObjectType.SensorGroup:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorGroup.Fetch));
                    break;
            }
        }

        /// <summary>
        /// Loads the child in the instance
        /// </summary>
        /// <param name="child">Child to be loaded</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // A loaded calibration replaces the single child; button groups and remote area
            // associations are added to their lists.
            switch (child.ObjectType)
            {
                case ObjectType.ButtonGroup:
                    this.ChildButtonGroups.LoadItem((ButtonGroup)child);
                    break;
                case ObjectType.Calibration:
                    this.CalibrationSingleChild.Set((Calibration)child);
                    break;
                case ObjectType.RemoteAreaDomainObjectAssociation:
                    {
                        this.ChildRemoteAreaAssociationList.LoadItem((RemoteAreaDomainObjectAssociation)child);
                    }
                    break;
                default:
                    base.LoadChildInternal(child);
                    break;
            }
        }

        /// <summary>
        /// Set the Calibration object for Wireless Temp sensor
        /// </summary>
        private void SetCalibrationObject()
        {
            // Only remote and wireless temperature sensors get a calibration object, and only when
            // SensorInfo is known.
            if (this.SensorInfo != null)
            {
                if ((this.SensorTypes == SensorTypes.RemoteTemperature) ||
                    (this.SensorTypes == SensorTypes.RFTemperature))
                {
                    this.CalibrationSingleChild.SetNew();
                }
            }
        }

        #endregion

        #region IConnectableOwner Members

        /// <summary>
        /// Method that returns possible connection objects to which this
        /// object can be connected to.
        /// </summary>
        /// <returns>Connection objects</returns>
        public IEnumerable<IConnection> ConnectedTo()
        {
            // Collects connections on other devices, skipping those on the sensor's own parent,
            // then adds device sensor associations that point back to this sensor.
            List<IConnection> connectedObjects = new List<IConnection>();
            if (this.ChildSensorSensorConnectionAssociations.Count != 0)
            {
                foreach (var csa in this.ChildSensorSensorConnectionAssociations)
                {
                    if (csa.AssociatedSensorConnection != null && this.BelridorParent != csa.AssociatedSensorConnection.BelridorParent)
                    {
                        connectedObjects.Add(csa.AssociatedSensorConnection);
                    }
                }
            }

            if (this.BelridorParent.BelridorParent is Enclosure)
            {
                // Under an enclosure, associations are grouped by enclosure and one per group is
                // kept, so a sensor assigned to several devices of one enclosure shows a single
                // connection.
                connectedObjects.AddRange(this.GetAssignedDeviceSensorAssociation().Where(dsa => Equals(dsa.AssociatedSensor)).GroupBy(dsa => dsa.BelridorParent.BelridorParent).Select(grp => grp.First()).OfType<IConnection>());
            }
            else
            {
                connectedObjects.AddRange(this.GetAssignedDeviceSensorAssociation().Where(dsa => Equals(dsa.AssociatedSensor)).OfType<IConnection>());
            }

            return connectedObjects;
        }

        /// <summary>
        /// Method that returns possible connection objects that are connected
        /// by specified connection type.
        /// </summary>
        /// <param name="connectionType">Connection type</param>
        /// <returns>Connection objects</returns>
        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            // The connection type is ignored; every connection is returned.
            return this.ConnectedTo();
        }

        /// <summary>
        /// ConnectionTypes of input
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get { return this.SensorTypes.GetInputConnectionType().OfType<ConnectionType>(); }
        }

        /// <summary>
        /// ConnectableOwner on which this connectabel is connected to; this could be sensor
        /// sensor conenction on single sensor connection; or Enclosure or Keypad
        /// on muliple sensor connection
        /// </summary>
        public IConnectableOwner ConnectableOwner
        {
            get
            {
                // A parent that implements IConnectableOwner is the owner; otherwise the sensor is
                // its own owner.
                if (this.BelridorParent is IConnectableOwner)
                {
                    return this.BelridorParent as IConnectableOwner;
                }
                return this;
            }
        }

        /// <summary>
        /// Method that returns if connection type allows multiple
        /// connections.
        /// </summary>
        /// <param name="connectionType">Connection type</param>
        /// <returns>True if allowed</returns>
        public bool CanAllowMultipleConnections(ConnectionType connectionType)
        {
            // Wired sensors, CCIWallmount sensors and sensors on a control station device with a
            // RawLink link allow one connection only; all others allow several.
            if (this.IsWiredSensor() || this.SensorInfo.SensorTypes == SensorTypes.CCIWallmount || this.IsSensorHasHomeWorksAthenaLinkConnection())
            {
                return false;
            }
            return true;
        }

        internal bool IsSensorHasHomeWorksAthenaLinkConnection()
        {
            var controlStationDevice = this.BelridorParent as ControlStationDevice;
            return controlStationDevice != null && controlStationDevice.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == LinkType.RawLink);
        }

        /// <summary>
        /// Method which returns a the connectables, by looking into own object type
        /// </summary>
        /// <returns>Connectables</returns>
        public override IEnumerable<IConnectable> GetConnectables()
        {
            return new[] { this };
        }

        /// <summary>
        /// Gets the first Assigned Graphical object
        /// </summary>
        /// <returns>Assigned graphical object</returns>
        public override GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            GraphicalDomainObjectBase grapObject = null;

            if (this.BelridorParent is SensorGroup)
            {
                grapObject = ((ProjectDomainObjectBase)this.BelridorParent).DefaultAssignedGraphicalObject;
            }
            else if (this.BelridorParent is ControlStationDevice || this.BelridorParent is EnclosureDevice)
            {
                grapObject = ((ProjectDomainObjectBase)this.BelridorParent.BelridorParent).DefaultAssignedGraphicalObject;
            }
            else
            {
                grapObject = base.GetAssignedGraphicalObject();
            }
            return grapObject;
        }

        #endregion


        /// <summary>
        /// True if this connectable object can be connected on canvas.
        /// False otherwise.
        /// </summary>
        public bool CanConnectOnCanvas
        {
            get
            {
                // Secondary sensors of a group, and sensors tied to their own parent's connection,
                // cannot be connected on the canvas.
                if (this.ConnectableOwner is SensorGroup && (this.ConnectableOwner as SensorGroup).IsSecondarySensor(this))
                {
                    return false;
                }
                if (this.IsAssignedOnParentConnection)
                {
                    return false;
                }
                return true;
            }
        }

        private void CreateRemoteAreaAssociationList()
        {
            // Created and fetched on the first access through ChildRemoteAreaAssociationList.
            this.childRemoteAreaAssociationList = new RemoteAreaAssociationList(this, "ChildRemoteAreaAssociationList");
            this.childRemoteAreaAssociationList.Fetch();
        }

        /// <summary>
        /// Return the Area list
        /// </summary>
        protected RemoteAreaAssociationList ChildRemoteAreaAssociationList
        {
            get
            {
                if (this.childRemoteAreaAssociationList == null)
                {
                    this.CreateRemoteAreaAssociationList();
                }

                return this.childRemoteAreaAssociationList;
            }
        }

        /// <summary>
        ///  Check if sensor has remote area association
        /// </summary>
        public bool HasRemoteAreaAssociation
        {
            get
            {
                return this.ChildRemoteAreaAssociationList.Any();
            }
        }

        /// <summary>
        /// Area association list observable read only collection
        /// </summary>
        public BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> ObservableAssignedRemoteAreaAssociation
        {
            get
            {
                return this.ChildRemoteAreaAssociationList.GetObservableContents();
            }
        }


        /// <summary>
        /// Returns true if assignment warnings are required need to be shown
        /// </summary>
        public bool IsAssignmentWarningEnabled
        {
            get
            {
                bool isAssignmentWarningEnabled = false;
                foreach (RemoteAreaDomainObjectAssociation assoc in this.ChildRemoteAreaAssociationList)
                {
                    // True if any remote area association reports warnings; an empty list gives
                    // false.
                    isAssignmentWarningEnabled |= assoc.GetAssignmentWarningsStatus();
                }

                return isAssignmentWarningEnabled;
            }
        }

        /// <summary>
        /// Returns the name of the control block.
        /// </summary>
        public string RemoteAreaControllableName
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Get connected objects to output of the sensor.
        /// </summary>
        /// <returns>Connectable</returns>
        public override IEnumerable<IConnectable> GetConnectedObjects()
        {
            List<IConnectable> connectedObjects = new List<IConnectable>();
            // Follows each daylighting region to its gain groups and the daylightables assigned
            // there. Switch legs expand to their fixture assignments. Duplicates are removed
            // within each daylightable but not across regions.
            foreach (var daylightingRegion in this.DaylightingRegionsAssignedTo)
            {
                connectedObjects.AddRange(daylightingRegion.ObservableGainGroups.SelectMany(gg => gg.GetAssignedDaylightables().SelectMany(d => this.GetConnectedObjects(d))));
            }
            return connectedObjects;
        }

        private IEnumerable<IConnectable> GetConnectedObjects(IDaylightable daylightable)
        {
            List<IConnectable> connectedObjects = new List<IConnectable>();
            if (daylightable is IConnectable)
            {
                connectedObjects.Add(daylightable as IConnectable);
            }
            else
            {
                ProjectDomainObjectBase po = daylightable as ProjectDomainObjectBase;
                if (po.ObjectType == ObjectType.SwitchLeg)
                {
                    connectedObjects.AddRange(((SwitchLeg)po).GetFixtureAssignments());
                }
            }
            return connectedObjects.Distinct();
        }

        #region IRemoteAreaControllable Members

        /// <summary>
        /// Get the list of areas
        /// </summary>
        /// <returns>Returns a list of areas</returns>
        public IEnumerable<Area> GetControlAreas()
        {
            // With no remote areas, the sensor controls only its own ancestor area.
            if (this.HasRemoteAreaAssociation)
            {
                return this.GetRemoteAreas();
            }
            else
            {
                return new List<Area> { (Area)this.GetAncestorObject(ObjectType.Area) };
            }
        }

        /// <summary>
        ///      Return associated Remote areas to this sensor
        /// </summary>
        /// <returns>Associated remote areas</returns>
        public IEnumerable<Area> GetRemoteAreas()
        {
            return this.ChildRemoteAreaAssociationList.Select(a => a.AssociatedArea);
        }

        /// <summary>
        /// Assign remote association
        /// </summary>
        /// <param name="area">Area to be associated</param>
        public void AssignRemoteAreaAssociation(Area area)
        {
            ICommand command = new AddNewRemoteAreaDomainObjectAssociationCommand(this, area);
            command.Execute();
        }

        /// <summary>
        /// Unassign remote area association
        /// </summary>
        /// <param name="area">Area to be unassociated</param>
        public void UnassignRemoteAreaAssociation(Area area)
        {
            // Only an existing association is unassigned, and this happens through the area. The
            // parent's IsAssignmentWarningEnabled event is raised either way. When none remain,
            // the parent area revalidates its items for this sensor's area item types.
            var domainObjectAssociation = this.ChildRemoteAreaAssociationList.FirstOrDefault(association => association.AssociatedArea == area);

            if (domainObjectAssociation != null)
            {
                area.UnassignRemoteDomainObjectAssociation(domainObjectAssociation);
            }

            this.BelridorParent.RaisePropertyChangeAndMarkDirty("IsAssignmentWarningEnabled");

            if (!this.HasRemoteAreaAssociation)
            {
                this.ValidateAreaItemsForParentArea(true);
            }
        }

        private void ValidateAreaItemsForParentArea(bool isAssociationAdded)
        {
            // The sensor must have an Area ancestor, since the result is cast and used directly.
            var parentArea = (Area)this.GetAncestorObject(ObjectType.Area);
            parentArea.ValidateAreaItems(isAssociationAdded, this.GetAreaItemType(parentArea));
        }

        internal IList<AreaItemType> GetAreaItemType(Area area)
        {
            IList<AreaItemType> areaItemType = new List<AreaItemType>();
            // Only outdoor photocell sensors contribute an area item type; every other sensor
            // gives an empty list.
            if (this.IsOutdoorPhotoCellSensor)
            {
                areaItemType.Add(AreaItemType.OutdoorDaylightHarvesting);
            }

            return areaItemType;
        }

        /// <summary>
        /// Here this function follows a different style as this will be called from other objects through command,
        /// so the commands also need to be created which they were not doing earlier.
        /// </summary>
        internal void AddNewRemoteAreaDomainObjectAssociationInternal(Area area)
        {
            // Whether the list was empty is checked before adding, so the parent area is
            // revalidated only when the first remote association appears.
            bool wasEmpty = !this.HasRemoteAreaAssociation;

            this.ChildRemoteAreaAssociationList.AddNewRemoteAreaAssociation(area);

            this.BelridorParent.RaisePropertyChangeAndMarkDirty("IsAssignmentWarningEnabled");

            if (wasEmpty)
            {
                this.ValidateAreaItemsForParentArea(false);
            }
        }
        #endregion

        /// <summary>
        /// Method to get data required for instance.
        /// </summary>
        /// <returns>Instance data object for sensor.</returns>
        public SensorInstanceData GetInstanceData()
        {
            // DeviceClassType requires a model, since GetDeviceClass is called on ModelInfo
            // directly.
            return new SensorInstanceData()
            {
                Id = this.Id,
                XId = this.Xid,
                ObjectType = this.ObjectType,
                Name = this.Name,
                SerialNumber = this.SerialNumber,
                SerialNumberState = this.SerialNumberState,
                DeviceClassType = this.ModelInfo.GetDeviceClass()
            };
        }
        /// <summary>
        /// Method to set instance data object.
        /// </summary>
        /// <param name="instanceData">Instance object for sensor.</param>
        public void SetInstanceData(SensorInstanceData instanceData)
        {
            // SerialNumber goes through its setter, so validation and the PicoSensorConnection
            // parent update run; the state is set after it, directly.
            this.Xid = instanceData.XId;
            this.SerialNumber = instanceData.SerialNumber;
            this.SerialNumberState = instanceData.SerialNumberState;
        }
    }
}
