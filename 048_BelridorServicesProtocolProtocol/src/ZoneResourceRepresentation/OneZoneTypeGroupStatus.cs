/*
 * Carries one zone-type group status as a message body, stored under the ZoneTypeGroupStatus key
 * of the base property store. The status counts only when it is non-null and reports HasData. That
 * check is the XML Specified flag. It also decides whether the JSON accessor returns the status or
 * null, so EmitDefaultValue = false can omit it, and it feeds this body's HasData. Clone copies
 * the status through its own Clone and keeps null as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneZoneTypeGroupStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneZoneTypeGroupStatus()
        {
        }

        public OneZoneTypeGroupStatus(PropertyValueDictionary values)
            : base(values)
        {
        }
        public OneZoneTypeGroupStatus(ZoneTypeGroupStatus zoneTypeGroupStatus)
        {
            // Stores the status as given; null leaves this body without a status.
            this.ZoneTypeGroupStatus = zoneTypeGroupStatus;
        }

        [XmlElement]
        public ZoneTypeGroupStatus ZoneTypeGroupStatus
        {
            get { return this.GetValue<ZoneTypeGroupStatus>(PropertyType.ZoneTypeGroupStatus); }
            set { this.UpdateValue(PropertyType.ZoneTypeGroupStatus, value); }
        }

        [XmlIgnore]
        public bool ZoneTypeGroupStatusSpecified
        {
            // An existing but empty status is treated the same as null.
            get { return this.ZoneTypeGroupStatus != null && this.ZoneTypeGroupStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.ZoneTypeGroupStatus, EmitDefaultValue = false)]
        public ZoneTypeGroupStatus ZoneTypeGroupStatusForJsonSerializer
        {
            // Null output removes the member from JSON through EmitDefaultValue = false.
            get { return this.ZoneTypeGroupStatusSpecified ? this.ZoneTypeGroupStatus : null; }
            set { this.ZoneTypeGroupStatus = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneTypeGroupStatusSpecified; }
        }

        public override object Clone()
        {
            // The clone gets its own copy of the status, or null when there is none.
            return new OneZoneTypeGroupStatus(this.ZoneTypeGroupStatus == null ? null : (ZoneTypeGroupStatus)this.ZoneTypeGroupStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Restricts the store to the single key that backs ZoneTypeGroupStatus.
            return new[] { PropertyType.ZoneTypeGroupStatus };
        }
    }
}
