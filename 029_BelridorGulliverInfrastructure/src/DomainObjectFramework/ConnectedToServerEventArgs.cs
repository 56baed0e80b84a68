/*
 * Event data for a server connection; it carries no values.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

public class ConnectedToServerEventArgs : EventArgs
{
    public ConnectedToServerEventArgs() { }
}
