/*
 * Unsubscribe acknowledgement that is only received; it carries just the packet identifier and
 * dispatches to VisitUnsubscribeAcknowledgment.
 */
namespace Belridor.Mqtt.Protocol;

internal class UnsubscribeAcknowledgmentControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public UnsubscribeAcknowledgmentControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.UnsubscribeAcknowledgment, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitUnsubscribeAcknowledgment(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// ProtocolParser has already taken the fixed header byte; ParseReadData reads the rest.
	/// </summary>
	public static UnsubscribeAcknowledgmentControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var unsubscribeAcknowledgmentControlPacket = new UnsubscribeAcknowledgmentControlPacket(protocolBehavior);

		unsubscribeAcknowledgmentControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return unsubscribeAcknowledgmentControlPacket;
	}

	#endregion
}
