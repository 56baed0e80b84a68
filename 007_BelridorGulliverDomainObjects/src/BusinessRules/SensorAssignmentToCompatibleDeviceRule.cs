/*
 * Checks that a sensor's type suits the connection or device-sensor association it is being
 * assigned to, by intersecting the sensor-type flags on each side. Two command families are
 * handled. Sensor assignment commands supply the sensor and connection through their parameters,
 * while item assignment commands supply them through the target and the assigned child. In both
 * paths, sensors whose control station device is on a room RF link are refused through a shared
 * helper.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates that a sensor is assigned only to a compatible device or sensor connection.
    /// </summary>
    class SensorAssignmentToCompatibleDeviceRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        private SensorAssignmentToCompatibleDeviceRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The incompatible-association code is the default, and one branch below also switches
            // the message key.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DEVICE_SENSOR_ASSOCIATION_AND_SENSOR_TYPE_INCOMPATIBLE;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static SensorAssignmentToCompatibleDeviceRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SensorAssignmentToCompatibleDeviceRule(commandType, domainObjectType, errorMessageStringKey);
        }
 
        /// <summary>
        /// rule validation method
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Both types start as None, so commands outside the handled kinds, and item
            // assignments whose child is not a DeviceSensorAssociation, reach the final check with
            // None on each side and pass.
            SensorTypes sensorConnectionType = SensorTypes.None;
            SensorTypes sensorType = SensorTypes.None;
            if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
            {
                // Parameter 2 must be a SensorBase and parameter 1 a SensorConnection, each with
                // its model or detail info present, or the assignment fails.
                SensorBase sensorBaseRef = command.CommandParameters[2] as SensorBase;
                SensorConnection sensorConnectionRef = command.CommandParameters[1] as SensorConnection;

                if (sensorBaseRef == null || sensorBaseRef.ModelInfo == null || sensorConnectionRef == null || sensorConnectionRef.SensorConnectionDetailInfo == null)
                {
                    return false;
                }
                sensorType = sensorBaseRef.SensorTypes;
                sensorConnectionType = sensorConnectionRef.SensorConnectionDetailInfo.SensorTypes;

                ControlStationDevice parentCSD = sensorBaseRef.BelridorParent as ControlStationDevice;
                // A disabled sensor on a QSWallCascadeLightingKeypad parent fails, and so does any
                // sensor whose parent device sits on a room RF link.
                if (parentCSD != null && ((sensorType == SensorTypes.Disabled && parentCSD.DeviceClassType == InfoObjects.ModelInfo.DeviceClassTypes.QSWallCascadeLightingKeypad) || IsSensorAssignedOnMyRoomRFLink(parentCSD)))
                {
                    return false;
                }

                // we do not need to perform validation check in situation where compatibility matrix can return false 
                // if we assigning the devices on same link at first time.
                if (sensorBaseRef.BelridorParent.Equals(sensorConnectionRef.BelridorParent))
                {
                    return true;
                }

                DomainDeviceBase deviceToBeValidated = target as DomainDeviceBase;
                // When the target is a device whose model the sensor reports as incompatible, the
                // failure uses the add-new-space message key instead of the default.
                if (deviceToBeValidated != null && sensorBaseRef.IsIncompatibleWithDevice(deviceToBeValidated.ModelInfo.Id))
                {
                    this.errorMessageStringKey = I18NStringKey.ASSIGN_SENSOR_ON_ADDNEW_SPACE;
                    return false;
                }
            }
            else if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                Sensor sensor = (Sensor)target;

                if (assignItemCommand.Child == null || sensor == null)
                {
                    return false;
                }

                if (assignItemCommand.Child is DeviceSensorAssociation)
                {
                    if (IsSensorAssignedOnMyRoomRFLink(sensor.BelridorParent as ControlStationDevice))
                    {
                        return false;
                    }

                    sensorType = sensor.SensorInfo.SensorTypes;
                    sensorConnectionType = ((DeviceSensorAssociation)assignItemCommand.Child).DeviceSensorAssociationInfo.SensorTypes;
                }
            }

            // Passes when the two flag sets share at least one bit, for example a temperature
            // sensor against a connection that lists temperature among its types, or when both
            // sides are None.
            if ((sensorConnectionType & sensorType) > 0 || (sensorConnectionType == SensorTypes.None && sensorType == SensorTypes.None))
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// This method detects whether the caller CSD contains a sensor and is assigned on my room RF-link
        /// </summary>
        /// <param name="parentCSD"></param>
        /// <returns></returns>
        private static bool IsSensorAssignedOnMyRoomRFLink(ControlStationDevice parentCSD)
        {
            // A null device, or one with no link to its communications master, gives false;
            // otherwise the link must be both a room link and an RF link.
            var linkToBeMonitored = parentCSD?.LinkToCommunicationsMasterDevice;

            if (linkToBeMonitored != null && linkToBeMonitored.LinkInfo.LinkType.IsMyRoomLink() &&
                linkToBeMonitored.LinkInfo.LinkType.IsRFLink())
            {
                return true;
            }

            return false;
        }

        #endregion Methods
    }
}
