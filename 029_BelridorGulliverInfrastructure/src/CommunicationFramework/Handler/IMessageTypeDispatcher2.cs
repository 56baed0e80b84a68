/*
 * Variant that registers IMessageTypeHandler objects with no type key; instead, each handler
 * exposes one method per message category.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
	public interface IMessageTypeDispatcher2
	{
        void AddHandler(IMessageTypeHandler handler);
        void RemoveHandler(IMessageTypeHandler handler);
        void DispatchMessage(NetworkMessage msg);
    }
}
