/*
 * Raised when a packet would exceed the allowed length; PublishControlPacket throws it with
 * EffectiveMaxPacketLength.
 */
namespace Belridor.Mqtt.Exceptions;

public class PacketLengthTooLongException : System.Exception
{
	#region Constructors

	public PacketLengthTooLongException() : base()
	{
	}

	public PacketLengthTooLongException(string message) : base(message)
	{
	}

	public PacketLengthTooLongException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// Only the limit goes into the message; the actual length is not recorded.
	/// </summary>
	public PacketLengthTooLongException(int maxPacketLength) : base($"Packet length is longer than max allowed ({maxPacketLength})")
	{
	}

	#endregion
}
