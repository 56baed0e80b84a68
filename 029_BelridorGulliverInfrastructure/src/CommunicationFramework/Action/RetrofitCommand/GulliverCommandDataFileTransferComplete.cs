/*
 * Marks the end of a data file transfer by sending the total number of bytes as a 32-bit value.
 * The reply must hold a 16-bit DataFileTransferResponse code of Success, or BadResponseException
 * is thrown. An incoming copy of this command is read back by UnmarshalData, which gets the same
 * 32-bit count as DataFileSize.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
	using ExceptionFramework;
	using I18N;
	using NetworkFramework;
	using RuntimeDomainObjectFramework;
	using System;

	/// <summary>
	/// Summary description for GulliverCommandDataFileTransferComplete.
	/// </summary>
	public class GulliverCommandDataFileTransferComplete : DataTransferCommand
	{

        /// <summary>
        /// Leaves bytesTransferred at 0, so MarshalPayload would then send a count of 0.
        /// </summary>
        public GulliverCommandDataFileTransferComplete()
        { }


        public GulliverCommandDataFileTransferComplete(uint bytesTransferred)
            : this()
        {
			this.bytesTransferred = bytesTransferred;
        }

        public override ushort GetOperationId() { return (ushort)Operation.DataFileTransferComplete; }
        
        public override void MarshalPayload(Protocol.GulliverProtocolWriter writer)
		{
			if (writer == null)
			{
				throw new BelridorInvalidArgumentException((I18NStringKey)(1013), new object[] { "writer" });
			}
			// The count is the only field in the payload.
			writer.Write(bytesTransferred);
		}

        public override object UnmarshalResponse(CLBuffer buffer)
		{
			// A missing reply is an error here; the processor must answer with a status code.
			if (buffer == null)
			{
				throw new InvalidReplyException((I18NStringKey)(7253));
			}
			Protocol.GulliverProtocolReader reader = Protocol.GulliverProtocolReader.CreateReader(buffer);
            ushort    responseValue                = reader.ReadUInt16();
			DataFileTransferResponse    response	 = DataFileTransferResponse.Unknown;

			// Codes with no named member become Unknown, which is not Success and so throws; for
			// example, a raw code that matches no member is reported as Unknown, not as its raw
			// number.
			if (Enum.IsDefined(typeof(DataFileTransferResponse), (DataFileTransferResponse)responseValue))
			{
				response = (DataFileTransferResponse)responseValue;
			}
			if (response != DataFileTransferResponse.Ok)
			{
				throw new BadResponseException((int)response, typeof(DataFileTransferResponse), (I18NStringKey)(7289), new object[] { Enum.GetName(typeof(DataFileTransferResponse), response) });
			}
			return response;
		}

        public override IncomingCommandValue UnmarshalData(Message.MessageHeader messageHeader, Protocol.GulliverProtocolReader reader)
        {
            IncomingCommandValue value  = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DataFileTransferComplete, messageHeader));

            // Reads the same 32-bit count that MarshalPayload writes.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DataFileSize, reader.ReadUInt32());
            
            return value;
        }

        #region Data Members
        private uint    bytesTransferred;
        #endregion
	}
}
