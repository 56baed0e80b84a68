/*
 * Holds one immutable text fragment of a rendered summary, created only through Plain or Link.
 */
namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// One piece of a rendered outcome summary. Plain text stays plain; a link points at the session
/// it names.
/// </summary>
public sealed class NetworkDiagnosticsSummaryPart
{
    private NetworkDiagnosticsSummaryPart(string text, object? session)
    {
        Text = text;
        Session = session;
    }

    public string Text { get; }

    /// <summary>
    /// A part is a link exactly when a session object was supplied, and Plain always supplies null.
    /// </summary>
    public bool IsLink => Session is not null;

    /// <summary>
    /// The named session, carried opaquely.
    /// </summary>
    public object? Session { get; }

    internal static NetworkDiagnosticsSummaryPart Plain(string text) => new(text, null);

    internal static NetworkDiagnosticsSummaryPart Link(string text, object session) => new(text, session);
}
