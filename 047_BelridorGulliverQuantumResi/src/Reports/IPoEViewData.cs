/*
 * A piece of the PoE connection report's data (page, legend, floor, device, port, connected
 * item); the generators switch on its DataType.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

    /// <summary>
    /// A piece of the PoE connection report's data.
    /// </summary>
    public interface IPoEViewData
    {
        PoEViewDataType DataType { get; }
    }
}
