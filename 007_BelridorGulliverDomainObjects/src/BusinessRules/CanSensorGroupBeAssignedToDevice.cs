/*
 * Stops a sensor group from being assigned to a device that has fewer available sensor connections
 * than the group has child sensors. The failure is raised as a PreValidationException with a
 * formatted message instead of a false result, and the property-based validation overload always
 * passes.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    partial class CanSensorGroupBeAssignedToDevice: PreValidationBusinessRuleBase
    {
        private CanSensorGroupBeAssignedToDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            :base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        private CanSensorGroupBeAssignedToDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Builds a rule tied to a command type; the overload below ties it to a property name
        /// instead.
        /// </summary>
        public static CanSensorGroupBeAssignedToDevice Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CanSensorGroupBeAssignedToDevice(domainObjectType, commandType, errorMessageStringKey);
        }

        public static CanSensorGroupBeAssignedToDevice Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanSensorGroupBeAssignedToDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // do nothing
            return true;
        }


        /// <summary>
        /// Commands other than AssignSensorCommand, and sensors that are not groups, pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AssignSensorCommand cmd = command as AssignSensorCommand;
            int connectionsRequiredForSensorGroup = 0;
            if (cmd != null)
            {
                DomainDeviceBase domainDeviceBase = target as DomainDeviceBase;
                SensorGroup sensorGroup = cmd.SensorBase as SensorGroup;
                if (sensorGroup != null)
                {
                    // The target is passed on even when the as-cast left it null.
                    connectionsRequiredForSensorGroup = sensorGroup.GetAvailableSensorConnectionsCount(domainDeviceBase);
                    // Example: a group with 3 child sensors and 2 available connections throws; 3
                    // and 3 pass.
                    if (connectionsRequiredForSensorGroup < sensorGroup.GetChildSensors().Count)
                    {
                        // The message receives the group name, its child sensor count, the device
                        // display name and the available connection count.
                        throw new PreValidationException((I18NStringKey)I18N.InsufficientSensorsMessage,
                                                                    sensorGroup.Name,sensorGroup.GetChildSensors().Count,
                                                                    domainDeviceBase.DisplayName,connectionsRequiredForSensorGroup);
                    }
                }
            }
            return true;
        }
    }
}
