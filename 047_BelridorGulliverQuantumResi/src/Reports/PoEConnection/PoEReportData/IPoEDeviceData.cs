/*
 * A network-power device on a report floor. It links upward to its floor and panel and downward to
 * its ports, which makes it the middle tier of the page, floor, device and port tree.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public interface IPoEDeviceData : IPoEConnectionLevelSupported
    {
        /// <summary>
        /// parent floor which contains the PoE device
        /// </summary>
        IPoEFloorData ParentFloor { get; }

        /// <summary>
        /// The panel members name the panel holding the device, kept apart from the ParentFloor
        /// link.
        /// </summary>
        uint PanelId { get; }

        string PanelName { get; }

        string PanelFullPath { get; }

        /// <summary>
        /// Id of the device
        /// </summary>
        uint Id { get; }

        /// <summary>
        /// Name of the device
        /// </summary>
        string Name { get; }

        /// <summary>
        /// full path where device resides
        /// </summary>
        string FullPath { get; }

        /// <summary>
        /// ReportPageNumber is a ushort, matching IPoEPageData.PageNumber, while IPoEConnectedItem
        /// keeps its page as an int.
        /// </summary>
        ushort ReportPageNumber { get; }

        /// <summary>
        /// child ports assigned to PoE device
        /// </summary>
        IEnumerable<IPoEPortData> Ports { get; }

        PoEDeviceType DeviceType { get; }

        bool IsPowerRequired { get; }
    }
}
