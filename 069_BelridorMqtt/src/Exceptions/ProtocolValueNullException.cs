/*
 * Raised when a required protocol value is missing; the detailed constructor keeps the value name
 * and the context description.
 */
namespace Belridor.Mqtt.Exceptions;

using System;

public class ProtocolValueNullException : System.Exception
{
	#region Constructors

	public ProtocolValueNullException() : base()
	{
	}

	public ProtocolValueNullException(string message) : base(message)
	{
	}

	public ProtocolValueNullException(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// ("TopicName", "in publish packet") gives "Value TopicName must not be null in publish
	/// packet"; a blank description, as in ("Topics", ""), leaves the sentence at "Value Topics
	/// must not be null".
	/// </summary>
	public ProtocolValueNullException(string valueName, string description)
		: this(string.IsNullOrWhiteSpace(description) ?
			  $"Value {valueName} must not be null" :
			  $"Value {valueName} must not be null {description}")
	{
		this.ValueName = valueName;
		this.Description = description;
	}

	#endregion

	#region Properties

	public string Description { get; private set; }

	public string ValueName { get; private set; }

	#endregion
}
