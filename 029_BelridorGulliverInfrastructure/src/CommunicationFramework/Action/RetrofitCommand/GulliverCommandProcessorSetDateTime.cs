/*
 * Sets the processor clock to the local time of this computer. MarshalPayload builds a fixed
 * 10-byte block: three 0xFF bytes, then day and month, a two-byte year, then hour, minute and
 * second. The processor must answer without a payload; any reply buffer is rejected.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
	using ExceptionFramework;
	using I18N;
	using NetworkFramework;
	using System;

	/// <summary>
	/// This command sets a processor's date and time
	/// </summary>
	public class GulliverCommandProcessorSetDateTime : DataTransferCommand
	{
        public GulliverCommandProcessorSetDateTime ()
        { }

        public override ushort GetOperationId() { return (ushort)Operation.ProcessorSetDateTime; }

        
        /// <summary>
        /// Late bind the time-out so that MarshalPayload can be called with the latest time-out at the time of marshalling.
        /// </summary>
        /// <returns></returns>
        public override uint GetTimeout()
        {
            // Returns the policy value, read when the method is called and not when the command is
            // built.
            return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
        }

        public override void MarshalPayload(Protocol.GulliverProtocolWriter writer)
		{
			// The size is fixed at ten bytes, and every index from 0 to 9 is assigned below.
			byte[] dateTimeBytes = new byte[10];

			if (writer == null)
			{
				throw new BelridorInvalidArgumentException((I18NStringKey)(1013), new object[] { "writer" });
			}
			// BitConverter.GetBytes follows the machine's byte order. On a little-endian machine a
			// year value of 0x0102 gives 0x02 and then 0x01, and bytes 5 and 6 below become 0x01
			// and then 0x02, so the high byte goes first.
			DateTime now = DateTime.Now;
			byte[] pDataTransferCommandByte = BitConverter.GetBytes((ushort)now.Year);

			// The first three bytes are always 0xFF.
			dateTimeBytes[0] = 0xFF;
			dateTimeBytes[1] = 0xFF;
			dateTimeBytes[2] = 0xFF;
			// DateTime.Now is local time. Day, month, hour, minute and second are each small
			// enough to fit in one byte without loss.
			dateTimeBytes[3] = (byte)now.Day;
			dateTimeBytes[4] = (byte)now.Month;
			dateTimeBytes[5] = pDataTransferCommandByte[1];
			dateTimeBytes[6] = pDataTransferCommandByte[0];
			dateTimeBytes[7] = (byte)now.Hour;
			dateTimeBytes[8] = (byte)now.Minute;
			dateTimeBytes[9] = (byte)now.Second;
			writer.Write(dateTimeBytes);
		}

        /// <summary>
        /// Any reply buffer throws InvalidReplyException; only a null buffer is accepted, and the
        /// result is then null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
		{
			if (buffer != null)
			{
				throw new InvalidReplyException((I18NStringKey)(7269));
			}
			return null;
		}
	}
}
