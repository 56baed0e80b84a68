/*
 * Defines a gateway command as a command type plus a list of GatewayCommandParameter items, built
 * on the generic CommandBase. This class supplies the pieces tied to the gateway enums. It
 * converts command types to and from integration strings using EnumExtensions, finds a parameter
 * by type, and decides whether any parameter carries data. Clone rebuilds the command from its
 * type and adds a clone of each parameter in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

[XmlType(TypeName = "GatewayCommand")]
[DataContract(Name = "Command")]
public class GatewayCommand: CommandBase<GatewayCommandType,GatewayCommandParameterType, GatewayCommandParameter>
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public GatewayCommand()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public GatewayCommand(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="commandType">Type of the gateway command.</param>
	public GatewayCommand(GatewayCommandType? commandType) : base(commandType)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="commandType">Type of the gateway command.</param>
	/// <param name="parameters">Collection of command parameters.</param>
	public GatewayCommand(GatewayCommandType? commandType, IEnumerable<GatewayCommandParameter> parameters) : base(commandType, parameters)
	{
	}

	#endregion Constructors

	/// <inheritdoc/>
	protected override bool AtLeastOneParameterHasValue()
	{
		// True as soon as one parameter reports HasData; an empty parameter list gives false.
		return Parameter.Any(parameter => parameter.HasData);
	}

	/// <inheritdoc/>
	public override object Clone()
	{
		// Starts from the command type alone so that only cloned parameters end up in the new
		// command's list.
		var resultGatewayCommand = new GatewayCommand(CommandType);
		// Each parameter is cloned individually, so changing a parameter on the copy leaves the
		// original untouched; the order of the list is kept.
		Parameter.ForEach(gatewayCommandParameter => resultGatewayCommand.Parameter.Add((GatewayCommandParameter)gatewayCommandParameter.Clone()));

		return resultGatewayCommand;
	}

	/// <inheritdoc/>
	protected override string CommandTypeToIntegrationString(GatewayCommandType commandType)
	{
		// Converts to the wire text through the ToIntegrationString extension;
		// ParseCommandTypeIntegrationstring below is its reverse.
		return commandType.ToIntegrationString();
	}

    /// <summary>
    /// Returns the first parameter whose type matches, so with duplicate types the earlier one
    /// wins; with no match it returns null.
    /// </summary>
    public override GatewayCommandParameter GetParameter(GatewayCommandParameterType parameterType) => 
		Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();


    /// <inheritdoc/>
    protected override GatewayCommandType ParseCommandTypeIntegrationstring(string integrationString)
	{
		// Reverse of CommandTypeToIntegrationString, parsing wire text back into
		// GatewayCommandType.
		return EnumExtensions.ParseIntegrationString<GatewayCommandType>(integrationString);
	}
}
