/*
 * Wraps a list of graphical shapes as a communique body, stored under PropertyType.GraphicalShapes
 * in the inherited property store. The list starts empty after construction and after Initialize.
 * While it stays empty, GraphicalShapesSpecified keeps it out of XML, and the JSON twin returns
 * null so it is omitted there too.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "MultipleGraphicalShape")]
[DataContract(Name = "MultipleGraphicalShape")]
public class MultipleGraphicalShape : PropertyValueObjectBase, ICommuniqueBody
{
	/// <summary>
	/// Passes null values on to the dictionary constructor, so both constructors create the list
	/// the same way.
	/// </summary>
	public MultipleGraphicalShape()
		: this(null)
	{

	}
	
	public MultipleGraphicalShape(PropertyValueDictionary values)
		: base(values)
	{
		CreateCollections();
	}

	[XmlArray]
	[XmlArrayItem(ElementName = "GraphicalShape")]
	public List<GraphicalShape> GraphicalShapes
	{
		get
		{
			return GetValue<List<GraphicalShape>>(PropertyType.GraphicalShapes);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalShapes, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalShapesSpecified
	{
		get
		{
			return GraphicalShapes.Count != 0;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "GraphicalShapes", EmitDefaultValue = false)]
	public List<GraphicalShape>? GraphicalShapesForJsonSerialization
	{
		get
		{
			return GraphicalShapesSpecified ? GraphicalShapes : null;
		}
		set
		{
			GraphicalShapes = value!;
		}
	}

	public override bool HasData
	{
		get
		{
			return base.HasData || GraphicalShapesSpecified;
		}
	}

	/// <summary>
	/// Each shape is cloned, giving the copy independent shape objects.
	/// </summary>
	public override object Clone()
	{
		MultipleGraphicalShape clone = new();

		GraphicalShapes.ForEach(shapes => clone.GraphicalShapes.Add((GraphicalShape)shapes.Clone()));

		return clone;
	}

	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return new[]
		{
			PropertyType.GraphicalShapes
		};
	}

	protected override void Initialize()
	{
		base.Initialize();

		CreateCollections();
	}

	private void CreateCollections()
	{
		GraphicalShapes = new();
	}
}
