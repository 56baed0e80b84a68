/*
 * Wraps one space-type status as a message body under the SpaceTypeStatus key. The status is
 * present only when it is non-null and reports data. That check decides whether the XML element
 * and the JSON member are written, and it feeds HasData. Clone passes the nested status's Clone,
 * or null, to the single-status constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType]
    [DataContract]
    public class OneSpaceTypeStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSpaceTypeStatus()
        {
        }

        public OneSpaceTypeStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneSpaceTypeStatus(SpaceTypeStatus spacetypeStatus)
        {
            // Assigns through the property so the status ends up in the property store.
            SpaceTypeStatus = spacetypeStatus;
        }

        [XmlElement]
        public SpaceTypeStatus SpaceTypeStatus
        {
            get { return GetValue<SpaceTypeStatus>(PropertyType.SpaceTypeStatus); }
            set { UpdateValue(PropertyType.SpaceTypeStatus, value); }
        }

        [XmlIgnore]
        public bool SpaceTypeStatusSpecified
        {
            // Null is tested first, so HasData is never read on a missing status.
            get { return this.SpaceTypeStatus != null && SpaceTypeStatus.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceTypeStatus", EmitDefaultValue = false)]
        public SpaceTypeStatus SpaceTypeStatusForJsonSerializer
        {
            // Null for an absent status lets the data-contract serializer omit the member.
            get { return this.SpaceTypeStatusSpecified ? this.SpaceTypeStatus : null; }
            set { this.SpaceTypeStatus = value; }
        }

        public override bool HasData
        {
            get
            {
                // A status object set but holding no data adds nothing, so the result then comes
                // from the base alone.
                return base.HasData ||
                       SpaceTypeStatusSpecified;
            }
        }

        public override object Clone()
        {
            return new OneSpaceTypeStatus(SpaceTypeStatus == null ? null : (SpaceTypeStatus)SpaceTypeStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.SpaceTypeStatus,
                       };
        }
    }
}
