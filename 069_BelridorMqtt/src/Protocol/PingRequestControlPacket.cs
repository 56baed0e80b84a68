/*
 * Ping request packet with no fields; it overrides only the sendable visitor's Accept, dispatching
 * to VisitPingRequest, and takes its header type from ControlPacketType.PingRequest.
 */
namespace Belridor.Mqtt.Protocol;

internal class PingRequestControlPacket : ControlPacketBase
{
	#region Constructors

	public PingRequestControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.PingRequest, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPingRequest(this);
	}

	#endregion
}
