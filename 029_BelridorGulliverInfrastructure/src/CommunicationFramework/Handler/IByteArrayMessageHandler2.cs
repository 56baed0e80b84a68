/*
 * Receiver side of the byte dispatcher, taking one raw message per HandleMessage call.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
	public interface IByteArrayMessageHandler2
	{
        void HandleMessage(byte[] msg);
    }
}
