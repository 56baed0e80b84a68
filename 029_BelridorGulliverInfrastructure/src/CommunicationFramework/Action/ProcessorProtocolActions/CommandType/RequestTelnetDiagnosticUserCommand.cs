/*
 * Requests the processor's diagnostic login details and decodes the reply. The outgoing message
 * has no payload. The incoming message carries a user name and a password, each as a length byte
 * followed by that many ASCII bytes. Both are stored as strings in an IncomingCommandValue of the
 * TelnetDiagnosticUser type. A non-empty direct reply is treated as invalid.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Marshals an empty request and decodes the incoming data through UnmarshalData rather than
    /// through the direct reply.
    /// </summary>
    public class RequestTelnetDiagnosticUserCommand : Command
    {

        public RequestTelnetDiagnosticUserCommand()
            : base()
        {
        }        

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x5C;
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
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.RequestTelnetDiagnosticUser, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // Each string is prefixed by one length byte, so neither value can exceed 255
            // characters.
            byte userNameSize = reader.ReadByte();
            // For example, a length byte of 3 makes the reader take the next three bytes as the
            // user name; the password's length byte follows right after them.
            string userName = reader.ReadFixedLengthASCIIString(userNameSize);
            byte passwordSize = reader.ReadByte();
            // The order of the four reads must match the wire layout: user-name length, user name,
            // password length, password.
            string password = reader.ReadFixedLengthASCIIString(passwordSize);

            // Both values are stored under separate keys so callers can fetch each one without
            // parsing.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.UserName, userName);
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Password, password);

            return incomingCommandValue;
        }

        /// <summary>
        /// Unmarashal the response and returns command response parameter.
        /// </summary>
        /// <param name="buffer">Response buffer</param>        
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // A reply that carries any buffer is rejected; only an empty reply counts as success.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.BtFeatureInvalidResponseForSetStateOfController);
            }
            return null;
        }
    }
}
