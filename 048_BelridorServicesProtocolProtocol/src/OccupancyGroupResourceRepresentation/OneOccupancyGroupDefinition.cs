/*
 * Wraps a single full occupancy group definition as a message body, stored under the PropertyType
 * key OccupancyGroupDefinition. The group is written as an element in XML and under the name
 * OccupancyGroup in JSON. In both forms it is left out unless it is present and has data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region OneOccupancyGroupDefinition
		[XmlType(TypeName = "OneOccupancyGroup")]
		[DataContract(Name = "OneOccupancyGroup")]
		public class OneOccupancyGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
		{
			public OneOccupancyGroupDefinition()
			{ }
			
			public OneOccupancyGroupDefinition(PropertyValueDictionary values)
				: base(values)
			{ }
			
			/// <summary>
			/// Stores the given group, which may be null, after the parameterless constructor runs.
			/// </summary>
			public OneOccupancyGroupDefinition(OccupancyGroupDefinition sequenceDefinition)
				: this()
			{
				OccupancyGroup = sequenceDefinition;
			}
			
			#region Public Properties and Methods
			
			[XmlElement]
			public OccupancyGroupDefinition OccupancyGroup
			{
				get { return GetValue<OccupancyGroupDefinition>(PropertyType.OccupancyGroupDefinition); }
				set { UpdateValue(PropertyType.OccupancyGroupDefinition, value); }
			}
			
			[XmlIgnore]
			public bool OccupancyGroupSpecified
			{
				// A non-null group still counts as unspecified when its HasData is false. An
				// example is a group with no areas, sensors or zones and no base data.
				get { return (OccupancyGroup != null) && OccupancyGroup.HasData; }
			}
			
			[XmlIgnore]
			[DataMember(Name = "OccupancyGroup", EmitDefaultValue = false)]
			public OccupancyGroupDefinition OccupancyGroupForJsonSerializer { get { return (OccupancyGroupSpecified ? OccupancyGroup : null); } set { OccupancyGroup = value; } }
			
			public override bool HasData
			{
				get { return base.HasData || OccupancyGroupSpecified; }
			}
			
			#endregion
			
			#region ICloneable Implementation
			
			public override object Clone()
			{
				// Deep-copies the group through its own Clone, or passes null when there is none.
				return new OneOccupancyGroupDefinition(OccupancyGroup != null ? (OccupancyGroupDefinition)OccupancyGroup.Clone() : null);
			}
			
			#endregion
			
			#region Protected Methods
			
			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				return new PropertyType[] { PropertyType.OccupancyGroupDefinition};
			}
			#endregion
		}
	#endregion
}
