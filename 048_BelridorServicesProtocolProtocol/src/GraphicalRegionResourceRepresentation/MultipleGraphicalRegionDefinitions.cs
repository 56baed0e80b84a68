/*
 * Wraps a list of graphical region definitions as a communique body, kept in the inherited
 * property store under PropertyType.GraphicalRegionDefinitions. The constructors and Initialize
 * both create the empty list that the Specified flag and the JSON twin count. An empty list is
 * omitted from XML and JSON alike, and HasData becomes true once the base or the list has content.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalRegionDefinitions")]
[DataContract(Name = "MultipleGraphicalRegionDefinitions")]
public class MultipleGraphicalRegionDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
	public MultipleGraphicalRegionDefinitions()
		: this(null)
	{

	}

	public MultipleGraphicalRegionDefinitions(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalRegion")]
	public List<GraphicalRegionDefinition> GraphicalRegions
	{
		get
		{
			return GetValue<List<GraphicalRegionDefinition>>(PropertyType.GraphicalRegionDefinitions);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalRegionDefinitions, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalRegionsSpecified
	{
		get
		{
			return GraphicalRegions.Count != 0;
		}
	}

	/// <summary>
	/// Returning null when the list is empty lets EmitDefaultValue = false drop the member, and a
	/// deserialized list is stored as given.
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalRegions", EmitDefaultValue = false)]
	public List<GraphicalRegionDefinition>? GraphicalRegionsForJsonSerialization
	{
		get
		{
			return GraphicalRegionsSpecified ? GraphicalRegions : null;
		}
		set
		{
			GraphicalRegions = value!;
		}
	}

	public override bool HasData
	{
		get
		{
			return base.HasData || GraphicalRegionsSpecified;
		}
	}

	/// <summary>
	/// Each definition is cloned, so the copy shares no region objects with the source.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalRegionDefinitions clone = new();

		GraphicalRegions.ForEach(GraphicalRegionDefinition => clone.GraphicalRegions.Add((GraphicalRegionDefinition)GraphicalRegionDefinition.Clone()));

		return clone;
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalRegionDefinitions
		};
	}

	protected override void Initialize()
	{
		base.Initialize();

		CreateCollections();
	}

	private void CreateCollections()
	{
		GraphicalRegions = new();
	}
}
