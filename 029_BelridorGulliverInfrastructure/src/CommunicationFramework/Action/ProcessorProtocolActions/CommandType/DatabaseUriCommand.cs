/*
 * Decodes the database-URI message a processor sends into an IncomingCommandValue of type
 * ProcDatabaseUri. The message carries a transaction guid, a success flag and the URI. Sending
 * writes nothing, and any reply buffer is rejected.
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
    class DatabaseUriCommand : Command
    {
        #region Overrides

        /// <summary>
        /// Gets the operation id of the Command
        /// </summary>
        /// <returns></returns>
        public override UInt16 GetOperationId()
        {
            return (UInt16)Command.Operation.DatabaseUri;
        }

        /// <summary>
        /// Empty MarshalPayload
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Unmarshal the Database URI from the processor
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.DatabaseUri, messageHeader);
            IncomingCommandValue value = new IncomingCommandValue(identifier);

            //Read the 16 byte transaction guid
            String guid = new Guid(reader.ReadBytes(16)).ToString();
            // Stores the guid as hyphenated text under Data, the same form the transfer-status
            // message uses, so the two can be matched by string.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, guid);

            //Read the status
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, reader.ReadBoolean());

            //Read the Uri
            Int32 uriLength = (Int32)reader.ReadUInt16();
            // The length prefix read just before this is a UInt16, unlike the one-byte prefix of
            // the sync-URI message, so the URI can be up to 65535 bytes. A length of 32 reads the
            // next 32 bytes.
            Byte[] getBytes = reader.ReadBytes(uriLength);
            // Decodes the bytes as UTF-8; a length of zero gives an empty string.
            String uri = Encoding.UTF8.GetString(getBytes);
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Uri, uri);

            return value;
        }

        /// <summary>
        /// No response is expected for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override Object UnmarshalResponse(CLBuffer buffer)
        {
            // Any buffer is rejected, and the message names this command; only null returns null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.DataTransfer_DatabaseUri_Received_Unexpected_Response_Type, "DatabaseUri");
            }
            return null;
        }
        #endregion
    }
}
