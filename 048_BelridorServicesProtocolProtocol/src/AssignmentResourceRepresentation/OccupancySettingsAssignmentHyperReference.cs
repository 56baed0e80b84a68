/*
 * Stands for an occupancy settings assignment by href alone, stored in the base property store
 * under PropertyType.Href. The href is an XML attribute, written only when it is not null or
 * empty. It goes to JSON as "href" through a member that returns null otherwise, so the member is
 * omitted. HasData adds the href check to the base result. Clone copies only the href, and Href is
 * the only allowable key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <remarks/>
    [XmlType]
    [DataContract(Name = "OccupancySettingsAssignment")]
    public class OccupancySettingsAssignmentHyperReference : PropertyValueObjectBase
    {
        /// <remarks/>
        public OccupancySettingsAssignmentHyperReference()
        {

        }

        /// <remarks/>
        public OccupancySettingsAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySettingsAssignmentHyperReference(string href)
        {
            Href = href;
        }

        /// <remarks/>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool HrefSpecified => string.IsNullOrEmpty(Href) == false;

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            // Returning null lets EmitDefaultValue = false leave the href out of JSON.
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            get { return base.HasData || HrefSpecified; }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            return new OccupancySettingsAssignmentHyperReference()
            {
                Href = (string)Href?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Href is the only key this object accepts.
            return new[]
            {
                PropertyType.Href
            };
        }
    }
}
