/*
 * Decodes the ballast-property reply (operation 323) into a QueryBallastProperties value. The body
 * holds the device address (processor, link and serial number), then a length-prefixed command
 * block and a length-prefixed data block. The data bytes are reversed before being stored. Nothing
 * is sent with this command, and a reply body to it is rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// response for the query ballast cmd to see what data is there to be seen from the ballast dirver
    /// </summary>
    public class QueryBallastPropertyResponseCommand : Command
    {
        public QueryBallastPropertyResponseCommand()
            : base(new System.Threading.CancellationToken())
        {
        }

        /// <summary>
        /// Gets the operation Id for QueryBallastPropertyResponseCommand is 0x0143
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 323;
        }

        /// <summary>
        /// Decorates the payload of message request.
        /// </summary>
        /// <param name="writer">Writer Instance.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        /// Parse of data teh buffer and generates ncoming cmd value .
        /// </summary>
        /// <param name="reader">reader of cmd data</param>
        /// <returns>Incomming cmd value for furthur action.</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandValue queryBallastResponseCommand = new IncomingCommandValue(
                                new IncomingCommandIdentifier(
                                IncomingCommandType.QueryBallastPropertyResponse,
                                messageHeader));
            queryBallastResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber,
                reader.ReadByte());
            // A reserved byte sits between processor and link; it is read only to advance the
            // reader and is never stored.
            byte byteReserved = reader.ReadByte();
            queryBallastResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber,
                reader.ReadByte());
            // The serial number is a 4-byte UInt32, giving a fixed 7-byte prefix (1+1+1+4) before
            // the first length byte.
            queryBallastResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice,
                reader.ReadUInt32());

            // Each length is a single byte, so each block holds 0 to 255 bytes, and a zero length
            // asks for no bytes.
            byte receiveCommandLength = reader.ReadByte();
            byte[] receiveCommand = reader.ReadBytes(receiveCommandLength);            
            queryBallastResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Command,
                           receiveCommand);

            byte dataLength = reader.ReadByte();
            // Read after the command block, so a wrong command length shifts every later field.
            byte[] responseValue = reader.ReadBytes(dataLength);
            //GSF would send the data in reverse order
            responseValue = responseValue.Reverse().ToArray();

            // After the reversal, a data block received as 0x01 0x02 0x03 is stored as 0x03 0x02
            // 0x01; the command block keeps its received order.
            queryBallastResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, responseValue);
            
            return queryBallastResponseCommand;
        }


        /// <summary>
        /// Response data is expected as null.
        /// </summary>
        /// <param name="buffer">CLbuffer</param>
        /// <returns>null response</returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            if (buffer != null)
            {
                // No body is expected here; the generic reply error is filled in with the
                // localized text chosen by this key.
                throw new InvalidReplyException(I18N.I18NStringKey.Generic_ReplyErrorMessage,
                   new object[] { Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.Electronic_Verifier_Flush_Exception_Message,
                          null) });
            }

            return null;
        }
    }
}
