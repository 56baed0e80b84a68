/*
 * Contract for a switch leg on the one-line diagram. It covers fixture and emergency fixture
 * counts, merged quantities, fixture names, total and emergency wattage, and load, wiring and
 * fixture type. It also gives the ballast interface and ELCD the switch leg goes through. Every
 * member declared here is get-only, so a holder of this interface reads a switch leg but cannot
 * change it through these members.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	public interface IOneLineSwitchLeg : IConnectableOneLineItem
	{
		/// <summary>
		/// Determines whether [is assigned to link].
		/// </summary>
		/// <returns></returns>
		bool IsAssignedToLink { get; }
		/// <summary>
		/// Gets the fixture quantity.Same as WireSet.Quantity
		/// </summary>
		uint NumberOfFixtures { get; }

		/// <summary>
		///  Gets the number of emergency fixtures.
		/// </summary>
		uint NumberOfEmergencyFixtures { get; }

		/// <summary>
		/// Gets the merged switchleg quantity.
		/// </summary>
		uint MergedSwitchLegQuantity { get; }

		/// <summary>
		/// Gets the merged fixture quantity.
		/// </summary>
		uint MergedFixtureQuantity { get; }

		/// <summary>
		/// Gets the assigned fixture names.
		/// </summary>
		ReadOnlyCollection<string> AssignedFixtureNames { get; }

		/// <summary>
		/// Gets the total wattage.
		/// </summary>
		long TotalWattage { get; }

		/// <summary>
		/// Gets the total emergency fixtures wattage.
		/// </summary>
		long TotalWattageForEmergencyFixtures { get; }

		/// <summary>
		/// Gets a value indicating whether this instance contains emergency fixtures.
		/// </summary>
		bool IsEmergency { get; }

		/// <summary>
		/// Gets a value indicating whether this switchleg is a white tunable Intensity Fixture
		/// </summary>
		bool IsWhiteTunableIntensityFixture { get; }

		/// <summary>
		/// Gets the additional map fixture info for while tuning if fixture is while tuning else empty string
		/// </summary>
		string AdditionalFixtureMapInfoForWhiteTuning { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is mixed.
		/// </summary>
		bool IsMixed { get; }

		/// <summary>
		/// Returns true if ELCD is assigned in mixed fixtures with ELCD set of switchleg
		/// </summary>
		bool IsMixedEmergencyLoadWithELCD { get; }

		IOneLineBallastInterface OneLineBallastInterface { get; }
		IOneLineELCD OneLineELCD { get; }
		/// <summary>
		/// LoadType and WiringControlType have the same names and types as the IOneLineZone
		/// members, so a zone and each of its ChildSwitchLegs can be compared directly.
		/// </summary>
		LoadType LoadType { get; }
		WiringControlType WiringControlType { get; }

		string FixtureType { get; }

		/// <summary>
		/// Wattage is uint while TotalWattage and TotalWattageForEmergencyFixtures are long, so
		/// arithmetic that mixes them widens to long.
		/// </summary>
		uint Wattage { get; }

		bool IsAssignedOnDVTV { get; }
    }
}
