/*
 * Describes one item placed in the network-power connection report. It carries the item's
 * identity, its place in the report (page, floor, full path), the parent and port it hangs off,
 * and its connection and device kind.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public interface IPoEConnectedItem : IPoEConnectionLevelSupported 
    {
        uint Id { get; }
        string ModelNumber { get; }
        string Name { get; }
        uint ParentId { get; }
        string ParentFullPath { get; }
        string FullPath { get; }
        PoEReportConnectionType ConnectionType { get; }
        /// <summary>
        /// PageNumber and PortNumber are the only settable members, so code holding this interface
        /// can assign them after the item exists.
        /// </summary>
        int PageNumber { get; set; }
        string FloorName { get; }
        byte PortNumber { get; set; }
        uint ConnectedToId { get; }
        PoEDeviceType DeviceType { get; }
    }
}
