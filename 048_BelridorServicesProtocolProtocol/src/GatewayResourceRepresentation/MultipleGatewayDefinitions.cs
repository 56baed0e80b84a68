/*
 * Holds a list of GatewayDefinition items as a communique body, kept in the property store under
 * the GatewayDefinitions key. Constructors given no list call CreateCollections; Initialize calls it
 * again, so a new instance starts with an empty list rather than null. XML writes the list as an
 * array of Gateway elements. JSON reads a companion property that reports null for an empty list,
 * so EmitDefaultValue=false omits it. Clone builds a fresh instance and adds a clone of each
 * gateway.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

/// <summary>
/// List of gateway definitions.
/// </summary>
[XmlType(TypeName = "MultipleGateways")]
[DataContract(Name = "MultipleGateways")]
public class MultipleGatewayDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public MultipleGatewayDefinitions()
		: this(null)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public MultipleGatewayDefinitions(PropertyValueDictionary values)
		: base(values)
	{
		// Runs after the base constructor; a gateway list already held in values is kept, and a
		// new empty list is created only when none is stored.
		if (Gateways == null)
			CreateCollections();
	}

	#endregion Constructors

	#region Public Members

	/// <summary>
	/// Gateway definitions.
	/// </summary>
	[XmlArray]
	[XmlArrayItem(ElementName = "Gateway")]
	public List<GatewayDefinition> Gateways
	{
		// This slot holds the list object itself, so adding to the returned list changes this
		// instance's data.
		get => GetValue<List<GatewayDefinition>>(PropertyType.GatewayDefinitions);
		set => UpdateValue(PropertyType.GatewayDefinitions, value);
	}

	/// <summary>
	/// Indicates whether there are specified Gateway Definitions
	/// </summary>
	[XmlIgnore]
	public bool GatewaysSpecified => Gateways.Count > 0;

	/// <summary>
	/// Gateway Definition for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "Gateways", EmitDefaultValue = false)]
	public List<GatewayDefinition> GatewaysForJsonSerialization
	{
		// An empty list is reported as null so JSON drops the member; a list read from JSON
		// replaces the stored one.
		get => GatewaysSpecified ? Gateways : null;
		set => Gateways = value;
	}

	#endregion Public Members

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GatewaysSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// The parameterless constructor already supplies an empty list, so the loop below only
		// needs to append.
		var multipleGatewayDefinitions = new MultipleGatewayDefinitions();

		// Each gateway is cloned through GatewayDefinition.Clone in list order, so the copy shares
		// no definitions with the original.
		Gateways.ForEach(gatewayDefinition => multipleGatewayDefinitions.Gateways.Add((GatewayDefinition)gatewayDefinition.Clone()));

		return multipleGatewayDefinitions;
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// GatewayDefinitions is the only key the store accepts here.
		return new[] { PropertyType.GatewayDefinitions };
	}

	/// <inheritdoc />
	protected override void Initialize()
	{
		base.Initialize();

		// Calling this after base.Initialize restores the empty gateway list.
		CreateCollections();
	}

	#endregion Overriden members

	#region Private members

	/// <summary>
	/// Create the collections.
	/// </summary>
	private void CreateCollections()
	{
		// Each call assigns a new list, so any gateways stored earlier are dropped.
		Gateways = new List<GatewayDefinition>();
	}

	#endregion Private members
}
