/*
 * Carries a list of occupancy group references as one message body, stored under the PropertyType
 * key OccupancyGroupHrefs. In XML each entry is an OccupancyGroup element in the array. When the
 * list is empty, the Specified flag keeps it out of XML and the JSON twin returns null so the
 * member is dropped. Clone copies every reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region MultipleOccupancyGroupHyperReferences
		[XmlType(TypeName = "MultipleOccupancyGroupHyperReferences")]
		[DataContract(Name = "MultipleOccupancyGroupHyperReferences")]
		public class MultipleOccupancyGroupHyperReferences : PropertyValueObjectBase, ICommuniqueBody
		{
			#region Constructors
			
			/// <summary>
			/// Delegates with null values so that the list is created in the values constructor.
			/// </summary>
			public MultipleOccupancyGroupHyperReferences()
				: this(null)
			{ }
			
			public MultipleOccupancyGroupHyperReferences(PropertyValueDictionary values)
				: base(values)
			{
				// Leaves OccupancyGroups as an empty list after construction, which the Count
				// check in the Specified flag needs.
				CreateCollections();
			}
			
			#endregion
			
			#region Public Properties and Methods
			
			[XmlArray]
			[XmlArrayItem(ElementName = "OccupancyGroup")]
			public List<OccupancyGroupHyperReference> OccupancyGroups
			{
				get { return GetValue<List<OccupancyGroupHyperReference>>(PropertyType.OccupancyGroupHrefs); }
				set { UpdateValue(PropertyType.OccupancyGroupHrefs, value); }
			}
			
			[XmlIgnore]
			public bool OccupancyGroupsSpecified
			{
				get { return OccupancyGroups.Count > 0; }
			}
			
			[XmlIgnore]
			[DataMember(Name = "OccupancyGroups", EmitDefaultValue = false)]
			public List<OccupancyGroupHyperReference> OccupancyGroupsForJsonSerialization { get { return OccupancyGroupsSpecified ? OccupancyGroups : null; } set { OccupancyGroups = value; } }
			
			public override bool HasData
			{
				// True when the base reports data or the list holds at least one reference.
				get { return base.HasData || OccupancyGroupsSpecified; }
			}
			
			#endregion
			
			#region ICloneable Implementation
			
			public override object Clone()
			{
				// Each reference is cloned into the fresh container's list, keeping the original
				// order and sharing no reference objects with this instance.
				MultipleOccupancyGroupHyperReferences multipleOccupancyGroupHyperReferences = new MultipleOccupancyGroupHyperReferences();
				OccupancyGroups.ForEach(OccupancyGroupHyperReference => multipleOccupancyGroupHyperReferences.OccupancyGroups.Add((OccupancyGroupHyperReference) OccupancyGroupHyperReference.Clone()));
				return multipleOccupancyGroupHyperReferences;
			}
			
			#endregion
			
			#region Protected Methods
			
			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Only the href list key is allowed here; the base's keys are not added.
				return new []
				{
					PropertyType.OccupancyGroupHrefs
				};
			}
			
			protected override void Initialize()
			{
				base.Initialize();
				CreateCollections();
			}
			
			#endregion
			
			#region Private Methods
			
			private void CreateCollections()
			{
				OccupancyGroups = new List<OccupancyGroupHyperReference>();
			}
			
			#endregion
		}
	#endregion
}
