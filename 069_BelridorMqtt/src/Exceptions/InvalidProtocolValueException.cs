/*
 * Raised when a number is not a valid value for a protocol type; the value constructors record
 * both the number and a description of the type.
 */
namespace Belridor.Mqtt.Exceptions;

using System;

public class InvalidProtocolValueException : System.Exception
{
	#region Constructors

	public InvalidProtocolValueException() : base()
	{
	}

	public InvalidProtocolValueException(string message) : base(message)
	{
	}

	public InvalidProtocolValueException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// A null type becomes the text "&lt;unknown type&gt;", so this constructor never leaves
	/// TypeDescription null.
	/// </summary>
	public InvalidProtocolValueException(int value, Type typeOfValue) : this(value, typeOfValue == null ? "<unknown type>" : typeOfValue.ToString())
	{
	}

	public InvalidProtocolValueException(int value, string typeDescription)
		: this($"Value {value} is not a valid value for {typeDescription}")
	{
		this.Value = value;
		this.TypeDescription = typeDescription;
	}

	#endregion

	#region Properties

	public string TypeDescription { get; private set; }

	public int Value { get; private set; }

	#endregion
}
