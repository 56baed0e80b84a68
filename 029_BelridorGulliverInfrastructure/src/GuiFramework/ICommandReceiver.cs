/*
 * Receiver contract for incoming commands, timeouts and communication failures. Because it is an
 * ISynchronizeInvoke, callers can marshal these calls onto the receiver's thread.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    using System.ComponentModel;
    using Infrastructure.RuntimeDomainObjectFramework;

    /// <summary>
    /// Commands which are intended to be dispatched to listeners must be targeted by an ICommandReceiver (at least for now)
    /// For more information, see the interface defintion of ICommandReceiver.
    /// </summary>
    public interface ICommandReceiver : ISynchronizeInvoke
    {
        void CommandReceived(IncomingCommandValue command, object sender = null);

        /// <summary>
        /// Each callback's sender defaults to null, matching the CommandReceivedMethod and
        /// CommunicationFailureInvoker delegate shapes.
        /// </summary>
        void CommandTimeoutExpired(object sender = null);
        void CommunicationFailed(object sender = null);
    }
}
