/*
 * Contract for routing raw byte messages. Handlers are registered with AddHandler and dropped with
 * RemoveHandler, and DispatchMessage takes one raw message to route.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
	public interface IByteArrayMessageDispatcher2
	{
        void AddHandler(IByteArrayMessageHandler2 handler);
        void RemoveHandler(IByteArrayMessageHandler2 handler);
        void DispatchMessage(byte[] msg);
    }
}
