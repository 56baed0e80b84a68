/*
 * Raised when a string is too long for the protocol; ProtocolStringUtilities throws it with the
 * string's Length and a limit of ushort.MaxValue.
 */
namespace Belridor.Mqtt.Exceptions;

public class StringLengthException : System.Exception
{
	#region Constructors

	public StringLengthException() : base()
	{
	}

	public StringLengthException(string message) : base(message)
	{
	}

	public StringLengthException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// The other constructors leave both length properties at zero.
	/// </summary>
	public StringLengthException(int stringLength, int allowableLength)
		: this($"String byte length {stringLength} is greater than the allowable byte length: {allowableLength}")
	{
		this.AllowableLength = allowableLength;
		this.StringLength = stringLength;
	}

	#endregion

	#region Instance Properties

	public int AllowableLength { get; private set; }

	public int StringLength { get; private set; }

	#endregion
}
