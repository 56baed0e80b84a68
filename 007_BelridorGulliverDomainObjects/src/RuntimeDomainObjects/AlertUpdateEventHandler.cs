/*
 * Handler signature for alert updates from a monitor observer.
 */
using Belridor.Gulliver.Infrastructure.ClientServerFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public delegate void AlertUpdateEventHandler(IMonitorObserver sender, AlertEventArgs args);
}
