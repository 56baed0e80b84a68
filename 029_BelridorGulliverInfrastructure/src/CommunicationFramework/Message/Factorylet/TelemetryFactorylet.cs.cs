/*
 * Telemetry messages read an operation and then a length-prefixed payload, returning a view over
 * the stream buffer or null for zero length.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class TelemetryFactorylet : MessageFactorylet
    {
        public TelemetryFactorylet()
        {
        }

        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            return HelperYesOperationYesPayload(header, reader);
        }
    }
}
