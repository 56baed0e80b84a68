/*
 * Disconnect packet with no fields of its own; it overrides only the sendable visitor's Accept and
 * takes its header type from ControlPacketType.Disconnect.
 */
namespace Belridor.Mqtt.Protocol;

internal class DisconnectControlPacket : ControlPacketBase
{
	#region Constructors

	public DisconnectControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.Disconnect, protocolBehavior)
	{
	}

	#endregion

	#region Instance methods

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitDisconnect(this);
	}

	#endregion
}
