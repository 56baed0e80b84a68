/*
 * Hyper-reference on IdHyperReferenceBase with no parts of its own, shaped exactly like the
 * switch-leg group reference. Its constructor and Clone deal only in Name and Href, and HasData
 * defers to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType]
[DataContract(Name = "GraphicalSwitchLeg")]
public class GraphicalSwitchLegHyperReference : IdHyperReferenceBase
{
	public GraphicalSwitchLegHyperReference()
	{
	}

	public GraphicalSwitchLegHyperReference(PropertyValueDictionary values)
		: base(values)
	{
	}

	public GraphicalSwitchLegHyperReference(string name, string href)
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
	/// Each string is copied only when it is not null.
	/// </summary>
	public override object Clone()
	{
		return new GraphicalSwitchLegHyperReference(Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone());
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return base.GetAllowablePropertyTypes();
	}
}
