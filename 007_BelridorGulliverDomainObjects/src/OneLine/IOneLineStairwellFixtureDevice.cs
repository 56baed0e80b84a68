/*
 * Contract for a stairwell fixture: its sensors as a read-only list of mutable lists, plus an RF
 * flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	public interface IOneLineStairwellFixtureDevice : IOneLineItem, IOneLineDevice
	{
		ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; }

		bool HasRF { get; }
	}
}
