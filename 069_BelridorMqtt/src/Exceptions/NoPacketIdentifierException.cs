/*
 * Raised when a packet identifier is needed but none is set; the parameterless constructor
 * supplies a default message.
 */
namespace Belridor.Mqtt.Exceptions;

public class NoPacketIdentifierException : System.Exception
{
	#region Constructors

	public NoPacketIdentifierException() : base("No packet identifier set")
	{
	}

	public NoPacketIdentifierException(string message) : base(message)
	{
	}

	public NoPacketIdentifierException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	#endregion
}
