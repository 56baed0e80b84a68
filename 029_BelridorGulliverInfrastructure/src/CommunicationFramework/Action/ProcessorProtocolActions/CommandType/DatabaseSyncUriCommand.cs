/*
 * Decodes the sync-URI message a processor sends when it is ready for database synchronization.
 * Sending writes no payload. UnmarshalData reads a length-prefixed UTF-8 URI into an
 * IncomingCommandValue of type ProcSyncUri, and UnmarshalResponse returns null for any buffer.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Received from processors when it is ready for Database Synchornization
    /// </summary>
    internal class DatabaseSyncUriCommand : Command
    {
        #region Overrides

        /// <summary>
        /// Gets the operation id of the Command
        /// </summary>
        /// <returns></returns>
        public override UInt16 GetOperationId()
        {
            return (UInt16)Command.Operation.DatabaseSyncUri;
        }

        /// <summary>
        /// Empty MarshalPayload
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Unmarshal the Database Sync URI from the processor
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The incoming header is carried into the identifier, so the handler can relate the
            // URI to the message it came in.
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.DatabaseSyncUri, messageHeader);
            IncomingCommandValue value = new IncomingCommandValue(identifier);
            
            //Read the 1 byte uri length
            Byte uriLength = reader.ReadByte();
            //Read the 'N' byte uri string
            String uri = Encoding.UTF8.GetString(reader.ReadBytes(uriLength));
            // The length prefix is one byte, so the URI can be at most 255 bytes. A length of 0
            // gives an empty string, and a length of 40 reads the next 40 bytes as UTF-8.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SyncDatabaseUri, uri);

            // Returns only the URI; nothing else is read from the payload.
            return value;
        }

        /// <summary>
        /// Response from the processor is an ack which is handled by the communication manager, so just return null
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override Object UnmarshalResponse(CLBuffer buffer)
        {
            //Just return null here.  An ACK is received from the processor but communication manager handles this automatically
            return null;
        }
        #endregion
    }
}
