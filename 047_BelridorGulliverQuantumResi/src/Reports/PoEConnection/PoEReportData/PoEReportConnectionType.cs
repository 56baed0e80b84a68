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
        PoEPort,
        // named by 047 (the report centre, quotes and cloud quote data), written here; numbers not in the first commit
        SP = 5,
        SPPoECablePass = 6
    }
}
