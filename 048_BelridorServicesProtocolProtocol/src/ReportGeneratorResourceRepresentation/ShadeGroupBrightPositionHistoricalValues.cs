/*
 * Holds the bright-position history for one shade group: a ShadeGroupHyperReference naming the
 * group and a list of HistoricalValue entries. Both are kept in the base class's property store
 * under the ShadeGroupHyperReference and ShadeGroupBrightPosition keys. XML writes the reference
 * and the list directly, each gated by a Specified flag. The data-contract serializer goes through
 * wrapper properties that return null when there is nothing to write. Clone deep-copies the
 * reference and every entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// This class represents all of the HistoricalValues properties for the HistoricalValues element of ShadeGroup 
	/// Bright Position Reports' HistoricalValues Sets
	/// </summary>
	[XmlType]
	[DataContract]
	public class ShadeGroupBrightPositionHistoricalValues : PropertyValueObjectBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public ShadeGroupBrightPositionHistoricalValues()
		{
		}

		/// <summary>
		/// Constructor is used internally by the serialization framework
		/// </summary>
		/// <param name="values"></param>
		public ShadeGroupBrightPositionHistoricalValues(PropertyValueDictionary values)
			: base(values)
		{
			// Runs after the base constructor takes the dictionary, leaving
			// ShadeGroupBrightPositions as a new empty list.
			CreateCollections();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Id value to update the ShadeGroup with</param>
		/// <param name="name">Name value to update the ShadeGroup with</param>
		/// <param name="href">Href value to update the ShadeGroup with</param>
		/// <param name="sortOrder">SortOrder value to update the ShadeGroup with</param>
		/// <param name="isAffectedByHyperion">IsAffectedByHyperion value to update the ShadeGroup with</param>
		public ShadeGroupBrightPositionHistoricalValues(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
			: this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="shadeGroup">The Shade Group to update this ShadeGroupOutputHistoricalValuess</param>
		public ShadeGroupBrightPositionHistoricalValues(ShadeGroupHyperReference shadeGroup)
		{
			// The five-argument overload builds a ShadeGroupHyperReference from its arguments and
			// arrives here.
			ShadeGroup = shadeGroup;
		}

		/// <summary>
		/// Represents a ShadeGroupHyperReference
		/// </summary>
		[XmlElement]
		public ShadeGroupHyperReference ShadeGroup
		{
			get { return GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference); }
			set { UpdateValue(PropertyType.ShadeGroupHyperReference, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using ShadeGroupForJsonSerializer
		/// </summary>
		[XmlIgnore]
		public bool ShadeGroupSpecified
		{
			// A reference with no data counts as unspecified and is omitted from both formats, the
			// same as a null reference.
			get { return ShadeGroup != null && ShadeGroup.HasData; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
		public ShadeGroupHyperReference ShadeGroupForJsonSerializer
		{
			// Null when ShadeGroupSpecified is false, so EmitDefaultValue false drops it. The
			// setter accepts null.
			get { return ShadeGroupSpecified ? ShadeGroup : null; }
			set { ShadeGroup = value; }
		}

		/// <summary>
		/// Represents a collection of ShadeGroupBrightPositions
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "ShadeGroupBrightPosition")]
		public List<HistoricalValue> ShadeGroupBrightPositions
		{
			// The property name is plural but the store key is the singular
			// PropertyType.ShadeGroupBrightPosition. Each entry is written to XML as a
			// ShadeGroupBrightPosition element.
			get { return GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupBrightPosition); }
			set { UpdateValue(PropertyType.ShadeGroupBrightPosition, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using ShadeGroupBrightPositionsForJsonSerialization
		/// </summary>
		[XmlIgnore]
		public bool ShadeGroupBrightPositionsSpecified
		{
			// True only for a non-null list with entries.
			get { return ShadeGroupBrightPositions != null && ShadeGroupBrightPositions.Count > 0; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "ShadeGroupBrightPositions", EmitDefaultValue = false)]
		public List<HistoricalValue> ShadeGroupBrightPositionsForJsonSerialization
		{
			// Turns an empty list into null so the data contract leaves it out.
			get { return ShadeGroupBrightPositionsSpecified ? ShadeGroupBrightPositions : null; }
			set { ShadeGroupBrightPositions = value; }
		}

		/// <summary>
		/// Indicates whether this object has data
		/// </summary>
		public override bool HasData
		{
			get
			{
				// A reference without data or an empty entry list adds nothing to the result.
				return base.HasData || ShadeGroupSpecified || ShadeGroupBrightPositionsSpecified;
			}
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>
		/// A deep copy of the instance from which it was cloned
		/// </returns>
		public override object Clone()
		{
			// A null shade group stays null in the copy; otherwise it is cloned through its own
			// Clone.
			ShadeGroupBrightPositionHistoricalValues shadeGroupBrightPositionHistoricalValuesCopy = new ShadeGroupBrightPositionHistoricalValues(ShadeGroup == null ? null : (ShadeGroupHyperReference)ShadeGroup.Clone());
			// A non-null list is copied even when it is empty. Each entry is cloned, so no
			// HistoricalValue is shared between the two objects.
			if (ShadeGroupBrightPositions != null)
			{
				shadeGroupBrightPositionHistoricalValuesCopy.ShadeGroupBrightPositions = new List<HistoricalValue>();
				ShadeGroupBrightPositions.ForEach(historicalValue => shadeGroupBrightPositionHistoricalValuesCopy.ShadeGroupBrightPositions.Add((HistoricalValue)historicalValue.Clone()));
			}
			return shadeGroupBrightPositionHistoricalValuesCopy;
		}

		/// <summary>
		/// Gets the allowable property types that this object supports via the GetValue/UpdateValue methods
		/// </summary>
		/// <returns>An enumerable of PropertyType</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// These two keys are the only ones the properties above use.
			return new[]
			{
				PropertyType.ShadeGroupHyperReference,
				PropertyType.ShadeGroupBrightPosition
			};
		}

		/// <summary>
		/// Override of the base Initialize method to allow for initialization of collections.
		/// </summary>
		protected override void Initialize()
		{
			// Base initialization runs first, then the entry list is replaced.
			base.Initialize();
			CreateCollections();
		}

		private void CreateCollections()
		{
			// Stores a new empty list, which discards any entries already present.
			ShadeGroupBrightPositions = new List<HistoricalValue>();
		}
	}
}
