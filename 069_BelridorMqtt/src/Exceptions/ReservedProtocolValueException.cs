/*
 * Raised when a protocol value is one that the type reserves; the detailed constructor stores the
 * value and its type.
 */
namespace Belridor.Mqtt.Exceptions;

using System;

public class ReservedProtocolValueException : System.Exception
{
	#region Constructors

	public ReservedProtocolValueException() : base()
	{
	}

	public ReservedProtocolValueException(string message) : base(message)
	{
	}

	public ReservedProtocolValueException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// The type is formatted with its ToString, so the message shows the type's full name.
	/// </summary>
	public ReservedProtocolValueException(int value, Type typeOfValue)
		: this($"Value {value} is a reserved value for {typeOfValue} and should never be used")
	{
		this.Value = value;
		this.TypeOfValue = typeOfValue;
	}

	#endregion

	#region Properties

	public Type TypeOfValue { get; private set; }

	public int Value { get; private set; }

	#endregion
}
