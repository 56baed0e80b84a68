/*
 * Declares the sender-and-arguments handler signature for disconnected-from-server events.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public delegate void DisconnectedFromServerEventHandler(object sender, DisconnectedFromServerEventArgs e);
}
