/*
 * Subscribe acknowledgement that is only received: it overrides the receivable visitor's Accept
 * and turns each byte left in the packet after the header into one return code.
 */
namespace Belridor.Mqtt.Protocol;

internal class SubscribeAcknowledgmentControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public SubscribeAcknowledgmentControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.SubscribeAcknowledgment, protocolBehavior)
	{
	}

	#endregion

	#region Instance properties

	/// <summary>
	/// Empty until parsed; afterwards it holds one entry per remaining byte, in arrival order.
	/// </summary>
	public SubscribeReturnCode[] SubscribeReturnCodes { get; private set; } = System.Array.Empty<SubscribeReturnCode>(); // Success codes, return codes
	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitSubscribeAcknowledgment(this);
	}

	protected override void ParsePayload(IByteReader byteReader)
	{
		// Example: PacketLength 5 with 2 bytes already read gives 3 codes. If the reader runs out
		// early, the loop stops and the remaining entries keep their default value, so the array
		// length always equals the count computed here.
		int myReturnCodeCount = this.PacketLength - byteReader.BytesReadCounter;
		this.SubscribeReturnCodes = new SubscribeReturnCode[myReturnCodeCount];

		for (var i = 0; i < myReturnCodeCount; i++)
		{
			if (byteReader.TryReadByte(out byte returnCode))
			{
				this.SubscribeReturnCodes[i] = SubscribeReturnCode.GetFromByteValue(returnCode);
			}
			else
			{
				break;
			}
		}
	}

	#endregion

	#region Static methods

	public static SubscribeAcknowledgmentControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var subscribeAcknowledgmentControlPacket = new SubscribeAcknowledgmentControlPacket(protocolBehavior);

		subscribeAcknowledgmentControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return subscribeAcknowledgmentControlPacket;
	}

	#endregion
}
