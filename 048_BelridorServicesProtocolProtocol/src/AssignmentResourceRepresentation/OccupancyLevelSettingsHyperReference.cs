/*
 * Stands for occupancy level settings by href alone, kept in the base property store under
 * PropertyType.Href. The href is an XML attribute, written only when it is not null or empty. In
 * JSON it goes out as "href" through a member that returns null for empty values, so the member is
 * dropped. HasData adds the href check to the base result, and Clone copies just the href.
 * OccupancyLevelSettingsDefinition extends this class and builds its own key list on the one
 * returned here.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <summary>
    /// Object reperesnting surpise/boost occupancy settings
    /// </summary>
    [XmlType]
    [DataContract(Name = "OccupancyLevelSettings")]
    public class OccupancyLevelSettingsHyperReference : PropertyValueObjectBase
    {
        /// <remarks/>
        public OccupancyLevelSettingsHyperReference()
        {

        }

        /// <remarks/>
        public OccupancyLevelSettingsHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancyLevelSettingsHyperReference(string href)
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
            // Turns an empty href into null so EmitDefaultValue = false leaves it out of JSON.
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
            return new OccupancyLevelSettingsHyperReference()
            {
                Href = (string)Href?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists only Href; OccupancyLevelSettingsDefinition concatenates its own keys onto
            // this result.
            return new[]
            {
                PropertyType.Href
            };
        }
    }
}
