/*
 * A pre-validation rule for sensor serial numbers, run when a sensor is assigned to a sensor
 * connection or when a sensor's or device's serial property is set. A sensor is compared with
 * every sensor base under the root area of its connection's domain, with sensor groups expanded
 * into their child sensors. A different sensor holding the same nonzero number rejects the value.
 * A device is compared with the same sensor set through each of its sensor connections, and its
 * ShouldDeviceRespondToActivationOrDeactivation flag is set as a side effect. Values above
 * 0xEFFFFFFF throw PreValidationException before any scan.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Business Rules checkes for Serial Number uniqueness in the system.
    /// This Business Rule is invoked to check Serial Number uniqueness for sensors.
    /// </summary>
    internal class SerialNumberUniqueForSensorsRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private Constructor of the class.
        /// </summary>
        /// <param name="commandType">commandType</param>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="errorMessageStringKey">I18NStringKey</param>
		private SerialNumberUniqueForSensorsRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SerialNumberUniqueForSensorsException;
        }

        /// <summary>
        /// Private Constructor of the class.
        /// </summary>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="errorMessageStringKey">I18NStringKey</param>
        private SerialNumberUniqueForSensorsRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SerialNumberUniqueForSensorsException;
        }
       
		/// <summary>
		/// Creates an instance of the SerialNumberUniqueForSensorsRule
		/// </summary>
		/// <param name="commandType">Type of the command</param>
		/// <param name="domainObjectType">Type of the DomainObject</param>
		/// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
		/// <returns>An instance of the SerialNumberUniqueForSensorsRule implementation.</returns>
        public static SerialNumberUniqueForSensorsRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
			return new SerialNumberUniqueForSensorsRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of the SerialNumberUniqueForSensorsRule
        /// </summary>
        /// <param name="domainObjectType">Type of the DomainObject</param>
        /// <param name="propertyName">Name of the property being validated</param>
        /// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
        /// <returns>An instance of the SerialNumberUniqueForSensorsRule implementation.</returns>
        public static SerialNumberUniqueForSensorsRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SerialNumberUniqueForSensorsRule(domainObjectType, propertyName, errorMessageStringKey);
        }

		/// <summary>
		/// Returns true if the target sensor is not having same serial number between identical properties sensor
		/// for the given command. Otherwise returns false.
		/// </summary>
		/// <param name="command">command</param>
		/// <param name="target">The target sensor</param>
		/// <returns>True if the target sensor.</returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
			// The command is cast directly, so a command that is not an AssignItemCommand throws
			// InvalidCastException here.
			AssignItemCommand assignItemCommand = (AssignItemCommand) command;

			// Only a Sensor child being assigned to a SensorConnection is checked; other
			// assignments pass.
			if ((assignItemCommand.Child is Sensor) && (target is SensorConnection))
			{
                SensorConnection sensorConnectionTarget = (SensorConnection)target;
				Sensor sensorBeingAffected = assignItemCommand.Child as Sensor;
                
                // An unset serial of zero never clashes.
                if (sensorBeingAffected.SerialNumber == uint.MinValue)
                {
                    return true;
                }
                // The scan covers every sensor under the root area of the connection's domain, not
                // only the sensors of one device.
                return CheckSerialNumberUniquenessForSensorsonSameDevice(sensorConnectionTarget, sensorBeingAffected, sensorBeingAffected.SerialNumber);
             }
            return true;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            Sensor sensor = target as Sensor;
            // A sensor not yet on a connection is accepted without range or uniqueness checks.
            if (sensor != null)
            {
                if (sensor.SensorConnectionAssignedTo != null)
                {
                    // Called only for its exception; its true result is ignored.
                    IsSerialNumberValid(propertyValue);
                    return CheckSerialNumberUniquenessForSensorsonSameDevice(sensor.SensorConnectionAssignedTo, sensor, (uint)propertyValue);
                }
                return true;
            }
            else if (target as DomainDeviceBase != null)
            {
                DomainDeviceBase device = target as DomainDeviceBase;
                LinkNode linkNodeOnDevice = device.LinkNodeToCommunicationsMasterDevice;
                // A device without an assigned link toward the communications master, or whose
                // serial is calculated, passes unchecked.
                if (linkNodeOnDevice != null && linkNodeOnDevice.LinkAssignedTo != null)
                {
                    if (!device.IsSerialNumberCalculationRequired())
                    {
                        IsSerialNumberValid(propertyValue);
                        return CheckSerialNumberUniquenessForSensorsAcrossSystem(device, (uint)propertyValue);
                    }
                    return true;
                }
            }
            return true;
        }

        private bool IsSerialNumberValid(object value)
        {
            uint serialNumber = (uint)value;
            // For example, 0xF0000000 throws OUT_OF_RANGE with this rule's error code, while 0 and
            // 0xEFFFFFFF pass.
            if (serialNumber != uint.MinValue && serialNumber > 0xEFFFFFFF)
            {
                throw new PreValidationException(I18NStringKey.OUT_OF_RANGE, businessRulesErrorCodeEnum);
            }
            return true;
        }

        /// <summary>
        /// For each of the device's sensor connections, walks all sensor bases under that
        /// connection's domain root area. The first sensor with the same nonzero serial ends every
        /// loop. No sensor is excluded, because the target here is a device, not a sensor.
        /// </summary>
        private bool CheckSerialNumberUniquenessForSensorsAcrossSystem(DomainDeviceBase targetSensor, uint serialNumber)
        {
            bool retVal = true;
            // The flag is set to true before the scan and reset to false only when a clash is
            // found. A passing check, or a device with no sensor connections, leaves it true.
            targetSensor.ShouldDeviceRespondToActivationOrDeactivation = true;
            foreach (SensorConnection sensorConnection in targetSensor.ObservableSensorConnections)
            {
                // Each connection repeats the scan over its own domain, so connections in the same
                // domain rescan the same sensors.
                foreach (SensorBase sensorBase in sensorConnection.Domain.RootArea.GetAllSensorBases(true))
                {
                    if (sensorBase is SensorGroup)
                    {
                        foreach (Sensor childSensor in (sensorBase as SensorGroup).GetChildSensors())
                        {
                            if ((childSensor.SerialNumber != uint.MinValue) && (serialNumber == childSensor.SerialNumber))
                            {
                                retVal = false;
                            }
                            // Inner and outer breaks together exit all loops once a match is
                            // recorded.
                            if (retVal == false)
                            {
                                break;
                            }
                        }
                        if (retVal == false)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (((sensorBase as Sensor).SerialNumber != uint.MinValue) && (serialNumber == (sensorBase as Sensor).SerialNumber))
                        {
                            retVal = false;
                        }
                    }                    
                    if (retVal == false)
                    {
                        break;
                    }
                }
                if (retVal == false)
                {
                    targetSensor.ShouldDeviceRespondToActivationOrDeactivation = false;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns false at the first sensor, whether a group child or top-level, that is a
        /// different instance from targetSensor yet holds the same nonzero serial. The inner break
        /// and the outer check together exit both loops.
        /// </summary>
        private bool CheckSerialNumberUniquenessForSensorsonSameDevice(SensorConnection sensorConnection, Sensor targetSensor, uint serialNumber)
        {
            bool retVal = true;
            foreach (SensorBase sensorBase in sensorConnection.Domain.RootArea.GetAllSensorBases(true))
            {
                if (sensorBase is SensorGroup)
                {
                    foreach (Sensor childSensor in (sensorBase as SensorGroup).GetChildSensors())
                    {
                        retVal = CheckUniquenessOfSerialNumber(targetSensor, serialNumber, childSensor);
                        if (retVal == false)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Bases that are not groups are cast directly to Sensor.
                    retVal = CheckUniquenessOfSerialNumber(targetSensor, serialNumber, (Sensor)sensorBase);
                }                
                if (retVal == false)
                {
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// For example, setting target sensor S1 to 42 while S2 already holds 42 gives false. S1
        /// compared with itself, or with any sensor whose serial is 0, gives true.
        /// </summary>
        private static bool CheckUniquenessOfSerialNumber(Sensor targetSensor, uint serialNumber, Sensor sensor)
        {
            bool retVal = true;

            if (sensor != targetSensor && (sensor.SerialNumber != uint.MinValue) && (serialNumber == sensor.SerialNumber))
            {
                retVal = false;
            }
            return retVal;
        }
    }
}
