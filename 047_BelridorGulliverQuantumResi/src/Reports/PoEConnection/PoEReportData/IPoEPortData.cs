/*
 * One numbered slot on a network-power device. It points back to that device, carries up to two
 * connected report items, and flags ports tied to an emergency device.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    /// <summary>
    /// ConnectedTo and PoEConnectable are separate IPoEConnectedItem references, and either may be
    /// absent, so readers must allow for a missing value.
    /// </summary>
    public interface IPoEPortData : IPoEViewData
    {
        /// <summary>
        /// Id of the port
        /// </summary>
        uint Id { get; }

        /// <summary>
        /// parent PoE device contains the port
        /// </summary>
        IPoEDeviceData ParentDevice { get; }

        /// <summary>
        /// port slot number
        /// </summary>
        byte PortNumber { get; }

        /// <summary>
        /// it might contains or not
        /// </summary>
        IPoEConnectedItem ConnectedTo { get; }

        /// <summary>
        /// might contain attached connectable item
        /// </summary>
        IPoEConnectedItem PoEConnectable { get; }
        
        /// <summary>
        /// Is PoE Port is connected to any Emergency PoE Device
        /// </summary>
        bool IsEmergencyPort { get; }
    }
}
