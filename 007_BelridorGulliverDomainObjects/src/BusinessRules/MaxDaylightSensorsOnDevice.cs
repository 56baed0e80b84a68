/*
 * Blocks assigning a photo sensor to a device that already holds as many photo sensors as its
 * model allows. Sensor-assign commands and generic item assignments onto a Sensor both resolve the
 * device and the sensor's types, then compare the device's count of assigned photo-type sensors
 * with the model's daylight sensor limit. Other commands, other targets and missing devices pass.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxDaylightSensorsOnDevice : PreValidationBusinessRuleBase
    {
        private MaxDaylightSensorsOnDevice(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxDaylightSensorsOnDevice;
        }

        public static MaxDaylightSensorsOnDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxDaylightSensorsOnDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// For AssignSensorCommand the device is the sensor connection's communications master. For
        /// AssignItemCommand the check runs only when the target is a Sensor and the child is a
        /// DeviceSensorAssociation, whose parent is taken as the device.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool returnValue = true;
            if (command is AssignSensorCommand)
            {
                AssignSensorCommand sensorCommand = (AssignSensorCommand)command;
                DomainDeviceBase device = sensorCommand.SensorConnection.CommunicationsMasterDevice;
                returnValue = CanDaylightSensorBeAssigned(device, sensorCommand.SensorBase.SensorTypes);
            }
            else if (command is AssignItemCommand)
            {
                var sensor = target as Sensor;
                if (sensor != null)
                {
                    var deviceSensorAssociation = (command as AssignItemCommand).Child as DeviceSensorAssociation;
                    if (deviceSensorAssociation != null)
                    {
                        var device = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
                        returnValue = CanDaylightSensorBeAssigned(device, sensor.SensorTypes);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Passes when there is no device or the sensor types are not photo types. Otherwise the
        /// count must be strictly below the limit, so with a limit of 2 and two photo sensors
        /// assigned, a third is refused.
        /// </summary>
        private bool CanDaylightSensorBeAssigned(DomainDeviceBase device, Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes sensorType)
        {
            // NOTE: We need to validate if daylight sensor can be assigned to the device,
            //       return false, if the daylight sensor limit of the device is already reached.
            return device == null ||
                   (sensorType.IsPhotoSensor() == false
                   || device.GetAssignedSensors(Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypesExtensionMethods.GetPhotoSensorTypes()).Count < device.ModelInfo.GetDaylightSensorLimit());
        }
    }
}
