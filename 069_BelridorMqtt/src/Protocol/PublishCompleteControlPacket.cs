/*
 * Last step of the received, release, complete chain that ProtocolFactory builds for a publish,
 * holding only a packet identifier. It travels both ways, so it dispatches to both visitor kinds
 * and offers both Create and Parse.
 */
namespace Belridor.Mqtt.Protocol;

internal class PublishCompleteControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public PublishCompleteControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PublishComplete, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPublishComplete(this);
	}

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPublishComplete(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// Accepts any packet with an identifier; ProtocolFactory passes the release it answers, and
	/// only the identifier is copied.
	/// </summary>
	public static PublishCompleteControlPacket Create(IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = controlPacketWithPacketIdentifier.PacketIdentifier
		};
	}

	/// <summary>
	/// ProtocolParser has already taken the fixed header byte; ParseReadData reads the rest.
	/// </summary>
	public static PublishCompleteControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var publishCompleteControlPacket = new PublishCompleteControlPacket(protocolBehavior);

		publishCompleteControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return publishCompleteControlPacket;
	}

	#endregion
}
