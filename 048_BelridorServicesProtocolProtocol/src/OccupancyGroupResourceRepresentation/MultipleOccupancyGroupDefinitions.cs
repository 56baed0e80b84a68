/*
 * Carries a list of full occupancy group definitions as one message body, under the single
 * PropertyType key OccupancyGroupDefinitions. XML writes each entry as an OccupancyGroup element
 * inside the array. Both XML and JSON leave the array out when it is empty, and Clone copies every
 * group deeply.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region MultipleOccupancyGroupDefinitions
		[XmlType(TypeName = "MultipleOccupancyGroups")]
		[DataContract(Name = "MultipleOccupancyGroups")]
		public class MultipleOccupancyGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
		{
			#region Constructors

			/// <summary>
			/// Delegates with null values, so both constructors end by calling CreateCollections.
			/// </summary>
			public MultipleOccupancyGroupDefinitions()
				: this(null)
			{ }

			public MultipleOccupancyGroupDefinitions(PropertyValueDictionary values)
				: base(values)
			{
				// Creating the list after the base constructor means OccupancyGroups holds a list
				// once any constructor returns. Initialize sets it the same way.
				CreateCollections();
			}

			#endregion

			#region Public Properties and Methods

			[XmlArray]
			[XmlArrayItem(ElementName = "OccupancyGroup")]
			public List<OccupancyGroupDefinition> OccupancyGroups
			{
				get { return GetValue<List<OccupancyGroupDefinition>>(PropertyType.OccupancyGroupDefinitions); }
				set { UpdateValue(PropertyType.OccupancyGroupDefinitions, value); }
			}

			[XmlIgnore]
			public bool OccupancyGroupsSpecified
			{
				get { return OccupancyGroups.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "OccupancyGroups", EmitDefaultValue = false)]
			public List<OccupancyGroupDefinition> OccupancyGroupsForJsonSerialization { get { return OccupancyGroupsSpecified ? OccupancyGroups : null; } set { OccupancyGroups = value; } }

			public override bool HasData
			{
				// True only through the base or when at least one group is in the list.
				get { return base.HasData || OccupancyGroupsSpecified; }
			}

			#endregion

			#region ICloneable Implementation

			public override object Clone()
			{
				// Starts from an empty container and adds a Clone of each group in order, so the
				// copy shares no group objects with this one.
				MultipleOccupancyGroupDefinitions multipleOccupancyGroupDefinitions = new MultipleOccupancyGroupDefinitions();
				OccupancyGroups.ForEach(OccupancyGroupDefinition => multipleOccupancyGroupDefinitions.OccupancyGroups.Add((OccupancyGroupDefinition) OccupancyGroupDefinition.Clone()));
				return multipleOccupancyGroupDefinitions;
			}

			#endregion

			#region Protected Methods

			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Allows only the definitions key and does not add the base's keys.
				return new []
				{
					PropertyType.OccupancyGroupDefinitions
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
				OccupancyGroups = new List<OccupancyGroupDefinition>();
			}

			#endregion
		}
	#endregion
}
