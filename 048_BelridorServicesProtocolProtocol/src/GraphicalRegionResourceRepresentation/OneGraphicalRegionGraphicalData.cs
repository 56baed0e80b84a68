/*
 * Wraps one GraphicalRegionGraphicalData so it can be sent as a communique body, holding it in the
 * inherited property store under the matching key. XmlSerializer writes the typed property as an
 * element. The DataContract serializer reads a separate property that returns null unless the data
 * is present and reports HasData, so EmitDefaultValue=false drops empty data from JSON. HasData on
 * this wrapper is true when the base reports data or the inner data counts as specified. Clone
 * rebuilds the wrapper around a cloned copy of the inner data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// OneGraphicalRegionGraphicalData object to be used in Body objects of GraphicalRegionResourceRepresentation requests.
/// </summary>
[XmlType(TypeName = "OneGraphicalRegionGraphicalData")]
[DataContract(Name = "OneGraphicalRegionGraphicalData")]
public class OneGraphicalRegionGraphicalData : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalRegionGraphicalData()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalRegionGraphicalData(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalRegionGraphicalData">A graphical region graphical data.</param>
	public OneGraphicalRegionGraphicalData(GraphicalRegionGraphicalData graphicalRegionGraphicalData)
	{
		// Routes the argument through the property setter so it is stored under the
		// GraphicalRegionGraphicalData key.
		GraphicalRegionGraphicalData = graphicalRegionGraphicalData;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// One Graphical Region.
	/// </summary>
	[XmlElement]
	public GraphicalRegionGraphicalData GraphicalRegionGraphicalData
	{
		// Reads and writes the single store slot that GetAllowablePropertyTypes permits.
		get => GetValue<GraphicalRegionGraphicalData>(PropertyType.GraphicalRegionGraphicalData);
		set => UpdateValue(PropertyType.GraphicalRegionGraphicalData, value);
	}

	/// <summary>
	/// Indicates whether there is a specified GraphicalRegionGraphicalData
	/// </summary>
	[XmlIgnore]
	public bool GraphicalRegionGraphicalDataSpecified => GraphicalRegionGraphicalData != null && GraphicalRegionGraphicalData.HasData;

	/// <summary>
	/// GraphicalRegion for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalRegionGraphicalData", EmitDefaultValue = false)]
	public GraphicalRegionGraphicalData GraphicalRegionGraphicalDataForJsonSerializer
	{
		// Feeds JSON only; it returns null for unspecified data so that EmitDefaultValue=false
		// omits the member, and on read it assigns straight to the typed property.
		get => GraphicalRegionGraphicalDataSpecified ? GraphicalRegionGraphicalData : null;
		set => GraphicalRegionGraphicalData = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalRegionGraphicalDataSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies the inner data through its own Clone and passes the copy to the typed
		// constructor; null stays null.
		return new OneGraphicalRegionGraphicalData(GraphicalRegionGraphicalData == null ? null : (GraphicalRegionGraphicalData)GraphicalRegionGraphicalData.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// GraphicalRegionGraphicalData is the only key accepted in this object's store.
		return new[] { PropertyType.GraphicalRegionGraphicalData };
	}
	#endregion Overriden members
}
