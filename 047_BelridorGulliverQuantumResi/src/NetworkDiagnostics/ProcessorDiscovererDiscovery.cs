/*
 * Wraps a ProcessorDiscoverer so that each discovered device reaches the caller's callback as a
 * serial number and an IP address. Start stores the callback, attaches the handler and begins
 * discovery. Stop halts discovery and detaches the handler, and Dispose releases the discoverer.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Continuous discovery of processors for the Processor Connection tool's target-processor list.
/// </summary>
public sealed class ProcessorDiscovererDiscovery : INetworkDiagnosticsDiscovery
{
    private readonly ProcessorDiscoverer discoverer = new ProcessorDiscoverer();
    private Action<string, IPAddress>? onProcessorFound;

    public void Start(Action<string, IPAddress> onProcessorFound)
    {
        this.onProcessorFound = onProcessorFound;
        discoverer.DeviceFound += OnDeviceFound;
        discoverer.StartDiscovery();
    }

    public void Stop()
    {
        discoverer.StopDiscovery();
        discoverer.DeviceFound -= OnDeviceFound;
    }

    public void Dispose() => discoverer.Dispose();

    private void OnDeviceFound(object? sender, EventArgs e)
    {
        // A device is reported only when its text records hold both a serial number and an address
        // that parses as an IP address. Any other device is dropped without notice.
        if (e is DeviceDiscoveryEventArgs deviceArgs
            && deviceArgs.TextRecords.TryGetValue(TxtRecordFields.SERNUM, out string? serialNumber)
            && deviceArgs.TextRecords.TryGetValue(TxtRecordFields.IPADDRESS, out string? ipAddress)
            && IPAddress.TryParse(ipAddress, out IPAddress? parsedAddress))
        {
            onProcessorFound?.Invoke(serialNumber, parsedAddress);
        }
    }
}
