/*
 * Written here (not in the first commit): the texts the Processor Connection tool shows for the outcome
 * of a request to the processor, written from ProcessorNetworkDiagnosticViewModel: a short state label
 * and a detail naming the target, looked up as the tool's other texts are (networkDiagnostics.* keys).
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public static class NetworkDiagnosticsMessages
{
    public static string StateLabel(EndpointConnectivityRequestOutcome outcome)
        => NetworkDiagnosticsStrings.Get("networkDiagnostics.outcome." + outcome);

    public static string Detail(EndpointConnectivityRequestOutcome outcome, string target)
        => NetworkDiagnosticsStrings.Get("networkDiagnostics.outcome." + outcome + ".detail", target);
}
