/*
 * Pre-validates commands that attach a sensor to a device, returning false or throwing
 * PreValidationException when the assignment cannot go ahead. ValidateRule branches on the command
 * type. AssignSensorToDeviceCommand needs a free device-sensor association for the sensor's types.
 * AssignItemCommand, AssignSensorCommand and AssignWirelessSensorToDeviceCommand are rejected when
 * the sensor is already attached. CheckIfSensorIsAlreadyAssignedToDevice is the shared test: it
 * decides by link connection and product type, and a flag picks between scanning associations or
 * connections.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class WirelessSensorCanBeAssignedToDevice : PreValidationBusinessRuleBase
    {
        private WirelessSensorCanBeAssignedToDevice(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every PreValidationException thrown below carries this code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.WirelessSensorCanBeAssignedToDevice;
        }

        public static WirelessSensorCanBeAssignedToDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new WirelessSensorCanBeAssignedToDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Commands of any other type pass with true, so the rule only constrains the three command
        /// families handled here.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AssignSensorToDeviceCommand assignSensorToDeviceCommand = null;
            if (command is AssignSensorToDeviceCommand)
            {
                assignSensorToDeviceCommand = (AssignSensorToDeviceCommand)command;
            }
            if (assignSensorToDeviceCommand != null)
            {
                // A missing sensor or target fails the rule without setting errorMessage.
                if (assignSensorToDeviceCommand.Child != null && target != null)
                {
                    // This is a hard cast, so a target that is not a DomainDeviceBase throws
                    // InvalidCastException instead of failing the rule.
                    DomainDeviceBase deviceToBeAssociatedSensorWith = (DomainDeviceBase)target;
                    Sensor sensor = assignSensorToDeviceCommand.Child;
                    // A non-null association means the device still has a free slot for the
                    // sensor's types, and this is the only path in this branch that passes.
                    DeviceSensorAssociation deviceSensorAssociation = deviceToBeAssociatedSensorWith.GetNextAvailableDeviceSensorAssociation(sensor.SensorInfo.SensorTypes);
                    if (deviceSensorAssociation != null)
                    {
                        return true;
                    }
                    // Sensor cannot be assigned because device already has a sensor for the selected sensor type
                    // display error message if device already has some sensors assigned
                    if (deviceToBeAssociatedSensorWith.GetDeviceSensorAssociations().Count > 0)
                    {
                        // The current association count is passed as the message argument; with no
                        // associations errorMessage is not changed here.
                        errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CSenosrAssignmentExceedSensorsErrorMessage, deviceToBeAssociatedSensorWith.GetDeviceSensorAssociations().Count.ToString());
                    }
                    return false;
                }
                return false;
            }
            else if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                // When the target is not a Sensor, modifiedSensor is null, nothing is checked and
                // the method returns true.
                var modifiedSensor = target as Sensor;
                DeviceSensorAssociation? deviceSensorAssociation = null;
                if (assignItemCommand.Child is DeviceSensorAssociation)
                {
                    deviceSensorAssociation = assignItemCommand.Child as DeviceSensorAssociation;
                }
                else if (assignItemCommand.Child is ThirdPartyDevice)
                {
                    // For a third-party device the first association without a sensor is used; if
                    // every slot is taken it is null and the check is skipped.
                    deviceSensorAssociation = (assignItemCommand.Child as ThirdPartyDevice).ChildDeviceSensorAssociations.FirstOrDefault(dsa => dsa.AssociatedSensor == null);
                }
                if (modifiedSensor != null && deviceSensorAssociation != null)
                {
                    DomainDeviceBase domainDevice = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
                    // The third argument is always true here, so the helper scans the device's
                    // associations; it also rejects when the chosen association already holds a
                    // sensor.
                    if (CheckIfSensorIsAlreadyAssignedToDevice(domainDevice, modifiedSensor, deviceSensorAssociation != null) || deviceSensorAssociation.AssociatedSensor != null)
                    {
                        throw new PreValidationException(I18NStringKey.CSensorAlreadyAssignedToDevice, businessRulesErrorCodeEnum);
                    }
                }
            }
            else if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
            {
                // Parameters are read by position: index 2 is the sensor and index 1 the sensor
                // connection. A non-Sensor at index 2 skips every check.
                var sensor = command.CommandParameters[2] as Sensor;
                if (sensor != null)
                {
                    SensorConnection sensorConnection = command.CommandParameters[1] as SensorConnection;
                    
                    // Only wireless sensors on a connection whose parent is a device are checked.
                    if (sensorConnection.BelridorParent is DomainDeviceBase domainDevice && sensor.IsWirelessSensor())
                    {
                        // Passing false makes the helper scan sensor connections; a connection
                        // whose first assigned-sensor slot is already filled also rejects.
                        if (CheckIfSensorIsAlreadyAssignedToDevice(domainDevice, sensor, false) || sensorConnection.ObservableAssignedSensors.ElementAtOrDefault(0) != null)
                        {
                            throw new PreValidationException(I18NStringKey.CSensorAlreadyAssignedToDevice, businessRulesErrorCodeEnum);
                        }
                        // A sensor that allows only one input connection and already has one is
                        // rejected with the connection-in-use message.
                        if (!sensor.CanAllowMultipleConnections(ConnectionType.Input) && sensor.ConnectedTo().Any())
                        {
                            throw new PreValidationException(I18NStringKey.CDeviceConnectionAlreadyInUseDetailed, businessRulesErrorCodeEnum);
                        }
                        // For LiviRemoteApp any existing connection rejects the sensor, even one
                        // that allows multiple connections.
                        if (GulliverConfiguration.Instance.ProductType == ProductType.LiviRemoteApp && sensor.ConnectedTo().Any())
                        {
                            throw new PreValidationException(I18NStringKey.CSensorAlreadyAssignedToDevice, businessRulesErrorCodeEnum);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The branches are tried in order and the first one that applies decides the result; the
        /// flag only matters when neither of the first two applies.
        /// </summary>
        private bool CheckIfSensorIsAlreadyAssignedToDevice(DomainDeviceBase domainDevice, Sensor sensor, bool doesDeviceSensorConnectionExists)
        {
            bool isSensorAssigned = false;
            // A link connection counts as assigned, whatever the device.
            if (sensor.IsSensorHasHomeWorksAthenaLinkConnection())
            {
                isSensorAssigned = true;
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && sensor.SensorInfo.SensorTypes!= SensorTypes.ArgusMagicKBridgeInput9000)
            {
                // In this case a connection to anything counts, not just to this device.
                isSensorAssigned = sensor.ConnectedTo().Any();
            }
            else if (doesDeviceSensorConnectionExists)
            {
                //Here we iterate over all the DeviceSensorAssociations to check if the sensor is already assigned to the device
                foreach (var deviceSensorAssociation in domainDevice.GetDeviceSensorAssociations())
                {
                    // Identity comparison, so a distinct but equal sensor object does not count.
                    if (deviceSensorAssociation.AssociatedSensor != null &&
                        ReferenceEquals(deviceSensorAssociation.AssociatedSensor, sensor))
                    {
                        isSensorAssigned = true;
                    }
                }
            }
            else
            {
                //Here we iterate over all the SensorConnection to check if the sensor is already assigned to the device
                foreach (var sensorConnection in domainDevice.GetSensorConnections())
                {
                    // A connection matches when it has assigned sensors and one of its
                    // associations has this sensor as parent.
                    if (sensorConnection.ObservableAssignedSensors.Count != 0 && sensorConnection.ObservableSensorSensorConnectionAssociations.Any(association => ReferenceEquals(association.BelridorParent, sensor)))
                    {
                        isSensorAssigned = true;
                    }
                }
            }
            return isSensorAssigned;
        }
    }
}
