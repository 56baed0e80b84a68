/*
 * Receiver of a NetworkMessage. The cancellation token has a default, so callers may omit it and
 * get a token that never cancels.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
    using System.Threading;

    public interface IMessageHandler
    {
        void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default);
    }
}
