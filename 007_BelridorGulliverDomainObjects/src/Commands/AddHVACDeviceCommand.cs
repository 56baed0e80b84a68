/*
 * Adds a climate controller for a thermostat device in its room and clears that thermostat's
 * BACnet ID, unless such a controller already exists. ExecuteDo first asks the thermostat whether
 * a controller of the setback-thermostat class is present, then finds the enclosing Area and lets
 * it do both changes in one call.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command class for adding HVAC device when a palladiom thermostat is added to the project
    /// </summary>
    public class AddHVACDeviceCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// GetName returns this name, which differs from the class name and also names the BACnet
        /// unassign step.
        /// </summary>
        private const string CommandName = "AddHVACDeviceAndUnassignBACnetIDFromPalladiomThermostatCommand";

        /// <summary>
        /// Constructor for AddHVACDeviceCommand class
        /// </summary>
        /// <param name="palladiomThermostat"></param>
        public AddHVACDeviceCommand(ControlStationDevice palladiomThermostat) : base(palladiomThermostat) { }

        /// <summary>
        /// Adds an HVAC device and unassigns the thermostat BACnetId when no HVAC controller exists for the thermostat
        /// </summary>
        protected override void ExecuteDo()
        {
            ControlStationDevice palladiomThermostat = (ControlStationDevice)Target;
            // Only controllers of the PalladiomSetbackThermostat device class count. If one is
            // found, the command changes nothing, so running it twice adds just one controller.
            bool hvacDeviceExists = palladiomThermostat.DoesHVACControllerExistsForThermostat(DeviceClass.PalladiomSetbackThermostat);
            if (!hvacDeviceExists)
            {
                // The thermostat's enclosing Area adds the controller and clears the BACnet ID
                // together, so the two changes happen in one call.
                Area area = (Area)palladiomThermostat.GetAncestorObject(ObjectType.Area);
                area.AddHVACDeviceAndUnassignBACnetIDFromPalladiomThermostat(palladiomThermostat);
            }
        }

        /// <summary>
        /// Undo is not supported for this command
        /// </summary>
        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the command name
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return CommandName;
        }
    }
}
