/*
 * Acknowledgement for a publish, carrying only the packet identifier from its base. It can be
 * sent, built with Create from the publish it answers, or received and rebuilt with Parse, so it
 * dispatches to both visitor kinds.
 */
namespace Belridor.Mqtt.Protocol;

internal class PublishAcknowledgmentControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public PublishAcknowledgmentControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PublishAcknowledgment, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPublishAcknowledgment(this);
	}

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPublishAcknowledgment(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// Copies only the identifier, so the publish must already hold the identifier it was sent
	/// with.
	/// </summary>
	public static PublishAcknowledgmentControlPacket Create(PublishControlPacket publishControlPacket, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = publishControlPacket.PacketIdentifier
		};
	}

	/// <summary>
	/// ProtocolParser has already read the fixed header byte; ParseReadData consumes the remainder.
	/// </summary>
	public static PublishAcknowledgmentControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var publishAcknowledgmentControlPacket = new PublishAcknowledgmentControlPacket(protocolBehavior);

		publishAcknowledgmentControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return publishAcknowledgmentControlPacket;
	}

	#endregion
}
