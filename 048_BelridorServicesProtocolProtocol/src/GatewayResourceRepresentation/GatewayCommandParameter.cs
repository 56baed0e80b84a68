/*
 * Gives the generic command parameter concrete gateway types: a GatewayCommandParameterType paired
 * with a string value. Type conversion to and from integration strings uses the gateway enum's
 * extensions. Clone copies the type and value into a new parameter.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

[XmlType(TypeName = "GatewayCommandParameter")]
[DataContract(Name = "Parameter")]
public class GatewayCommandParameter : CommandParameterBase<GatewayCommandParameterType>
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public GatewayCommandParameter()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public GatewayCommandParameter(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="parameterType">Type of the parameter to add.</param>
	/// <param name="parameterValue">The value of the parameter.</param>
	public GatewayCommandParameter(GatewayCommandParameterType? parameterType, string parameterValue) : base(parameterType, parameterValue)
	{
	}

	#endregion Constructors

	/// <inheritdoc/>
	public override object  Clone()
	{
		// The value is copied through string.Clone, which returns the same immutable instance; a
		// null value stays null.
		return new GatewayCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
	}

	/// <inheritdoc/>
	protected override string ParameterTypeToIntegrationString(GatewayCommandParameterType parameterType)
	{
		// Text form used on the wire; ParseParameterTypeIntegrationstring reverses it.
		return parameterType.ToIntegrationString();
	}

	/// <inheritdoc/>
	protected override GatewayCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
	{
		// Reverse of ParameterTypeToIntegrationString, parsing wire text into
		// GatewayCommandParameterType.
		return EnumExtensions.ParseIntegrationString<GatewayCommandParameterType>(integrationString);
	}
}
