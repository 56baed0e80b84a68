/*
 * Holds one GraphicalRegionImageData as a communique body, stored in the inherited property store
 * under the GraphicalRegionImageData key. XML sees the typed property as an element. JSON sees a
 * companion DataMember that returns null unless the image data exists and reports HasData, so
 * EmitDefaultValue=false leaves empty image data out. The same Specified check drives this
 * wrapper's HasData. Clone wraps a cloned copy of the image data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// OneGraphicalRegionImageData object to be used in Body objects of GraphicalRegionResourceRepresentation requests.
/// </summary>
[XmlType(TypeName = "OneGraphicalRegionImageData")]
[DataContract(Name = "OneGraphicalRegionImageData")]
public class OneGraphicalRegionImageData : PropertyValueObjectBase, ICommuniqueBody
{
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalRegionImageData()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalRegionImageData(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalRegionImageData">A graphical region image data.</param>
	public OneGraphicalRegionImageData(GraphicalRegionImageData graphicalRegionImageData)
	{
		// Passes through the property setter so the value is stored in the property store under
		// its key.
		GraphicalRegionImageData = graphicalRegionImageData;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// One Graphical Region.
	/// </summary>
	[XmlElement]
	public GraphicalRegionImageData GraphicalRegionImageData
	{
		// Reads and writes the single store slot that GetAllowablePropertyTypes lists.
		get => GetValue<GraphicalRegionImageData>(PropertyType.GraphicalRegionImageData);
		set => UpdateValue(PropertyType.GraphicalRegionImageData, value);
	}

	/// <summary>
	/// Indicates whether there is a specified GraphicalRegionImageData
	/// </summary>
	[XmlIgnore]
	public bool GraphicalRegionImageDataSpecified => GraphicalRegionImageData != null && GraphicalRegionImageData.HasData;

	/// <summary>
	/// GraphicalRegion for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalRegionImageData", EmitDefaultValue = false)]
	public GraphicalRegionImageData GraphicalRegionImageDataForJsonSerializer
	{
		// Unspecified image data becomes null here so JSON skips the member; the setter writes
		// straight through.
		get => GraphicalRegionImageDataSpecified ? GraphicalRegionImageData : null;
		set => GraphicalRegionImageData = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalRegionImageDataSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies through the image data's own Clone; a null value produces a wrapper with null
		// image data.
		return new OneGraphicalRegionImageData(GraphicalRegionImageData == null ? null : (GraphicalRegionImageData)GraphicalRegionImageData.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// The single key allowed in this wrapper's store.
		return new[] { PropertyType.GraphicalRegionImageData };
	}
	#endregion Overriden members
}
