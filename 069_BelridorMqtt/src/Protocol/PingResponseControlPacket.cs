/*
 * Ping response packet with no fields, handled only on the receiving side: it overrides the
 * receivable visitor's Accept and offers a static Parse.
 */
namespace Belridor.Mqtt.Protocol;

internal class PingResponseControlPacket : ControlPacketBase
{
	#region Constructors

	public PingResponseControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PingResponse, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPingResponse(this);
	}

	#endregion

	#region Static methods

	/// <summary>
	/// The fixed header byte is passed in because ProtocolParser has already taken it from the
	/// reader; ParseReadData consumes the rest.
	/// </summary>
	public static PingResponseControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var pingResponseControlPacket = new PingResponseControlPacket(protocolBehavior);

		pingResponseControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return pingResponseControlPacket;
	}

	#endregion
}
