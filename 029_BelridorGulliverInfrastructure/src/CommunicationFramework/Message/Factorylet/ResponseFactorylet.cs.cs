/*
 * Response messages skip operation reading and go straight to the length field, returning a
 * payload view or null when the length is zero.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class ResponseFactorylet : MessageFactorylet
    {
        public ResponseFactorylet() : base() { }

        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            return MessageFactorylet.HelperNoOperationYesPayload(header, reader);
        }
    }
}
