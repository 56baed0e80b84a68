/*
 * Describes one occupancy group: the id and href inherited from IdHyperReferenceBase, plus lists
 * of area references, associated sensors and associated zones. Each list is read and written
 * through GetValue and UpdateValue under its own PropertyType key. Each list also has a Specified
 * flag for XML and a twin property for JSON, so an empty list is left out of both forms. HasData
 * and Clone walk all three lists.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region OccupancyGroupDefinition
		[XmlType(TypeName = "OccupancyGroup")]
		[DataContract(Name = "OccupancyGroup")]
		public class OccupancyGroupDefinition : IdHyperReferenceBase
		{
			#region Constructors

			public OccupancyGroupDefinition()
			{ }

			public OccupancyGroupDefinition(PropertyValueDictionary values)
				: base(values)
			{ }

			/// <summary>
			/// Runs the parameterless constructor first, then stores the id and href as given,
			/// nulls included.
			/// </summary>
			public OccupancyGroupDefinition(int? id, string href)
				: this()
			{
				Id = id;
				Href = href;
			}

			#endregion

			#region Public Properties and Methods

			[XmlArray]
			[XmlArrayItem(ElementName = "Area")]
			public List<AreaHyperReference> Areas
			{
				get { return GetValue<List<AreaHyperReference>>(PropertyType.Areas); }  
				set { UpdateValue(PropertyType.Areas, value); }
			}

			[XmlIgnore]
			public bool AreasSpecified
			{
				// XmlSerializer reads this flag to decide whether to write the Areas element. It
				// counts the list directly, so Areas must hold a list, as CreateCollections leaves
				// it.
				get { return Areas.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "Areas", EmitDefaultValue = false)]
			public List<AreaHyperReference> AreaForJsonSerialization { get { return AreasSpecified ? Areas : null; } set { Areas = value; } }

			[XmlArray]
			[XmlArrayItem(ElementName = "AssociatedSensor")]
			public List<AssociatedSensorDefinition> AssociatedSensors
			{
				get { return GetValue<List<AssociatedSensorDefinition>>(PropertyType.AssociatedSensors); }  
				set { UpdateValue(PropertyType.AssociatedSensors, value); }
			}

			[XmlIgnore]
			public bool AssociatedSensorsSpecified
			{
				get { return AssociatedSensors.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "AssociatedSensors", EmitDefaultValue = false)]
			public List<AssociatedSensorDefinition> AssociatedSensorsForJsonSerialization { get { return AssociatedSensorsSpecified ? AssociatedSensors : null; } set { AssociatedSensors = value; } }

			[XmlArray]
			[XmlArrayItem(ElementName = "AssociatedZone")]
			public List<AssociatedZoneDefinition> AssociatedZones
			{
				get { return GetValue<List<AssociatedZoneDefinition>>(PropertyType.AssociatedZones); }  
				set { UpdateValue(PropertyType.AssociatedZones, value); }
			}

			[XmlIgnore]
			public bool AssociatedZonesSpecified
			{
				get { return AssociatedZones.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "AssociatedZones", EmitDefaultValue = false)]
			public List<AssociatedZoneDefinition> AssociatedZonesForJsonSerialization { get { return AssociatedZonesSpecified ? AssociatedZones : null; } set { AssociatedZones = value; } }

			public override bool HasData
			{
				get
				{
					// True when the base reports data or any list has an entry. For example, a
					// group whose base reports none but which has one associated zone still
					// returns true.
					return base.HasData
							 || AreasSpecified
							 || AssociatedSensorsSpecified
							 || AssociatedZonesSpecified;
				}
			}

			public override object Clone()
			{
				// Copies Href, then adds a Clone of every area, sensor and zone into the copy's
				// own lists, so editing an element of the copy leaves this group's elements
				// untouched. The Add calls need the copy's lists to exist already.
				OccupancyGroupDefinition OccupancyGroupDefinition = new OccupancyGroupDefinition(Id, (string) Href?.Clone());
				Areas.ForEach(areaHyperReference => OccupancyGroupDefinition.Areas.Add((AreaHyperReference) areaHyperReference.Clone()));
				AssociatedSensors.ForEach(associatedSensor => OccupancyGroupDefinition.AssociatedSensors.Add((AssociatedSensorDefinition) associatedSensor.Clone()));
				AssociatedZones.ForEach(associatedZone => OccupancyGroupDefinition.AssociatedZones.Add((AssociatedZoneDefinition) associatedZone.Clone()));
				return OccupancyGroupDefinition;
			}

			#endregion

			#region Protected Methods

			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Appends the three list keys to the base set instead of replacing it, so the
				// inherited id and href keys stay allowed.
				return base.GetAllowablePropertyTypes().Concat(new[] {
				PropertyType.Areas,
				PropertyType.AssociatedSensors,
				PropertyType.AssociatedZones
				});
			}

			protected override void Initialize()
			{
				base.Initialize();
				// Calls the base first, then gives the three lists empty values, which the
				// Specified flags and Clone count on.
				CreateCollections();
			}

			#endregion

			#region Private Methods

			private void CreateCollections()
			{
				Areas = new List<AreaHyperReference>();
				AssociatedSensors = new List<AssociatedSensorDefinition>();
				AssociatedZones = new List<AssociatedZoneDefinition>();
			}

			#endregion
		}
	#endregion
}
