/*
 * Requests a block of tweaked object data and decodes the block that comes back. The request has
 * no payload. The incoming TweakedDataBlock value holds a 32-bit block number followed by all the
 * remaining payload bytes. A non-empty direct reply is rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Command to get tweaked object data block
    /// </summary>
    class TweakedObjectDataBlockCommand : Command
    {
        
        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x134;
        }

        /// <summary>
        /// Create command payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which command payload should be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            
        }

        /// <summary>
        /// Success is an empty reply; the block content arrives only through UnmarshalData.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // The localized text naming this command is fetched at throw time and passed as
                // the message argument.
                throw new InvalidReplyException(I18NStringKey.InvalidDataReceivedInBuffer, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BtFeatureInvalidResponseForTweakedObjectDataBlock));
            }
            return null;
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // Tagging the value TweakedDataBlock keeps blocks apart from the file-size
            // announcement of the same extraction.
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.TweakedObjectDataBlock, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The block number comes first as four bytes, so it must be read before the data.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.BlockNumber, reader.ReadUInt32());
            // Everything after the block number is taken as data, so the block's length follows
            // from the payload size; for example, a 104-byte payload yields 100 data bytes.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, reader.ReadBytesTillEOF());

            return incomingCommandValue;
        }
    }
}
