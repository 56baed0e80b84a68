/*
 * Handler signature for commands received from a monitor observer.
 */
using Belridor.Gulliver.Infrastructure.ClientServerFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public delegate void CommandReceivedEventHandler(IMonitorObserver sender, IncomingCommandEventArgs args);
}
