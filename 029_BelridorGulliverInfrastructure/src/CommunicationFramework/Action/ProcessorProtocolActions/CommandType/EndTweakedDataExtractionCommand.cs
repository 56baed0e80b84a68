/*
 * Sends an empty-payload request with operation 0x0135 and decodes an incoming message into a
 * TweakedDataExtractionStatus value that carries one 32-bit data file size. The request side
 * expects no reply body, so any buffer handed to UnmarshalResponse is treated as an error.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    internal class EndTweakedDataExtractionCommand : Command
    {
        /// <summary>
        /// Uses a default CancellationToken, which can never be cancelled, so once issued the
        /// command cannot be aborted through its token.
        /// </summary>
        public EndTweakedDataExtractionCommand()
            : base(new System.Threading.CancellationToken())
        {
        }

        public override ushort GetOperationId()
        {
            return 0x0135; //309
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandValue tweakedDataExtractionStatusCommand = new IncomingCommandValue(
                                    new IncomingCommandIdentifier(
                                    IncomingCommandType.EndTweakedDataExtraction,
                                    messageHeader));
            // The body is exactly one UInt32, stored under DataFileSize; nothing after it is
            // consumed.
            tweakedDataExtractionStatusCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DataFileSize,
                reader.ReadUInt32());

            return tweakedDataExtractionStatusCommand;
        }

        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            if (buffer != null)
            {
                // A non-null buffer means a body arrived where none is expected; the generic reply
                // error is filled in with the localized command text as its argument.
                throw new InvalidReplyException(
                   Infrastructure.I18N.I18NStringKey.Generic_ReplyErrorMessage,
                   new object[] { Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance()
                            .GetString(Infrastructure.I18N.I18NStringKey.Generic_CommandText,
                            null)});
            }
            return null;
        }
    }
}
