/*
 * Wraps a list of zone-type group definitions as a message body, stored in the base property store
 * under the ZoneTypeGroupDefinitions key. Each constructor ends by putting an empty list in place when
 * none was passed in, and Initialize ends by putting an empty list in place, so ZoneTypeGroupsSpecified
 * can read Count. XmlSerializer pairs ZoneTypeGroups
 * with that Specified flag, so an empty list produces no element.
 * ZoneTypeGroupsForJsonSerialization returns null for an empty list so that the JSON member is
 * left out, and its setter writes straight back to the same store entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType(TypeName = ProtocolResourceTypeNames.MultipleZoneTypeGroups)]
    [DataContract(Name = ProtocolResourceTypeNames.MultipleZoneTypeGroups)]
    public class MultipleZoneTypeGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleZoneTypeGroupDefinition()
            : this(null)
        {
        }

        public MultipleZoneTypeGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Leaves the group list non-null after the base constructor, keeping any passed-in groups.
            if (this.ZoneTypeGroups == null)
            {
                this.CreateCollections();
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ZoneTypeGroup")]
        public List<ZoneTypeGroupDefinition> ZoneTypeGroups
        {
            get { return GetValue<List<ZoneTypeGroupDefinition>>(PropertyType.ZoneTypeGroupDefinitions); }
            set { this.UpdateValue(PropertyType.ZoneTypeGroupDefinitions, value); }
        }

        [XmlIgnore]
        public bool ZoneTypeGroupsSpecified
        {
            // Zero groups count as unspecified, which also makes HasData false unless the base has
            // data.
            get { return this.ZoneTypeGroups.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "ZoneTypeGroups", EmitDefaultValue = false)]
        public List<ZoneTypeGroupDefinition> ZoneTypeGroupsForJsonSerialization
        {
            get { return this.ZoneTypeGroupsSpecified ? this.ZoneTypeGroups : null; }
            set { this.ZoneTypeGroups = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneTypeGroupsSpecified; }
        }

        public override object Clone()
        {
            var multipleZoneTypeGroupDefinitions = new MultipleZoneTypeGroupDefinition();
            // Each group is cloned individually and added to the new instance's list, so later
            // edits to either list's items do not cross over.
            this.ZoneTypeGroups.ForEach(zoneTypeGroupDefinition => 
                multipleZoneTypeGroupDefinitions.ZoneTypeGroups.Add((ZoneTypeGroupDefinition)zoneTypeGroupDefinition.Clone()));
            return multipleZoneTypeGroupDefinitions;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Restricts the store to the single key that backs ZoneTypeGroups.
            return new[] { PropertyType.ZoneTypeGroupDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Sets the empty list again once the base initialization has finished.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ZoneTypeGroups = new List<ZoneTypeGroupDefinition>();
        }
    }
}
