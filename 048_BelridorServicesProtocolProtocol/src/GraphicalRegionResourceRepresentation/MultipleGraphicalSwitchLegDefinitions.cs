/*
 * Wraps a list of graphical switch-leg definitions as a communique body, under
 * PropertyType.GraphicalSwitchLegDefinitions in the inherited property store. It holds the same
 * list as MultipleGraphicalObject, with the same XML element names and JSON member name, but has
 * no group list. Construction and Initialize both create the empty list. An empty list is omitted
 * from XML via GraphicalSwitchLegsSpecified and from JSON via the null-returning twin.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalSwitchLegDefinitions")]
[DataContract(Name = "MultipleGraphicalSwitchLegDefinitions")]
public class MultipleGraphicalSwitchLegDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
	public MultipleGraphicalSwitchLegDefinitions()
		: this(null)
	{

	}

	public MultipleGraphicalSwitchLegDefinitions(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalSwitchLegs")]
	public List<GraphicalSwitchLegDefinition> GraphicalSwitchLegs
	{
		get
		{
			return GetValue<List<GraphicalSwitchLegDefinition>>(PropertyType.GraphicalSwitchLegDefinitions);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalSwitchLegDefinitions, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalSwitchLegsSpecified
	{
		get
		{
			return GraphicalSwitchLegs.Count != 0;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "GraphicalSwitchLegs", EmitDefaultValue = false)]
	public List<GraphicalSwitchLegDefinition>? GraphicalSwitchLegsForJsonSerialization
	{
		get
		{
			return GraphicalSwitchLegsSpecified ? GraphicalSwitchLegs : null;
		}
		set
		{
			GraphicalSwitchLegs = value!;
		}
	}

	/// <summary>
	/// True when the base reports data or at least one switch leg is present.
	/// </summary>
	public override bool HasData
	{
		get
		{
			return base.HasData || GraphicalSwitchLegsSpecified;
		}
	}

	/// <summary>
	/// Unlike MultipleGraphicalObject, this clones each definition, so the copy's entries are
	/// independent objects.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalSwitchLegDefinitions clone = new();

		GraphicalSwitchLegs.ForEach(GraphicalSwitchLegDefinition => clone.GraphicalSwitchLegs.Add((GraphicalSwitchLegDefinition)GraphicalSwitchLegDefinition.Clone()));

		return clone;
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalSwitchLegDefinitions
		};
	}

	protected override void Initialize()
	{
		base.Initialize();

		CreateCollections();
	}

	private void CreateCollections()
	{
		GraphicalSwitchLegs = new();
	}
}
