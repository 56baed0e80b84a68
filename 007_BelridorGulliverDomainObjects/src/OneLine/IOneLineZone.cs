/*
 * Zone contract for the one-line diagram, extended by IOneLineTriacZone. A zone has identity
 * (number, name, area), the item it is physically assigned to, and whether that assignment is
 * remote. It also carries fixture counts, load and wire types, wattage, emergency and white-tuning
 * flags, and its child switch legs. Some values that hold counts are strings, such as ZoneNumber
 * and NumberOfFixtures, while TotalFixturesInZone is a uint, so callers choose the form that fits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// Only ZonePhysicallyAssigneTo, IsDeviceZone, ZoneSequenceNumber, HasPowerSupply and
	/// WiringControlType can be assigned through this contract; the rest are read-only.
	/// ZoneSequenceNumber is a mutable List&lt;int&gt;, so its contents can change without calling
	/// the setter. IsZoneRemotelyAssigned and PlaceAsRemoteZone are two separate flags.
	/// </summary>
	public interface IOneLineZone : IConnectableOneLineItem
	{
		/// <summary>
		/// Gets or sets the item this zone is physically assigned to.
		/// </summary>
		IOneLineItem ZonePhysicallyAssigneTo { get; set; }

		/// <summary>
		/// Gets a value indicating whether this zone is remotely assigned.
		/// </summary>
		bool IsZoneRemotelyAssigned { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this zone is a device zone.
		/// </summary>
		bool IsDeviceZone { get; set; }

		/// <summary>
		/// Gets the ballast loop index.
		/// </summary>
		int BallastLoopIndex { get; }

		/// <summary>
		/// Gets the zone number.
		/// </summary>
		string ZoneNumber { get; }

		/// <summary>
		/// Gets or sets the zone sequence number.
		/// </summary>
		List<int> ZoneSequenceNumber { get; set; }

		/// <summary>
		/// Gets the total fixtures in the zone.
		/// </summary>
		uint TotalFixturesInZone { get; }

		/// <summary>
		/// Gets the name of the zone.
		/// </summary>
		string ZoneName { get; }

		/// <summary>
		/// Gets the load type.
		/// </summary>
		LoadType LoadType { get; }

		/// <summary>
		/// Gets the wire type of the load.
		/// </summary>
		WireType LoadWireType { get; }

		/// <summary>
		/// Gets the total wattage.
		/// </summary>
		long TotalWattage { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is mixed.
		/// </summary>
		bool IsMixed { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this zone has a power supply.
		/// </summary>
		bool HasPowerSupply { get; set; }

		/// <summary>
		/// Gets or sets the wiring control type.
		/// </summary>
		WiringControlType WiringControlType { get; set; }

		/// <summary>
		/// Gets the child switch legs.
		/// </summary>
		ReadOnlyCollection<IOneLineSwitchLeg> ChildSwitchLegs { get; }
		/// <summary>
		/// Gets the name of the area.
		/// </summary>
		string AreaName { get; }
		/// <summary>
		/// Gets a value indicating whether this instance is emergency.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is emergency; otherwise, <c>false</c>.
		/// </value>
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
		/// Gets the no of fixtures.
		/// </summary>
		/// <value>
		/// The no of fixtures.
		/// </value>
		string NumberOfFixtures { get; }

		/// <summary>
		/// Gets the type of the fixture which comes either from child switchleg or zone.
		/// </summary>
		/// <value>
		/// The type of the fixture.
		/// </value>
		string FixtureType { get; }

		/// <summary>
        /// Determine whether need to place as a remote zone
        /// </summary>
        /// <value>
        ///   <c>true</c> if [place as remote zone]; otherwise, <c>false</c>.
        /// </value>
        bool PlaceAsRemoteZone { get; }
    }
}
