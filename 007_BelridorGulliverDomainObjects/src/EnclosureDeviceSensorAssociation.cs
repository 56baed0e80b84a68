/*
 * Registers the business rules checked when sensors are assigned, model or load interfaces change,
 * the device is deleted or named, and creates and assigns the sensors of the device's model.
 * Sensors are created in ChildSensors and then assigned to sensor connections. Slab sensors are
 * handled separately, so device sensor associations and the slab sensor on the device stay
 * consistent. The helpers also move assigned sensors to a new device, keyed by sensor type.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;
    using InfoObjects.ModelInfo;
    using DomainObjects.Commands;
    using Infrastructure.I18N;
    using Microsoft.Extensions.Logging;
    using Infrastructure.Configuration;

    /// <summary>
    ///     partial class for specific device sensor code
    /// </summary>
    public partial class EnclosureDevice
    {
        #region Static Constructor

        /// <summary>
        /// Runs once per type before first use, so every rule below is registered before any
        /// command can be validated against this class.
        /// </summary>
        static EnclosureDevice()
        {
            // BusinessRules

            // Assigning occupancy sensor on "Power Pack & Dry Contact Interface" who have a link not of type "Standalone GreenPower" or "Standalone GreenPower Beta";
            BusinessRules.MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.Assigning_occupancy_sensor_on_X_XX_who_have_a_link_other_than_prime_greenpower);

            // Wall station assignment to compatible link
            BusinessRules.SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.TheSensorCannotBeAssignedBecause_X);
            // Wireless sensor assignment uses a separate command, so several rules are registered
            // twice, once for each command type.
            BusinessRules.SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignWirelessSensorToDeviceCommand), typeof(EnclosureDevice), I18NStringKey.TheSensorCannotBeAssignedBecause_X);
            // Check whether the sensor group selected can be assigned to the deviceBefore
            BusinessRules.ShouldAssignAllSensorsOfSensorGroupToSameDevice.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.MultiSensorCannotBeAssigned);
            // QS Load Interface not compatible with QS SwitchLeg Controller
            BusinessRules.LoadInterfaceCompatibleWithSWLC.Create(typeof(EnclosureDevice), typeof(UpdateLoadInterfaceForDeviceCommand), I18NStringKey.LoadInterfaceCompatibleWithSWLC);
            // Cannot Assign IRFront class of sensor to device whose enclosure type is not global IR
            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedSensorCannotBeAssigned);
            // Single room link cannot have multiple xml file assigned on it.
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.ThisLinkDoesnoteSupportMultipleXMLGroups);
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignWirelessSensorToDeviceCommand), typeof(EnclosureDevice), I18NStringKey.ThisLinkDoesnoteSupportMultipleXMLGroups);
            // Cannot assign multiple load interface on single switch leg controller
            BusinessRules.LoadInterfaceCountShouldBeLessThanMaxCount.Create(typeof(EnclosureDevice), typeof(UpdateLoadInterfaceForDeviceCommand), I18NStringKey.DeviceCannotBeConnectedBecause_X);
            // Validate whether the power supply device is assigned on output
            BusinessRules.ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.DeviceAssignedOnLinkCannotBeAssigned);
            // Validate the maximum preset per device is exceeded
            BusinessRules.MaxNumberOfPresetsForDevice.Create(typeof(EnclosureDevice), I18NStringKey.DeviceCannotBeConnectedBecause_X);

            // Rounding fixture watt based on loads using %ShowControl + %Dim will change link zone count available.
            // restricting only remove adds till link capacity is not reached.
            BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof(EnclosureDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.MakeSureLinkHasZonesToAssign);
            // Number of Pico IR wall controls cannot exceed 100 on a link
            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(EnclosureDevice), typeof(AssignSensorCommand), I18NStringKey.CannotAssignWallControlAsMaxPicoIRWallControlsExceeded);
            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(EnclosureDevice), typeof(AssignWirelessSensorToDeviceCommand), I18NStringKey.CannotAssignWallControlAsMaxPicoIRWallControlsExceeded);
            // Number of Combination of Daylight and Occupancy Sensors cannot exceed 16 on a Ballast Controller Link
            BusinessRules.MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.CannotAssignWallControlAsCombinedMaxDaylightAndOccupancySensorExceeded);
            // Number of Daylight Sensors cannot exceed on a link
            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.CannotAssignWallControlAsMaxDaylightSensorExceeded);
            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AssignWirelessSensorToDeviceCommand), typeof(EnclosureDevice), I18NStringKey.CannotAssignWallControlAsMaxDaylightSensorExceeded);

            // Maximun of 30 sensors only can be assigned on a link.
            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(EnclosureDevice), typeof(AssignSensorCommand), I18NStringKey.CannotAssignWallControlAsMaximumSensorExceeded);
            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(EnclosureDevice), typeof(AssignWirelessSensorToDeviceCommand), I18NStringKey.CannotAssignWallControlAsMaximumSensorExceeded);

            BusinessRules.SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(EnclosureDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.LoadWithIncompatibleInterfaceWillBeUnassigned);

            // Power and Voltage compatibility with switchleg controllers
            BusinessRules.PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EnclosureDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.SwitchLegControllerCannotConnectToTHeLoadTypeBecause);

            // SceneSaveEnabled is applicable for processor only
            BusinessRules.SceneSaveApplicableToDevice.Create(typeof(EnclosureDevice), nameof(EnclosureDevice.IsSceneSaveEnabled), I18NStringKey.SceneSaveEnabledIsNotApplicableForDevice);
            // Registered with no arguments.
            BusinessRules.MaxNumbersOfZonesPerDaliLoop.Create();

            // Validate if multiple wall controls having Base sensors can be assigned on SensorconnectionSlot
            BusinessRules.MaxAssignedSensorsOnSensorConnection.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.MaxAssignedSensorsOnSensorConnection);
            // Ties the unique-name check to the Name property, so renaming through SetProperty is
            // validated against it.
            BusinessRules.UniqueName.Create(typeof(EnclosureDevice), nameof(EnclosureDevice.Name), I18NStringKey.NameMustBeUnique);
            BusinessRules.CanSensorGroupBeAssignedToDevice.Create(typeof(EnclosureDevice), typeof(AssignSensorCommand), I18NStringKey.SensorGrouitCannotAssignDeviceWithLinkTypeOtherThanMyroom);

            // Incompatibility check for Wall Controls on MyRoom Link
            BusinessRules.CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedWallControlCannotBeAssigned);
            // Photocell validation should be done on all devices.
            BusinessRules.PhotoCellCompatibleWithDevice.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedSensorCannotBeAssigned);

            // limit number of hallway sensors and partition sensors on a standalone GP
            BusinessRules.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice),
                I18NStringKey.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink);
            // Validate if a wallcontrol has more than 1 association, than another Wallcontrol of same association
            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(EnclosureDevice), typeof(AssignSensorCommand), I18NStringKey.NumberOfAssociationsOnSensorExitCount);
            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(EnclosureDevice), typeof(AssignWirelessSensorToDeviceCommand), I18NStringKey.NumberOfAssociationsOnSensorExitCount);
            //Wireless wall Station can only be assigned to the GP-G and GP-with-IR link.
            BusinessRules.WirelessSensorCanBeAssignedToDevice.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedSensorCannotBeAssigned);
            BusinessRules.WirelessSensorCanBeAssignedToDevice.Create(typeof(AssignWirelessSensorToDeviceCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedSensorCannotBeAssigned);
            // All the unpowered devices must be powered.
            BusinessRules.CheckForUnpoweredDevices.Create(typeof(EnclosureDevice));
            BusinessRules.MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(UpdateBallastInterfaceForDeviceCommand), typeof(EnclosureDevice), I18NStringKey.CannotConnectLoadsInTheDeviceBecause);
            // Validate if a partition wallcontrol can be assigned on standalone ESL Link having CCO loads
            BusinessRules.CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(AssignSensorCommand), typeof(EnclosureDevice), I18NStringKey.CannotAssignPartitionSensorOnImageUsingStandaloneQSLink);
            // Check whether the selected enclosure device can be deleted. Devices with Mysensor association should not be deleted
            BusinessRules.CanChildComponentBeDeleted.Create(typeof(DeleteCommand), typeof(EnclosureDevice), I18NStringKey.DomesticCannotDeleteAHostDeviceHavingAssociatedOutboardDevice);
            // Ties the accessory rule to the SelectedAccessory name handled by
            // SetPropertyInternal.
            BusinessRules.IsAccessoryOfDeviceCompatibleWithParentDeviceGroup.Create(typeof(EnclosureDevice), "SelectedAccessory", I18NStringKey.InvalidConfigurationSelectedAccessoryIsNotCompatibleWithTheSelectedProduct);
            // Motion Sensor can assigned on Integration compatible device or any device which has standard sensor type support.
            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AssignWirelessSensorToDeviceCommand), typeof(EnclosureDevice), I18NStringKey.TheSpecifiedSensorCannotBeAssignedToThisDevice);
            // LUTELI sensor can be assigned on proper center
            BusinessRules.ValidateDaylightSensorForEsnEcoLoop.Create(typeof(EnclosureDevice), true, I18NStringKey.CannotAssignBatteryPoweredIntegrableSensorOnImageUsingLinkOtherThanEsnEcoLoop);
            // Validate action of unassigning sensor and deleting device will place any controller in non-recoverable state.
            BusinessRules.VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(EnclosureDevice), I18NStringKey.ActionWillDisableXOutboardLinkDevice);
            BusinessRules.VerifyActionWillDisableGPD.Create(typeof(UnassignSensorCommand), typeof(EnclosureDevice), I18NStringKey.UnassignWillDisableXOutboardLinkDevice);

        }
        #endregion Static Constructor

        #region Sensors

        /// <summary>
        /// Creates the sensors of the model and assigns them to the sensor connections of the device.
        /// </summary>
        /// <param name="modelInfo"></param>
        private void AddSensor(ModelInfo modelInfo)
        {
            // Models without sensor infos create no sensors.
            if (modelInfo.SensorInfoList.Count != 0)
            {
                var enclosure = (Enclosure)BelridorParent;
                string sensorName = enclosure.Name.ToString();
                // Local-occupancy classes get one sensor per sensor info, each assigned to the
                // first connection of the matching object type. First throws when none matches.
                if (modelInfo.GetDeviceClass().IsLocalOccupancySupported())
                {
                    foreach (var sensorInfo in modelInfo.SensorInfoList)
                    {
                        var sensorConnection = ChildSensorConnections.First(s => s.ObjectType == Sensor.GetSensorConnectionObjectType(sensorInfo.SensorTypes));
                        var sensor = CreateAndAddSensor(modelInfo, sensorInfo);
                        sensorConnection.AssignItemInternal(sensor);
                    }

                    // Afterwards the area may receive its own settings if its occupancy group
                    // timeout differs from the project.
                    CreateInFixtureSensorSettingsForAreaIfOccGroupTimeoutIsNonDefault();
                    return;
                }

                // Other classes get a single sensor named after the panel, built from the first
                // sensor info only.
                var newSensor = Sensor.Create(sensorName, modelInfo, modelInfo.SensorInfoList[0].SensorNumber, this);
                ChildSensors.Add(newSensor);
                // Only PowPak fixture controllers assign that sensor, to their first connection.
                // The assignment reads Sensor, the first child sensor.
                if (modelInfo.IsPowPakFixtureControllerDevice() && ChildSensorConnections.Count > 0)
                {
                    ChildSensorConnections[0].AssignItemInternal(this.Sensor);
                }
            }
        }

        private Sensor CreateAndAddSensor(ModelInfo modelInfo, SensorInfo sensorInfo)
        {
            // Names start from the list's default base name, and the next free name from 1 upward
            // is used.
            return ChildSensors.AddNew(ChildSensors.GetNextObjectName(ChildSensors.DefaultItemBaseName, 1), modelInfo, sensorInfo);
        }

        /// <summary>
        /// Adds a sensor compatible with the sensor connection, replacing slab sensors where required.
        /// </summary>
        internal void AddAndAssignCompatibleSensorToSensorConnection(ModelInfo modelInfo, SensorConnection sensorConnection, bool deleteSlabSensor)
        {
            if (sensorConnection.BelridorParent is EnclosureDevice enclosureDevice)
            {
                // Placing on a slab occupancy connection frees every device sensor association on
                // the device.
                if (sensorConnection.SensorConnectionDetailInfo.SensorTypes == SensorTypes.SlabOccupancy)
                {
                    foreach (DeviceSensorAssociation deviceSensorAssociation in enclosureDevice.GetDeviceSensorAssociations())
                    {
                        var associatedSensor = deviceSensorAssociation.AssociatedSensor;
                        if (associatedSensor != null)
                        {
                            associatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                        }
                    }
                }
                else if (deleteSlabSensor)
                {
                    var slabSensorConnection = enclosureDevice.ChildSensorConnections.FirstOrDefault(sc => sc.HasSlabSensor);
                    if (slabSensorConnection != null)
                    {
                        UnassignAndDeleteSensorFromSensorConnection(slabSensorConnection);
                    }
                }
            }

            var sensor = AddAndAssignCompatibleSensorToSensorConnection(modelInfo, sensorConnection);
            // A new slab vacancy sensor is put straight into a free device sensor association.
            if (sensorConnection.AssignedSensorType == SensorTypes.SlabVacancy)
            {
                AssignSensorIntoDeviceSensorAssociation(sensor);
            }
        }

        private void AssignSensorIntoDeviceSensorAssociation(Sensor sensor)
        {
            // Skipped while the device still has a slab sensor, so both kinds are never associated
            // together.
            if (sensor.BelridorParent is EnclosureDevice enclosureDevice &&
                !enclosureDevice.ChildSensorConnections.Any(sc => sc.HasSlabSensor))
            {
                foreach (DeviceSensorAssociation deviceSensorAssociation in enclosureDevice.GetDeviceSensorAssociations())
                {
                    // Only the first free association is filled.
                    if (deviceSensorAssociation.AssociatedSensor == null)
                    {
                        sensor.AssignDeviceSensorAssociation(deviceSensorAssociation);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the sensor of the model matching the sensor connection and assigns it.
        /// </summary>
        internal Sensor AddAndAssignCompatibleSensorToSensorConnection(ModelInfo modelInfo, SensorConnection sensorConnection)
        {
            Sensor sensor = null;
            // Uses the first sensor info of the connection's exact sensor type. With no match,
            // null is returned and nothing is assigned.
            var sensorInfo = modelInfo.SensorInfoList.FirstOrDefault(info => info.SensorTypes == sensorConnection.SensorConnectionDetailInfo.SensorTypes);
            if (sensorInfo != null)
            {
                sensor = ChildSensors.AddNew(GetSensorName(sensorInfo), modelInfo, sensorInfo);
                if (sensor != null)
                {
                    sensorConnection.AssignItemInternal(sensor);
                }
            }

            return sensor;
        }

        internal void UnassignAndDeleteSensorFromSensorConnection(SensorConnection sensorConnection)
        {
            foreach (Sensor sensor in sensorConnection.GetAssignedSensors())
            {
                // Each sensor is unassigned before it is deleted.
                sensorConnection.UnassignItemInternal(sensor);
                sensor.Delete();
            }
        }

        internal string GetSensorName(SensorInfo sensorInfo)
        {
            string sensorName = string.Empty;
            // Only slab sensor types get a localized name; all others get an empty string.
            switch (sensorInfo.SensorTypes)
            {
                case SensorTypes.SlabOccupancy:
                    sensorName = VisualIdManager.GetManager().GetString(I18NStringKey.SlabOccupancySensor);
                    break;
                case SensorTypes.SlabVacancy:
                    sensorName = VisualIdManager.GetManager().GetString(I18NStringKey.SlabVacancySensor);
                    break;
            }

            return sensorName;
        }

        /// <summary>
        /// Gets the first assigned sensor of each sensor connection by sensor type.
        /// </summary>
        internal Dictionary<SensorTypes, Sensor> GetAssignedSensorsForDevice()
        {
            var assignedSensors = new Dictionary<SensorTypes, Sensor>();
            // Only the first sensor of each connection is kept.
            for (int index = 0; index < GetSensorConnections().Count; index++)
            {
                var sensorConnection = GetSensorConnections()[index];
                if (sensorConnection.GetAssignedSensors().Count > 0)
                {
                    var sensor = sensorConnection.GetAssignedSensors()[0];
                    // Dictionary.Add throws if two connections with assigned sensors share a
                    // sensor type.
                    assignedSensors.Add(sensorConnection.SensorConnectionDetailInfo.SensorTypes, sensor);
                }
            }

            return assignedSensors;
        }

        /// <summary>
        /// Assigns the given sensors to the sensor connections of matching sensor type.
        /// </summary>
        internal void ReassignSensorsOnNewDevice(Dictionary<SensorTypes, Sensor> assignedSensorsList)
        {
            // Each connection gets the stored sensor of its own type. Types without an entry are
            // left alone.
            for (int index = 0; index < GetSensorConnections().Count; index++)
            {
                var sensorConnection = GetSensorConnections()[index];
                var sensorTypes = sensorConnection.SensorConnectionDetailInfo.SensorTypes;
                if (assignedSensorsList.ContainsKey(sensorTypes))
                {
                    sensorConnection.AssignSensor(assignedSensorsList[sensorTypes]);
                }
            }
        }

        private void CreateInFixtureSensorSettingsForAreaIfOccGroupTimeoutIsNonDefault()
        {
            var area = GetAncestorObject(ObjectType.Area) as Area;
            // Areas that already have their own settings are left untouched.
            if (area.SensorSettings == null)
            {
                int? occupancyGroupTimeout = area.OccupancyGroupAssignedTo?.SensorManualTimeout;
                // Example: a project timeout of 15 and an occupancy group timeout of 20 give the
                // area a copy of the project settings with its timeout set to 20.
                if (occupancyGroupTimeout.HasValue && Project.Fetch().SensorSettings.TimeoutInMinutes != occupancyGroupTimeout.Value)
                {
                    Project.Fetch().SensorSettings.PasteIn(area);
                    area.SensorSettings.TimeoutInMinutes = (ushort)occupancyGroupTimeout.Value;
                }
            }
        }

        #endregion
    }
}
