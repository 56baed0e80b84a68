/*
 * Middle step of the received, release, complete chain for a publish, holding only a packet
 * identifier. It travels both ways, so it dispatches to both visitor kinds and offers both Create
 * and Parse.
 */
namespace Belridor.Mqtt.Protocol;

internal class PublishReleaseControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Constructors

	public PublishReleaseControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PublishRelease, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPublishRelease(this);
	}

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPublishRelease(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// Accepts any packet with an identifier; ProtocolFactory passes the received packet it
	/// answers, and only the identifier is copied.
	/// </summary>
	public static PublishReleaseControlPacket Create(IControlPacketWithPacketIdentifier controlPacketWithPacketIdentifier, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = controlPacketWithPacketIdentifier.PacketIdentifier
		};
	}

	/// <summary>
	/// ProtocolParser has already taken the fixed header byte; ParseReadData reads the rest.
	/// </summary>
	public static PublishReleaseControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var publishReleaseControlPacket = new PublishReleaseControlPacket(protocolBehavior);

		publishReleaseControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return publishReleaseControlPacket;
	}

	#endregion
}
