/*
 * Dispatcher keyed by MessageType from CommunicationManager. AddHandler and RemoveHandler take a
 * type together with the handler, while DispatchMessage takes only the message.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
	public interface IMessageTypeDispatcher
	{
        void AddHandler(MessageType type, IMessageHandler handler);
        void RemoveHandler(MessageType type, IMessageHandler handler);
        void DispatchMessage(NetworkMessage msg);        
    }
}
