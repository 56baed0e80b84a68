/*
 * Pre-validation rule that refuses assigning a sensor to a keypad control station unless the
 * sensor counts as occupancy-voltage. It applies only when the configured product type passes the
 * product check; other product types and other commands always pass.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class CanAssignSensorOnKeypad : PreValidationBusinessRuleBase
	{
		private CanAssignSensorOnKeypad(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
		{

		}

		public static CanAssignSensorOnKeypad Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
		{
			return new CanAssignSensorOnKeypad(commandType, domainObjectType, errorMessageStringKey);
		}

		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
			{
				if (command is AssignSensorCommand)
				{
					SensorBase sensorParameter = ((AssignSensorCommand)command).SensorBase;
					// The explicit cast to Sensor assumes the command's SensorBase is a Sensor.
					Sensor sensor = (Sensor)sensorParameter;

					// The flag is true when the OccupancyVoltage bit is set or the sensor has a
					// voltage-compatible power-supplying device.
					bool IsOccupancyVoltageSensor = ((sensorParameter.SensorTypes & SensorTypes.OccupancyVoltage) > 0) || sensor.VoltageCompatiblePowerSupplyingDevice != null;

					// Targets that are not keypads always pass.
					if (((ControlStationDevice)target).IsKeypad && !IsOccupancyVoltageSensor)
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
