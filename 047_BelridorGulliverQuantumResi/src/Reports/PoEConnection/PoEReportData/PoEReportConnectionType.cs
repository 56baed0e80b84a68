/*
 * What a report item is connected to; Unknown is value zero and so the default.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public enum PoEReportConnectionType
    {
        Unknown,
        BuildingNetwork,
        ProcInSidePanel,
        PowerDrawingDevice,
        PoEPort
    }
}
