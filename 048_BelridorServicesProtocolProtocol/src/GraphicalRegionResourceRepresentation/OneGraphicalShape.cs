/*
 * Wraps a single GraphicalShape as a communique body, stored in the base property store under the
 * GraphicalShape key. The typed property is what XML writes. A companion property feeds JSON and
 * returns null for a missing or empty shape, so EmitDefaultValue=false omits it. HasData and Clone
 * both work from that one slot.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// One graphical shape.
/// </summary>
[XmlType(TypeName = "OneGraphicalShape")]
[DataContract(Name = "OneGraphicalShape")]
public class OneGraphicalShape : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalShape()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalShape(PropertyValueDictionary values)
	: base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalShape">A graphical shape.</param>
	public OneGraphicalShape(GraphicalShape graphicalShape)
	{
		// Goes through the property setter so the shape is written into the store via UpdateValue.
		GraphicalShape = graphicalShape;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// Graphical shape.
	/// </summary>
	[XmlElement]
	public GraphicalShape GraphicalShape
	{	
		get => GetValue<GraphicalShape>(PropertyType.GraphicalShape);
		set => UpdateValue(PropertyType.GraphicalShape, value);
	}

	/// <summary>
	/// Indicates whether there is a specified Graphical Shape
	/// </summary>
	[XmlIgnore]
	public bool GraphicalShapeSpecified => GraphicalShape != null && GraphicalShape.HasData;

	/// <summary>
	/// Graphical Shape for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalShape", EmitDefaultValue = false)]
	public GraphicalShape GraphicalShapeForJsonSerializer
	{
		// Null for an unspecified shape, so the DataMember is dropped from JSON output; input is
		// assigned unchanged.
		get => GraphicalShapeSpecified ? GraphicalShape : null;
		set => GraphicalShape = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalShapeSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies through the shape's own Clone; a null shape stays null in the copy.
		return new OneGraphicalShape(GraphicalShape == null ? null : (GraphicalShape)GraphicalShape.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// GraphicalShape is the only key this wrapper's store accepts.
		return new[] { PropertyType.GraphicalShape };
	}
	#endregion Overriden members
}
