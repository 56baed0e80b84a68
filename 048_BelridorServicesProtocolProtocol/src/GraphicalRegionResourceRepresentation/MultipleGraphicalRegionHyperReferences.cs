/*
 * Wraps a list of graphical region hyper-references as a communique body, stored under
 * PropertyType.GraphicalRegionHyperReferences in the inherited property store. The list is created
 * empty at construction and again on Initialize, which the count-based GraphicalRegionsSpecified
 * relies on. That flag hides an empty list from XmlSerializer, and the JSON twin turns an empty
 * list into null for the data contract serializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalRegionHyperReferences")]
[DataContract(Name = "MultipleGraphicalRegionHyperReferences")]
public class MultipleGraphicalRegionHyperReferences : PropertyValueObjectBase, ICommuniqueBody
{
	public MultipleGraphicalRegionHyperReferences()
		: this(null)
	{

	}

	public MultipleGraphicalRegionHyperReferences(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	/// <summary>
	/// Entries serialize as GraphicalRegion elements under a GraphicalRegions wrapper, the same XML
	/// shape MultipleGraphicalRegionDefinitions uses.
	/// </summary>
	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalRegion")]
	public List<GraphicalRegionHyperReference> GraphicalRegions
	{
		get
		{
			return GetValue<List<GraphicalRegionHyperReference>>(PropertyType.GraphicalRegionHyperReferences);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalRegionHyperReferences, value);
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

	[XmlIgnore]
	[DataMember(Name = "GraphicalRegions", EmitDefaultValue = false)]
	public List<GraphicalRegionHyperReference>? GraphicalRegionsForJsonSerialization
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
	/// Clones every reference into the new instance's own list.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalRegionHyperReferences clone = new();

		GraphicalRegions.ForEach(GraphicalRegionHyperReference => clone.GraphicalRegions.Add((GraphicalRegionHyperReference)GraphicalRegionHyperReference.Clone()));

		return clone;
	}

	/// <summary>
	/// Only this one key is allowed, and the base keys are not added.
	/// </summary>
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalRegionHyperReferences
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
