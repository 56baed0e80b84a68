/*
 * Event messages are parsed like commands: the operation is read first, then the length field, and
 * a payload view is returned or null for an empty payload.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class EventFactorylet : MessageFactorylet
    {
        public EventFactorylet()
        {
        }

        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            return MessageFactorylet.HelperYesOperationYesPayload(header, reader);
        }
    }
}
