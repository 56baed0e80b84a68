/*
 * Stands for an occupancy sensor settings assignment by href alone, stored in the base property
 * store under PropertyType.Href. The href goes to XML as an attribute only when it is not null or
 * empty. It goes to JSON as "href" through a member that returns null in that case, so the member
 * is dropped. HasData adds the href check to the base result. Clone copies only the href, and
 * GetAllowablePropertyTypes allows only that one key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <remarks/>
    [XmlType]
    [DataContract(Name = "OccupancySensorSettingsAssignment")]
    public class OccupancySensorSettingsAssignmentHyperReference : PropertyValueObjectBase
    {
        /// <remarks/>
        public OccupancySensorSettingsAssignmentHyperReference()
        {

        }

        /// <remarks/>
        public OccupancySensorSettingsAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsAssignmentHyperReference(string href)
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
            return new OccupancySensorSettingsAssignmentHyperReference()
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
