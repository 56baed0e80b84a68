/*
 * Carries one GraphicalRegionDefinition as a communique body. On the wire it is named
 * OneGraphicalRegion, while the value sits in the property store under the
 * GraphicalRegionDefinition key. XML writes the GraphicalRegion element directly. JSON goes
 * through a companion property that hides a missing or empty region so it is omitted. The
 * Specified flag ties these together: it feeds the JSON getter and HasData, and it relies on the
 * region's own HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

/// <summary>
/// OneGraphicalRegion object to be used in Body objects of GraphicalRegionResourceRepresentation requests.
/// </summary>
[XmlType(TypeName = "OneGraphicalRegion")]
[DataContract(Name = "OneGraphicalRegion")]
public class OneGraphicalRegionDefinition : PropertyValueObjectBase, ICommuniqueBody
{ 
	#region Constructors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public OneGraphicalRegionDefinition()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public OneGraphicalRegionDefinition(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="graphicalRegionDefinition">A graphical region definition.</param>
	public OneGraphicalRegionDefinition(GraphicalRegionDefinition graphicalRegionDefinition)
	{
		// Uses the property setter so the region is written into the property store rather than
		// held in a field.
		GraphicalRegion = graphicalRegionDefinition;
	}


	#endregion Constructors

	#region Public Methods

	/// <summary>
	/// One Graphical Region.
	/// </summary>
	[XmlElement]
	public GraphicalRegionDefinition GraphicalRegion
	{
		// The property is named GraphicalRegion, but its store key is GraphicalRegionDefinition,
		// which matches the allowable-type list below.
		get => GetValue<GraphicalRegionDefinition>(PropertyType.GraphicalRegionDefinition);
		set => UpdateValue(PropertyType.GraphicalRegionDefinition, value);
	}

	/// <summary>
	/// Indicates whether there is a specified GraphicalRegion
	/// </summary>
	[XmlIgnore]
	public bool GraphicalRegionSpecified => GraphicalRegion != null && GraphicalRegion.HasData;

	/// <summary>
	/// GraphicalRegion for Json serializer
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "GraphicalRegion", EmitDefaultValue = false)]
	public GraphicalRegionDefinition GraphicalRegionForJsonSerializer
	{
		// Null means the DataMember with EmitDefaultValue=false is left out; a region with no data
		// is treated the same as none.
		get => GraphicalRegionSpecified ? GraphicalRegion : null;
		set => GraphicalRegion = value;
	}

	#endregion Public Methods

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || GraphicalRegionSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Copies the region through its own Clone; only the region slot is copied into the new
		// object.
		return new OneGraphicalRegionDefinition(GraphicalRegion == null ? null : (GraphicalRegionDefinition)GraphicalRegion.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// Restricts the store to the single GraphicalRegionDefinition key that the property above
		// uses.
		return new[] { PropertyType.GraphicalRegionDefinition };
	}
	#endregion Overriden members
}
