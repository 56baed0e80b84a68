/*
 * Carries one numbered block of a data file transfer, and the same layout is used in both
 * directions. When sending, MarshalPayload writes the block number and then the raw bytes, and
 * UnmarshalResponse requires a reply whose 16-bit DataFileTransferResponse code is Success. When
 * receiving, UnmarshalData reads that layout back into an IncomingCommandValue.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
	using ExceptionFramework;
	using I18N;
	using NetworkFramework;
	using RuntimeDomainObjectFramework;
	using System;

	/// <summary>
	/// Summary description for GulliverCommandDataFileTransferBlock.
	/// </summary>
	public class GulliverCommandDataFileTransferBlock : DataTransferCommand
	{
		private byte[]  data;
		private uint    blockNumber;

        /// <summary>
        /// Leaves data null and blockNumber 0.
        /// </summary>
        public GulliverCommandDataFileTransferBlock() 
        { }

		public GulliverCommandDataFileTransferBlock(byte[] data, uint blockNumber)
            : this()
		{
			this.data           = data;
			this.blockNumber    = blockNumber;
		}

		public override ushort GetOperationId() { return (ushort)Operation.DataFileTransferBlock; }
		
		public override void MarshalPayload(Protocol.GulliverProtocolWriter writer)
		{
			if (writer == null)
			{
				throw new BelridorInvalidArgumentException((I18NStringKey)(1013), new object[] { "writer" });
			}
			// The block number goes first because UnmarshalData reads a 32-bit number and then
			// treats every remaining byte as data; in the reverse order the data could not be
			// separated from the number.
			writer.Write(blockNumber);
			writer.Write(data);
		}
        
		public override object UnmarshalResponse(CLBuffer buffer)
		{
            // A missing reply is an error here, unlike commands that accept no reply.
            if (buffer == null)
            {
                throw new InvalidReplyException((I18NStringKey)(7252));
            }

			Protocol.GulliverProtocolReader reader  = Protocol.GulliverProtocolReader.CreateReader(buffer);
            ushort responseValue                    = reader.ReadUInt16();
			DataFileTransferResponse response       = DataFileTransferResponse.Unknown;

			// A code with no named member is kept as Unknown, so any value outside the enum throws
			// just as an explicit failure code does; the exception carries the mapped code, not
			// the raw value, together with its name.
			if (Enum.IsDefined(typeof(DataFileTransferResponse), (DataFileTransferResponse)responseValue))
			{
				response = (DataFileTransferResponse)responseValue;
			}
			if (response != DataFileTransferResponse.Ok)
			{
				throw new BadResponseException((int)response, typeof(DataFileTransferResponse), (I18NStringKey)(7288), new object[] { Enum.GetName(typeof(DataFileTransferResponse), response) });
			}
			return response;
		}

		public override IncomingCommandValue UnmarshalData(Message.MessageHeader messageHeader, Protocol.GulliverProtocolReader reader)
		{
			IncomingCommandValue value  = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DataFileTransferBlock, messageHeader));
			
			value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.BlockNumber, reader.ReadUInt32());
			// ReadBytesTillEOF takes everything after the block number, so the length of the data
			// comes from the length of the message.
			value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, reader.ReadBytesTillEOF());

			return value;
		}
	}
}
