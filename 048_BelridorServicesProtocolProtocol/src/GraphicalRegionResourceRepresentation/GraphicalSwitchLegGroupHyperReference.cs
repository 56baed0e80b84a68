/*
 * Hyper-reference built on IdHyperReferenceBase that adds nothing of its own. HasData and the
 * allowed property types come straight from the base, and only Name and Href are set by the
 * two-argument constructor and copied by Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType]
[DataContract(Name = "GraphicalSwitchLegGroup")]
public class GraphicalSwitchLegGroupHyperReference : IdHyperReferenceBase
{
	public GraphicalSwitchLegGroupHyperReference()
	{
	}

	public GraphicalSwitchLegGroupHyperReference(PropertyValueDictionary values)
		: base(values)
	{
	}

	public GraphicalSwitchLegGroupHyperReference(string name, string href)
	{
		Name = name;
		Href = href;
	}

	public override bool HasData
	{
		get
		{
			return base.HasData;
		}
	}

	/// <summary>
	/// Null strings stay null in the copy.
	/// </summary>
	public override object Clone()
	{
		return new GraphicalSwitchLegGroupHyperReference(Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone());
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return base.GetAllowablePropertyTypes();
	}
}
