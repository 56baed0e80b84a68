/*
 * Wraps one GraphicalSwitchLegGroupDefinition as a communique body, named
 * OneGraphicalSwitchLegGroup in both XML and JSON contracts. The group is kept in the inherited
 * property store under the GraphicalSwitchLegGroupDefinition key. XML writes it as an element.
 * JSON reads it through a companion property that returns null unless the group is present and
 * reports data, so EmitDefaultValue=false leaves it out. HasData is true when the base has data or
 * the group is specified. Clone builds a new wrapper around a cloned group.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// OneGraphicalSwitchLegGroup object to be used in Body objects of GraphicalRegionResourceRepresentation requests.
/// </summary>
[XmlType(TypeName = "OneGraphicalSwitchLegGroup")]
[DataContract(Name = "OneGraphicalSwitchLegGroup")]
public class OneGraphicalSwitchLegGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalSwitchLegGroupDefinition()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalSwitchLegGroupDefinition(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalSwitchLegGroup">A graphical switch leg group definition.</param>
	public OneGraphicalSwitchLegGroupDefinition(GraphicalSwitchLegGroupDefinition graphicalSwitchLegGroup)
	{
		// Assigns through the property setter so the group lands in the store under its key.
		GraphicalSwitchLegGroup = graphicalSwitchLegGroup;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// One Graphical Switch Leg Group.
	/// </summary>
	[XmlElement]
	public GraphicalSwitchLegGroupDefinition GraphicalSwitchLegGroup
	{
		// The property is named GraphicalSwitchLegGroup, but the store key is
		// GraphicalSwitchLegGroupDefinition, the same key the allowable-type list returns.
		get => GetValue<GraphicalSwitchLegGroupDefinition>(PropertyType.GraphicalSwitchLegGroupDefinition);
		set => UpdateValue(PropertyType.GraphicalSwitchLegGroupDefinition, value);
	}

	/// <summary>
	/// Indicates whether there is a specified GraphicalSwitchLegGroup
	/// </summary>
	[XmlIgnore]
	public bool GraphicalSwitchLegGroupSpecified => GraphicalSwitchLegGroup != null && GraphicalSwitchLegGroup.HasData;

	/// <summary>
	/// GraphicalSwitchLegGroup for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalSwitchLegGroup", EmitDefaultValue = false)]
	public GraphicalSwitchLegGroupDefinition GraphicalSwitchLegGroupForJsonSerializer
	{
		// An unspecified group is reported as null so JSON omits it; the setter writes through
		// without checks.
		get => GraphicalSwitchLegGroupSpecified ? GraphicalSwitchLegGroup : null;
		set => GraphicalSwitchLegGroup = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalSwitchLegGroupSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies the group through its own Clone; a null group gives a wrapper with a null group.
		return new OneGraphicalSwitchLegGroupDefinition(GraphicalSwitchLegGroup == null ? null : (GraphicalSwitchLegGroupDefinition)GraphicalSwitchLegGroup.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// The only key this wrapper's property store accepts.
		return new[] { PropertyType.GraphicalSwitchLegGroupDefinition };
	}
	#endregion Overriden members
}
