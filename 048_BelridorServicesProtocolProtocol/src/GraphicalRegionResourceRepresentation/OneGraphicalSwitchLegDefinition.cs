/*
 * Carries one GraphicalSwitchLegDefinition as a communique body. It is published under the
 * contract name OneGraphicalSwitchLeg and stored under the GraphicalSwitchLegDefinition key. XML
 * writes the GraphicalSwitchLeg element as is. JSON goes through a companion member that reports
 * null unless the leg exists and has data, so it is dropped when empty. The Specified flag is
 * shared by that member and HasData, and Clone copies the leg through its own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// OneGraphicalSwitchLeg object to be used in Body objects of GraphicalRegionResourceRepresentation requests.
/// </summary>
[XmlType(TypeName = "OneGraphicalSwitchLeg")]
[DataContract(Name = "OneGraphicalSwitchLeg")]
public class OneGraphicalSwitchLegDefinition : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalSwitchLegDefinition()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalSwitchLegDefinition(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalSwitchLeg">A graphical switch leg definition.</param>
	public OneGraphicalSwitchLegDefinition(GraphicalSwitchLegDefinition graphicalSwitchLeg)
	{
		// Stored through the property setter, so the leg lives in the property store rather than
		// in a field.
		GraphicalSwitchLeg = graphicalSwitchLeg;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// One Graphical Switch Leg.
	/// </summary>
	[XmlElement]
	public GraphicalSwitchLegDefinition GraphicalSwitchLeg
	{
		// The property name is GraphicalSwitchLeg, but the store key is
		// GraphicalSwitchLegDefinition; keep it in step with GetAllowablePropertyTypes.
		get => GetValue<GraphicalSwitchLegDefinition>(PropertyType.GraphicalSwitchLegDefinition);
		set => UpdateValue(PropertyType.GraphicalSwitchLegDefinition, value);
	}

	/// <summary>
	/// Indicates whether there is a specified GraphicalSwitchLeg
	/// </summary>
	[XmlIgnore]
	public bool GraphicalSwitchLegSpecified => GraphicalSwitchLeg != null && GraphicalSwitchLeg.HasData;

	/// <summary>
	/// GraphicalSwitchLeg for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalSwitchLeg", EmitDefaultValue = false)]
	public GraphicalSwitchLegDefinition GraphicalSwitchLegForJsonSerializer
	{
		// Null output makes EmitDefaultValue=false omit the member; on read, the value goes
		// straight to the typed property.
		get => GraphicalSwitchLegSpecified ? GraphicalSwitchLeg : null;
		set => GraphicalSwitchLeg = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalSwitchLegSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies the leg through its own Clone and wraps it again; null stays null.
		return new OneGraphicalSwitchLegDefinition(GraphicalSwitchLeg == null ? null : (GraphicalSwitchLegDefinition)GraphicalSwitchLeg.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// Limits the store to the one key that the GraphicalSwitchLeg property uses.
		return new[] { PropertyType.GraphicalSwitchLegDefinition };
	}
	#endregion Overriden members
}
