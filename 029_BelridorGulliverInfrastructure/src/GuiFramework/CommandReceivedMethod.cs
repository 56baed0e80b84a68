/*
 * Delegate with the same shape as ICommandReceiver.CommandReceived; sender defaults to null when
 * omitted.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    using RuntimeDomainObjectFramework;
    public delegate void CommandReceivedMethod(IncomingCommandValue command, object sender = null);
}
