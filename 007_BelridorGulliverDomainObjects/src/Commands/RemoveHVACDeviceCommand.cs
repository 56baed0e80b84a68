/*
 * Finds the thermostat's Area ancestor and asks it to remove the HVAC device and assign a BACnet
 * ID to the thermostat. The target must be a ControlStationDevice, because ExecuteDo casts it. The
 * name reported by GetName is the longer operation name, not the class name. Undo throws
 * NotImplementedException.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class RemoveHVACDeviceCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "RemoveHVACDeviceAndAssignBACnetIDToPalladiomThermostatCommand";
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public RemoveHVACDeviceCommand(ControlStationDevice palladiomThermostat)
            : base(palladiomThermostat) { }

        protected override void ExecuteDo()
        {
            ControlStationDevice palladiomThermostatDevice = (ControlStationDevice)this.Target;
            Area area = (Area)palladiomThermostatDevice.GetAncestorObject(ObjectType.Area);
            // The work belongs to the area, not the device, so the ancestor lookup must come
            // first.
            area.RemoveHVACDeviceAndAssignBACnetIDToPalladiomThermostat(palladiomThermostatDevice);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return RemoveHVACDeviceCommand.CommandName;
        }
    }
}
