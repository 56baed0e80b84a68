/*
 * Builds the command that stops an emergency test, sending a caller-supplied byte buffer unchanged
 * as its payload. A reply with any content is treated as invalid: UnmarshalResponse throws
 * InvalidReplyException when it is given a buffer and returns null only when there is none.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
	public class DaliEmergencyStopCommand : DataTransferCommand
	{
		/// <summary>
		/// Held by reference and not copied, so later changes to the array show up in the payload.
		/// </summary>
		byte[] dataBuffer;

		public DaliEmergencyStopCommand(byte[] dataBuffer)
		{
			this.dataBuffer = dataBuffer;
		}


		public override ushort GetOperationId() { return (ushort)Operation.DaliEmergencyTestStop; }

		public override uint GetTimeout()
		{
			return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
		}


		public override void MarshalPayload(Protocol.GulliverProtocolWriter writer)
		{
			if (writer == null)
			{
				throw new BelridorInvalidArgumentException((I18NStringKey)1013, new object[] { "writer" });
			}

			writer.Write(dataBuffer);
		}

		/// <summary>
		/// A reply with a payload is an error for this command; the only accepted result is a null
		/// buffer.
		/// </summary>
		public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
		{
			if (buffer != null)
			{
				throw new InvalidReplyException((I18NStringKey)7235);
			}
			return null;
		}
	}
}
