/*
 * Describes one switch-leg group placed on a graphical region, adding a center point, rotation,
 * item type and links to an area, a switch-leg group, switch legs and a region to the inherited
 * name and href. Every property reads or writes a slot of the base property store through GetValue
 * and UpdateValue, keyed by PropertyType. Each optional part pairs a Specified flag with a
 * ForJsonSerialization twin. XmlSerializer checks the flag before writing the element, and the
 * twin returns null when the part is empty so the data contract serializer skips it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

[XmlType(TypeName = "GraphicalSwitchLegGroupDefinition")]
[DataContract(Name = "GraphicalSwitchLegGroupDefinition")]
public class GraphicalSwitchLegGroupDefinition : SwitchLegGroupHyperReference, IGraphicalObject
{
	public GraphicalSwitchLegGroupDefinition()
	{
	}

	/// <summary>
	/// Starts from an existing property dictionary, then stores a fresh empty switch-leg list so
	/// SwitchLegsSpecified has something to count.
	/// </summary>
	public GraphicalSwitchLegGroupDefinition(PropertyValueDictionary values)
		: base(values)
	{
		SwitchLegs = new List<SwitchLegHyperReference>();
	}

	/// <summary>
	/// Every argument goes through its property setter into the store, and SwitchLegs starts empty
	/// because no legs are passed.
	/// </summary>
	public GraphicalSwitchLegGroupDefinition(string name, string href, GraphicalPoint centerPoint, double? rotationAngle
		, GraphicalObjectItemType? itemType, AreaHyperReference area, SwitchLegGroupHyperReference switchLegGroup
		, GraphicalRegionHyperReference graphicalRegion
		)
	{
		Name = name;
		Href = href;
		CenterPoint = centerPoint;
		RotationAngle = rotationAngle;
		ItemType = itemType;
		Area = area;
		SwitchLegGroup = switchLegGroup;
		SwitchLegs = new List<SwitchLegHyperReference>();
		GraphicalRegion = graphicalRegion;
	}

	[XmlElement]
	public GraphicalPoint CenterPoint
	{
		get
		{
			return GetValue<GraphicalPoint>(PropertyType.GraphicalPoint);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalPoint, value);
		}
	}

	/// <summary>
	/// XmlSerializer leaves the CenterPoint element out when this is false, which happens when the
	/// point is null or holds no data.
	/// </summary>
	[XmlIgnore]
	public bool CenterPointSpecified
	{
		get
		{
			return CenterPoint != null && CenterPoint.HasData;
		}
	}

	/// <summary>
	/// Returning null for an empty point lets EmitDefaultValue = false drop the member, while the
	/// setter writes straight through to CenterPoint.
	/// </summary>
	[XmlIgnore]
	[DataMember(Name = "CenterPoint", EmitDefaultValue = false)]
	public GraphicalPoint CenterPointForJsonSerialization
	{
		get
		{
			return CenterPointSpecified ? CenterPoint : null;
		}
		set
		{
			CenterPoint = value;
		}
	}

	/// <summary>
	/// Kept out of XML because the enum travels as a string in ItemTypeForSerialization.
	/// </summary>
	[XmlIgnore]
	public GraphicalObjectItemType? ItemType
	{
		get
		{
			return GetValue<GraphicalObjectItemType?>(PropertyType.GraphicalObjectItemType);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalObjectItemType, value);
		}
	}

	/// <summary>
	/// This is the only serialized form of ItemType: an attribute in XML and a member in JSON. On
	/// read, null or empty input clears ItemType instead of being parsed.
	/// </summary>
	[XmlAttribute(AttributeName = "ItemType")]
	[DataMember(Name = "ItemType", EmitDefaultValue = false)]
	public string ItemTypeForSerialization
	{
		get
		{
			return ItemType.HasValue ? ItemType.Value.ToIntegrationString() : null;
		}
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				ItemType = null;
			}
			else
			{
				ItemType = value.ParseIntegrationString<GraphicalObjectItemType>();
			}
		}
	}

	[XmlElement]
	public double? RotationAngle
	{
		get
		{
			return GetValue<double?>(PropertyType.RotationAngle);
		}
		set
		{
			UpdateValue(PropertyType.RotationAngle, value);
		}
	}

	[XmlIgnore]
	public bool RotationAngleSpecified
	{
		get
		{
			return RotationAngle != null && RotationAngle.HasValue;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "RotationAngle", EmitDefaultValue = false)]
	public double? RotationAngleForJsonSerialization
	{
		get
		{
			return RotationAngleSpecified ? RotationAngle!.Value : null;
		}
		set
		{
			RotationAngle = value;
		}
	}

	[XmlElement]
	public AreaHyperReference? Area
	{
		get
		{
			return GetValue<AreaHyperReference?>(PropertyType.AreaHyperReference);
		}
		set
		{
			UpdateValue(PropertyType.AreaHyperReference, value);
		}
	}

	[XmlIgnore]
	public bool AreaSpecified
	{
		get
		{
			return Area != null && Area.HasData;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "Area", EmitDefaultValue = false)]
	public AreaHyperReference? AreaForJsonSerialization
	{
		get
		{
			return AreaSpecified ? Area : null;
		}
		set
		{
			Area = value;
		}
	}

	[XmlElement]
	public SwitchLegGroupHyperReference? SwitchLegGroup
	{
		get
		{
			return GetValue<SwitchLegGroupHyperReference?>(PropertyType.SwitchLegGroupHyperReference);
		}
		set
		{
			UpdateValue(PropertyType.SwitchLegGroupHyperReference, value);
		}
	}

	[XmlIgnore]
	public bool SwitchLegGroupSpecified
	{
		get
		{
			return SwitchLegGroup != null && SwitchLegGroup.HasData;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "SwitchLegGroup", EmitDefaultValue = false)]
	public SwitchLegGroupHyperReference? SwitchLegGroupForJsonSerialization
	{
		get
		{
			return SwitchLegGroupSpecified ? SwitchLegGroup : null;
		}
		set
		{
			SwitchLegGroup = value;
		}
	}

	[XmlArray]
	[XmlArrayItem(ElementName = "SwitchLegs")]
	public List<SwitchLegHyperReference> SwitchLegs
	{
		get
		{
			return GetValue<List<SwitchLegHyperReference>>(PropertyType.SwitchLegHyperReferences);
		}
		set
		{
			UpdateValue(PropertyType.SwitchLegHyperReferences, value);
		}
	}

	/// <summary>
	/// Counts the list directly, so SwitchLegs must not be null; the constructors that take
	/// arguments and Initialize both assign an empty list.
	/// </summary>
	[XmlIgnore]
	public bool SwitchLegsSpecified
	{
		get
		{
			return SwitchLegs.Count != 0;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "SwitchLegs", EmitDefaultValue = false)]
	public List<SwitchLegHyperReference>? SwitchLegsForJsonSerialization
	{
		get
		{
			return SwitchLegsSpecified ? SwitchLegs : null;
		}
		set
		{
			SwitchLegs = value!;
		}
	}

	[XmlElement]
	public GraphicalRegionHyperReference? GraphicalRegion
	{
		get
		{
			return GetValue<GraphicalRegionHyperReference?>(PropertyType.GraphicalRegionHyperReference);
		}
		set
		{
			UpdateValue(PropertyType.GraphicalRegionHyperReference, value);
		}
	}

	[XmlIgnore]
	public bool GraphicalRegionSpecified
	{
		get
		{
			return GraphicalRegion != null && GraphicalRegion.HasData;
		}
	}

	[XmlIgnore]
	[DataMember(Name = "GraphicalRegion", EmitDefaultValue = false)]
	public GraphicalRegionHyperReference? GraphicalRegionForJsonSerializer
	{
		get
		{
			return GraphicalRegionSpecified ? GraphicalRegion : null;
		}
		set
		{
			GraphicalRegion = value;
		}
	}

	/// <summary>
	/// ItemType counts whenever it is set, but RotationAngle is not consulted, so an object holding
	/// only an angle reports no data.
	/// </summary>
	public override bool HasData
	{
		get
		{
			return base.HasData || AreaSpecified || CenterPointSpecified || ItemType != null
				|| SwitchLegGroupSpecified || SwitchLegsSpecified || GraphicalRegionSpecified;
		}
	}

	/// <summary>
	/// Reference parts are cloned only when present and passed through the full constructor, while
	/// the nullable angle and item type are copied by value. Switch legs are cloned afterwards.
	/// </summary>
	public override object Clone()
	{
		var clone = new GraphicalSwitchLegGroupDefinition(Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), CenterPoint == null ? null : (GraphicalPoint)CenterPoint.Clone(), RotationAngle, ItemType, Area == null ? null : (AreaHyperReference)Area.Clone(), SwitchLegGroup == null ? null : (SwitchLegGroupHyperReference)SwitchLegGroup.Clone(), GraphicalRegion == null ? null : (GraphicalRegionHyperReference)GraphicalRegion.Clone());
		SwitchLegs?.ForEach(switchLeg => clone.SwitchLegs.Add((SwitchLegHyperReference)switchLeg.Clone()));
		return clone;
	}

	/// <summary>
	/// Adds the seven keys used by the accessors above to those the base allows.
	/// </summary>
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		return base.GetAllowablePropertyTypes().Concat<PropertyType>(new PropertyType[]
			{
				PropertyType.GraphicalPoint,
				PropertyType.RotationAngle,
				PropertyType.GraphicalObjectItemType,
				PropertyType.SwitchLegHyperReferences,
				PropertyType.SwitchLegGroupHyperReference,
				PropertyType.AreaHyperReference,
				PropertyType.GraphicalRegionHyperReference
			});
	}

	/// <summary>
	/// Rebuilds the empty switch-leg list after the base reset, so SwitchLegsSpecified always has a
	/// list to count.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		SwitchLegs = new();
	}
}
