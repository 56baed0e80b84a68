/*
 * First reply in the received, release, complete chain for a publish, holding only a packet
 * identifier. It dispatches to both visitor kinds, so it can be sent after Create or received
 * through Parse.
 */
namespace Belridor.Mqtt.Protocol;

internal class PublishReceivedControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public PublishReceivedControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PublishReceived, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPublishReceived(this);
	}

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPublishReceived(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// Copies the identifier from the publish being answered; ProtocolFactory later turns this
	/// packet into a release with the same identifier.
	/// </summary>
	public static PublishReceivedControlPacket Create(PublishControlPacket publishControlPacket, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = publishControlPacket.PacketIdentifier
		};
	}

	/// <summary>
	/// ProtocolParser has already taken the fixed header byte; ParseReadData reads the rest.
	/// </summary>
	public static PublishReceivedControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var publishReceivedControlPacket = new PublishReceivedControlPacket(protocolBehavior);

		publishReceivedControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return publishReceivedControlPacket;
	}

	#endregion
}
