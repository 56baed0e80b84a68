/*
 * What a piece of PoE connection report data is.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    /// <summary>
    /// What a piece of PoE connection report data is.
    /// </summary>
    public enum PoEViewDataType
    {
        Page,
        Legend,
        Floor,
        PoEDevice,
        PoEPort,
        PowerDrawingDevice,
        PoEConnectedItem
    }
}
