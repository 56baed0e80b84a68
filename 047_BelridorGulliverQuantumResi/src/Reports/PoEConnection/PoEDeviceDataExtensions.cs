/*
 * Extension helpers that answer questions about a PoE device from its port list. They find a port
 * by number, read its connection type, count ports by where their connections lie, and pick out
 * the items it feeds within the group. They build on the port-level checks, and the page totals
 * add up the two counts defined here.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Extensions to be used with PoE Devices (PowerInjectors and Processors)
    /// </summary>
    public static class PoEDeviceDataExtensions
    {
        /// <summary>
        /// Returns the connected items that are also considered to be powering devices for the given device
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static IEnumerable<IPoEConnectedItem> GetConnectedItemsForPOEDeviceGroup(this IPoEDeviceData device)
        {
            // Ports are sorted by port number first, so items come back in port order; only ports
            // whose outgoing item passes the group check are kept.
            return device.Ports.OrderBy(p => p.PortNumber).Where(p => p.PoEConnectable != null && p.IsConnectedWithInPoEDeviceGroup()).Select(p => p.PoEConnectable);
        }

        /// <summary>
        /// Gets the connection type for the specified port number
        /// </summary>
        /// <param name="portNumber">the port number</param>
        /// <returns>the connection type</returns>
        public static PoEReportConnectionType GetConnectionType(this IPoEDeviceData device, int portNumber)
        {
            // First throws if no port has this number, so callers must pass an existing port
            // number.
            return device.Ports.First(p => p.PortNumber == portNumber).GetConnectionType();
        }

        /// <summary>
        /// Gets the port data of the given port number
        /// </summary>
        /// <param name="device"></param>
        /// <param name="portNumber"></param>
        /// <returns></returns>
        public static IPoEPortData GetPortData(this IPoEDeviceData device, int portNumber)
        {
            return device.Ports.First(p => p.PortNumber == portNumber);
        }

        /// <summary>
        /// Gets the connection count of the ports whose connections are on the same page as the device
        /// </summary>
        /// <returns></returns>
        public static int SamePageOutConnectionCount(this IPoEDeviceData device)
        {
            // Counts ports whose outgoing item is either a PoE port on the same page or a powered
            // device on the same page but on another floor.
            return device.Ports.Count(p => p.IsOutConnectionOnSamePage());
        }

        /// <summary>
        /// Gets the connection count of the ports whose incoming connections are coming from other pages
        /// </summary>
        /// <returns></returns>
        public static int CrossPageInputConnectionCount(this IPoEDeviceData device)
        {
            return device.Ports.Count(p => p.IsInConnectedOnAnotherPage());
        }

        /// <summary>
        /// gets the device's connected owner id
        /// </summary>
        /// <param name="deviceData"></param>
        /// <returns></returns>
        public static int getInputOwnerID(this IPoEDeviceData deviceData)
        {
            // Returns the id linked from the first port that has an incoming connection, cast to
            // int, or 0 if no port has one; e.g. if only port 2 is fed, by id 7, the result is 7.
            var deviceOwnerId = 0;
            var portDataConnectedToPowerSource = deviceData.Ports.FirstOrDefault(port => port.ConnectedTo != null);
            if (portDataConnectedToPowerSource != null)
            {
                deviceOwnerId = (int)portDataConnectedToPowerSource.ConnectedTo.Id;
            }

            return deviceOwnerId;
        }
    }
}
