/*
 * Event data for a server disconnect, carrying a reason string that is fixed at construction and
 * read through Reason.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Event args when disconnected from server.
/// </summary>
public class DisconnectedFromServerEventArgs : EventArgs
{
    readonly string reason;

    public DisconnectedFromServerEventArgs(string reason)
    {
        this.reason = reason;
    }

    public string Reason => reason;
}
