/*
 * Written here (not in the first commit): one entry of the Processor Connection tool's target list,
 * written from ProcessorNetworkDiagnosticViewModel: the project processor and the label the list and
 * the session rows show, its short name with its current address.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public sealed class NetworkDiagnosticsProcessorItem
{
    public NetworkDiagnosticsProcessorItem(ProcessorModelView processor)
    {
        Processor = processor;
        DisplayName = NetworkDiagnosticsSessionName.For(processor).ShortNameWithAddress;
    }

    public ProcessorModelView Processor { get; }

    public string DisplayName { get; }

    public override string ToString() => DisplayName;
}
