/*
 * Declares the handler for monitor value events, which receives the observer that raised the event
 * and its arguments.
 */
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public delegate void MonitorValueEventHandler(IMonitorObserver sender, MonitorValueEventArgs args);
}
