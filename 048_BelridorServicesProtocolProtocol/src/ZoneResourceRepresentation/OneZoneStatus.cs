/*
 * Carries one zone status as a message body, stored under the ZoneStatus key of the base property
 * store. The status is treated as present only when it is non-null and reports HasData. That
 * single check drives the XML Specified flag, the JSON accessor that returns null so the member is
 * omitted, and this body's HasData. Clone copies the status through its own Clone and keeps null
 * as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneZoneStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneZoneStatus()
        {
        }

        public OneZoneStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneZoneStatus(ZoneStatus zoneStatus)
        {
            // Stores the status as given; passing null leaves the body empty.
            this.ZoneStatus = zoneStatus;
        }

        [XmlElement]
        public ZoneStatus ZoneStatus
        {
            get { return this.GetValue<ZoneStatus>(PropertyType.ZoneStatus); }
            set { this.UpdateValue(PropertyType.ZoneStatus, value); }
        }

        [XmlIgnore]
        public bool ZoneStatusSpecified
        {
            // Short-circuits on null before the status's own HasData is read.
            get { return this.ZoneStatus != null && this.ZoneStatus.HasData; }
            
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.ZoneStatus, EmitDefaultValue = false)]
        public ZoneStatus ZoneStatusForJsonSerializer
        {
            // A null return drops the JSON member through EmitDefaultValue = false.
            get { return this.ZoneStatusSpecified ? this.ZoneStatus : null; }
            set { this.ZoneStatus = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneStatusSpecified; }
        }

        public override object Clone()
        {
            // The clone receives a separate copy of the status, or null.
            return new OneZoneStatus(this.ZoneStatus == null ? null : (ZoneStatus)this.ZoneStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.ZoneStatus};
        }
    }
}
