/*
 * Stands for occupancy sensor settings by href alone, stored in the base property store under
 * PropertyType.Href. The href is an XML attribute, left out when null or empty. It goes to JSON as
 * "href" through a member that returns null in that case. HasData adds the href check to the base
 * result, and Clone copies only the href. OccupancySensorSettingsDefinition builds on this class
 * and appends its keys to the single key returned here.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <summary>
    /// Object reperesnting occupancy sensor settings
    /// </summary>
    [XmlType]
    [DataContract(Name = "OccupancySensorSettings")]
    public class OccupancySensorSettingsHyperReference : PropertyValueObjectBase
    {
        /// <remarks/>
        public OccupancySensorSettingsHyperReference()
        {

        }

        /// <remarks/>
        public OccupancySensorSettingsHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsHyperReference(string href)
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
            // Returning null lets EmitDefaultValue = false drop the href from JSON.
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
            return new OccupancySensorSettingsHyperReference()
            {
                Href = (string)Href?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists only Href; OccupancySensorSettingsDefinition concatenates its own keys onto
            // this.
            return new[]
            {
                PropertyType.Href
            };
        }
    }
}
