/*
 * Wraps a single occupancy group reference as a message body, stored under the PropertyType key
 * OccupancyGroupHyperReference. XML writes it as an OccupancyGroupHyperReference element, while
 * JSON names it OccupancyGroup. Either form omits it when it is null or reports no data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region OneOccupancyGroupHyperReference
		[XmlType(TypeName = "OneOccupancyGroupHyperReference")]
		[DataContract(Name = "OneOccupancyGroupHyperReference")]
		public class OneOccupancyGroupHyperReference : PropertyValueObjectBase, ICommuniqueBody
		{
			public OneOccupancyGroupHyperReference()
			{ }
			
			public OneOccupancyGroupHyperReference(PropertyValueDictionary values)
				: base(values)
			{ }
			
			public OneOccupancyGroupHyperReference(OccupancyGroupHyperReference sequenceHyperReference)
				: this()
			{
				// Stores the reference as given, null included.
				OccupancyGroup = sequenceHyperReference;
			}
			
			#region Public Properties and Methods
			
			[XmlElement(ElementName = "OccupancyGroupHyperReference")]
			public OccupancyGroupHyperReference OccupancyGroup
			{
				get { return GetValue<OccupancyGroupHyperReference>(PropertyType.OccupancyGroupHyperReference); }
				set { UpdateValue(PropertyType.OccupancyGroupHyperReference, value); }
			}
			
			[XmlIgnore]
			public bool OccupancyGroupSpecified
			{
				// Checks for null before HasData, so an absent reference yields false instead of
				// an exception. A present reference with no data also yields false.
				get { return (OccupancyGroup != null) && OccupancyGroup.HasData; }
			}
			
			[XmlIgnore]
			[DataMember(Name = "OccupancyGroup", EmitDefaultValue = false)]
			public OccupancyGroupHyperReference OccupancyGroupForJsonSerializer { get { return (OccupancyGroupSpecified ? OccupancyGroup : null); } set { OccupancyGroup = value; } }
			
			public override bool HasData
			{
				// True when the base reports data or a reference with data is present.
				get { return base.HasData || OccupancyGroupSpecified; }
			}
			
			#endregion
			
			#region ICloneable Implementation
			
			public override object Clone()
			{
				// Copies the reference through its Clone, or passes null when it is absent, via
				// the wrapping constructor.
				return new OneOccupancyGroupHyperReference(OccupancyGroup != null ? (OccupancyGroupHyperReference)OccupancyGroup.Clone() : null);
			}
			
			#endregion
			
			#region Protected Methods
			
			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				return new PropertyType[] { PropertyType.OccupancyGroupHyperReference};
			}
			
			#endregion
		}
	#endregion
}
