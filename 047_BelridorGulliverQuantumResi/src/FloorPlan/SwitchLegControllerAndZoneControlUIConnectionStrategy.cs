/*
 * Before a switch-leg fixture is wired to a controller input, copies phase control from the
 * controlling device's model info onto the fixture, then runs the base connection and throws any
 * business-rule failure.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.QuantumResi.Common;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
	public class SwitchLegControllerAndZoneControlUIConnectionStrategy : DirectConnectionStrategyBase
	{
		protected override IConnection MakeActualConnection(IConnection inputConnection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
		{
			SwitchLegFixtureAssignment switchLegFixtureAssignment = connectable as SwitchLegFixtureAssignment;
			if (inputConnection is SwitchLegController)
			{
				// For a SwitchLegController, the model info comes from the owning enclosure
				// device; any other owner type sets nothing.
				EnclosureDevice enclosureDevice = connectionOwner as EnclosureDevice;
				if (enclosureDevice != null)
				{
					QuantumResiUtilities.SetPhaseControl(enclosureDevice.ModelInfo, switchLegFixtureAssignment.AssignedFixture);
				}
			}
			else
			{
				ZoneControlUI zoneControlUI = inputConnection as ZoneControlUI;
				if (zoneControlUI != null)
				{
					QuantumResiUtilities.SetPhaseControl(zoneControlUI.ParentControlStationDevice.ModelInfo, switchLegFixtureAssignment.AssignedFixture);
				}
			}
			// Phase control is already applied by the time the base connection can fail, and a
			// returned PreValidationException is thrown to the caller.
			PreValidationException ex = base.MakeActualConnectionInternal(inputConnection, connectable);
			if (ex != null)
			{
				throw ex;
			}
			return inputConnection;
		}
	}
}
