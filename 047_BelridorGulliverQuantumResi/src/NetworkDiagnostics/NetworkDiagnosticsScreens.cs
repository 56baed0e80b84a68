/*
 * Defines the three tab regions that host the diagnostics screens as a closed, type-safe enum.
 * Each instance carries the region name used to host its screen. Index exposes the base ordinal,
 * and FromIndex resolves that ordinal back to an instance, so a tab position and a host can be
 * converted either way.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Identifies the tab regions used to host the Network Diagnostics screens.
/// </summary>
public sealed class NetworkDiagnosticsScreens : TypeSafeEnum
{
    /// <summary>
    /// Host for the processor Network Diagnostics screen.
    /// </summary>
    public static readonly NetworkDiagnosticsScreens Processor = new("NetworkDiagnosticsProcessorTabRegion");

    /// <summary>
    /// Host for the Designer to ProcessorServer Network Diagnostics screen.
    /// </summary>
    public static readonly NetworkDiagnosticsScreens DesignerToServer = new("NetworkDiagnosticsDesignerToServerTabRegion");

    /// <summary>
    /// Host for the ProcessorServer Diagnostics screen.
    /// </summary>
    public static readonly NetworkDiagnosticsScreens ServerDiagnostics = new("ServerDiagnosticsTabRegion");

    /// <summary>
    /// The constructor is private, so the set stays limited to the three static instances and no
    /// caller can add a region.
    /// </summary>
    private NetworkDiagnosticsScreens(string region)
    {
        this.Region = region;
    }

    /// <summary>
    /// Gets the prism region name for this host.
    /// </summary>
    public string Region { get; }

    /// <summary>
    /// Gets the zero-based navigation index for this host.
    /// </summary>
    public int Index => this.ordinal;

    /// <summary>
    /// Resolves a host from its zero-based navigation index.
    /// </summary>
    /// <param name="index">Zero-based navigation index.</param>
    public static NetworkDiagnosticsScreens FromIndex(int index) => FromOrdinal<NetworkDiagnosticsScreens>(index);
}
