using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// Defines the interface for Standalone Power packs.
	/// </summary>
	public interface IOneLineStandalonePowerPack : IOneLineItem, IOneLineDevice
	{
		/// <summary>
		/// Gets the zones.
		/// </summary>
		ReadOnlyCollection<IOneLineZone> Zones { get; }

		/// <summary>
		/// Gets the sensors.
		/// </summary>
		ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; }

		/// <summary>
		/// Gets a value indicating whether the Power Pack has a Sensor.
		/// </summary>
		bool ContainsSensor { get; }

		/// <summary>
		/// Gets a value indicating whether the Power Pack is of Vive Type.
		/// </summary>
		bool IsVivePowPack { get; }

		/// <summary>
		/// Gets the integrated zone.
		/// </summary>
		IOneLineZone IntegratedZone { get; }

		/// <summary>
		/// Gets the loads.
		/// </summary>
		List<string> LoadNumbers { get; }

		/// <summary>
		/// Gets the Ballast Count.
		/// </summary>
		int BallastCount { get; }
	}
}
