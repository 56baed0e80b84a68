/*
 * Answers questions about a single PoE port: what it connects to, what type that connection is,
 * and whether the connection stays on the same floor or page as the port's parent device. Two
 * links are read: ConnectedTo for the incoming connection and PoEConnectable for the outgoing one.
 * Some checks use only one link, while others prefer ConnectedTo and fall back to PoEConnectable.
 * The device, page and floor extensions combine these checks into counts and groupings.
 */
using System.Linq;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Extensions to be used with PoEPort Objects
    /// </summary>
    public static class PoEPortDataExtensions
    {
        public static bool IsConnectedToInternalProcessor(this IPoEPortData portData)
        {
            // && binds tighter than ||, so the result is true if either link is a processor inside
            // the panel.
            return (portData.ConnectedTo != null && portData.ConnectedTo.ConnectionType == PoEReportConnectionType.ProcInSidePanel ||
                   portData.PoEConnectable != null && portData.PoEConnectable.ConnectionType == PoEReportConnectionType.ProcInSidePanel);
        }

        public static PoEReportConnectionType GetConnectionType(this IPoEPortData portData)
        {
            // ConnectedTo wins when both links are set; if neither is set, the result is Unknown.
            var connectionType = PoEReportConnectionType.Unknown;
            if (portData.ConnectedTo != null)
            {
                connectionType = portData.ConnectedTo.ConnectionType;
            }
            else if (portData.PoEConnectable != null)
            {
                connectionType = portData.PoEConnectable.ConnectionType;
            }

            return connectionType;
        }

        /// <summary>
        /// Determines if port is connected to something on the same floor as it's parent device (ex: Procin Kungfu)
        /// </summary>
        /// <param name="portData"></param>
        /// <returns></returns>
        public static bool IsConnectedOnSameFloor(this IPoEPortData portData)
        {
            // If neither link is set, the parent floor name is compared with an empty string, so
            // the result is false unless that name is empty; the parent device and its floor must
            // be set.
            var connectionFloorName = string.Empty;
            if (portData.ConnectedTo != null)
            {
                connectionFloorName = portData.ConnectedTo.FloorName;
            }
            else if (portData.PoEConnectable != null)
            {
                connectionFloorName = portData.PoEConnectable.FloorName;
            }

            return portData.ParentDevice.ParentFloor.FloorName.Equals(connectionFloorName);
        }

        /// <summary>
        /// Determines if the connection for this port is coming is from a PoE Port or a PowerDrawingDevice on another floor
        /// </summary>
        /// <returns></returns>
        public static bool IsOutConnectionOnSamePage(this IPoEPortData portData)
        {
            var isOutConnectionOnSamePage = false;
            var connectionFloorName = string.Empty;
            // Only the outgoing link is read; without it the page number stays -1, so the result
            // is false unless the parent's page number is -1.
            var connectionPageNumber = -1;
            var connectionType = PoEReportConnectionType.Unknown;

            if (portData.PoEConnectable != null)
            {
                connectionFloorName = portData.PoEConnectable.FloorName;
                connectionType = portData.PoEConnectable.ConnectionType;
                connectionPageNumber = portData.PoEConnectable.PageNumber;
            }

            var parentDevice = portData.ParentDevice;

            // On the same page, a PoE port always counts, but a powered device counts only when it
            // is on a different floor from the parent; e.g. for a port on floor A, a device on
            // floor B of the same page counts, while one on floor A does not.
            if (parentDevice.ReportPageNumber == connectionPageNumber)
            {
                if (connectionType == PoEReportConnectionType.PoEPort)
                {
                    isOutConnectionOnSamePage = true;
                }
                else if (connectionType == PoEReportConnectionType.PowerDrawingDevice && !parentDevice.ParentFloor.FloorName.Equals(connectionFloorName))
                {
                    isOutConnectionOnSamePage = true;
                }
            }

            return isOutConnectionOnSamePage;
        }

        /// <summary>
        /// Determines if the connection for this port is coming is from a PoE Port or a PowerDrawingDevice on another page
        /// </summary>
        /// <param name="portData"></param>
        /// <returns></returns>
        public static bool IsOutConnectedOnAnotherPage(this IPoEPortData portData)
        {
            var isOutConnectionOnAnotherPage = false;
            var parentDevice = portData.ParentDevice;
            var pageNumber = parentDevice.ReportPageNumber;

            if (portData.PoEConnectable != null)
            {
                // Only the outgoing link is checked; if it is absent, the result is false.
                isOutConnectionOnAnotherPage = portData.PoEConnectable.PageNumber != pageNumber;
            }

            return isOutConnectionOnAnotherPage;
        }

        /// <summary>
        /// Determines if the connection for this port is coming is from a PoE Port or a PowerDrawingDevice on another page
        /// </summary>
        /// <param name="portData"></param>
        /// <returns></returns>
        public static bool IsInConnectedOnAnotherPage(this IPoEPortData portData)
        {
            var isInConnectedOnAnotherPage = false;
            var parentDevice = portData.ParentDevice;
            var pageNumber = parentDevice.ReportPageNumber;

            if (portData.ConnectedTo != null)
            {
                // Only the incoming link is checked; if it is absent, the result is false.
                isInConnectedOnAnotherPage = portData.ConnectedTo.PageNumber != pageNumber;
            }

            return isInConnectedOnAnotherPage;
        }

        /// <summary>
        /// Determines if the port is connected within the group of PoE Devices
        /// </summary>
        /// <param name="portData"></param>
        /// <returns></returns>
        public static bool IsConnectedWithInPoEDeviceGroup(this IPoEPortData portData)
        {
            // Reads as (same floor and powered-device type) or outgoing on another page; the type
            // comes from GetConnectionType, so the incoming link decides it when both links are
            // set.
            return portData.IsConnectedOnSameFloor() && GetConnectionType(portData) == PoEReportConnectionType.PowerDrawingDevice ||
                   portData.IsOutConnectedOnAnotherPage();
        }
    }
}
