/*
 * Builds the request for the processor's report schema version and decodes the version number that
 * comes back. The outgoing message has an operation id and no payload. The direct reply must be
 * empty. The version itself arrives as an incoming message, which UnmarshalData turns into an
 * IncomingCommandValue keyed as a schema version.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Command to request Report schema version number
    /// </summary>
    class ReportSchemaVersionCommand : Command
    {        

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x14F;
        }

        /// <summary>
        /// Create command payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which command payload should be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Creates incoming command value from the message header and reader that is infused with data.
        /// </summary>
        /// <param name="messageHeader">The message header for thie incoming command.</param>
        /// <param name="reader">The reader which has been filled with data for us to unmarshal.</param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The identifier ties the decoded value to the SchemaVersion incoming type and to the
            // header it arrived with, so the value can be routed by both.
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.ReportSchemaVersion, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The version is read as four bytes into an unsigned 32-bit value, so the incoming
            // payload must hold at least four bytes or the read fails.
            uint schemaVersion = reader.ReadUInt32();

            // Consumers look the number up by the SchemaVersion key, so the key and the uint type
            // must stay as they are.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SchemaVersion,schemaVersion);

            return incomingCommandValue;
        }

        /// <summary>
        /// Unmarashal the response and returns command response parameter.
        /// </summary>
        /// <param name="buffer">Response buffer</param>        
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // The reply to the request is expected to carry no body, so any buffer at all is
            // rejected; the command name is passed as the message argument.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidDataReceivedInBuffer, new object[]{ "ReportSchemaVersion"});
            }
            // Returning null is the success result, since the data arrives through UnmarshalData
            // instead.
            return null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportSchemaVersionCommand() : base()
        {
        }
    }

}
