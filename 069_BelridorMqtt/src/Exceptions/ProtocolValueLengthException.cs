/*
 * Raised when a named value is longer in bytes than allowed; the detailed constructor stores the
 * name, the length and the limit for callers to inspect.
 */
namespace Belridor.Mqtt.Exceptions;

using System;

public class ProtocolValueLengthException : System.Exception
{
	#region Constructors

	public ProtocolValueLengthException() : base()
	{
	}

	public ProtocolValueLengthException(string message) : base(message)
	{
	}

	public ProtocolValueLengthException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// For ("UserName", 70000, 65535) the message reads "Value UserName byte length 70000 is
	/// greater than the allowable byte length: 65535".
	/// </summary>
	public ProtocolValueLengthException(string valueName, int valueLength, int allowableLength)
		: this($"Value {valueName} byte length {valueLength} is greater than the allowable byte length: {allowableLength}")
	{
		this.AllowableLength = allowableLength;
		this.ValueLength = valueLength;
		this.ValueName = valueName;
	}

	#endregion

	#region Instance properties

	public int AllowableLength { get; private set; }

	public int ValueLength { get; private set; }

	public string ValueName { get; private set; }

	#endregion
}
