/*
 * A command that has the area containing a thermostat add an air temperature sensor and assign it
 * to that thermostat. The thermostat is the command target; ExecuteDo finds its Area ancestor and
 * hands all the work to AddAndAssignAirTemperatureSensorForPalladiomThermostat on that area.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command should be used when a new sensor object which needs to be internally
    /// created for assigning object status values to Palladiom HVAC thermostat devices, should 
    /// be added and assigned to the device
    /// </summary>
    public class AddAndAssignAirTemperatureSensorCommand : CommandBase
    {
        /// <summary>
        /// Method name
        /// </summary>
        private const string UndoDoMethodName = "UndoDo";
        /// <summary>
        /// The name of the command
        /// </summary>
        private const string CommandName = "AddAndAssignAirTemperatureSensorCommand";

        /// <summary>
        /// The string manager
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Initializes a new instance of the AddAndAssignAirTemperatureSensorCommand class
        /// </summary>
        /// <param name="palladiomThermostat">The Palladiom Thermostatdevice to be assigned the device</param>
        public AddAndAssignAirTemperatureSensorCommand(ControlStationDevice palladiomThermostat) : base(palladiomThermostat)
        { }

        /// <summary>
        /// Do for the command
        /// </summary>
        protected override void ExecuteDo()
        {
            // The cast throws InvalidCastException if the target is not a ControlStationDevice.
            ControlStationDevice palladiomThermostatDevice = (ControlStationDevice)Target;
            // The sensor is created through the area rather than the device, so the thermostat
            // must sit under an Area.
            Area parentArea = (Area)palladiomThermostatDevice.GetAncestorObject(ObjectType.Area);
            // The thermostat itself is passed so the area can assign the new sensor to it.
            parentArea.AddAndAssignAirTemperatureSensorForPalladiomThermostat(palladiomThermostatDevice);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the name of the command
        /// </summary>
        protected override string GetName()
        {
            return CommandName;
        }
    }
}
