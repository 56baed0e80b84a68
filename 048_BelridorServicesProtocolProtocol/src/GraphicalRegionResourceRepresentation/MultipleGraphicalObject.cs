/*
 * Carries a batch of graphical switch-leg definitions and switch-leg group definitions as one
 * communique body. Both lists live in the inherited property store under their PropertyType keys
 * and are created empty on construction and again by Initialize. Each list has a Specified flag
 * that lets XmlSerializer skip it when empty, and a JSON twin that returns null so the data
 * contract serializer omits it. HasData reports whether either list, or the base, holds anything.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalObject")]
[DataContract(Name = "MultipleGraphicalObject")]
public class MultipleGraphicalObject : PropertyValueObjectBase, ICommuniqueBody
{
	/// <summary>
	/// Chains to the dictionary constructor with null, so both paths end in CreateCollections.
	/// </summary>
	public MultipleGraphicalObject()
		: this(null)
	{

	}

	public MultipleGraphicalObject(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	/// <summary>
	/// XmlArrayItem names every entry, so two legs serialize as a GraphicalSwitchLegs element
	/// holding two child elements also named GraphicalSwitchLegs.
	/// </summary>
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

	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalSwitchLegGroups")]
	public List<GraphicalSwitchLegGroupDefinition> GraphicalSwitchLegGroups
	{
		get
		{
			return GetValue<List<GraphicalSwitchLegGroupDefinition>>(PropertyType.GraphicalSwitchLegGroupDefinitions);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalSwitchLegGroupDefinitions, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalSwitchLegGroupsSpecified
	{
		get
		{
			return GraphicalSwitchLegGroups.Count != 0;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "GraphicalSwitchLegGroups", EmitDefaultValue = false)]
	public List<GraphicalSwitchLegGroupDefinition>? GraphicalSwitchLegGroupsForJsonSerialization
	{
		get
		{
			return GraphicalSwitchLegGroupsSpecified ? GraphicalSwitchLegGroups : null;
		}
		set
		{
			GraphicalSwitchLegGroups = value!;
		}
	}

	public override bool HasData
	{
		get
		{
			return base.HasData || GraphicalSwitchLegsSpecified || GraphicalSwitchLegGroupsSpecified;
		}
	}

	/// <summary>
	/// The clone gets its own lists, but each entry is added as the same object rather than a copy,
	/// so changes to an entry show in both.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalObject clone = new();

		GraphicalSwitchLegs.ForEach(graphicalSwitchLeg => clone.GraphicalSwitchLegs.Add(graphicalSwitchLeg));
		GraphicalSwitchLegGroups.ForEach(graphicalSwitchLegGroup => clone.GraphicalSwitchLegGroups.Add(graphicalSwitchLegGroup));

		return clone;
	}

	/// <summary>
	/// Lists only the two collection keys and does not add the base keys.
	/// </summary>
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalSwitchLegDefinitions,
			PropertyType.GraphicalSwitchLegGroupDefinitions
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
		GraphicalSwitchLegGroups = new();
	}
}
