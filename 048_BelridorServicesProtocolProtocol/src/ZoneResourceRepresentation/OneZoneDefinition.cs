/*
 * Carries one zone definition as a message body, stored in the base property store under the
 * ZoneDefinition key. ZoneSpecified needs a non-null definition that reports HasData.
 * XmlSerializer uses that flag for the Zone element, and ZoneForJsonSerializer returns null when
 * it is false so that JSON drops the member. Both serializers therefore skip a definition that is
 * present but empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType(TypeName = ProtocolResourceTypeNames.OneZone)]
    [DataContract(Name = ProtocolResourceTypeNames.OneZone)]
    public class OneZoneDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneZoneDefinition()
        {
        }

        public OneZoneDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneZoneDefinition(ZoneDefinition zoneDefinition)
        {
            // Accepts null, which leaves the body without a zone.
            this.Zone = zoneDefinition;
        }

        [XmlElement]
        public ZoneDefinition Zone
        {
            get { return GetValue<ZoneDefinition>(PropertyType.ZoneDefinition); }
            set { this.UpdateValue(PropertyType.ZoneDefinition, value); }
        }

        [XmlIgnore]
        public bool ZoneSpecified
        {
            // The null check comes first, so HasData is only read on an existing definition.
            get { return this.Zone != null && this.Zone.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public ZoneDefinition ZoneForJsonSerializer
        {
            // Null output lets EmitDefaultValue = false omit the JSON member for an empty or
            // missing zone.
            get { return this.ZoneSpecified ? this.Zone : null; }
            set { this.Zone = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneSpecified; }
        }

        public override object Clone()
        {
            // Copies the zone through its own Clone, or passes null on when there is no zone.
            return new OneZoneDefinition(this.Zone == null ? null : (ZoneDefinition)this.Zone.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.ZoneDefinition };
        }

    }

}
