/*
 * Same add, remove and dispatch contract as the byte dispatcher, but for NetworkMessage objects
 * and IMessageHandler receivers.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
    public interface IMessageDispatcher
    {
        void AddHandler(IMessageHandler handler);
        void RemoveHandler(IMessageHandler handler);
        void DispatchMessage(NetworkMessage msg);
    }
}
