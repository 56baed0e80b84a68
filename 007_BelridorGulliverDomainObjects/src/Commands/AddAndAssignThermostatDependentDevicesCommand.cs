/*
 * A command that makes the Area containing a thermostat add an HVAC device and zone and assign
 * them to the thermostat. An optional zone can be given at construction; ExecuteDo hands the
 * thermostat and that zone to AddAndAssignHVACDeviceAndZoneOnDeviceInternal on the area.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	/// <summary>
	/// This command should be used when a new child devices need to be added and assigned 
	/// automatically (eg. HVAC controller) to the device (eg. Palladiom Hvac device)
	/// </summary>
	public class AddAndAssignThermostatDependentDevicesCommand : CommandBase
	{
		/// <summary>
		/// Method name
		/// </summary>
		private const string UndoDoMethodName = "UndoDo";

		/// <summary>
		/// The name of the command
		/// </summary>
		private const string CommandName = "AddAndAssignThermostatDependentDevicesCommand";

		/// <summary>
		/// Set only by the two-argument constructor; with the one-argument constructor it stays
		/// null, and null is what ExecuteDo passes on.
		/// </summary>
		private readonly Zone phantomHVACZone;

		/// <summary>
		/// The string manager
		/// </summary>
		private IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

		/// <summary>
		/// Initializes a new instance of the AddAndAssignThermostatDependentDevicesCommand class
		/// </summary>
		/// <param name="palladiomThermostat">The Palladiom Thermostatdevice to be assigned the device</param>
		public AddAndAssignThermostatDependentDevicesCommand(ControlStationDevice palladiomThermostat)
			: base(palladiomThermostat)
		{ }

		/// <summary>
		/// Chains to the one-argument constructor so the target is set the same way, then stores
		/// the zone.
		/// </summary>
		public AddAndAssignThermostatDependentDevicesCommand(ControlStationDevice palladiomThermostat, Zone phantomHVACZone) : this(palladiomThermostat)
		{
			this.phantomHVACZone = phantomHVACZone;
		}

		/// <summary>
		/// Do for the command
		/// </summary>
		protected override void ExecuteDo()
		{
			// The cast throws InvalidCastException if the target is not a ControlStationDevice.
			ControlStationDevice palladiomThermostatDevice = (ControlStationDevice)Target;
			Area parentArea = (Area)palladiomThermostatDevice.GetAncestorObject(ObjectType.Area);
			//// use a different method so that it is only called here
			parentArea.AddAndAssignHVACDeviceAndZoneOnDeviceInternal(palladiomThermostatDevice, phantomHVACZone);
		}

		/// <summary>
		/// Undo Do for the command
		/// </summary>
		protected override void UndoDo()
		{
			throw new System.NotImplementedException();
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
