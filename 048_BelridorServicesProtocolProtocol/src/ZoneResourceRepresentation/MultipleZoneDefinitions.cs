/*
 * Wraps a list of zone definitions as a message body, with the list kept in the base property
 * store under the ZoneDefinitions key. Both constructors and Initialize leave Zones holding an
 * empty list, so the Count checks in this class have a list to read. XmlSerializer writes Zones
 * only while ZonesSpecified is true. The JSON contract reads ZonesForJsonSerialization instead,
 * which returns null for an empty list so that EmitDefaultValue = false drops the member.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [DataContract(Name = ProtocolResourceTypeNames.MultipleZones)]
    [XmlType(TypeName = ProtocolResourceTypeNames.MultipleZones)]
    public class MultipleZoneDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleZoneDefinitions()
            : this(null)
        {
        }

        public MultipleZoneDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has taken the values, and puts an empty list in
            // place of Zones.
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Zone")]
        public List<ZoneDefinition> Zones
        {
            get { return GetValue<List<ZoneDefinition>>(PropertyType.ZoneDefinitions); }
            set { this.UpdateValue(PropertyType.ZoneDefinitions, value); }
        }

        [XmlIgnore]
        public bool ZonesSpecified
        {
            // An empty list counts as absent, so zero zones produce no Zones element in XML.
            get { return this.Zones.Count != 0; }
        }
        
        [XmlIgnore]
        [DataMember(Name = "Zones", EmitDefaultValue = false)]
        public List<ZoneDefinition> ZonesForJsonSerialization
        {
            get { return this.ZonesSpecified ? this.Zones : null; }
            set { this.Zones = value; }
        }
        
        public override bool HasData
        {
            get { return base.HasData || ZonesSpecified; }
        }

        /// <summary>
        /// Builds a fresh instance and appends a Clone of each definition to its list in the same
        /// order; only the zone list is carried across.
        /// </summary>
        public override object Clone()
        {
            MultipleZoneDefinitions multipleZoneDefinitions = new MultipleZoneDefinitions();
            this.Zones.ForEach(zoneDefinition => multipleZoneDefinitions.Zones.Add((ZoneDefinition)zoneDefinition.Clone()));
            return multipleZoneDefinitions;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The store accepts only the key that the Zones accessor reads and writes.
            return new[] {PropertyType.ZoneDefinitions};
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Restores the empty list after base initialization, so Zones is not left without a
            // list.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.Zones = new List<ZoneDefinition>();
        }

    }

}
