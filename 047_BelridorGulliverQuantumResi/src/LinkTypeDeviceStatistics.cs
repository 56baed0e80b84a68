using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Encapsulates device statistics for a specific link type.
    /// </summary>
    public record LinkTypeDeviceStatistics(
        int TotalDevices,
        int TransferableDevices,
        int NonTransferableDevices,
        int MinTransferableDevicesPerLink,
        int MaxTransferableDevicesPerLink,
        double AvgTransferableDevicesPerLink);
}
