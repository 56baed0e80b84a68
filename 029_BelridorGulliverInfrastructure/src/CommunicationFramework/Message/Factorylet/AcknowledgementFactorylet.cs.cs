/*
 * Builds acknowledgements through the no-operation, no-payload helper, which reads no operation
 * and always returns null as the payload view.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public class AcknowledgementFactorylet : MessageFactorylet
    {
        public AcknowledgementFactorylet() : base() { }

        /// <summary>
        /// Creates an Acknowledgement message. 
        /// </summary>
        /// <param name="header">The Message Header which this Acknowledgement should have</param>
        /// <param name="reader">The GulliverProtocolReader containing the Acknowledgement data</param>
        /// <returns>Always null, as an Acknowledgement has no payload</returns>
        public override CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader)
        {
            // Both arguments are still null-checked although nothing is read from the reader, so a
            // null reader throws.
            return MessageFactorylet.HelperNoOperationNoPayload(header, reader);
        }
    }
}
