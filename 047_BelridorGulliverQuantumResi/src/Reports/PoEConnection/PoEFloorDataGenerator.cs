/*
 * Builds one floor's report data: the PoE switches found on the floor, then the processors and
 * control-station devices it powers. The floor object is created before its children so that each
 * child can receive it as its parent. Processors are added before control stations, which fixes
 * their order in ConnectedDevices.
 */
using System.Collections.Generic;

using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportDataGenerator;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
	public class PoEFloorDataGenerator
	{
		public static IPoEFloorData GenerateFloorPoEData(IPoEPageData parent, Area floor)
		{
			var floorData = new PoEFloorData(parent)
			{
				Id = floor.Id,
				FloorName = floor.Name,
			};

			floorData.PoEDevices = GeneratePoEDeviceData(floorData, floor);

			floorData.ConnectedDevices = GenerateConnectedWirelessDeviceData(floorData, floor);

			return floorData;
		}

		private static IEnumerable<IPoEDeviceData> GeneratePoEDeviceData(IPoEFloorData floorData, Area floor)
		{
			var deviceData = new List<IPoEDeviceData>();
			foreach (var poeSwitch in floor.GetPoESwitches())
			{
				deviceData.Add(PoEDeviceDataGenerator.GeneratePoEDeviceData(floorData, poeSwitch));
			}
			return deviceData;
		}

		private static IEnumerable<IPoEPowerDrawingDeviceData> GenerateConnectedWirelessDeviceData(IPoEFloorData floorData, Area floor)
		{
			var deviceData = new List<IPoEPowerDrawingDeviceData>();
			foreach (var processor in GetPoEConnectedProcessors(floor))
			{
				deviceData.Add(PoEConnectedDeviceDataGenerator.GenerateDeviceData(floorData, processor));
			}
			foreach (var controlStationDevice in GetPoEConnectedControlStationDevices(floor))
			{
				deviceData.Add(PoEConnectedDeviceDataGenerator.GenerateDeviceData(floorData, controlStationDevice));
			}
			return deviceData;
		}

		private static IEnumerable<Processor> GetPoEConnectedProcessors(Area floor)
		{
			// Keeps only processors that have an assigned port on a switch in a different panel.
			// Processors fed by a switch in their own panel are left out here.
			return floor.GetAllProcessors().Where(p => p.PoEPortAssignedTo != null &&
				p.BelridorParent.Id != p.PoEPortAssignedTo.GetAncestorObject(ObjectType.Panel).Id);
		}

		private static IEnumerable<ControlStationDevice> GetPoEConnectedControlStationDevices(Area floor)
		{
			// Includes every control station with an assigned port, whichever panel the port is
			// in.
			return floor.GetAllControlStationDevices().Where(p => p.PoEPortAssignedTo != null);
		}
	}
}
