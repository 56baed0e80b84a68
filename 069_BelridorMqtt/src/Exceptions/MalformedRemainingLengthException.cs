/*
 * Raised when a remaining length field cannot be decoded; the parameterless constructor supplies a
 * default message, and the others pass theirs through.
 */
namespace Belridor.Mqtt.Exceptions;

public class MalformedRemainingLengthException : System.Exception
{
	#region Constructors

	public MalformedRemainingLengthException() : base("Remaining length value is malformed")
	{
	}

	public MalformedRemainingLengthException(string message) : base(message)
	{
	}

	public MalformedRemainingLengthException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	#endregion
}
