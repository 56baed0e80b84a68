/*
 * Contract for a triac zone: it adds power boosters, a wattage string and the assigned switch leg,
 * typed as the concrete SwitchLeg class.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	public interface IOneLineTriacZone : IOneLineZone, IConnectableOneLineItem
	{
		/// <summary>
		/// Gets the power boosters.
		/// </summary>
		ReadOnlyCollection<IOneLinePowerBooster> PowerBoosters { get; }

		/// <summary>
		/// Gets the zone wattage.
		/// </summary>
		string ZoneWattage { get; }

		SwitchLeg AssignedSwitchLeg { get; }
	}
}
