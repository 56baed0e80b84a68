/*
 * Decodes the transfer-status message a processor sends about a database transfer into an
 * IncomingCommandValue of type DatabaseTransferStatus. The payload is read in a fixed order, a
 * 16-byte transaction guid, a status byte and an error-response byte, 18 bytes in all. Sending
 * writes nothing, and any reply buffer is rejected.
 */
using System;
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
    /// This command is sent by processor when its responding to a request for database sync
    /// </summary>
    internal class DatabaseTransferStatusCommand : Command
    {
        #region Overrides

        /// <summary>
        /// Gets the operation id
        /// </summary>
        /// <returns></returns>
        public override UInt16 GetOperationId()
        {
            return (UInt16)Command.Operation.DatabaseTransferStatus;
        }

        /// <summary>
        /// Empty marshal payload
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Unmarshal the transaction guid and the status of transfer.
        /// Status is Success in case of success and the error response type in case of error
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The header is kept in the identifier together with the command type.
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.DatabaseTransferStatus, messageHeader);
            IncomingCommandValue value = new IncomingCommandValue(identifier);

            //Read the 16 byte transaction guid
            String guid = new Guid(reader.ReadBytes(16)).ToString();
            // Stores the guid as text from Guid.ToString, in the hyphenated 32-digit form, under
            // the Data parameter, so consumers compare it as a string.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, guid);

            //Read the status
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, reader.ReadByte());

            //Read error response
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.TransferErrorResponseType, reader.ReadByte());

            // The status and the error byte are both stored as raw Byte values with no
            // interpretation here, and the error byte is always read, even when the status reports
            // success.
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
                throw new InvalidReplyException(I18NStringKey.DataTransfer_DatabaseUri_Received_Unexpected_Response_Type, "DatabaseTransferStatus");
            }
            return null;
        }
        #endregion
    }
}
