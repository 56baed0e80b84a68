/*
 * Wraps a list of graphical points as a communique body, stored in the inherited property store
 * under PropertyType.GraphicalPoints. The constructors and Initialize both make the list empty. An
 * empty list is left out of XML through GraphicalPointsSpecified and out of JSON through the
 * null-returning twin.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalPoint")]
[DataContract(Name = "MultipleGraphicalPoint")]
public class MultipleGraphicalPoint : PropertyValueObjectBase, ICommuniqueBody
{
	public MultipleGraphicalPoint()
		: this(null)
	{

	}

	public MultipleGraphicalPoint(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	/// <summary>
	/// Each point becomes a GraphicalPoint element inside a GraphicalPoints wrapper.
	/// </summary>
	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalPoint")]
	public List<GraphicalPoint> GraphicalPoints
	{
		get
		{
			return GetValue<List<GraphicalPoint>>(PropertyType.GraphicalPoints);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalPoints, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalPointsSpecified
	{
		get
		{
			return GraphicalPoints.Count != 0;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "GraphicalPoints", EmitDefaultValue = false)]
	public List<GraphicalPoint>? GraphicalPointsForJsonSerialization
	{
		get
		{
			return GraphicalPointsSpecified ? GraphicalPoints : null;
		}
		set
		{
			GraphicalPoints = value!;
		}
	}

	public override bool HasData
	{
		get
		{
			return base.HasData || GraphicalPointsSpecified;
		}
	}

	/// <summary>
	/// Makes a deep copy, cloning every point into the new instance's fresh list.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalPoint clone = new();

		GraphicalPoints.ForEach(points => clone.GraphicalPoints.Add((GraphicalPoint)points.Clone()));

		return clone;
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalPoints
		};
	}

	protected override void Initialize()
	{
		base.Initialize();

		CreateCollections();
	}

	private void CreateCollections()
	{
		GraphicalPoints = new();
	}
}
