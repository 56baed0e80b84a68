/*
 * Control messages share the command path: the header reads its operation from the reader, then
 * the length and payload follow, and the result is null when the length is zero.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class ControlFactorylet : MessageFactorylet
    {
        public ControlFactorylet()
        {
        }

        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            return MessageFactorylet.HelperYesOperationYesPayload(header, reader);
        }
    }
}
