/*
 * Wraps a single GraphicalPoint so it can travel as a communique body, keeping it in the base
 * property store under the GraphicalPoint key. XML serialization writes the typed property as an
 * element. The DataContract serializer instead reads a parallel property that yields null when the
 * point is absent or has no data, so EmitDefaultValue=false drops it from JSON. HasData, Clone and
 * the allowable-type list all depend on that one slot.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// One graphical point.
/// </summary>
[XmlType(TypeName = "OneGraphicalPoint")]
[DataContract(Name = "OneGraphicalPoint")]
public class OneGraphicalPoint : PropertyValueObjectBase, ICommuniqueBody
{

	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalPoint()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalPoint(PropertyValueDictionary values)
		: base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalPoint">A graphical point.</param>
	public OneGraphicalPoint(GraphicalPoint graphicalPoint)
	{
		// Assigns through the property setter, so the point reaches the store through UpdateValue
		// exactly as a later assignment would.
		GraphicalPoint = graphicalPoint;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// Graphical point.
	/// </summary>
	[XmlElement]
	public GraphicalPoint GraphicalPoint
	{
		get => GetValue<GraphicalPoint>(PropertyType.GraphicalPoint);
		set => UpdateValue(PropertyType.GraphicalPoint, value);
	}

	/// <summary>
	/// Indicates whether there is a specified Graphical Point
	/// </summary>
	[XmlIgnore]
	public bool GraphicalPointSpecified => GraphicalPoint != null && GraphicalPoint.HasData;

	/// <summary>
	/// Graphical Point for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalPoint", EmitDefaultValue = false)]
	public GraphicalPoint PointForJsonSerializer
	{
		// A point whose HasData is false is returned as null here, so JSON omits it instead of
		// writing an empty object; the setter stores whatever it receives.
		get => GraphicalPointSpecified ? GraphicalPoint : null;
		set => GraphicalPoint = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalPointSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies the point through its own Clone and builds the result with the typed constructor;
		// a null point stays null in the copy.
		return new OneGraphicalPoint(GraphicalPoint == null ? null : (GraphicalPoint)GraphicalPoint.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// GraphicalPoint is the only key this object accepts in its property store.
		return new[] { PropertyType.GraphicalPoint };
	}
	#endregion Overriden members
}
