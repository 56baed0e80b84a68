/*
 * Carries one zone-type group definition as a message body, stored in the base property store
 * under the ZoneTypeGroupDefinition key. ZoneTypeGroupSpecified requires a non-null group that
 * reports HasData. XmlSerializer uses it to decide whether to write the ZoneTypeGroup element. The
 * JSON accessor returns null in the same case, so the member is omitted, and an empty group leaves
 * this body's HasData false unless the base has data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType(TypeName = ProtocolResourceTypeNames.OneZoneTypeGroup)]
    [DataContract(Name = ProtocolResourceTypeNames.OneZoneTypeGroup)]
    public class OneZoneTypeGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneZoneTypeGroupDefinition()
        {
        }

        public OneZoneTypeGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneZoneTypeGroupDefinition(ZoneTypeGroupDefinition zoneTypeGroupDefinition)
        {
            // Stores the group as given, including null.
            ZoneTypeGroup = zoneTypeGroupDefinition;
        }

        [XmlElement]
        public ZoneTypeGroupDefinition ZoneTypeGroup
        {
            get { return this.GetValue<ZoneTypeGroupDefinition>(PropertyType.ZoneTypeGroupDefinition); }
            set { this.UpdateValue(PropertyType.ZoneTypeGroupDefinition, value); }
        }

        [XmlIgnore]
        public bool ZoneTypeGroupSpecified
        {
            // The null test guards the HasData call that follows it.
            get { return this.ZoneTypeGroup != null && ZoneTypeGroup.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "ZoneTypeGroup", EmitDefaultValue = false)]
        public ZoneTypeGroupDefinition ZoneTypeGroupForJsonSerializer
        {
            // Returning null keeps an empty or missing group out of the JSON output.
            get { return this.ZoneTypeGroupSpecified ? this.ZoneTypeGroup : null; }
            set { this.ZoneTypeGroup = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneTypeGroupSpecified; }
        }

        public override object Clone()
        {
            // Clones the group into the new body, or passes null on when there is no group.
            return new OneZoneTypeGroupDefinition(this.ZoneTypeGroup == null ? null : (ZoneTypeGroupDefinition)this.ZoneTypeGroup.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The single allowed key matches the one that ZoneTypeGroup reads and writes.
            return new[] {PropertyType.ZoneTypeGroupDefinition};
        }

    }
}
