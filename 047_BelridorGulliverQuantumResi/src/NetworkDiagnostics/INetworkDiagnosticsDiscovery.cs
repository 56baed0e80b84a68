/*
 * Written here (not in the first commit): a running discovery of processors on the network, written
 * from ProcessorDiscovererDiscovery (its implementation) and NetworkDiagnosticsProcessorLocator, which
 * starts one per refresh and hears each processor as a serial number and an IP address.
 */
using System;
using System.Net;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public interface INetworkDiagnosticsDiscovery : IDisposable
{
    void Start(Action<string, IPAddress> onProcessorFound);

    void Stop();
}
