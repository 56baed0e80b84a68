/*
 * Holds one tested endpoint's outcome, with its label localized from an override key or a pass or
 * fail key.
 */
namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public class NetworkDiagnosticsResultItem
{
    public string Endpoint { get; init; } = string.Empty;

    public string ResolvedIPAddress { get; init; } = string.Empty;

    public bool Passed { get; init; }

    public string? ResultTextKeyOverride { get; init; }

    /// <summary>
    /// An override key takes precedence over Passed, so a row can show a label other than pass or
    /// fail.
    /// </summary>
    public string ResultTextKey => this.ResultTextKeyOverride ?? (this.Passed ? "networkDiagnostics.results.passLabel" : "networkDiagnostics.results.failLabel");

    public string ResultText => NetworkDiagnosticsStrings.Get(this.ResultTextKey);
}
