/*
 * A device that draws power, placed on a floor and tied to the report item whose port it is
 * assigned to.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public interface IPoEPowerDrawingDeviceData : IPoEConnectionLevelSupported
    {
        IPoEFloorData ParentFloor { get; }

        uint Id { get; }

        string ModelNumber { get; }

        string Name { get; }

        string FullPath { get; }

        /// <summary>
        /// ParentId is the only settable member here, so the parent id can be reassigned after
        /// creation.
        /// </summary>
        uint ParentId { get; set; }

        string ParentName { get; }

        string ParentFullPath { get; }

        IPoEConnectedItem PoEPortAssignTo { get; }

        ushort PageNumber { get; }

        PoEDeviceType DeviceType { get; }
    }
}
