/*
 * Collects the items a floor needs connection points for, concatenated from three sources. These
 * are connected devices fed from a port on a different, named floor; the sources of PoE device
 * ports fed from another page; and the ports assigned to connected devices on another page.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Extensions to be used with LayoutReportTables
    /// </summary>
    public static class PoEFloorExtensions
    {
        /// <summary>
        /// Gets all connection points in the floorData, including the ConnectedDevices, PowerDrawingDevices connected from the ports of the PoEDevices, and the ports connected on only a different page
        /// </summary>
        /// <param name="poeFloorData"></param>
        /// <returns></returns>
        public static IEnumerable<IPoEConnectionLevelSupported> GetAllConnectedItems(this IPoEFloorData poeFloorData)
        {
            var connectedDevices = poeFloorData.ConnectedDevices.Where(p => p.PoEPortAssignTo != null && !string.IsNullOrEmpty(p.PoEPortAssignTo.FloorName) && !p.PoEPortAssignTo.FloorName.Equals(poeFloorData.FloorName)).OfType<IPoEConnectionLevelSupported>();
            var connectedPoEDeviceItems = poeFloorData.PoEDevices.SelectMany(d => d.Ports).Where(p => p.IsInConnectedOnAnotherPage()).Select(p => p.ConnectedTo);
            var concatConnectedItems = connectedDevices.Concat(connectedPoEDeviceItems);

            // Concat keeps duplicates, and none of the filters run until the result is enumerated.
            var connectedPoEDevices = poeFloorData.ConnectedDevices.Where(p => p.PoEPortAssignTo != null && p.PoEPortAssignTo.PageNumber != p.PageNumber).Select(p => p.PoEPortAssignTo);
            return concatConnectedItems.Concat(connectedPoEDevices);
        }
    }
}
