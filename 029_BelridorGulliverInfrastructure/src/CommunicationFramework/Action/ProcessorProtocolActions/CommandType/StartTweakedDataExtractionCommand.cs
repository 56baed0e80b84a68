/*
 * Starts extraction of tweaked data from the processor and decodes the announced data size. The
 * request has no payload. The processor's answer arrives as an incoming TweakedDataFileSize value
 * holding a 32-bit size, while any direct reply body is rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Command to start tweaked data extraction
    /// </summary>
    class StartTweakedDataExtractionCommand : Command
    {
        
        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x133;
        }

        /// <summary>
        /// Create command payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which command payload should be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            
        }

        /// <summary>
        /// An empty reply means the request was accepted; the size arrives separately through
        /// UnmarshalData.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // The exception takes a generic key plus a localized string that names this
                // command, looked up when the error is raised.
                throw new InvalidReplyException(I18NStringKey.InvalidDataReceivedInBuffer, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BtFeatureInvalidResponseForStartTweakedDataExtraction));
            }
            return null;
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The incoming value is tagged TweakedDataFileSize so it can be told apart from the
            // data blocks that share this extraction flow.
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.StartTweakedDataExtraction, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The size is read as four bytes into a uint and stored under the DataFileSize key.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DataFileSize, reader.ReadUInt32());

            return incomingCommandValue;
        }
    }
}
