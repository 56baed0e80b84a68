/*
 * Command messages read an operation, then a two-byte length and payload, and return a view over
 * the stream's buffer or null for zero length.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class CommandFactorylet : MessageFactorylet
    {
        public CommandFactorylet() : base() { }

        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            return MessageFactorylet.HelperYesOperationYesPayload(header, reader);
        }
    }
}
