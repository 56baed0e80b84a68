/*
 * Holds a session's short name, address and full path, and derives the address-qualified display
 * forms from them. For builds an instance from a processor, and an empty Address means the address
 * is unknown.
 */
namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Names a diagnostics session by the processor it targets. <see cref="ShortName"/> is the heading
/// we show when the address already tells the reader which machine they are looking at;
/// <see cref="FullPath"/> is what a reader needs when they have no address to anchor on.
/// </summary>
public sealed record NetworkDiagnosticsSessionName(string ShortName, string Address, string FullPath)
{
    /// <summary>
    /// <see cref="ShortName"/> with the address attached, or the short name marked as having
    /// no address when none is known.
    /// </summary>
    public string ShortNameWithAddress => this.Address.Length == 0
        ? NetworkDiagnosticsStrings.Get("networkDiagnostics.target.noIPAddress", this.ShortName)
        : NetworkDiagnosticsStrings.Get("networkDiagnostics.target.processorWithAddress", this.ShortName, this.Address);

    /// <summary>
    /// <see cref="FullPath"/> with the address attached, or the path alone when no address is known.
    /// </summary>
    public string FullPathWithAddress => this.Address.Length == 0
            ? this.FullPath
        : NetworkDiagnosticsStrings.Get("networkDiagnostics.target.processorWithAddress", this.FullPath, this.Address);

    /// <summary>
    /// Takes the short name from NetworkDiagnosticsProcessorName.ShortName and the path from
    /// FullPathWithoutRootArea. A missing IP address becomes an empty string, which both
    /// address-qualified properties treat as no address.
    /// </summary>
    public static NetworkDiagnosticsSessionName For(ModelViews.ProcessorModelView processor)
    {
        return new NetworkDiagnosticsSessionName(
            ShortName: NetworkDiagnosticsProcessorName.ShortName(processor),
            Address: processor.IPAddress?.ToString() ?? string.Empty,
            FullPath: processor.FullPathWithoutRootArea);
    }
}
