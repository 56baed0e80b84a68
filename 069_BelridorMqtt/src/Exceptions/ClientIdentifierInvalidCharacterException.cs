/*
 * Raised for a client identifier character outside the allowed set; the character constructor
 * builds the message and keeps the offending character in Value.
 */
namespace Belridor.Mqtt.Exceptions;

using System;

public class ClientIdentifierInvalidCharacterException : Exception
{
	#region Constructors

	public ClientIdentifierInvalidCharacterException() : base()
	{
	}

	public ClientIdentifierInvalidCharacterException(string message) : base(message)
	{
	}

	public ClientIdentifierInvalidCharacterException(string message, Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// The other constructors leave Value at the default char.
	/// </summary>
	public ClientIdentifierInvalidCharacterException(char value)
		: this($"Character '{value}' is not in the list of allowable characters for a client identifier " +
			  "[0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ]")
	{
		this.Value = value;
	}

	#endregion

	#region Instance properties

	public char Value { get; private set; }

	#endregion
}
