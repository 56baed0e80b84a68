/*
 * Holds the immutable input to the support transcript builder: session identity and status texts,
 * endpoint rows, and optional customer groups. Every string defaults to empty and Endpoints
 * defaults to an empty array, so only CustomerGroups can be null.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// The session a support transcript is built from: its target and what the terminal reported,
/// plus the endpoint rows rendered the same way each row shows itself.
/// </summary>
public sealed class NetworkDiagnosticsSupportSnapshot
{
    public string Target { get; init; } = string.Empty;

    public string SessionId { get; init; } = string.Empty;

    public string StartedAt { get; init; } = string.Empty;

    public string StateText { get; init; } = string.Empty;

    public string StatusText { get; init; } = string.Empty;

    public IReadOnlyList<NetworkDiagnosticsResultItem> Endpoints { get; init; } = Array.Empty<NetworkDiagnosticsResultItem>();

    public string ErrorText { get; init; } = string.Empty;

    public string BannerText { get; init; } = string.Empty;

    /// <summary>
    /// When this is null or empty, the transcript leaves out the summary section.
    /// </summary>
    public IReadOnlyList<NetworkDiagnosticsCustomerGroup>? CustomerGroups { get; init; }
}
